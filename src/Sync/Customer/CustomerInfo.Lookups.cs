/*
 * Answers lookups on a customer's settings: which host and user to connect to, depending on
 * whether the master is forced and whether HTTP is in use, and which series matches an id or name.
 * It also builds the display text and rewrites path lists in place. fetch_SyncCfg requests the
 * sync configuration over HTTP and keeps moving to the next server until one answers or an error
 * ends the attempt. ReadLocalConfig refills the user-protected file and folder lists from the
 * local config file in the base folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Sync.Core;
using Sync.Game;
using Sync.Net;
using Sync.Series;
using Sync.Sync;
using Sync.Utils;

namespace Sync.Customer
{
    internal partial class CustomerInfo
    {
        /// <summary>
        /// Each value is a distinct bit, so several transport options can be combined in one
        /// integer and tested with a bitwise AND.
        /// </summary>
        public enum ServerProperties
        {
            FTP_Normal = 0x01,
            FTP_Compressed = 0x02,
            HTTP_Normal = 0x04,
            HTTP_Compressed = 0x08
        }

        /// <summary>
        /// With HTTP on and the master not forced, a non-empty WebSync_URL wins, and an empty one
        /// falls back to FTP_Host. Forcing the master yields FTP_Master_Host in either mode.
        /// </summary>
        internal string GetHost(bool bForceMaster)
        {
            if (Vars.UseHTTP)
            {
                if(!bForceMaster)
                {
                    if (WebSync_URL.Length > 0)
                        return WebSync_URL;
                    else
                        return FTP_Host;
                }
                else
                    return FTP_Master_Host;
            }
            else
            {
                if (!bForceMaster)
                    return FTP_Host;
                else
                    return FTP_Master_Host;
            }
        }

        /// <summary>
        /// Unlike GetHost, this ignores the HTTP setting and never returns the web sync URL.
        /// </summary>
        internal string GetHostName(bool bForceMaster)
        {
            if (!bForceMaster)
                return FTP_Host;
            else
                return FTP_Master_Host;
        }

        internal string GetUser(bool bForceMaster)
        {
            if (!bForceMaster)
                return FTP_User;
            else
                return FTP_Master_User;
        }

        internal SeriesInfo GetSeriesInfoByID(int seriesId)
        {
            if (Series.ContainsKey(seriesId))
                return Series[seriesId];
            else
                return null;
        }

        /// <summary>
        /// Linear scan with a case-sensitive exact match that returns the first hit, or null when
        /// no series has the name.
        /// </summary>
        internal SeriesInfo GetSeriesInfoByName(string seriesName)
        {
            foreach (KeyValuePair<int, SeriesInfo> kvp in Series)
            {
                if (kvp.Value.Name == seriesName)
                    return kvp.Value;
            }

            return null;
        }

        public override string ToString()
        {
            // Both names are shown only when they differ and a league name exists; e.g. league
            // "Spring" with ini "spring1" gives "Spring (spring1)".
            if (IniName != LeagueName)
            {
                if (LeagueName.Length > 0)
                    return LeagueName + " (" + IniName + ")";
                else
                    return IniName;
            }
            else
                return IniName;
        }

        private void ListCorrectPath(ref List<string> items)
        {
            for (int i = 0; i < items.Count; i++)
                items[i] = IOHelper.CorrectPath(items[i]);
        }

        private void ListCorrectPath(ref List<string> items, bool appendSlash)
        {
            for (int i = 0; i < items.Count; i++)
                items[i] = IOHelper.CorrectPath(items[i], appendSlash);
        }

        private String fetch_SyncCfg()
        {
            Uri destUrl;
            String strResponse;

            // The URL is rebuilt on every pass. A NEXT answer loops again, while ERROR or an empty
            // URL ends with an empty string.
            while (true)
            {
                destUrl = HttpUrlBuilder.GetCfgUrl(this, Vars.WebSync_Base);
                if (destUrl.AbsoluteUri.Length > 0)
                {
                    strResponse = HttpAccess.GetUrlResponse(destUrl, Vars.frmSync, false);

                    HttpAccess.HttpAccessResponse hares = HttpAccess.TryNextServer(strResponse);
                    if (hares == HttpAccess.HttpAccessResponse.ERROR)
                        return "";
                    else if (hares == HttpAccess.HttpAccessResponse.NEXT)
                        continue;
                    else
                        return strResponse;
                }
                else
                    return "";
            }
        }

        public enum UpdateStatus { OK = 0, ERROR_CONTINUE = 1, ERROR_STOP = 2 };

        private void ReadLocalConfig()
        {
            // Cleared first, so a missing or empty config file leaves both lists empty instead of
            // keeping entries from an earlier read.
            UserProtectedFiles.Clear();
            UserProtectedFolders.Clear();

            if (IOHelper.FileExists(Path.Combine(Vars.BaseFolder, Vars.ConfigFile)))
            {
                Vars.Log.Append("Info: Found local sync.ini, using it to determine user protected files and folders");
                string[] saConfigLines = File.ReadAllLines(Path.Combine(Vars.BaseFolder, Vars.ConfigFile));
                bool inFiles = false,
                        inFolders = false;

                foreach (string line in saConfigLines)
                {
                    // Lowercased here, so section headers match in any case and stored names are
                    // lowercase. Lines before any section header are skipped.
                    string trimmed = line.Trim().ToLowerInvariant();
                    if (trimmed.Length == 0 || trimmed.StartsWith(";"))
                        continue;   // comment
                    if (trimmed.StartsWith("[files]"))
                    {
                        inFiles = true;
                        inFolders = false;
                        continue;
                    }
                    if (trimmed.StartsWith("[folders]"))
                    {
                        inFolders = true;
                        inFiles = false;
                        continue;
                    }
                    if (inFiles)
                    {
                        if (!UserProtectedFiles.Contains(trimmed))
                            UserProtectedFiles.Add(trimmed);
                    }
                    else if (inFolders)
                    {
                        // Folders are normalized with appendSlash set before the duplicate check,
                        // so spellings that normalize alike are stored once.
                        string folder = IOHelper.CorrectPath(trimmed, true);
                        if (!UserProtectedFolders.Contains(folder))
                            UserProtectedFolders.Add(folder);
                    }
                }

                Vars.Log.Append("Removing UserProtectedFiles: " + Helper.ListToString(UserProtectedFiles));
                Vars.Log.Append("Removing UserProtectedFolders: " + Helper.ListToString(UserProtectedFolders));
            }
            else
                Vars.Log.Append("Info: No local sync.ini file");
        }
    }
}
