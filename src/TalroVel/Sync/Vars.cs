using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using EnterpriseDT.Net.Ftp;

using TalroVel.Sync.Content;
using TalroVel.Sync.Customer;
using TalroVel.Sync.External;
using TalroVel.Sync.Files;
using TalroVel.Sync.Locale;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync
{
    [SuppressMessage("Minor Code Smell", "S3903:Types should be defined in named namespaces", Justification = "Original code, not going to change")]
    class Vars
    {
        internal static frmSyncMain frmSync;
        internal static frmInfo frmInfo;
        internal static frmAbout frmAbout;
        internal static frmExternal frmExternal;

        // Localized language (first: the initialisers below read their texts from it)
        internal static Locale.Locale Lang = new Locale.Locale();

        #region Program version and paths
        // Main program version and creator:
        internal static bool IsBeta = false;
        internal static bool IsDev = false;
        internal static bool UseStaging = false;
        internal static string AppTitle = "TalroVelPro";
        /// <summary>
        /// AppVersion is built during static field initialization, so its stage text comes from
        /// Lang, which is therefore declared first.
        /// </summary>
        internal static string AppVersion = _AppVersion(IsBeta ? Lang.GetString("phrBetaVersion") : Lang.GetString("phrMainVersion"));
        internal static string AppCreator = "Jordan <jsample> Example";
        internal static DateTime AppDate = RetrieveLinkerTimestamp();
        /// <summary>
        /// Concatenated once at type initialization; changing AppTitle or AppVersion later does not
        /// update the caption.
        /// </summary>
        internal static string AppCaption = AppTitle + Lang.GetString("phrCaptionSeparator") + AppVersion;
        internal static string AppCompany = "https://www.vendor.example";
        internal static string AppCompanyLink = "https://www.vendor.example";
        // Log to append to...
        internal static string SyncLogFile = Lang.GetString("phrSyncLogFile");
        internal static string SyncDebugLogFile = Lang.GetString("phrSyncDebugLogFile");
        internal static string SyncUtilsFile = Lang.GetString("phrSyncUtilsFile");

        // Currently selected customer
        internal static CustomerInfo CurrentCustomer = null;

        // Customers listing (Name, CustomerInfo)
        internal static SortedDictionary<string, CustomerInfo> listCustomers = new SortedDictionary<string, CustomerInfo>();

        // Content register of each customer (CustomerId, ContentRegister)
        internal static Dictionary<int, ContentRegister> CReg = new Dictionary<int, ContentRegister>();

        // External Applications
        internal static ExternalHandler Externals = null;

        // Help URL opened by ? icon
        internal static string HelpUrl = Lang.GetString("phrHelpUrl");

        // Working Folder (Defaults to start folder) - Always ends with '\'
        internal static string StartFolder = Lang.GetString("phrBaseFolder");
        internal static string BaseFolder = Lang.GetString("phrBaseFolder");
        internal static string BasePath = Lang.GetString("phrNA");

        // Overriding paths to save game and My Documents (e.g. OneDrive)
        internal static string UserDocuments = Lang.GetString("phrNA");
        internal static string UserProfile = Lang.GetString("phrNA");
        internal static string UserSavedGames = Lang.GetString("phrNA");

        // Locally cached index file
        internal static string CacheFolder = Lang.GetString("phrCacheFolder");

        // Files of a failed auto-update, not copied into StartFolder (hidden value: stands in with its name)
        internal static string TempUpdateFolder = "TempUpdateFolder";

        // Marks a path of the index that is kept as it is (hidden value: stands in with its name)
        internal static readonly string Workspace = "Workspace";

        // Where to get the auto-update from
        internal static string AutoUpdateRemotePath = Lang.GetString("phrAutoUpdateRemotePath");
        internal static string AutoUpdateRemotePathBeta = Lang.GetString("phrAutoUpdateRemotePathBeta");

        // Use CRC32 comparison by default
        internal static bool UseChecksum = true;

        // Force checksums (skip datetime/size comparisons after downloads) - Also set by "-checksum" argument
        internal static bool ForceChecksums = false;

        // Force server refresh (skip reading index from cache) - Also set by "-refresh" argument
        internal static bool ForceServerRefresh = false;

        // Default setup ini file name (Customer configs will override this)
        internal static string DefaultIniFile = Lang.GetString("phrIniFile");

        // Config file
        internal static string ConfigFile = Lang.GetString("phrConfigFile");

        // Settings file
        internal static string IniFile = DefaultIniFile;

        // Locations/domains of webserver...
#pragma warning disable S1075 // URIs should not be hardcoded
        internal static readonly string[] WebSync_Domains = getWebSync_Domains();
#pragma warning restore S1075 // URIs should not be hardcoded

        /// <summary>
        /// Picks the three web server entries once, when WebSync_Domains is initialized; UseStaging
        /// must already hold its final value because it is declared above and read at that moment.
        /// </summary>
        private static string[] getWebSync_Domains()
        {
            if (UseStaging)
            {
                return new string[] {Lang.GetString("phrWebSyncEmptyUrl09"),
                                     Lang.GetString("phrWebSyncEmptyUrl01Test"),
                                     Lang.GetString("phrWebSyncEmptyUrl04Test")};
            }
            else
            {
                return new string[] {Lang.GetString("phrWebSyncEmptyUrl02"),
                                     Lang.GetString("phrWebSyncEmptyUrl03"),
                                     Lang.GetString("phrWebSyncEmptyUrl08")};
            }
        }

        // Current Webserver number
        internal static int WebSync_Number = 0;

        // Set by customer INI....
        internal static string WebSync_BaseFolder = Lang.GetString("phrBaseFolder");
        internal static string WebSync_Base = Lang.GetString("phrBaseFolder");

        internal static readonly string WebSync_SyncSkin = Lang.GetString("phrWebSyncCustomer");            // Limit server stats to single customer (Skin=)
        internal static readonly string WebSync_SyncCheck = Lang.GetString("phrWebSyncEmptyPath");
        internal static readonly string WebSync_SyncCfg = Lang.GetString("phrWebSyncCfgPath");

        // Set in ini file.....
        internal static readonly string WebSync_SyncIndex = Lang.GetString("phrWebSyncIndexPath");          // Index file for indexed syncing
        internal static readonly string WebSync_SyncCheckFile = Lang.GetString("phrWebSyncCheckPath");      // Reference file for cleaning file cache
        internal static readonly string WebSync_SyncFile = Lang.GetString("phrWebSyncFilePath");            // No indexing server-side
        internal static readonly string WebSync_SyncZFile = Lang.GetString("phrWebSyncZFilePath");          // Compressed folder sync
        internal static readonly string WebSync_SyncReadme = Lang.GetString("phrWebSyncEmptyPath");         // Readme changelog path
        internal static readonly string WebSync_SyncChangeLog = Lang.GetString("phrWebSyncEmptyPath");      // Client changelog path
        internal static readonly string WebSync_SyncAnnouncement = Lang.GetString("phrWebSyncNewsFile");    // Announcement RSS path
        internal static readonly string WebSync_SyncCultureStats = Lang.GetString("phrWebSyncCultureFile"); // Culture Stats path

        // Index webserver
        internal static string WebSync_IndexServer = UseStaging ? Lang.GetString("phrWebSyncEmptyUrl01Test") : Lang.GetString("phrWebSyncEmptyUrl03");

        /// <summary>
        /// Always the first entry of WebSync_Domains, so reordering getWebSync_Domains changes the
        /// main server.
        /// </summary>
        internal static readonly string WebSync_MainServer = WebSync_Domains[0]; // Website base and main webserver, prefer https:// due to load restrictions

        // Autoset w/ Ini Config files...
        internal static string FTP_Master_Host = Lang.GetString("phrEmptyUrl05");
        /// <summary>
        /// A single shared connection object for every FTP use in the program.
        /// </summary>
        internal static FTPConnection ftp = new FTPConnection();
        internal static string[] FTP_Pass_default = new string[] { Lang.GetString("phrFtpPass01"),
                                                                   Lang.GetString("phrFtpPass02"),
                                                                   Lang.GetString("phrFtpPass03"),
                                                                   Lang.GetString("phrFtpPass04"),
                                                                   Lang.GetString("phrFtpPass05"),
                                                                   Lang.GetString("phrFtpPass06"),
                                                                   Lang.GetString("phrFtpPass01"),
                                                                   Lang.GetString("phrFtpPass07") };
        internal static string FTP_IndexFile = Lang.GetString("phrFtpIndexFile");
        internal static string FTP_SyncZDir = Lang.GetString("phrFtpSyncZDir");

        // max. number of times to try to auto-reconnect if connection is lost
        internal static int FTP_MaxNumReconnect = 20;

        // Connection timeout
        internal static int FTP_Timeout = 30000;

        // Use passive mode over TCP/IP, more reliable than active mode
        internal static bool FTP_Active = false;

        // Port range
        internal static int FTP_MinPort = 1024;
        internal static int FTP_MaxPort = 5000;

        // Enforce Master Server for INDEX (static), useful if you are updating files and want to prevent race conditions using old index, then redundant with self-updater statics
        internal static bool ForceMasterServer = UseStaging ? true : false;
        #endregion

        #region Which game are we syncing and when? Active, Autoload, Startup, Hash mismatch?
        // Which game
        internal static Game.GameInfo gInfo = null;

        internal static bool IsGameStarted = false;

        // Set by args, skip entering series - no dialog...
        internal static bool IsAutoload = true;

        // First run...
        internal static bool IsStartup = true;

        // Just checking for preview hash...
        internal static bool IsPreview = false;

        // Program ending...
        internal static bool IsAppOpen = true;

        // Stopped by user?
        internal static bool IsUserStopped = false;

        // Error occurred during sync?
        internal static bool IsErrorStopped = false;

        // Sync finished, but with errors?
        internal static bool FinishedWithErrors = false;

        // Currently syncing?
        internal static bool IsRunning = false;

        // Sent client size to webserver?
        internal static bool IsSizeSend = false;

        // Use Client's filter
        internal static bool UseDediFilter = false;

        // Verify (compare) local files to remote.
        internal static bool VerifySync = false;

        // Number of times to run through verify
        internal static readonly int VerifyMaxCount = 2;
        #endregion

        #region How to sync -- settings
        // Ignore individual file errors
        internal static bool DoIgnoreSyncErrors = true;

        // Use server properties
        internal static bool UseServerProperties = true;

        // Compress files transfers (.zip)?
        internal static bool UseCompression = true;

        // Use HTTP instead of FTP
        internal static bool UseHTTP = true;

        internal enum ConnectionType
        {
            FtpPassive,
            FtpActive,
            Http
        }

        /// <summary>
        /// Kept in UseHTTP and FTP_Active, which UseFTP_Active and UseFTP_Passive read back.
        /// </summary>
        internal static ConnectionType UseConnectionType
        {
            get { return UseHTTP ? ConnectionType.Http : (FTP_Active ? ConnectionType.FtpActive : ConnectionType.FtpPassive); }
            set
            {
                UseHTTP = value == ConnectionType.Http;
                FTP_Active = value == ConnectionType.FtpActive;
            }
        }
        internal static bool UseFTP_Active => !UseHTTP && FTP_Active;
        internal static bool UseFTP_Passive => !UseHTTP && !FTP_Active;

        // Handling of local read-only files
        internal static NetHelper.ReadOnlyModes ReadOnlyMode = NetHelper.ReadOnlyModes.Ask;

        // A selected series asks the server's read-only handling
        internal static bool RemoteReadOnlyMode = false;

        // Configured maximum async threads (HTTP is more reliable)
        internal static readonly int HttpMaxThreads = 2;
        internal static readonly int FtpMaxThreads = 4;
        /// <summary>
        /// Chosen once from the initial UseHTTP value; changing UseHTTP later does not recompute
        /// the thread count.
        /// </summary>
        internal static int NumThreads = UseHTTP ? HttpMaxThreads : FtpMaxThreads;
        #endregion

        #region Settings keys
        // The keys the settings are written under (VerifySync: its menu handler's key)
        internal const string Const_Settings_Language = "User.GUI.Language";
        internal const string Const_Settings_AutoLoad = "SyncISI.Autoload";
        internal const string Const_Settings_Preview = "SyncISI.Preview";
        internal const string Const_Settings_Threads = "SyncISI.Threads";
        internal const string Const_Settings_UseCompression = "SyncISI.CompressionEnabled";
        internal static readonly string Const_Settings_VerifySync = h.dh.akb();
        // Hidden value (true: passive FTP): stands in with its name
        internal const string Const_Settings_ConnectionType = "Const_Settings_ConnectionType";
        #endregion

        #region Hashed password/Steam key
        // Hashed User Password
        internal static string PassString = Lang.GetString("phrEmptyString");

        // Hashed Steam64 ID
        internal static string SteamString = Lang.GetString("phrEmptyString");

        // Salt for authorized clients
        internal static readonly string[] _SyncSalt = new string[] { Lang.GetString("phrInvalidPassword01"),
                                                                     Lang.GetString("phrInvalidPassword02"),
                                                                     Lang.GetString("phrInvalidPassword03"),
                                                                     Lang.GetString("phrInvalidPassword04"),
                                                                     Lang.GetString("phrInvalidPassword05"),
                                                                     Lang.GetString("phrInvalidPassword06"),
                                                                     Lang.GetString("phrInvalidPassword07") };
        internal static readonly string SteamApi = Lang.GetString("phrEmptyString");
        #endregion

        #region Time checking/zones
        // Allow UTC time with config "UseUTC=1"
        internal static bool UseUTC = false;

        // Offset time compared to UTC (Local time vs server UTC), 0 to use local timezone...
        internal static double dTimezone = 0;

        // Time resolutions in ticks
        internal static long FileTimeResolutionServer = 1 * 1000;
        /// <summary>
        /// Ticks are 100 ns, so 1 * 1000 ticks is 0.1 ms and 10 * 1000000 ticks is 1 second.
        /// </summary>
        internal static long FileTimeResolutionLocal = 10 * 1000000;
        #endregion

        #region Speed enhancements... unzip status and speed tracking
        // Delay between downloads
        internal static int TimeBetweenDownloads = 500;

        // Compressed file size to check free space before download
        internal static long TotalFileSize = 0;

        // Total bytes transferred
        internal static long Transferred = 0;

        // Total download time
        internal static Stopwatch StartTime = new Stopwatch();

        // Total unzipped bytes
        internal static long TransUnzip = 0;

        // Files transferred
        internal static int NumFilesTransferred = 0;

        // Speed progress
        internal static DateTime SpeedTimer = DateTime.Now;
        internal static long SpeedBytes = 0;
        #endregion

        #region Sync Lists: Local files, Remote files, Delete Remote, Keep Local
        // Files cached...
        internal static HashSet<string> listLocal = new HashSet<string>();

        // File to download or send
        internal static Queue<FileObject> listSync = new Queue<FileObject>();

        // Files to delete remotely and .pre/checksums
        internal static HashSet<SyncFileExt> listDelete = new HashSet<SyncFileExt>();
        internal static HashSet<string> listDelDir = new HashSet<string>();

        // Files of the selected series to clean up in any case
        internal static HashSet<SyncFileExt> listForceCleanUpFiles = new HashSet<SyncFileExt>();

        // List of files to prevent deletion due to 'UnusedFiles=0' in INI
        internal static HashSet<string> listKeepFiles = new HashSet<string>();

        // Sync errors...
        internal static List<string> listSyncError = new List<string>();

        // For Sync sub-threads to messaging app...
        internal static Queue<string> listAsyncMsg = new Queue<string>();
        internal static List<long> listAsyncFilesize = new List<long>();
        internal static List<long> listAsyncFilesizeTransferred = new List<long>();

        internal static Dictionary<int, long> listTransferredSeriesSize = new Dictionary<int, long>();
        internal static Dictionary<int, long> listTransferredSeriesSizeZ = new Dictionary<int, long>();
        #endregion

        #region Message flow/order
        // Flag for synchronizing messaging and main thread
        internal static bool IsMessageShown = false;
        #endregion

        #region Silent operation or "headless" commands
        // Don't show dialog boxes, error dialogs go to server log (Silent update)...
        internal static bool Silent = false;

        // Attempt auto-update without prompt...
        internal static bool AutoSync = false;
        #endregion

        #region Quit by +args from clients/utilities
        internal static string AutoSyncSeries = "";
        internal static string AutoSyncPassword = "";
        #endregion

        #region Customer name filtering
        // Specify a customer to sync when config has multiple clients
        internal static string SeriesFilter = "";
        #endregion

        #region Readme index filter
        internal static readonly string ContentUpdateAvailableMarker = Lang.GetString("phrContentUpdateMarker");
        #endregion

        #region Logging & translation
        // TalroVelPro virtual log - Record actions/errors (appended to client log)
        internal static DebugLog Log = new DebugLog(false);

        // Printing error details (modals, status label)...
        internal static bool PrintStacktrace = IsBeta;

        // Log line colour of errors
        internal static Color HighliteColor = Color.Red;

        // Hidden value: stands in with its name
        internal static readonly string LogInfoCancel = "LogInfoCancel";

        // User locale
        internal static readonly CultureInfo UserCulture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Depends on UserCulture and Log being initialized first; null when the culture name has
        /// no region.
        /// </summary>
        internal static RegionInfo UserRegion = GetRegionInfo();
        #endregion

        #region Utils
        internal static readonly DateTime DATE_ZERO = DateTime.MinValue;
        /// <summary>
        /// Unix epoch in UTC, unlike the unspecified-kind epoch built in RetrieveLinkerTimestamp.
        /// </summary>
        internal static readonly DateTime DATE_UNIX = new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Utc);

        internal const string EmptyStr = "";
        internal const string EMPTY = EmptyStr;
        internal const string Const_Empty = EmptyStr;
        // Empty: it is the "no error" answer of HttpAccess.GetResponseErrorMessage
        internal const string MSG_NONE = EmptyStr;
        internal const string CR = "\r";
        internal const char LF = '\n';
        internal const char PIPE = '|';
        // Separator of remote paths
        internal const string SEP = "/";
        internal const string BACKSLASH = "\\";
        internal const string STR_DOUBLE_SLASH = "//";
        internal const string DASH = "-";
        internal const string WILDCARD = "*";
        internal const string STR_DOOTS = ":";
        internal const string STR_NTFS = "ntfs";
        internal const string STR_ZLIB = "zlib";
        internal const string STR_GZIP = "gzip";
        internal const string TempExtension = FileBase.TempExtension;

        // Lines that open and close a series in the file index (hidden values: each stands in with its name)
        internal const string START = "START";
        internal const string END = "END";

        // Results of HttpAccess.DownloadFile (hidden values: each stands in with its name)
        internal const string OK = "OK";
        internal const string ABORT = "ABORT";
        #endregion

        #region Common Functions
        internal static int GetMaxThreads()
        {
            return UseHTTP ? HttpMaxThreads : FtpMaxThreads;
        }

        /// <summary>
        /// Log lines for the start and the end of the calling method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetLogInfo()
        {
            return "> " + CallerName(new StackFrame(1)) + " ";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetLogInfoEnd()
        {
            return "< " + CallerName(new StackFrame(1)) + " ";
        }

        private static string CallerName(StackFrame frame)
        {
            MethodBase method = frame.GetMethod();
            return (method == null) ? EmptyStr : method.DeclaringType.Name + "." + method.Name;
        }

        private static string _AppVersion(string sStage)
        {
            Version vrs = new Version(Application.ProductVersion);

            // An empty stage string means a release build; any text means a staged build.
            if (sStage.Length > 0)
            {
                if (vrs.Revision > 0)
                    return string.Format(Lang.GetString("phrAppVersionBetaRev"), sStage, vrs.Build, vrs.Revision);
                else
                    return string.Format(Lang.GetString("phrAppVersionBeta"), sStage, vrs.Build);
            }
            else if (vrs.Major >= 8)
            {
                if (vrs.Revision > 0)
                    return String.Format(Lang.GetString("phrAppVersionMainRev"), vrs.Major, vrs.Minor, vrs.Build, vrs.Revision);
                else if (vrs.Build > 0)
                    return String.Format(Lang.GetString("phrAppVersionMainDot"), vrs.Major, vrs.Minor, vrs.Build);
                else if (vrs.Minor > 0)
                    return string.Format(Lang.GetString("phrAppVersionMain0"), vrs.Major, vrs.Minor);
                else
                    return string.Format(Lang.GetString("phrAppVersionMain00"), vrs.Major);
            }
            else
            {
                if (vrs.Revision > 0)
                    return String.Format(Lang.GetString("phrAppVersionMainRev"), vrs.Major - 3, vrs.Minor, vrs.Build, vrs.Revision);
                else if (vrs.Build > 0)
                    return String.Format(Lang.GetString("phrAppVersionMainDot"), vrs.Major - 3, vrs.Minor, vrs.Build);
                else if (vrs.Minor > 0)
                    return string.Format(Lang.GetString("phrAppVersionMain0"), vrs.Major - 3, vrs.Minor);
                else
                    return string.Format(Lang.GetString("phrAppVersionMain00"), vrs.Major - 3);
            }
        }

        /// <summary>
        /// Reads the PE linker timestamp of the calling assembly: the int at offset 60 locates the
        /// PE header, and the seconds-since-1970 value sits 8 bytes past it.
        /// </summary>
        private static DateTime RetrieveLinkerTimestamp()
        {
            string filePath = Assembly.GetCallingAssembly().Location;
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;
            // Only the first 2048 bytes are read, so the PE header must start within them.
            byte[] b = new byte[2048];
            Stream s = null;

            try
            {
                s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

            int i = BitConverter.ToInt32(b, c_PeHeaderOffset);
            int secondsSince1970 = BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
            // Starts as unspecified kind, so the later offset is added to get local time.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);
            // Only whole hours of the UTC offset are added; a +5:30 zone gains 5 hours.
            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
            return dt;
        }

        /// <summary>
        /// Returns null instead of throwing when the culture has no associated region, for example
        /// a neutral culture.
        /// </summary>
        private static RegionInfo GetRegionInfo()
        {
            try
            {
                return new RegionInfo(UserCulture.Name);
            }
            catch (Exception ex)
            {
                Log.Append(Lang.GetString("phrUnrecognizeRegionError") + UserCulture.Name, ex.Message);
            }
            return null;
        }
        #endregion
    }
}
