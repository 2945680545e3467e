/*
 * Refreshes this customer's configuration from the sync server and reports through UpdateStatus
 * whether the caller may go on. Unless forced, a still-valid cache returns early; otherwise the
 * JSON response is fetched, HTTP errors are mapped to stop or continue, the local config is read,
 * and the Sync, Styling, DediServers and Series sections are parsed into this object's fields and
 * some Ini values. ERROR_STOP is returned for an empty response, a malformed URL or an application
 * older than required. ERROR_CONTINUE is returned for other server errors and for any exception
 * while decoding. LogTag follows the parse so an error message names the section that failed.
 */
using System;
using System.Collections.Generic;
using Codeplex.Data;
using Sync.Game;
using Sync.Net;
using Sync.Series;
using Sync.Skins;
using Sync.Utils;
using System.Windows.Forms;
using System.Text;

namespace Sync.Customer {
    partial class CustomerInfo {

        /// <summary>
        /// ForceUpdate skips the cache test. On a cache hit, an Error left from the previous
        /// attempt still yields ERROR_CONTINUE, so callers keep seeing that failure until a real
        /// fetch clears it.
        /// </summary>
        internal UpdateStatus UpdateFromServer(bool ForceUpdate) {
            Vars.Log.Append("CustomerInfo.SyncFromServer():");

            if (!ForceUpdate && IsValid) {
                Vars.Log.Append("Customer cache valid for " + _SecondsBetweenUpdate + " seconds.");
                if (this.Error.Length > 0)
                    return UpdateStatus.ERROR_CONTINUE;
                else
                    return UpdateStatus.OK;
            } else {
                // The timestamp is taken before the request, so it is set even when the fetch
                // below fails. Error is reset so only this attempt's failure is reported.
                Error = "";
                _LastDataUpdate = DateTime.Now;
            }

            Vars.Log.Append("Customer cache expired! Fetching data from SYNC-SERVER.");
            string LogTag = "basic-data";
            string json = "";

            json = fetch_SyncCfg();
            // An empty body is treated as no response at all and stops the sync.
            if (json.Length == 0) {
                Vars.Log.Append("No HTTP response from SERVER_URL!");
                return UpdateStatus.ERROR_STOP;
            }
            HttpAccess.HttpResponseCode responsecode = HttpAccess.GetResponseErrorCode(json);
            string error_str = HttpAccess.GetResponseErrorMessage(responsecode, json);

            // These are reset before the error check, so a failed response leaves no series and
            // file removal switched off.
            _RemoveUnusedFiles = false;
            this.Series.Clear();

            if (error_str.Length > 0) {
                // The error is prefixed with LeagueName, or with IniName while LeagueName is still
                // empty.
                Error = (LeagueName==""?IniName:LeagueName) + ":" + error_str;
                Helper.WriteLog(Error);
                // Only a malformed URL is fatal; every other server error lets the caller
                // continue.
                if (responsecode == HttpAccess.HttpResponseCode.MalformedURL) {
                    Vars.Log.Append("CustomerInfo.SyncFromServer(): Malformed URL");
                    return UpdateStatus.ERROR_STOP;
                }
                Vars.Log.Append("CustomerInfo.SyncFromServer(): Sync Error " + responsecode.ToString());
                return UpdateStatus.ERROR_CONTINUE;
            }

            Application.DoEvents();
            ReadLocalConfig();
            Application.DoEvents();

            Vars.Log.Append("CustomerInfo.SyncFromServer() decoding JSON.");
            try {
                LogTag = "Sync";
                // With DynamicJson, calling a member as a method, as in d.Sync.CustomerId(), tests
                // whether that member exists. Members read without such a test must be present, or
                // the exception lands in the catch below.
                dynamic d = DynamicJson.Parse(json, Encoding.UTF8);

                LogTag = "RequiredSyncVersion [Sync]";
                // RequiredSyncVersion is read without an existence test, so a missing or
                // unparsable value ends the parse here with ERROR_CONTINUE.
                RequiredSyncVersion = new Version(d.Sync.RequiredSyncVersion);
                Vars.Log.Append("RequiredSyncVersion = " + RequiredSyncVersion.ToString());

                if (d.Sync.CustomerId()) {
                    int IDTmp = (int)d.Sync.CustomerId;
                    // The Ini file is written and saved only when a positive id differs from the
                    // stored one. A zero or negative id leaves the current CustomerId.
                    if (IDTmp > 0 && CustomerId != IDTmp) {
                        CustomerId = IDTmp;
                        Ini.Write("Main", "CustomerId", CustomerId);
                        Ini.Save();
                    }
                }
                Vars.Log.Append("CustomerId = " + CustomerId.ToString());

                if (d.Sync.CustomerName()) {
                    Customer = d.Sync.CustomerName;
                }
                Vars.Log.Append("Customer = " + Customer);

                // When the server sends no league name or an empty one, Customer is used instead,
                // and that fallback is not written to the Ini file.
                if (d.Sync.LeagueName() && !string.IsNullOrEmpty(d.Sync.LeagueName)) {
                    LeagueName = d.Sync.LeagueName;
                    Ini.Write("Main", "LeagueName", LeagueName);
                    Ini.Save();
                } else {
                    LeagueName = Customer;
                }
                Vars.Log.Append("LeageName = " + LeagueName);

                CompressionType = d.Sync.CompressionType.ToLower();
                Vars.Log.Append("CompressionType = " + CompressionType);

                // DATE_UNIX serves as the "not set" value. The SecuredFilesList test further down
                // depends on it.
                GameIndexDate = Vars.DATE_UNIX;
                if (d.Sync.GameIndexDate()) {
                    GameIndexDate = Helper.ParseTimestamp((int)d.Sync.GameIndexDate);
                    Vars.Log.Append("GameIndexDate = " + Helper.FormatDate(GameIndexDate));
                }

                Announcements = d.Sync.Announcements;
                Vars.Log.Append("Announcements = " + Announcements.ToString());

                #region Version check
                Vars.Log.Append("Version check:");
                // Both versions are reduced to their public form before comparing. If the server
                // requires a newer one, the info form is closed, the user is told, and the sync
                // stops.
                Version required_sync_ver_pub = Helper.ToPublicVersion(RequiredSyncVersion);
                Version app_version_pub = Helper.ToPublicVersion(new Version(Application.ProductVersion));
                if (required_sync_ver_pub.CompareTo(app_version_pub) > 0) {
                    Error = Vars.Lang.GetString("version.check.required_ver_untence", Vars.AppTitle, app_version_pub.ToString(), required_sync_ver_pub.ToString());
                    LogTag = "Sync, Required Version";
                    FormHelper.Info_Close();
                    Vars.Log.Append(string.Format("ERROR! Version check service required: {0}, app: {1}", RequiredSyncVersion, new Version(Application.ProductVersion)));
                    MsgBox.Error(Vars.Lang.GetString("version.check.required_ver_untence.msgbox", Vars.AppTitle, Vars.AppCompany, Vars.AppCompanyLink, app_version_pub.ToString(), required_sync_ver_pub.ToString()));
                    Helper.WriteLog(Vars.Lang.GetString("version.check.required_ver_untence", Vars.AppTitle, app_version_pub.ToString(), required_sync_ver_pub.ToString()));
                    Vars.Log.Append("CustomerInfo.SyncFromServer(): Version check required failedand Program was terminated!");
                    return UpdateStatus.ERROR_STOP;
                }
                #endregion

                LogTag = "Server";

                if (d.Sync.FTP_Host()) {
                    FTP_Host = d.Sync.FTP_Host;
                }
                // These default flags apply unless Vars.UseServerProperties is on and the server
                // sends a positive value. In that case the server value replaces them entirely
                // rather than being combined with them.
                Properties = ServerProperties.Warn_on_required_syncversion_change | ServerProperties.FTP_Host_is_fixed | ServerProperties.Server_Url_is_fixed | ServerProperties.Server_Url_is_fixed_with_ChangeLogFiles;
                if (Vars.UseServerProperties && d.Sync.Properties() && d.Sync.Properties > 0) {
                    Properties = (ServerProperties)d.Sync.Properties;
                }

                // WebSync_IndexServer is a global in Vars and keeps its previous value unless the
                // server sends a non-empty one.
                if (!string.IsNullOrEmpty(d.Sync.WebSync_IndexServer)) {
                    Vars.WebSync_IndexServer = d.Sync.WebSync_IndexServer;
                }
                Vars.Log.Append("WebSync_IndexServer = " + Vars.WebSync_IndexServer);

                if (d.Sync.WebSync_URL()) {
                    WebSync_URL = d.Sync.WebSync_URL.Trim();
                    Vars.Log.Append("WebSync_URL = " + WebSync_URL);
                }

                // The user name arrives Base64-encoded. If the decoded name is blank after
                // trimming, the previous FTP_User stays.
                if (d.Sync.FTP_User() && Base64.Decode(d.Sync.FTP_User).Trim() != "") {
                    FTP_User = Base64.Decode(d.Sync.FTP_User).Trim();
                }

                // A fresh Style replaces the old one only when the response has a Styling section.
                // Its skin is downloaded here when Load marks it as required.
                if (d.Styling()) {
                    Styling = new Style();
                    Styling.Load(d.Styling);
                    if (Styling.SkinDownloadRequired) {
                        Styling.DownloadSkin(this);
                    }
                }

                DediServers.Clear();
                if (d.DediServers()) {
                    Vars.Log.Append("DediServers:");

                    // Servers are keyed by Name, and the first entry with a given name wins; later
                    // duplicates are dropped.
                    foreach (var o in d.DediServers) {
                        DediServerInfo NewServer = new DediServerInfo(o);
                        if (!DediServers.ContainsKey(NewServer.Name)) {
                            DediServers.Add(NewServer.Name, NewServer);
                            Vars.Log.Append("Server=" + NewServer.Name);
                        }
                    }
                }

                // Starts true and becomes false as soon as any series with a positive ID has
                // RemoveUnusedFiles off. This includes series later rejected by the Sim filter.
                // Example: series flagged true and false give false.
                bool Global_RemoveUnusedFiles = true;

                Vars.Log.Append("List of series:");
                foreach (var ser in d.Series) {
                    int id = (int)ser.Value.ID;
                    Vars.Log.Append("ID:" + id + "=" + ser.Value.Name.Trim());

                    // Entries with an ID of zero or less are logged but otherwise ignored.
                    if (id > 0) {
                        SeriesInfo s = new SeriesInfo
                        {
                            Selected = false,
                            ID = id
                        };

                        s.Name = ser.Value.Name.Trim();

                        s.Sim = ser.Value.Sim.ToLower();
                        Vars.Log.Append("Sim=" + s.Sim);

                        s.BaseDir = ser.Value.BaseDir;
                        Vars.Log.Append("BaseDir=" + s.BaseDir);

                        s.RemoveUnusedFiles = ser.Value.RemoveUnusedFiles;
                        Vars.Log.Append("RemoveUnusedFiles=" + s.RemoveUnusedFiles.ToString());
                        if (!s.RemoveUnusedFiles) {
                            Global_RemoveUnusedFiles = false;
                        }

                        s.Password = ser.Value.Password;
                        if (s.Password.Length > 0) {
                            Vars.Log.Append("Password=***");
                            s.Password = Base64.Decode(s.Password);
                            // The decoded password has _SyncSalt.Length characters cut from its
                            // start and then from its end. With a salt length of 4, a 12-character
                            // string keeps its middle 4. A string shorter than twice the salt
                            // length makes Substring throw, which ends up in the catch below.
                            s.Password = s.Password.Substring(Vars._SyncSalt.Length);
                            s.Password = s.Password.Substring(0, s.Password.Length - Vars._SyncSalt.Length);
                        }
                        // Confirmation is reset on every fetch, because each SeriesInfo is newly
                        // built.
                        s.PasswordConfirmed = false;

                        s.Undeleteable = new List<string>((string[])ser.Value.Undeleteable);
                        ListCorrectPath(ref s.Undeleteable, true);
                        Vars.Log.Append("Undeleteable=" + Helper.ListToString(s.Undeleteable));

                        s.RemoveUnusedSubDirs = new List<string>((string[])ser.Value.RemoveUnusedSubDirs);
                        ListCorrectPath(ref s.RemoveUnusedSubDirs);
                        Vars.Log.Append("RemoveUnusedSubDirs=" + Helper.ListToString(s.RemoveUnusedSubDirs));

                        s.ForceCleanUpSubDirs = new List<string>((string[])ser.Value.ForceCleanUpSubDirs);
                        ListCorrectPath(ref s.ForceCleanUpSubDirs, true);
                        Vars.Log.Append("ForceCleanUpSubDirs=" + Helper.ListToString(s.ForceCleanUpSubDirs));

                        s.LastIndexed = Helper.ParseTimestamp((int)ser.Value.LastIndexed);
                        Vars.Log.Append("LastIndexed=" + Helper.FormatDate(s.LastIndexed));
                        // LastIndexed keeps the latest real date across all series; the DATE_UNIX
                        // placeholder never counts.
                        if (s.LastIndexed > Vars.DATE_UNIX && s.LastIndexed > LastIndexed) {
                            LastIndexed = s.LastIndexed;
                        }

                        // This only ever sets SecuredFilesList to true, and only when the server
                        // supplied GameIndexDate. Nothing in this method turns it back off.
                        if (ser.Value.SecuredFilesList && GameIndexDate != Vars.DATE_UNIX) {
                            SecuredFilesList = true;
                        }
                        Vars.Log.Append("SecuredFilesList=" + SecuredFilesList.ToString());

                        s.Revision = (int)ser.Value.Revision;
                        Vars.Log.Append("Revision=" + s.Revision.ToString());
                        s.ChangeLogMode = SeriesInfo.ShowMode.None;

                        // Both display modes default to None and are cast straight from the
                        // server's number when present.
                        if (ser.Value.ChangeLogMode()) {
                            s.ChangeLogMode = (SeriesInfo.ShowMode)ser.Value.ChangeLogMode;
                        }
                        Vars.Log.Append("ChangeLogMode=" + s.ChangeLogMode.ToString());

                        s.ReadmeMode = SeriesInfo.ShowMode.None;
                        if (ser.Value.ReadmeMode()) {
                            s.ReadmeMode = (SeriesInfo.ShowMode)ser.Value.ReadmeMode;
                        }
                        Vars.Log.Append("ReadmeMode=" + s.ReadmeMode.ToString());

                        s.ReadmeIndex = Helper.ParseTimestamp((int)ser.Value.ReadmeIndex);
                        Vars.Log.Append("ReadmeIndex=" + Helper.FormatDateTime(s.ReadmeIndex));

                        s.LocalConfigFiles = new List<string>((string[])ser.Value.LocalConfigFiles);
                        ListCorrectPath(ref s.LocalConfigFiles, false);
                        Vars.Log.Append("LocalConfigFiles=" + Helper.ListToString(s.LocalConfigFiles));

                        s.SteamIDs = new List<string>((string[])ser.Value.SteamIDs);
                        Vars.Log.Append("SteamIDs=" + Helper.ListToString(s.SteamIDs));

                        // A series is kept only if it is for the current Sim and its BaseDir and
                        // Name are each at least two characters long.
                        if (s.Sim == Sim && s.BaseDir.Length > 1 && s.Name.Length > 1) {
                            Series.Add(id, s);
                        }
                    }
                }
                // This is assigned only after every series has parsed. An exception leaves the
                // false set before parsing.
                _RemoveUnusedFiles = Global_RemoveUnusedFiles;
                Vars.Log.Append("Series-Count=");
            }
            catch (Exception e) {
                Error = e.Message;
                Vars.Log.Append("EXCEPTION OCCURED", e.Message);
                Helper.WriteLog(Vars.Lang.GetString("sync.err.fetch_cfg", LogTag), true);
                MsgBox.Error(Vars.Lang.GetString("sync.err.fetch_cfg", LogTag), e.Message);
                return UpdateStatus.ERROR_CONTINUE;
            }

            Vars.Log.Append("Updated successfully.");
            return UpdateStatus.OK;
        }
    }
}
