// Stands in for Syroot.Windows.IO.KnownFolders / KnownFolder (the Windows known-folder wrapper),
// answered from Environment.GetFolderPath. Only the folders the program asks for are here. As with
// the real known-folder lookup, reading Path throws when the folder does not exist on this system
// (GameInfo catches that and falls back to an environment variable).
using System;
using System.IO;

namespace Syroot.Windows.IO
{
    public static class KnownFolders
    {
        /// <summary>Program.cs: KnownFolders.Profile.Path (the user's profile folder).</summary>
        public static KnownFolder Profile
        {
            get { return new KnownFolder("Profile", () => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)); }
        }

        /// <summary>Program.cs: KnownFolders.Documents.Path.</summary>
        public static KnownFolder Documents
        {
            get { return new KnownFolder("Documents", () => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); }
        }

        /// <summary>Program.cs: KnownFolders.SavedGames.Path (the profile folder + "Saved Games").</summary>
        public static KnownFolder SavedGames
        {
            get
            {
                return new KnownFolder("SavedGames", () =>
                {
                    string profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    return profile.Length == 0 ? string.Empty : Path.Combine(profile, "Saved Games");
                });
            }
        }

        /// <summary>GameInfo: KnownFolders.ProgramFilesX86.Path (on a 32-bit system the one Program Files).</summary>
        public static KnownFolder ProgramFilesX86
        {
            get
            {
                return new KnownFolder("ProgramFilesX86", () =>
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                    if (path.Length == 0 && !Environment.Is64BitOperatingSystem)
                        path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    return path;
                });
            }
        }

        /// <summary>
        /// GameInfo: KnownFolders.ProgramFilesX64.Path. A 32-bit process on 64-bit Windows sees
        /// the 32-bit folder as ProgramFiles, so the 64-bit one comes from ProgramW6432 there; a
        /// 32-bit system has none.
        /// </summary>
        public static KnownFolder ProgramFilesX64
        {
            get
            {
                return new KnownFolder("ProgramFilesX64", () =>
                {
                    if (!Environment.Is64BitOperatingSystem) return string.Empty;
                    if (Environment.Is64BitProcess) return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    return Environment.GetEnvironmentVariable("ProgramW6432") ?? string.Empty;
                });
            }
        }
    }

    public class KnownFolder
    {
        private readonly string name;
        private readonly Func<string> resolve;

        internal KnownFolder(string name, Func<string> resolve)
        {
            this.name = name;
            this.resolve = resolve;
        }

        /// <summary>
        /// The folder's path; throws when this system has no such folder.
        /// </summary>
        public string Path
        {
            get
            {
                string path = resolve();
                if (string.IsNullOrEmpty(path))
                    throw new DirectoryNotFoundException("The known folder " + name + " is not available on this system.");
                return path;
            }
        }
    }
}
