namespace TalroVel
{
    /// <summary>
    /// Settings keys read when the main window is set up; each is the key its menu handler writes.
    /// </summary>
    internal static class SettingKey
    {
        public static readonly string UseConnectionHttp = h.dh.ako();
        public static readonly string UseConnectionFtpActive = h.dh.akp();
        public const string SelectedThreads = "SyncISI.Threads";
        public const string ReadonlyMode = "ReadonlyMode";
        public static readonly string ForceChecksums = h.dh.akt();
        public static readonly string ScanUtilitiesOnStartup = h.dh.aku();
    }
}
