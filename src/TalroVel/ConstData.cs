/*
 * Holds the string keys that start-up code matches or looks up: command-line switch names,
 * settings keys and language keys for start-up and HTTPS repair messages. All members are
 * compile-time constants except SettingsKeyDebug, which is filled from a method call once, when
 * the class is first used.
 */
namespace TalroVel
{
    /// <summary>
    /// Names used by Program: the command-line switches (as the help text shows them, written
    /// after "/" or "-"), the settings keys it reads, and the language keys and messages of
    /// start-up.
    /// </summary>
    internal static class ConstData
    {
        // command-line switches
        public const string Param_Help = "Param_Help";
        /// <summary>
        /// The switches vary: the help, HTTPS and language-file switches hold their own constant
        /// names as values, while these others hold short text.
        /// </summary>
        public const string Param_HelpShort = "h";
        public const string Param_HelpShort2 = "h2";
        public const string Param_Https = "Param_Https";
        public const string Param_Debug = "debug";
        public const string Param_NoUpdate = "noUpd";
        public const string Param_AutoSync = "sync";
        public const string Param_Series = "ser";
        public const string Param_Password = "pass";
        public const string Param_INI = "ini";
        public const string Param_Templates = "template";
        public const string Param_LangFile = "Param_LangFile";

        /// <summary>
        /// Like the language keys below, these two hold their own constant names as values.
        /// </summary>
        public const string ParamIsSet = "ParamIsSet";
        public const string ParamNotSet = "ParamNotSet";

        // settings keys, the same ones the main window reads and writes
        public const string SettingsKeyLanguage = "User.GUI.Language";
        /// <summary>
        /// This is static readonly because a method call gives its value. It cannot appear where C#
        /// needs a compile-time constant, such as a case label or an attribute argument.
        /// </summary>
        public static readonly string SettingsKeyDebug = h.dh.aka();

        // language keys
        public const string AutoSyncSeriesEmpty = "AutoSyncSeriesEmpty";
        public const string AutoSyncPassEmpty = "AutoSyncPassEmpty";
        public const string SyncIniNotFound = "SyncIniNotFound";
        public const string CommandLineLanguageFileError = "CommandLineLanguageFileError";
        public const string StartApplication = "StartApplication";
        public const string UpdateFilesLocalize = "UpdateFilesLocalize";
        public const string ReadFiles = "ReadFiles";
        public const string ReadingCustomer = "ReadingCustomer";
        public const string ReadCustomerError = "ReadCustomerError";
        public const string ReadCustomerFinished = "ReadCustomerFinished";
        public const string AutoUpdateCheck = "AutoUpdateCheck";
        public const string AutoUpdateUpdateCheck = "AutoUpdateUpdateCheck";
        public const string AutoUpdateError = "AutoUpdateError";
        public const string AutoUpdateShowDetails = "AutoUpdateShowDetails";
        public const string AutoUpdateDetails = "AutoUpdateDetails";
        public const string AutoUpdateDoSkip = "AutoUpdateDoSkip";
        public const string AutoUpdateDoUpdate = "AutoUpdateDoUpdate";
        public const string AutoUpdateFinish = "AutoUpdateFinish";

        // messages of the HTTPS/TLS repair
        public const string FixHttpsWarning = "FixHttpsWarning";
        public const string FixHttpsNothing = "FixHttpsNothing";
        public const string FixHttpsOK = "FixHttpsOK";
        public const string FixHttpsError = "FixHttpsError";
        public const string FixHttpsNeedsAdmin = "FixHttpsNeedsAdmin";
    }
}
