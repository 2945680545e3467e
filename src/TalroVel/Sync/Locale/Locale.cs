/*
 * Holds the program's translated texts as key-to-text tables and chooses which table answers a
 * lookup. Bundled languages sit in a code-to-text map as compressed text. SwitchLanguage, or
 * ReadLanguageFile with a plain-text file, fills the current table from that text. The table built
 * first at construction is copied once into a fallback table. GetString looks a key up in the
 * current table, then in the fallback, else returns the key itself, then rewrites Delphi-style
 * placeholders and formats any arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Locale
{
    [SuppressMessage("Major Code Smell", "S1135:Complete the task associated to this comment", Justification = "Original code, not going to implement this right now")]
    [SuppressMessage("Minor Code Smell", "S3903:Types should be defined in named namespaces", Justification = "Original code, not going to change")]
    public class Locale
    {
        private const string _DefaultLanguage = "en";

        /// <summary>
        /// Set by ReadLanguageFile to the path it finally tried.
        /// </summary>
        private string _LangFile;
        private readonly SortedDictionary<string, string> dictCurrent = new SortedDictionary<string, string>();
        /// <summary>
        /// Filled once in the constructor from the first table built, and written nowhere else
        /// here, so keys missing from a later language fall back to it.
        /// </summary>
        private readonly SortedDictionary<string, string> dictDefault = new SortedDictionary<string, string>();
        // Codes match in any casing: SwitchLanguage lower-cases the code it is given.
        private readonly Dictionary<string, string> listLangDef = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Language { get; private set; } = _DefaultLanguage;

        public Locale()
        {
            // Both tables are still empty here, so this GetString and each one in SetLanguages
            // return their key unchanged: no placeholder text occurs in these keys.
            _LangFile = GetString("phrEmptyString");

            // Load/define bundled translations
            SetLanguages();

            // Generate selected language
            InitDictionary();

            // Set locale
            foreach (KeyValuePair<string, string> entry in dictCurrent)
            {
                // Copies the first table into the fallback; this has to run after InitDictionary,
                // or the fallback stays empty.
                dictDefault.Add(entry.Key, entry.Value);
            }
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                CultureInfo UserCulture = CultureInfo.CurrentCulture;
                // A name built from texts that name no culture keeps the system's culture.
                try {
                // An ordinal, case-sensitive comparison against the lower-cased Language.
                if (Language == Vars.Lang.GetString("phrLangCustom"))
                {
                    // Check for overrides...
                    UserCulture = new CultureInfo(Vars.Lang.GetString("phrLangZHCN"));
                }
                else if (Language == _DefaultLanguage && !UserCulture.ToString().StartsWith(Language))
                {
                    // Taken only when Language is the default code and the system culture's name
                    // does not start with it; a matching system culture skips every branch and is
                    // returned as it is.
                    UserCulture = new CultureInfo(Vars.Lang.GetString("phrLangZHTW"));
                }
                else if (Language != _DefaultLanguage)
                {
                    // Else override current culture if translation doesn't match
                    UserCulture = new CultureInfo(Language + Vars.Lang.GetString("phrCultureSeparator") + Language.ToUpperInvariant());
                }
                } catch (CultureNotFoundException) { }

                return UserCulture;
            }
        }

        /// <summary>
        /// A fresh copy of the codes on each call, so callers can change it without touching the
        /// map; the order is not promised.
        /// </summary>
        public List<string> Languages => new List<string>(listLangDef.Keys);

        public bool LanguageExists(string sLanguage)
        {
            // A null code throws here before any lookup.
            return listLangDef.ContainsKey(sLanguage.ToLowerInvariant());
        }

        private void SetLanguages()
        {
            // GZIP compress the language string to reduce bloat (GetString() has some overhead though)
            listLangDef.Clear();
            // Add throws ArgumentException on a code already present in any casing, so every code
            // here must be distinct; the map is cleared first, so each call starts from nothing.
            listLangDef.Add(GetString("phrLangAutomatic"), GetString("phrLangDefault"));
            listLangDef.Add(_DefaultLanguage,              GetString("phrLangEN"));
            listLangDef.Add(GetString("phrLangDE"),        GetString("phrLangGZDE"));
            listLangDef.Add(GetString("phrLangES"),        GetString("phrLangGZES"));
            listLangDef.Add(GetString("phrLangFR"),        GetString("phrLangGZFR"));
            listLangDef.Add(GetString("phrLangIT"),        GetString("phrLangGZIT"));
            listLangDef.Add(GetString("phrLangNL"),        GetString("phrLangGZNL"));
            listLangDef.Add(GetString("phrLangRU"),        GetString("phrLangGZRU"));
            listLangDef.Add(GetString("phrLangZHCN"),      GetString("phrLangGZCN"));
            listLangDef.Add(GetString("phrLangZHTW"),      GetString("phrLangGZTW"));
        }

        public string About()
        {
            return Vars.Lang.GetString("phrAboutTranslations");
        }

        private string ReadLanguage(string sLanguage)
        {
            string sLang = GetString("phrEmptyString");

            // Prevent loading missing languages
            if (!listLangDef.ContainsKey(sLanguage))
            {
                // An unknown code loads the default language text instead of failing on the
                // indexer below.
                sLanguage = _DefaultLanguage;
            }

            // Decompress and replace passed string (Overrides locale if locale is defined already)
            if (!sLanguage.Equals(GetString("phrLangCustom"), StringComparison.OrdinalIgnoreCase))
            {
                // A bundled language whose text is missing holds only its key, which is no
                // compressed text: the language stays empty and every key resolves to itself.
                try { sLang = StringCompressor.DecompressString(listLangDef[sLanguage]); }
                catch (FormatException) { }
            }
            else
            {
                // The custom entry holds the raw file text stored by ReadLanguageFile, which is
                // used without decompression.
                sLang = listLangDef[sLanguage];
            }

            return sLang;
        }

        public void SwitchLanguage(string sLanguage)
        {
            // Trimmed and lower-cased first, so " DE " and "de" count as the same code.
            sLanguage = sLanguage.Trim().ToLowerInvariant();

            if (sLanguage.Length == 0)
                return;

            // Skips reloading only when the code is unchanged and the table already holds entries.
            if (Language == sLanguage && dictCurrent.Count > 0)
                return;

            Language = sLanguage;

            // Fall back to default language
            if (Language.Length == 0)
                Language = _DefaultLanguage;

            // Override missing language string, defaults to English
            if (!listLangDef.ContainsKey(Language))
            {
                // An unknown code switches to the default, so Language never names a code missing
                // from the map.
                Language = _DefaultLanguage;
            }

            // Create language dictionary
            InitDictionary();
        }

        public string GetString(string sKey, params object[] args)
        {
            // Lookup never returns null: a key missing from both tables comes back as itself.
            string sVal = Lookup(sKey);

            // Convert from .pas (Delphi strings) to C#
            sVal = sVal.Replace(Lookup("phrStringPercentS"), Lookup("phrStringArg")).Replace(Lookup("phrStringPercentD"), Lookup("phrStringArg"));

            // Is this argument formatted for variable? e.g. : "myUrl.com{0}" vs "myUrl.com/"
            if (args.Length > 0)
            {
                // Runs only when arguments are given, so a text with stray braces passes through
                // unchanged without them; with arguments, string.Format throws FormatException on
                // malformed braces or on a placeholder index past the last argument.
                sVal = string.Format(sVal, args);
            }
            return sVal;
        }

        private string Lookup(string sKey)
        {
            string sVal = sKey;

            // Override by index if not found...
            if (dictCurrent.ContainsKey(sKey))
            {
                // Current table first, then the fallback from construction, then the key itself,
                // so a key found only in the first-loaded language still resolves after a switch.
                sVal = dictCurrent[sKey];
            }
            else if (dictDefault.ContainsKey(sKey))
            {
                sVal = dictDefault[sKey];
            }
            return sVal;
        }

        public string GetStringIf(string key, bool condition)
        {
            // Null prepend and append are skipped below, and args becomes an empty array, so
            // GetString does no formatting.
            return GetStringIf(key, condition, null, null);
        }

        public string GetStringIf(string key, bool condition, string prepend)
        {
            return GetStringIf(key, condition, prepend, null);
        }

        public string GetStringIf(string key, bool condition, string prepend, string append, params object[] args)
        {
            // When condition is false the result is only this empty-string text, with no prefix or
            // suffix.
            string sVal = Vars.Lang.GetString("phrEmptyString");

            if (condition)
            {
                if (!string.IsNullOrEmpty(prepend))
                {
                    // The parts are joined as prefix, translated text, suffix, after the
                    // empty-string text.
                    sVal += prepend;
                }
                sVal += GetString(key, args);
                if (!string.IsNullOrEmpty(append))
                {
                    sVal += append;
                }
            }

            return sVal;
        }

        public bool ReadLanguageFile(string sFile)
        {
            _LangFile = sFile;

            // If file is not found, check in available directories...
            if (!IOHelper.FileExists(_LangFile))
            {
                // Path.Combine returns the second part alone when that part is rooted, so a
                // missing absolute path stays as it was.
                _LangFile = Path.Combine(Vars.StartFolder, _LangFile);
            }

            // Replace existing decompressed string from using "-language=custom" command...
            if (IOHelper.FileExists(_LangFile))
            {
                // The whole file is read and trimmed; a file that is empty or holds only
                // whitespace returns false and changes nothing.
                string sLang = File.ReadAllText(_LangFile).Trim();
                if (sLang.Length > 0)
                {
                    // Create/Replace "Custom" Language
                    if (!listLangDef.ContainsKey(Vars.Lang.GetString("phrLangCustom")))
                        listLangDef.Add(Vars.Lang.GetString("phrLangCustom"), sLang);
                    else
                        listLangDef[Vars.Lang.GetString("phrLangCustom")] = sLang;

                    // Emptied so that SwitchLanguage reloads the custom language when it is already active.
                    dictCurrent.Clear();
                    // The new text replaces any custom language loaded earlier, and SwitchLanguage
                    // then rebuilds the current table from it.
                    SwitchLanguage(Vars.Lang.GetString("phrLangCustom"));
                }
                else
                    return false;
            }
            else
                return false;

            return true;
        }

        private void InitDictionary()
        {
            // Array of language lines
            string sLang = GetString("phrEmptyString");

            if (Language.Length == 0)
                return;

            sLang = ReadLanguage(Language);
            // The table is emptied before parsing, so a language whose text is empty or cannot be
            // decompressed leaves it empty and every lookup uses the fallback.
            dictCurrent.Clear();
            if (sLang.Length > 0)
            {
                foreach (string sLine in sLang.Split('\n'))
                {
                    // A line is kept only if it is not blank, contains the space text, and, once
                    // trimmed, starts with none of the three comment markers.
                    if (sLine.Trim().Length > 0 && sLine.Contains(GetString("phrSpace")) && !sLine.Trim().StartsWith(GetString("phrComment")) && !sLine.Trim().StartsWith(GetString("phrCommentSingleQuote")) && !sLine.Trim().StartsWith(GetString("phrCommentDouble")))
                    {
                        // Splits at the first ';' only, so "k;x;y" gives key "k" and value "x;y";
                        // a line without ';' is skipped. Trim also removes the '\r' left at
                        // Windows line ends by splitting on '\n'.
                        string[] kv = sLine.Trim().Split(new char[] { ';' }, 2);
                        if (kv.Length < 2) continue;
                        string key = kv[0].Trim();
                        string value = kv[1].Trim();

                        try
                        {
                            dictCurrent.Add(key, value);
                        }
                        catch (System.ArgumentException) { // Throws on duplicate keys added -- Override with last
                            dictCurrent[key] = value;
                        }
                        catch (Exception err)
                        {
                            // Any other failure shows an error box naming the key and value, and
                            // parsing goes on with the next line.
                            MsgBox.Error(GetString("phrLocaleErrorPrefix") + key + GetString("phrLocaleErrorSeparator") + value, err.Message);
                        }
                    }
                }
            }
        }
    }
}
