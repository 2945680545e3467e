using System;
using System.Collections.Generic;
using System.Globalization;
using TalroVel.Sync;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Class to manage INI files
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Define if INI content is from file, or from a stream
        /// </summary>
        public bool IsStream = false;

        /// <summary>
        /// Return true if ini file exists
        /// </summary>
        public bool FileExists = false;

        /// <summary>
        /// Return true when values were modified
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Check and store filename
        /// </summary>
        public string Filename
        {
            get
            {
                return _Filename;
            }
            set
            {
                // A path that does not exist is not kept: the name becomes empty and FileExists
                // false, so Save would then try to write to an empty path.
                if (IOHelper.FileExists(value))
                {
                    _Filename = value;
                    FileExists = true;
                }
                else
                {
                    _Filename = Vars.EMPTY;
                    FileExists = false;
                }
            }
        }
        private string _Filename = Vars.EMPTY;

        /// <summary>
        /// Absolute path of the ini file; empty when no file is named (stream content)
        /// </summary>
        public string FullPath
        {
            get
            {
                return (_Filename.Length > 0) ? System.IO.Path.GetFullPath(_Filename) : Vars.EMPTY;
            }
        }

        /// <summary>
        /// Dictionnary for all keys in ini file
        /// </summary>
        private SortedDictionary<string, IniItem> dict = new SortedDictionary<string, IniItem>();

        /// <summary>
        /// Constructor
        /// </summary>
        public IniFile()
        {
            Init(Vars.EMPTY);
        }
        public IniFile(string INIPath)
        {
            Init(INIPath);
        }
        public IniFile(string INIPath, bool FromStream)
        {
            Init(INIPath, FromStream);
        }
        ~IniFile()
        {
            dict.Clear();
        }

        #region IniFile primitive methods

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="INIPath">Ini file path or stream content</param>
        private void Init(string INIPath, bool FromStream = false)
        {
            IsDirty = false;
            _Filename = Vars.EMPTY;
            FileExists = false;

            IsStream = FromStream;
            // An empty path with no stream content leaves the dictionary empty; every read then
            // returns empty, zero, false or Vars.DATE_ZERO.
            if (!IsStream && INIPath.Trim().Length == 0) return;

            string[] line = new string[0];

            // Load from stream
            if (IsStream)
                line = INIPath.Split('\n');
            // Else : load from ini file
            else
            {
                _Filename = INIPath;
                if (IOHelper.FileExists(_Filename))
                {
                    FileExists = true;
                    dict.Clear();
                    line = System.IO.File.ReadAllLines(_Filename);
                }
            }

            // Analyse lines
            if (line.Length != 0)
            {
                string section = Vars.EMPTY;
                foreach (string li in line)
                {
                    // A section line changes the section for all following lines until the next
                    // one; lines before any section fall under "[UNDEF]".
                    if (li.StartsWith("["))
                        section = li.Trim(new char[] { '[', ']', ' ' });
                    if (li.Contains("="))
                    {
                        // Split into at most two parts, so a value may itself contain '='; "a=b=c"
                        // gives key "a" and value "b=c".
                        string[] s = li.Split(new char[] { '=' }, 2);
                        try
                        {
                            IniItem i = new IniItem(section, s[0], s[1]);
                            // A duplicate section and key makes Add throw, and the empty catch
                            // keeps the first occurrence and drops the later one.
                            dict.Add(CreateKey(section, s[0]), i);
                        }
                        catch { }
                    }
                }
            }
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Create unique key from section and key
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string CreateKey(string section, string key)
        {
            // Keys are built as "[SECTION] - KEY" in upper case, so lookups ignore case and the
            // presence or absence of brackets; "main", "[Main]" and "MAIN" all map to "[MAIN] -
            // ...".
            string k = Vars.EMPTY;

            // Format section
            section = section.Trim();
            if (section.Length > 0)
            {
                if (!section.StartsWith("["))
                    k += "[";
                k += section;
                if (!section.EndsWith("]"))
                    k += "]";
            }
            else
                k = "[UNDEF]";

            // Key + section combination
            k = k + " - " + key.Trim();

            return k.ToUpperInvariant();
        }

        #endregion

        #region Read methods

        /// <summary>
        /// Read a float from ini file
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public double ReadDouble(string Section, string Key)
        {
            string v = ReadString(Section, Key);
            if (v.Length > 0)
            {
                // The integer and fraction parts are parsed separately, so both '.' and ',' work
                // as the decimal mark whatever the current culture.
                v = v.Replace(".", ",");
                string[] sp = v.Split(new char[] { ',' });
                if (sp.Length < 2)
                    sp = new string[] { sp[0], "0" };
                // The fraction is padded and cut to exactly three digits, keeping only millesimal
                // precision: "2.5" gives 2 + 500/1000 = 2.5, and "2.12345" gives 2.123.
                sp[1] += "000";
                sp[1] = sp[1].Substring(0, 3);
                double fraction = double.Parse(sp[1]) / 1000.0;
                // For negatives the fraction is subtracted, so "-2.5" gives -2 - 0.5 = -2.5 rather
                // than -1.5.
                if (sp[0].Trim().StartsWith("-"))
                    return double.Parse(sp[0]) - fraction;
                return double.Parse(sp[0]) + fraction;
            }
            return 0;
        }
        /// <summary>
        /// Read an integer
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public int ReadInt(string Section, string Key)
        {
            string v = ReadString(Section, Key);
            if (v.Length > 0)
            {
                // Any decimal part is truncated, not rounded: "3.9" gives 3. Non-numeric text
                // makes int.Parse throw to the caller.
                if (v.Contains(".")) v = v.Split(new char[] { '.' })[0];
                else if (v.Contains(",")) v = v.Split(new char[] { ',' })[0];
                return int.Parse(v);
            }
            return 0;
        }
        /// <summary>
        /// Read a boolean
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool ReadBool(string Section, string Key)
        {
            string v = ReadString(Section, Key);
            try
            {
                // Return on "true" or "1", lower or uppercase
                if (
                    v.Length > 0 &&
                    (
                        v.ToLowerInvariant().StartsWith("t") ||
                        v.ToLowerInvariant().StartsWith("1") ||
                        v.ToLowerInvariant().Equals("1")
                    )
                    ) return true;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Read a sync date
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public DateTime ReadSyncDate(string Section, string Key)
        {
            try
            {
                string v = ReadString(Section, Key);
                if (v.Length == 0)
                    return Vars.DATE_ZERO;
                // Expected form is year|month|day|hour|minute|second, read as UTC; fewer than six
                // parts or any parse failure gives Vars.DATE_ZERO.
                string[] sp = v.Split(new char[] { '|' });
                if (sp.Length < 6)
                    return Vars.DATE_ZERO;
                return new DateTime(int.Parse(sp[0]), int.Parse(sp[1]), int.Parse(sp[2]), int.Parse(sp[3]), int.Parse(sp[4]), int.Parse(sp[5]), DateTimeKind.Utc);
            }
            catch
            {
                return Vars.DATE_ZERO;
            }
        }
        /// <summary>
        /// Read a .NET DateTime
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public DateTime ReadDateTime(string Section, string Key)
        {
            try
            {
                DateTime dt;
                // The format must match the one Write(DateTime) produces, for example "2020|03|15
                // 08:05:09.123", or the value falls back to Vars.DATE_ZERO.
                if (!DateTime.TryParseExact(
                        ReadString(Section, Key), "yyyy|MM|dd HH:mm:ss.fff",
                        CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt
                    )) dt = Vars.DATE_ZERO;
                return dt;
            }
            catch
            {
                return Vars.DATE_ZERO;
            }
        }
        /// <summary>
        /// Read a list from a string split by the given separator
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Separator"></param>
        /// <param name="LowerCase"></param>
        /// <returns></returns>
        public List<string> ReadStringToList(string Section, string Key, char Separator, bool LowerCase)
        {
            string txt = this.ReadString(Section, Key);
            List<string> ls = new List<string>();
            if (txt.Length > 0)
            {
                if (LowerCase)
                    txt = txt.ToLowerInvariant();
                // Items are trimmed and empty ones skipped, so "a,,b ," with ',' gives ["a", "b"].
                if (txt.Length > 0)
                {
                    foreach (string s in txt.Split(new char[] { Separator }))
                    {
                        if (s.Trim().Length > 0)
                            ls.Add(s.Trim());
                    }
                }
            }
            return ls;
        }
        /// <summary>
        /// Read a string from ini file
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string ReadString(string Section, string Key)
        {
            string k = CreateKey(Section, Key);
            // A missing key gives an empty string, never null, so callers can test Length safely.
            return (dict.ContainsKey(k) ? dict[k].Value : Vars.EMPTY).Trim();
        }
        /// <summary>
        /// Check for existence of specified section and key
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool KeyExists(string Section, string Key)
        {
            string k = CreateKey(Section, Key);
            return dict.ContainsKey(k);
        }

        #endregion

        #region Write methods

        /// <summary>
        /// Write a date
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void Write(string Section, string Key, DateTime Value)
        {
            // This format has to stay in step with the one parsed by ReadDateTime.
            Write(Section, Key, Value.ToString("yyyy|MM|dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Write an integer
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void Write(string Section, string Key, int Value)
        {
            Write(Section, Key, Value.ToString());
        }
        /// <summary>
        /// Write a float
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void Write(string Section, string Key, double Value)
        {
            // Value.ToString uses the current culture, so the decimal mark may be ',' or '.';
            // ReadDouble accepts both.
            Write(Section, Key, Value.ToString());
        }
        /// <summary>
        /// Write a boolean
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void Write(string Section, string Key, bool Value)
        {
            Write(Section, Key, Value ? "true" : "false");
        }
        /// <summary>
        /// Write a string
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void Write(string Section, string Key, string Value)
        {
            string v = ReadString(Section, Key);
            string k = CreateKey(Section, Key);
            // The value is compared before trimming, so a value differing only in outer spaces
            // still marks the file dirty even though the stored text is the same.
            if (v != Value)
            {
                if (dict.ContainsKey(k))
                {
                    dict[k].Value = Value.Trim();
                    IsDirty = true;
                }
                else try
                    {
                        dict.Add(k, new IniItem(Section, Key, Value));
                        IsDirty = true;
                    }
                    catch { }
            }
        }

        #endregion

        #region Delete Section/Key methods

        /// <summary>
        /// Delete specified key
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public bool DeleteKey(string Section, string Key)
        {
            // A missing key counts as success, and the file is not marked dirty.
            if (!KeyExists(Section, Key)) return true;
            string k = CreateKey(Section, Key);
            IsDirty = true;
            return dict.Remove(k);
        }
        /// <summary>
        /// Delete all keys in section
        /// </summary>
        /// <param name="Section"></param>
        /// <returns></returns>
        public bool DeleteSection(string Section)
        {
            List<string> keys = new List<string>();
            // An empty key gives the prefix "[SECTION] - ", so every key of that section, and only
            // that section, matches.
            string check = CreateKey(Section, Vars.EMPTY);
            foreach (string k in dict.Keys)
            {
                // Keys are gathered first and removed afterwards because the dictionary cannot be
                // changed while it is being enumerated.
                if (k.StartsWith(check))
                    keys.Add(k);
            }
            foreach (string k in keys)
                dict.Remove(k);
            IsDirty = true;
            return true;
        }

        #endregion

        #region Save ini file methods

        public bool Save()
        {
            // A file with no changes is not rewritten.
            if (!IsDirty) return true;
            string txt = Vars.EMPTY;
            string s0 = Vars.EMPTY, s1 = Vars.EMPTY, s2 = Vars.EMPTY, s3 = Vars.EMPTY;
            int q = 0;
            // The dictionary is sorted by the combined key, so all keys of one section come
            // together and one header is written per section.
            foreach (KeyValuePair<string, IniItem> p in dict)
            {
                q++;
                s0 = p.Value.Section;
                s1 = p.Value.Key;
                s2 = p.Value.Value;
                if (!s0.Equals(s3, StringComparison.InvariantCultureIgnoreCase))
                {
                    // New section
                    s3 = s0;
                    // A blank line is placed between sections, but not before the first one.
                    if (q > 1)
                        txt += "\r\n";
                    if (s3.Length > 0)
                    {
                        if (!s3.StartsWith("["))
                            txt += "[";
                        txt += s3;
                        if (!s3.EndsWith("]"))
                            txt += "]";
                    }
                    txt += "\r\n";
                }
                txt += string.Format("{0}={1}\r\n", s1, s2);
            }

            try
            {
                // If this fails, IsDirty stays true so a later Save tries again.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(_Filename, false))
                {
                    sw.Write(txt);
                    sw.Close();
                }
                IsDirty = false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Util Class

        private class IniItem
        {
            public string Section = Vars.EMPTY;
            public string Key = Vars.EMPTY;
            public string Value = Vars.EMPTY;
            public IniItem(string section, string key, string value)
            {
                // Format section
                section = section.Trim();
                if (section.Length > 0)
                {
                    if (!section.StartsWith("["))
                        section = "[" + section;
                    if (!section.EndsWith("]"))
                        section = section + "]";
                }
                else
                    section = "[UNDEF]";
                Section = section;
                Key = key.Trim();
                Value = value.Trim();
            }
        }

        #endregion
    }
}
