/*
 * Holds one customer's server settings loaded from an INI file, along with flag-based checks of
 * which transfer modes the server allows. The constructor keeps the file name and opens the INI.
 * ReadIni then decrypts an access token from it and fills the FTP credentials, the customer, the
 * league and the id, letting optional INI keys override some of them. Every failure path sets
 * Error, writes to the log, shows a message box only when silent is false, and returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sync.Game;
using Sync.Series;
using Sync.Utils;

namespace Sync.Customer
{
    // CUSTOMER INFO CLASS
    partial class CustomerInfo
    {
        // Validity of the customer data in SECONDS
        private const double _SecondsBetweenUpdate = 60.0;
        /// <summary>
        /// Starts at Vars.DATE_ZERO; IsValid measures the data's age from this value.
        /// </summary>
        private DateTime _LastDataUpdate = Vars.DATE_ZERO;
        private bool _RemoveUnusedFiles = false;

        /// <summary>
        /// An empty _AdLink falls back to Vars.AppCompanyLink, so callers always get a link string.
        /// </summary>
        internal string AdLink => (_AdLink.Length > 0) ? _AdLink : Vars.AppCompanyLink;
        private string _AdLink = "";
        public string Customer = "";
        public int CustomerId = 0;
        public string LeagueName = "";
        public string IniName = "";
        public string FTP_Master_Host = Vars.FTP_Master_Host;
        public string FTP_Host = "";
        public string FTP_Master_User = "";
        public string FTP_User = "";
        public string FTP_Pass = "";
        public const ServerProperties ServerPropertiesAll = ServerProperties.FTP_Normal | ServerProperties.FTP_Compressed | ServerProperties.HTTP_Normal | ServerProperties.HTTP_Compressed;
        public ServerProperties Properties = ServerPropertiesAll;
        /// <summary>
        /// Each Can* property tests single bits of Properties; for example, FTP_Normal |
        /// HTTP_Compressed gives CanFTP, CanHTTP and CanCompressed true but CanHTTPUncompressed
        /// false.
        /// </summary>
        public bool CanHTTP => (Properties & ServerProperties.HTTP_Normal) == ServerProperties.HTTP_Normal || (Properties & ServerProperties.HTTP_Compressed) == ServerProperties.HTTP_Compressed;
        public bool CanFTP => (Properties & ServerProperties.FTP_Normal) == ServerProperties.FTP_Normal || (Properties & ServerProperties.FTP_Compressed) == ServerProperties.FTP_Compressed;
        public bool CanHTTPCompressed => (Properties & ServerProperties.HTTP_Compressed) == ServerProperties.HTTP_Compressed;
        public bool CanHTTPUncompressed => (Properties & ServerProperties.HTTP_Normal) == ServerProperties.HTTP_Normal;
        public bool CanFTPCompressed => (Properties & ServerProperties.FTP_Compressed) == ServerProperties.FTP_Compressed;
        public bool CanFTPUncompressed => (Properties & ServerProperties.FTP_Normal) == ServerProperties.FTP_Normal;
        public bool CanCompressed => (Properties & ServerProperties.FTP_Compressed) == ServerProperties.FTP_Compressed || (Properties & ServerProperties.HTTP_Compressed) == ServerProperties.HTTP_Compressed;
        public bool CanUncompressed => (Properties & ServerProperties.FTP_Normal) == ServerProperties.FTP_Normal || (Properties & ServerProperties.HTTP_Normal) == ServerProperties.HTTP_Normal;
        public string WebSync_URL = "";
        public string Error = "";
        public Version RequiredSyncVersion = new Version();
        public SortedDictionary<int, SeriesInfo> Series = new SortedDictionary<int, SeriesInfo>();
        public DateTime LastIndexed = Vars.DATE_UNIX;
        public DateTime GameIndexDate = Vars.DATE_UNIX;
        public string CompressionType = "NONE";
        public Utils.IniFile Ini;
        /// <summary>
        /// True only while fewer than 60 seconds have passed since _LastDataUpdate; data updated 45
        /// s ago is valid, data updated 60 s ago is not.
        /// </summary>
        public bool IsValid => (DateTime.Now - _LastDataUpdate).TotalSeconds < _SecondsBetweenUpdate;
        public string Sim = "";
        public Dictionary<string, HashSet<string>> Diff = new Dictionary<string, HashSet<string>>();
        internal Style Styling = new Style();
        public Dictionary<string, DediServerInfo> DediServers = new Dictionary<string, DediServerInfo>();
        public bool SecuredFilesList;
        public List<string> UserProtectedFiles = new List<string>();
        public List<string> UserProtectedFolders = new List<string>();
        public bool Announcements;
        public bool RemoveUnusedFiles => _RemoveUnusedFiles;

        internal CustomerInfo(string iniFileName)
        {
            // Only the file name is kept for logging and the league fallback, while the INI reader
            // gets the full path.
            IniName = System.IO.Path.GetFileName(iniFileName);
            Ini = new Utils.IniFile(iniFileName);
        }

        // READ INI
        internal bool ReadIni(bool silent = true)
        {
            Vars.Log.Append("Ini File: " + Path.GetFileName(IniName));
            string token = "";
            // GET CUSTOMER ACCESS
            token = Ini.ReadString(Vars.ServerAccessToken, Vars.ServerAccessKey);
            // A token that is only whitespace counts as missing access.
            if (token.Trim().Length == 0)
            {
                Error = Vars.Lang.GetString(LangKeys.iniNoAccess);
                Vars.Log.Append(Logger.AppendType.ERROR_FATAL, Vars.ServerAccessKey);
                if (!silent) { MsgBox.Error(Error); }
                return false;
            }
            try
            {
                Vars.Log.Append("Token: ");
                // The decrypted token is split on '|' into positional fields: 0 and 4 are markers,
                // 1 is the host, 2 is the user and 3 is the password. A token with fewer than five
                // fields throws, and the catch below handles it.
                string[] tokenItems = Utils.Encryption.DecryptString(token, Vars.CustomersKey + string.Join("", Vars.FTP_Pass_default) + Vars.ServerAccessKey).Split('|');
                // Both the first and fifth fields must equal the protocol marker.
                if (tokenItems[0].Trim() != Vars.ServerAccessTokenSyncProt || tokenItems[4].Trim() != Vars.ServerAccessTokenSyncProt)
                {
                    Error = "Invalid Access";
                    Vars.Log.Append("Access", "Invalid Access");
                    if (!silent) { MsgBox.Error(Error); }
                    return false;
                }
                FTP_Host = tokenItems[1].Trim();
                // A host field of "0" means the master host is used.
                if (FTP_Host.ToLowerInvariant() == "0") { FTP_Host = Vars.FTP_Master_Host; }
                FTP_Master_User = tokenItems[2].Trim();
                // The per-customer user starts out equal to the master user from the token.
                FTP_User = FTP_Master_User;
                FTP_Pass = tokenItems[3].Trim();
                // The customer name defaults to the token user and is replaced by a non-empty
                // "customer" key in the INI.
                Customer = FTP_Master_User;
                CustomerId = 0;
                if (Ini.ReadString(Vars.ServerAccessToken, "customer").Length > 0) { Customer = Ini.ReadString(Vars.ServerAccessToken, "customer"); }
                // The suffix is cut from Customer itself, so a customer value ending in "_sync"
                // loses those five characters. For
                // example, "abc_sync" gives "abc".
                if (Customer.ToLowerInvariant().EndsWith("_sync")) { Customer = Customer.Substring(0, Customer.Length - 5); }
                // If Customer ends up empty, the league name falls back to the INI file name. A
                // non-empty "league" key overrides both.
                LeagueName = (Customer.Length > 0) ? Customer : IniName;
                if (Ini.ReadString(Vars.ServerAccessToken, "league").Length > 0) { LeagueName = Ini.ReadString(Vars.ServerAccessToken, "league"); }
                // CustomerId stays 0, as reset above, unless the "cid" key exists.
                if (Ini.KeyExists(Vars.ServerAccessToken, "cid")) { CustomerId = Ini.ReadInt(Vars.ServerAccessToken, "cid"); }
            }
            catch (Exception ex)
            {
                // Catches decryption errors, too few token fields and INI read errors, and reports
                // them all as a broken access entry.
                Error = Vars.Lang.GetString(LangKeys.iniBreaksAccess);
                Vars.Log.Append("Token: ", ex.Message);
                if (!silent) { MsgBox.Error(Error); }
                return false;
            }
            // Reaching this line means the token was checked and all the connection fields are
            // filled.
            return true;
        }

        // UPDATE CUSTOMER INFO
        internal UpdateStatus UpdateFromServer() { return UpdateFromServer(false); }
    }
}
