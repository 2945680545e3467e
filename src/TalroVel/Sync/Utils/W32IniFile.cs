/*
 * Reads and writes INI settings through the Win32 private-profile functions, addressed by the file
 * path given to the constructor. Indexing the file by a section name returns a new Section bound
 * to that name, and indexing the Section by a key reads through IniReadValue or writes through
 * IniWriteValue. Nothing is cached, so every access goes to the file on disk.
 */
using System;
using System.Text;

namespace TalroVel.Sync.Utils
{
    public class W32IniFile
    {
        private readonly string path;

        public W32IniFile(string INIPath)
        {
            path = INIPath;
        }

        public Section this[string Section]
        {
            get { return new Section(Section, this); }
        }

        protected void IniWriteValue(string Section, string Key, string Value)
        {
            Win32.WritePrivateProfileString(Section, Key, Value, path);
        }

        protected string IniReadValue(string Section, string Key)
        {
            // The 255-character buffer caps what can be read, so longer values come back
            // truncated, and a missing key yields the empty default.
            var s = new StringBuilder(255);
            Win32.GetPrivateProfileString(Section, Key, String.Empty, s, 255, path);
            return s.ToString();
        }

        public class Section
        {
            private readonly W32IniFile File;
            private readonly string Name;

            public Section(string name, W32IniFile file)
            {
                Name = name;
                File = file;
            }

            public string this[string Key]
            {
                get { return File.IniReadValue(Name, Key); }
                set
                {
                    // The current value is read first, so assigning an unchanged value skips the
                    // file write.
                    if (value != this[Key])
                        File.IniWriteValue(Name, Key, value);
                }
            }
        }
    }
}
