/*
 * Wraps System.IO file and directory calls so that each one first normalises its path through
 * CorrectPath and logs failures to Vars.Log rather than throwing. Existence and read-only checks
 * turn errors into fixed answers, and listings return null when access is denied. Deletion reports
 * whether the file is gone afterwards. FileDeleteReadOnly puts a sync entry's file through a
 * read-only check before passing its local path to FileDelete.
 */
using System;
using System.IO;
using TalroVel.Sync.Files;
using TalroVel.Sync.Net;

namespace TalroVel.Sync.Utils
{
    public static class IOHelper
    {
        public static string[] GetFiles(string path)
        {
            // Only UnauthorizedAccessException is caught, so a missing directory still throws
            // DirectoryNotFoundException to the caller, and callers must handle a null result from
            // a denied listing.
            path = CorrectPath(path);
            string[] array = null;
            try
            {
                array = Directory.GetFiles(path);
            }
            catch (UnauthorizedAccessException e)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrGetFilesError") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
            }
            return array;
        }

        public static string[] GetDirectories(string path)
        {
            path = CorrectPath(path);
            string[] array = null;
            try
            {
                // Same rule as GetFiles: denied access gives null after logging, and other errors
                // reach the caller.
                array = Directory.GetDirectories(path);
            }
            catch (UnauthorizedAccessException e)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrGetDirectoriesError") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
            }
            return array;
        }

        public static bool DirExists(string path)
        {
            path = CorrectPath(path);
            try
            {
                return Directory.Exists(path);
            }
            catch (Exception e)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrDirExists") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
                return false;
            }
        }

        public static bool FileExists(string path)
        {
            path = CorrectPath(path);
            try
            {
                return File.Exists(path);
            }
            catch (Exception e)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrFileExists") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
                return false;
            }
        }

        public static void DirectoryResetReadOnly(string path)
        {
            path = CorrectPath(path);
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                if (directoryInfo.Exists)
                {
                    // Clears only the read-only bit and keeps the other attributes; a missing
                    // directory is skipped without logging.
                    directoryInfo.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
            catch (Exception e)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrDirectoryResetReadOnly") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
            }
        }

        public static bool DirectoryIsReadOnly(string path)
        {
            path = CorrectPath(path);
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                if (directoryInfo.Exists)
                {
                    return (directoryInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                }
            }
            catch (Exception e)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrDirectoryIsReadOnly") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
                // On an error the answer is true, so callers treat a directory that cannot be read
                // as read-only; a missing one gives false.
                return true;
            }
            return false;
        }

        public static bool FileResetReadOnly(string path)
        {
            path = CorrectPath(path);
            try
            {
                FileInfo fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    fileInfo.Attributes &= ~FileAttributes.ReadOnly;
                }
                // True also when the file does not exist; false comes only after a logged
                // exception.
                return true;
            }
            catch (Exception e)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrFileResetReadOnly") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
            }
            return false;
        }

        public static bool FileIsReadOnly(string path)
        {
            path = CorrectPath(path);
            try
            {
                FileInfo fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    return (fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                }
            }
            catch (Exception e)
            {
                // Unlike DirectoryIsReadOnly, an error here answers false.
                Vars.Log.Append(Vars.Lang.GetString("phrFileIsReadOnly") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + e.Message);
            }
            return false;
        }

        public static bool FileDelete(string path)
        {
            path = CorrectPath(path);
            try
            {
                // The existence check comes first, so a missing file counts as success.
                if (FileExists(path))
                {
                    File.Delete(path);
                    // Checks again after deleting, so the result is true only when the file is
                    // really gone. File.Delete throws UnauthorizedAccessException on a read-only
                    // file, which is caught below and gives false.
                    return !FileExists(path);
                }
                return true;
            }
            catch (Exception ex)
            {
                Vars.Log.Append(Vars.Lang.GetString("phrFileDelete") + path + Vars.Lang.GetString("phrGetFilesErrorModifier") + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Deletes the game file of a sync entry. With checkReadOnly a read-only file first goes
        /// through NetHelper.CheckReadOnly as a delete conflict, which may ask the user and clears
        /// the flag on overwrite; any other answer keeps the file and gives false.
        /// </summary>
        public static bool FileDeleteReadOnly(SyncFileExt syncFile, bool checkReadOnly)
        {
            FileObject fileObject = new FileObject(syncFile);
            // Without checkReadOnly the path goes straight to FileDelete, so a read-only file
            // fails there with a logged error and false.
            if (checkReadOnly && NetHelper.CheckReadOnly(fileObject, 0, NetHelper.DialogType.Delete) != NetHelper.CheckReadOnlyResult.Overwrite)
            {
                return false;
            }
            return FileDelete(fileObject.LocalFullFile);
        }

        public static string CorrectPath(string path, bool appendSlash)
        {
            string path2 = CorrectPath(path);
            // An empty normalised path stays empty rather than becoming a lone separator.
            if (appendSlash && path2.Length > 0)
            {
                path2 += Path.DirectorySeparatorChar;
            }
            return path2;
        }

        /// <summary>
        /// Unifies both slash styles, drops empty segments and every '..' segment, then rejoins. A
        /// leading drive segment ending in ':' gets a separator so Path.Combine yields a rooted
        /// path; a leading slash is kept (a UNC prefix shrinks to one separator). Null or empty
        /// input gives an empty string.
        /// </summary>
        public static string CorrectPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return Vars.Lang.GetString("phrEmptyString");
            }
            string[] array;
            // Both slash kinds become the platform separator before splitting, and Trim removes
            // surrounding whitespace.
            path = path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).Trim();
            // RemoveEmptyEntries drops the empty segments left by doubled separators, so "a//b"
            // gives the segments a and b.
            array = Array.FindAll(path.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries), element => !element.Equals(Vars.Lang.GetString("phrIODotDot")));
            if (array.Length > 0 && array[0].EndsWith(Vars.Lang.GetString("phrIOColon")))
            {
                // Without this separator Path.Combine would join "C:" and "x" as "C:x", a path
                // relative to that drive's current directory; with it the result is "C:\x" on
                // Windows.
                array[0] += Path.DirectorySeparatorChar;
            }
            // The leading-separator test reads the path after slash replacement, because the split
            // has already dropped the leading empty segment; input made only of separators gives a
            // single separator followed by an empty combine.
            return (path.StartsWith(Path.DirectorySeparatorChar.ToString()) ? Path.DirectorySeparatorChar.ToString() : string.Empty) + Path.Combine(array);
        }
    }
}
