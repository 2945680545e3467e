/*
 * Answers lookups on one customer's sync configuration: the host and user for normal or master
 * access, series by ID or name, and dedicated servers that match a game's sim. It also formats a
 * display name and rewrites lists of paths in place. FetchSyncCfg gets the remote sync config over
 * HTTP and moves on to the next server when asked to. ReadLocalConfig fills the user-protected
 * file and folder lists from a local ignore file. These methods read the instance's host fields
 * and its Series and DediServers dictionaries, and the global Vars settings.
 */
using TalroVel.Sync;
using TalroVel.Sync.Game;
using TalroVel.Sync.Net;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TalroVel.Sync.Customer
{
    internal partial class CustomerInfo
    {
        /// <summary>
        /// In HTTP mode a non-master call returns WebSync_URL when it is non-empty and falls back
        /// to FTP_Host otherwise, so the result can be a URL. A master call gets FTP_Master_Host in
        /// either mode.
        /// </summary>
        internal string GetHost(bool bForceMaster)
        {
            if (Vars.UseHTTP)
            {
                if (bForceMaster)
                {
                    return FTP_Master_Host;
                }
                else
                {
                    return WebSync_URL.Length > 0 ? WebSync_URL : FTP_Host;
                }
            }
            else
            {
                return bForceMaster ? FTP_Master_Host : FTP_Host;
            }
        }

        // Get the host name, not the URL
        internal string GetHostName(bool bForceMaster)
        {
            return bForceMaster ? FTP_Master_Host : FTP_Host;
        }

        // Get user
        internal string GetUser(bool bForceMaster)
        {
            return bForceMaster ? FTP_Master_User : FTP_User;
        }

        internal SeriesInfo GetSeriesInfoByID(int seriesId)
        {
            // An unknown ID gives null rather than an exception.
            return !Series.ContainsKey(seriesId) ? null : Series[seriesId];
        }

        /// <summary>
        /// Walks every series and compares names with case-sensitive Equals. The first match wins
        /// if names repeat, and null means no match.
        /// </summary>
        internal SeriesInfo GetSeriesInfoByName(string seriesName)
        {
            foreach (SeriesInfo currSeries in Series.Values)
            {
                if (currSeries.Name.Equals(seriesName)) { return currSeries; }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when no name matches, so callers must treat 0 as not found.
        /// </summary>
        internal int GetSeriesIdByName(string seriesName)
        {
            foreach (SeriesInfo currSeries in Series.Values)
            {
                if (currSeries.Name.Equals(seriesName)) { return currSeries.ID; }
            }
            return 0;
        }

        /// <summary>
        /// Always returns a new dictionary. It stays empty when there are no dedicated servers,
        /// gameInfo is null or the game was not found. Keys are copied from DediServers, so Add
        /// cannot hit a duplicate.
        /// </summary>
        internal Dictionary<string, DediServerInfo> GetDediServersBySim(GameInfo gameInfo)
        {
            var dedisBySim = new Dictionary<string, DediServerInfo>();

            if (this.DediServers.Count > 0 && gameInfo != null && gameInfo.GameFound)
            {
                foreach (var dedi in this.DediServers)
                {
                    if (dedi.Value.Sim == gameInfo.Sim)
                    {
                        dedisBySim.Add(dedi.Key, dedi.Value);
                    }
                }
            }

            return dedisBySim;
        }

        public override string ToString()
        {
            string text;
            // For example, LeagueName "Spring Cup" with IniName "cup" gives "Spring Cup - cup". An
            // empty LeagueName, or one equal to IniName, gives IniName alone.
            if (IniName != LeagueName && LeagueName.Length > 0)
            {
                text = LeagueName + " - " + IniName;
            }
            else
            {
                text = IniName;
            }

            return text;
        }

        /// <summary>
        /// Overwrites each entry in place. When translatePath is set, the entry first goes through
        /// Vars.gInfo.GetBasePath, and IOHelper.CorrectPath then normalises the result.
        /// </summary>
        private void ListCorrectPath(ref List<string> items, bool translatePath)
        {
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                if (translatePath)
                {
                    items[i] = Vars.gInfo.GetBasePath(items[i], true);
                }

                items[i] = IOHelper.CorrectPath(items[i]);
            }
        }

        /// <summary>
        /// Same as the overload above, except that appendSlash is passed on to CorrectPath.
        /// </summary>
        private void ListCorrectPath(ref List<string> items, bool translatePath, bool appendSlash)
        {
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                if (translatePath)
                {
                    items[i] = Vars.gInfo.GetBasePath(items[i], true);
                }

                items[i] = IOHelper.CorrectPath(items[i], appendSlash);
            }
        }

        private string FetchSyncCfg()
        {
            // Clears the stop flag before any request, so a stop left over from an earlier run
            // does not cut this fetch short.
            Vars.IsUserStopped = false;
            string response;
            Uri uri;
            // Keeps asking for the config while TryNextServer answers NEXT, moving on to the next
            // server each time. ABORT ends with an empty result, and OK hands back the raw
            // response.
            while (true)
            {
                uri = HttpUrlBuilder.GetCfgUri(this, Vars.WebSync_Base);

                // An empty URI ends the fetch with an empty result. Apart from the ABORT and OK
                // answers, this is the only way out of the loop.
                if (uri.AbsoluteUri.Length <= 0)
                {
                    return string.Empty;
                }

                response = HttpAccess.GetUriResponse(uri, Vars.frmSync, false);
                var nextAction = HttpAccess.TryNextServer(response);
                if (nextAction == HttpAccess.HttpAccessResponse.ABORT)
                {
                    return string.Empty;
                }

                if (nextAction != HttpAccess.HttpAccessResponse.NEXT)
                {
                    return response;
                }
            }
        }

        private void ReadLocalConfig()
        {
            // flag marks that the reader is inside a [files] section, and flag2 that it is inside
            // a [paths] section. Lines that come before either header are ignored.
            bool flag = false;
            bool flag2 = false;
            // Clearing the lists first means each call replaces the old entries instead of adding
            // to them.
            UserProtectedFiles.Clear();
            UserProtectedFolders.Clear();
            if (IOHelper.FileExists(Path.Combine(Vars.BaseFolder, Vars.ConfigFile)))
            {
                Vars.Log.Append("Found sync config file; reading user specified ignore list, paths must be specified absolute (e.g. c:\\test\\myfile.ini:");
                foreach (string line in File.ReadAllLines(Path.Combine(Vars.BaseFolder, Vars.ConfigFile)))
                {
                    // Lines are trimmed and lowercased, so the stored entries and the section
                    // headers match regardless of case.
                    string lower = line.Trim().ToLowerInvariant();
                    if (lower.Length != 0 && !lower.StartsWith("#"))
                    {
                        if (lower.StartsWith("[files]"))
                        {
                            flag = true;
                            flag2 = false;
                        }
                        else if (lower.StartsWith("[paths]"))
                        {
                            flag2 = true;
                            flag = false;
                        }
                        else if (flag && UserProtectedFiles.Contains(lower) == false)
                        {
                            UserProtectedFiles.Add(lower);
                        }
                        else if (flag2 && UserProtectedFolders.Contains(IOHelper.CorrectPath(lower, true)) == false)
                        {
                            // Folders are stored after CorrectPath with a trailing slash, and the
                            // duplicate check uses that same form. File entries are kept as
                            // lowercased text only.
                            UserProtectedFolders.Add(IOHelper.CorrectPath(lower, true));
                        }
                    }
                }
                Vars.Log.Append("User specified paths: " + Helper.ListToString(UserProtectedFiles));
                Vars.Log.Append("User specified folders: " + Helper.ListToString(UserProtectedFolders));
            }
            else
            {
                Vars.Log.Append("No sync config file found");
            }
        }

        /// <summary>
        /// Bit flags that can be combined. ALL is 1 | 2 | 4 | 8 = 15.
        /// </summary>
        internal enum ServerProperties
        {
            FTP_Normal = 1,
            FTP_Compressed = 2,
            HTTP_Normal = 0x4,
            HTTP_Compressed = 0x8,
            ALL = FTP_Normal | FTP_Compressed | HTTP_Normal | HTTP_Compressed
        }

        internal enum UpdateStatus
        {
            OK,
            ERROR_CONTINUE,
            ERROR_STOP
        }
    }
}
