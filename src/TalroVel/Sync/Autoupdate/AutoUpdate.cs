/*
 * Updates the program from the update server. The remote path holds a text file (VERSION_FILE):
 * its first line is the version, optionally followed by details, and each further line names a
 * program file to fetch, relative to the remote path and to the program folder (none listed
 * means the executable alone). UpdateFiles without doUpdate only compares that version with the
 * running one and keeps the first line in UpdateDetails. With doUpdate it downloads the files
 * into the run's folder under the update folder (Vars.TempUpdateFolder, relative to the program
 * folder), moves each running file aside into that folder and copies the new one in its place.
 * A failure moves everything back, recorded as AutoUpdateRollback entries. Files that are still
 * in use cannot be deleted right away, so CleanUp removes the leftovers later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TalroVel.Sync.Net;

namespace TalroVel.Sync.Autoupdate
{
    class AutoUpdate
    {
        private const string VERSION_FILE = "version.txt";
        private const string NEW_FOLDER = "new";
        private const string OLD_FOLDER = "old";
        private const string OP_RENAME = "rename";
        private const string OP_COPY = "copy";

        /// <summary>
        /// First line of the version text from the last check that reached the server.
        /// </summary>
        public static string UpdateDetails = string.Empty;

        private static string ProgramFolder
        {
            get { return Application.StartupPath; }
        }

        private static string UpdateFolder
        {
            get { return Path.Combine(ProgramFolder, Vars.TempUpdateFolder); }
        }

        /// <summary>
        /// True when the remote path offers a newer version (with force: any other version, so an
        /// older release can replace a beta) and, with doUpdate, once its files have replaced the
        /// program's files. appTitle names the folder the run downloads into.
        /// </summary>
        public static bool UpdateFiles(string remotePath, bool doUpdate, string appTitle, bool force)
        {
            Vars.Log.Append("[AU] UpdateFiles " + remotePath + (doUpdate ? " update " : " check ") + appTitle);
            try
            {
                List<string> files;
                if (!CheckVersion(remotePath, force, out files))
                {
                    return false;
                }
                if (!doUpdate)
                {
                    return true;
                }

                string runFolder = GetRunFolder(appTitle);
                bool result = Download(remotePath, files, Path.Combine(runFolder, NEW_FOLDER))
                    && Replace(files, Path.Combine(runFolder, NEW_FOLDER), Path.Combine(runFolder, OLD_FOLDER));
                // The moved-aside files of a running program stay until CleanUp can delete them.
                DeleteFolder(runFolder);
                Vars.Log.Append("[AU] UpdateFiles " + (result ? "done" : "failed"));
                return result;
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError("[AU] UpdateFiles", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes what an update left: the folder of the run named name, or the whole update
        /// folder when name is that folder. Files still in use stay for a later call.
        /// </summary>
        public static void CleanUp(string name)
        {
            Vars.Log.Append("[AU] CleanUp " + name);
            try
            {
                string folder = SamePath(Path.Combine(ProgramFolder, name), UpdateFolder) ? UpdateFolder : GetRunFolder(name);
                DeleteFolder(folder);
                if (Directory.Exists(UpdateFolder))
                {
                    DeleteEmptyFolder(UpdateFolder);
                }
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError("[AU] CleanUp", ex.Message);
            }
        }

        private static bool CheckVersion(string remotePath, bool force, out List<string> files)
        {
            files = new List<string>();
            string response = HttpAccess.GetUrlResponse(GetRemoteUrl(remotePath, VERSION_FILE));
            if (string.IsNullOrEmpty(response))
            {
                Vars.Log.Append("[AU] no version text");
                return false;
            }

            string[] lines = response.Replace("\r", string.Empty).Split('\n');
            string details = lines[0].Trim();
            Version remoteVersion;
            // An error answer of the server is no version either.
            if (!Version.TryParse(details.Split(' ')[0], out remoteVersion))
            {
                Vars.Log.Append("[AU] no version in: " + details);
                return false;
            }

            for (int i = 1; i < lines.Length; i++)
            {
                string name = lines[i].Trim();
                if (name.Length == 0)
                {
                    continue;
                }
                // Only names inside the program folder are taken.
                if (Path.IsPathRooted(name) || name.Replace('\\', '/').Split('/').Contains(".."))
                {
                    Vars.Log.AppendError("[AU] file name rejected", name);
                    return false;
                }
                files.Add(name);
            }
            if (files.Count == 0)
            {
                files.Add(Path.GetFileName(Application.ExecutablePath));
            }

            UpdateDetails = details;
            Version currentVersion = new Version(Application.ProductVersion);
            int compare = remoteVersion.CompareTo(currentVersion);
            Vars.Log.Append("[AU] remote " + remoteVersion + ", running " + currentVersion);
            return force ? compare != 0 : compare > 0;
        }

        private static bool Download(string remotePath, List<string> files, string targetFolder)
        {
            DeleteFolder(targetFolder);
            foreach (string name in files)
            {
                string target = Path.Combine(targetFolder, GetLocalName(name));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                string result = HttpAccess.DownloadFile(new UriBuilder(GetRemoteUrl(remotePath, name)).Uri, target);
                if (result != Vars.OK)
                {
                    Vars.Log.AppendError("[AU] download " + name, result);
                    return false;
                }
            }
            return true;
        }

        private static bool Replace(List<string> files, string newFolder, string oldFolder)
        {
            List<AutoUpdateRollback> rollback = new List<AutoUpdateRollback>();
            try
            {
                foreach (string name in files)
                {
                    string localName = GetLocalName(name);
                    string target = Path.Combine(ProgramFolder, localName);
                    if (File.Exists(target))
                    {
                        // A running file cannot be overwritten, but it can be moved.
                        string renamed = Path.Combine(oldFolder, localName);
                        Directory.CreateDirectory(Path.GetDirectoryName(renamed));
                        if (File.Exists(renamed))
                        {
                            File.SetAttributes(renamed, FileAttributes.Normal);
                            File.Delete(renamed);
                        }
                        File.Move(target, renamed);
                        rollback.Add(new AutoUpdateRollback(target, renamed, OP_RENAME));
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                    }
                    File.Copy(Path.Combine(newFolder, localName), target);
                    rollback.Add(new AutoUpdateRollback(target, string.Empty, OP_COPY));
                    Vars.Log.Append("[AU] replaced " + target);
                }
                return true;
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError("[AU] replace", ex.Message);
                Rollback(rollback);
                return false;
            }
        }

        private static void Rollback(List<AutoUpdateRollback> rollback)
        {
            for (int i = rollback.Count - 1; i >= 0; i--)
            {
                AutoUpdateRollback item = rollback[i];
                try
                {
                    if (item.Operation == OP_COPY)
                    {
                        File.Delete(item.Original);
                    }
                    else if (item.Operation == OP_RENAME)
                    {
                        File.Move(item.Renamed, item.Original);
                    }
                    Vars.Log.Append("[AU] rolled back " + item.Operation + " " + item.Original);
                }
                catch (Exception ex)
                {
                    Vars.Log.AppendError("[AU] rollback " + item.Operation + " " + item.Original, ex.Message);
                }
            }
        }

        private static string GetRunFolder(string appTitle)
        {
            return Path.Combine(UpdateFolder, appTitle);
        }

        private static string GetRemoteUrl(string remotePath, string name)
        {
            return remotePath.TrimEnd('/') + "/" + name.Replace('\\', '/').TrimStart('/');
        }

        private static string GetLocalName(string name)
        {
            return name.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
        }

        private static bool SamePath(string a, string b)
        {
            return string.Equals(Path.GetFullPath(a).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(b).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes the folder with what it holds, as far as possible; the program folder, the
        /// start folder and their parents are never deleted.
        /// </summary>
        private static void DeleteFolder(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }
            string full = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (string keep in new[] { ProgramFolder, Vars.StartFolder })
            {
                if (!string.IsNullOrEmpty(keep) && (Path.GetFullPath(keep).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(full, StringComparison.OrdinalIgnoreCase))
                {
                    Vars.Log.AppendError("[AU] not deleted", folder);
                    return;
                }
            }

            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                try
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    Vars.Log.Append("[AU] still in use: " + file + " (" + ex.Message + ")");
                }
            }
            string[] folders = Directory.GetDirectories(folder, "*", SearchOption.AllDirectories);
            Array.Sort(folders);
            Array.Reverse(folders);
            foreach (string subFolder in folders)
            {
                DeleteEmptyFolder(subFolder);
            }
            DeleteEmptyFolder(folder);
        }

        private static void DeleteEmptyFolder(string folder)
        {
            try
            {
                if (Directory.GetFileSystemEntries(folder).Length == 0)
                {
                    Directory.Delete(folder);
                }
            }
            catch (Exception ex)
            {
                Vars.Log.Append("[AU] folder kept: " + folder + " (" + ex.Message + ")");
            }
        }
    }
}
