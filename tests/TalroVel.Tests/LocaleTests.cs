/*
 * Checks how Locale picks a text: the active language first, then the default table, then the key
 * itself. The first test fills private tables through reflection and switches languages. The
 * second writes language files to a temp folder and loads them, including a bare name found
 * through Vars.StartFolder, which is restored in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TalroVel.Sync;
using TalroVel.Sync.Utils;
using Xunit;
using Locale = TalroVel.Sync.Locale.Locale;

namespace TalroVel.Tests
{
    // Every text goes through Locale.GetString; the language menu and /template: change its texts.
    public class LocaleTests
    {
        // A language line as the parser takes it: key;value, with the separator phrase in it.
        private static string Line(Locale lang, string key, string value) => key + ";" + value + lang.GetString("phrSpace") + "\n";

        /// <summary>
        /// Reads a private instance field by name; the cast fails if the field's type differs from
        /// T.
        /// </summary>
        private static T Field<T>(Locale lang, string name) => (T)typeof(Locale).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lang);

        [Fact]
        public void LookupTakesCurrentLanguageThenDefaultThenTheKey()
        {
            var lang = new Locale();
            string sp = lang.GetString("phrSpace");
            // The bundled texts are hidden: fill the tables they would fill.
            Field<Dictionary<string, string>>(lang, "listLangDef")["de"] = StringCompressor.CompressString(Line(lang, "greet", "Hallo") + Line(lang, "fmt", "n={0}"));
            Field<SortedDictionary<string, string>>(lang, "dictDefault")["greet"] = "Hello";
            Field<SortedDictionary<string, string>>(lang, "dictDefault")["other"] = "Other";

            // " DE " ends up as de, so the name is trimmed and lower-cased before lookup.
            lang.SwitchLanguage(" DE ");
            Assert.Equal("de", lang.Language);
            Assert.Equal("Hallo" + sp, lang.GetString("greet"));
            Assert.Equal("Other", lang.GetString("other"));
            // A key in neither table comes back unchanged. Format arguments fill the found text,
            // and braces in an unknown key are left as they are.
            Assert.Equal("no.such.key", lang.GetString("no.such.key"));
            Assert.Equal("n=7" + sp, lang.GetString("fmt", 7));
            Assert.Equal("{kept}", lang.GetString("{kept}"));

            // An unknown language falls back to the default one.
            lang.SwitchLanguage("zz");
            Assert.Equal("en", lang.Language);
            Assert.Equal("Hello", lang.GetString("greet"));
        }

        [Fact]
        public void CustomLanguageFileReplacesTheTexts()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tv-lang-" + Guid.NewGuid().ToString("N"));
            string startFolder = Vars.StartFolder;
            Directory.CreateDirectory(dir);
            try
            {
                var lang = new Locale();
                string sp = lang.GetString("phrSpace"), comment = lang.GetString("phrComment");
                File.WriteAllText(Path.Combine(dir, "empty.txt"), "  \r\n");
                // A missing file and a blank one both return false and leave the language at en.
                Assert.False(lang.ReadLanguageFile(Path.Combine(dir, "missing.txt")));
                Assert.False(lang.ReadLanguageFile(Path.Combine(dir, "empty.txt")));
                Assert.Equal("en", lang.Language);

                // The second line starts with the comment phrase and is skipped, so its key stays
                // undefined and comes back as is.
                File.WriteAllText(Path.Combine(dir, "custom.txt"), Line(lang, "greet", "Servus") + "\r\n" + comment + Line(lang, "skipped", "no"));
                Assert.True(lang.ReadLanguageFile(Path.Combine(dir, "custom.txt")));
                // Loading a file sets Language to the custom-language name, compared ignoring
                // case.
                Assert.Equal(lang.GetString("phrLangCustom"), lang.Language, ignoreCase: true);
                Assert.Equal("Servus" + sp, lang.GetString("greet"));
                Assert.Equal(comment + "skipped", lang.GetString(comment + "skipped"));

                // A second file read while the custom language is active replaces its texts.
                File.WriteAllText(Path.Combine(dir, "second.txt"), Line(lang, "greet", "Griass di"));
                Assert.True(lang.ReadLanguageFile(Path.Combine(dir, "second.txt")));
                Assert.Equal("Griass di" + sp, lang.GetString("greet"));

                // A bare file name is looked for in the start folder.
                var other = new Locale();
                // Vars.StartFolder is global, so its old value was saved before and is restored in
                // finally.
                Vars.StartFolder = dir;
                Assert.True(other.ReadLanguageFile("custom.txt"));
                Assert.Equal("Servus" + sp, other.GetString("greet"));
            }
            finally
            {
                Vars.StartFolder = startFolder;
                Directory.Delete(dir, true);
            }
        }
    }
}
