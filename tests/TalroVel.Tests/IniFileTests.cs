/*
 * Checks the INI reader and writer two ways: text handed straight to the constructor, and a file
 * written, saved and loaded again. The first test reads every typed accessor from one in-memory
 * ini, including what a missing key gives. The second writes each value type to a temporary file,
 * reloads it in fresh instances and checks the dirty flag and section removal.
 */
using System;
using System.IO;
using System.Linq;
using TalroVel.Sync;
using TalroVel.Sync.Utils;
using Xunit;

namespace TalroVel.Tests
{
    // Settings and every league file are read and written through IniFile.
    public class IniFileTests
    {
        [Fact]
        public void KeysAreFoundBySectionIgnoringCaseAndReadAsTheirType()
        {
            // With true as the second argument, the first argument is parsed as ini text, not a
            // path. Keys before any header, duplicate keys differing in case, padded values and a
            // comma decimal are all included here.
            var ini = new IniFile("top=before any section\n[Main]\nName = a=b \nDup=first\ndup=second\n[Other]\nname=other\n"
                + "[n]\ni=3.9\nd=-2,125\ns=2020|3|15|8|5|9\nl= A, ,b ,\nt1=true\nt2=1\nt3=TRUE\nf1=false\nf2=0\nf3=yes\n", true);

            // Section names match with or without brackets and ignoring case. The value is
            // trimmed, and only the first '=' splits it from the key, so "a=b" stays whole.
            Assert.Equal("a=b", ini.ReadString("[MAIN]", "name"));
            Assert.Equal("other", ini.ReadString("other", "NAME"));
            // A key above the first header is filed under the section name UNDEF.
            Assert.Equal("before any section", ini.ReadString("UNDEF", "top"));
            Assert.Equal("first", ini.ReadString("Main", "dup"));
            // 3.9 reads as 3, not 4, and "-2,125" reads as -2.125, so a comma is taken as the
            // decimal separator.
            Assert.Equal(3, ini.ReadInt("n", "i"));
            Assert.Equal(-2.125, ini.ReadDouble("n", "d"), 6);
            Assert.Equal(new DateTime(2020, 3, 15, 8, 5, 9, DateTimeKind.Utc), ini.ReadSyncDate("n", "s"));
            // As called here, " A, ,b ," gives a and b: items are trimmed, lower-cased and empty
            // ones dropped.
            Assert.Equal(new[] { "a", "b" }, ini.ReadStringToList("n", "l", ',', true));
            Assert.Equal(new[] { true, true, true, false, false, false, false },
                new[] { "t1", "t2", "t3", "f1", "f2", "f3", "missing" }.Select(k => ini.ReadBool("n", k)));

            // A key that is not there reads as empty, zero or no date.
            Assert.False(ini.KeyExists("Main", "missing"));
            Assert.Equal(Vars.EMPTY, ini.ReadString("Main", "missing"));
            Assert.Equal(0, ini.ReadInt("Main", "missing"));
            Assert.Equal(Vars.DATE_ZERO, ini.ReadDateTime("Main", "missing"));
        }

        [Fact]
        public void WrittenValuesSurviveSaveAndReload()
        {
            string path = Path.Combine(Path.GetTempPath(), "tv-ini-" + Guid.NewGuid().ToString("N") + ".ini");
            // The date carries milliseconds, so the reload shows they survive the round trip.
            var when = new DateTime(2021, 6, 7, 8, 9, 10, 123);
            try
            {
                var ini = new IniFile(path);
                ini.Write("Main", "Text", "hello world");
                ini.Write("Main", "Count", 42);
                ini.Write("Main", "Flag", true);
                ini.Write("Other", "Ratio", 1.25);
                ini.Write("Other", "When", when);
                Assert.True(ini.Save());
                Assert.False(ini.IsDirty);

                var back = new IniFile(path);
                Assert.Equal("hello world", back.ReadString("main", "text"));
                Assert.Equal(42, back.ReadInt("Main", "Count"));
                Assert.True(back.ReadBool("Main", "Flag"));
                Assert.Equal(1.25, back.ReadDouble("Other", "Ratio"), 6);
                Assert.Equal(when, back.ReadDateTime("Other", "When"));

                // Writing the value already held changes nothing; a removed section is saved too.
                back.Write("Main", "Count", 42);
                Assert.False(back.IsDirty);
                // The bracketed, lower-case name still removes section Other.
                back.DeleteSection("[other]");
                Assert.True(back.Save());
                Assert.False(new IniFile(path).KeyExists("Other", "Ratio"));
                Assert.True(new IniFile(path).KeyExists("Main", "Flag"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
