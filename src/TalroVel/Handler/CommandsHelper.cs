namespace TalroVel.Handler
{
    /// <summary>
    /// Names used by the main window while it is built: log markers, language keys and the
    /// settings keys it reads (the same keys its menu handlers write).
    /// </summary>
    internal static class CommandsHelper
    {
        // log markers
        public const string SubStart = "SubStart";
        public const string SubEnd = "SubEnd";

        // settings keys
        public static readonly string UseSeriesFilter = h.dh.ajp();
        public const string iRiniFile = "SyncISI.LastCustomer";
        public static readonly string DebugMode = h.dh.aka();
        public static readonly string VerifySyncKey = h.dh.akb();
        public static readonly string FptMinPort = h.dh.akc();
        public static readonly string FtpMaxPort = h.dh.akd();

        // the Start button's caption, and its suffix in dedicated-server mode (as the menu toggle writes them)
        public static readonly string LetsDrive = h.dh.ajy();
        public static readonly string DediFilter = h.dh.ajz();

        // language keys
        public const string Loading = "Loading";
        public const string AppCaption = "AppCaption";
        public const string GamesText = "GamesText";
        public const string SyncText = "SyncText";
        public const string StartFolder = "StartFolder";
        public const string BaseFolder = "BaseFolder";
        public const string ProgramDir = "ProgramDir";
        public const string CustomSkinDir = "CustomSkinDir";
        public const string TalroVelDocDir = "TalroVelDocDir";
        public const string SavedGamesDir = "SavedGamesDir";
        public const string UserDataDir = "UserDataDir";
        public const string PassString = "PassString";
        public const string SteamString = "SteamString";
        public const string MenuTools = "MenuTools";
        public const string MissingIni = "MissingIni";
        public const string DownloadingSeriesList = "DownloadingSeriesList";
        public const string SyncReport = "SyncReport";
        public const string SeriesCouldNotBeParsed = "SeriesCouldNotBeParsed";
        public const string Check = "Check";
        public const string Done = "Done";
        public const string StoppedByUser = "StoppedByUser";
        public const string StoppedByError = "StoppedByError";
    }
}
