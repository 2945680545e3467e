using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// The user's settings, kept between runs in an INI file in the user's local application data
    /// folder. A key "Section.Name" is stored as Name in [Section], a key without a dot in
    /// [Settings].
    /// </summary>
    internal static class Settings
    {
        private const string SettingsFileName = "Settings.ini";
        private const string DefaultSection = "Settings";

        private static string _Folder = Vars.EMPTY;
        private static IniFile _Ini = null;

        /// <summary>
        /// Defaults of the settings read without one; Get(key) returns the type of the default.
        /// </summary>
        private static readonly Dictionary<string, object> _Defaults = CreateDefaults();

        private static Dictionary<string, object> CreateDefaults()
        {
            // Indexer, not Add: two names may stand for one key
            Dictionary<string, object> d = new Dictionary<string, object>();
            d[Vars.Const_Settings_Language] = Vars.EMPTY;
            d[Vars.Const_Settings_Threads] = 2;
            d[Vars.Const_Settings_AutoLoad] = true;
            d[Vars.Const_Settings_Preview] = true;
            d[Vars.Const_Settings_UseCompression] = true;
            d[Vars.Const_Settings_VerifySync] = false;
            // Passive FTP, as active FTP is off by default
            d[Vars.Const_Settings_ConnectionType] = true;
            d["SyncISI.LastCustomer"] = Vars.EMPTY;
            d[h.dh.ako()] = true;       // use HTTP
            d[h.dh.akp()] = false;      // use active FTP
            d[h.dh.aka()] = false;      // debug mode
            d[h.dh.akt()] = false;      // force checksums
            d[h.dh.ajp()] = false;      // dedicated-server filter
            d[h.dh.akc()] = 1024;       // FTP min. port
            d[h.dh.akd()] = 5000;       // FTP max. port
            d[SettingKey.ReadonlyMode] = (int)Net.NetHelper.ReadOnlyModes.Ask;
            return d;
        }

        private static IniFile Ini
        {
            get
            {
                if (_Ini == null)
                    Init();
                return _Ini;
            }
        }

        /// <summary>
        /// Reads the settings file; it is created by the first Save.
        /// </summary>
        internal static void Init()
        {
            _Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Vars.AppTitle);
            _Ini = new IniFile(Path.Combine(_Folder, SettingsFileName));
            Directory.CreateDirectory(_Folder);
        }

        internal static void Save()
        {
            Ini.Save();
        }

        internal static void Set(string key, object value, bool save)
        {
            string section, name;
            SplitKey(key, out section, out name);

            if (value is bool)
                Ini.Write(section, name, (bool)value);
            else if (value is IFormattable)
                Ini.Write(section, name, ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            else
                Ini.Write(section, name, (value == null) ? Vars.EMPTY : value.ToString());

            if (save)
                Save();
        }

        /// <summary>
        /// Value typed by the key's default; a key without one gives what its text holds: a bool,
        /// an int or the text.
        /// </summary>
        internal static dynamic Get(string key)
        {
            object def;
            if (_Defaults.TryGetValue(key, out def))
            {
                if (def is bool)
                    return Get(key, (bool)def);
                if (def is int)
                    return GetInt(key, (int)def);
                return Get(key, (string)def);
            }

            string text = Get(key, Vars.EMPTY);
            bool b;
            int i;
            if (bool.TryParse(text, out b))
                return b;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return i;
            return text;
        }

        internal static bool Get(string key, bool defaultValue)
        {
            string section, name;
            SplitKey(key, out section, out name);
            return Ini.KeyExists(section, name) ? Ini.ReadBool(section, name) : defaultValue;
        }

        internal static ulong Get(string key, ulong defaultValue)
        {
            ulong value;
            return ulong.TryParse(Get(key, Vars.EMPTY), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        internal static string Get(string key, string defaultValue)
        {
            string section, name;
            SplitKey(key, out section, out name);
            return Ini.KeyExists(section, name) ? Ini.ReadString(section, name) : defaultValue;
        }

        private static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(Get(key, Vars.EMPTY), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private static void SplitKey(string key, out string section, out string name)
        {
            int dot = key.LastIndexOf('.');
            if (dot > 0)
            {
                section = key.Substring(0, dot);
                name = key.Substring(dot + 1);
            }
            else
            {
                section = DefaultSection;
                name = key;
            }
        }
    }
}
