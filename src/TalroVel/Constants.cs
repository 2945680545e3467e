/*
 * Holds shared line-break strings, the resize button captions and settings keys, some of them
 * taken from SettingKey and some from method calls.
 */
using System;

namespace TalroVel
{
    internal static class Constants
    {
        public const string vbCr = "\r";
        public const string vbLf = "\n";
        public const string vbCrLf = "\r\n";
        /// <summary>
        /// Unlike vbCrLf, this follows the platform running the code.
        /// </summary>
        public static readonly string NEW_LINE = Environment.NewLine;
        public const string EMPTY = "";
        public const string ERROR = "ERROR";

        // caption of the list resize button: what the next click does
        public const string BIGGER = "▼";
        public const string SMALLER = "▲";

        // settings keys
        public const string READONLY_MODE = SettingKey.ReadonlyMode;
        public static readonly string SETTING_SCANNING_UTILITIES_ON_STARTUP = SettingKey.ScanUtilitiesOnStartup;
        public static readonly string SETTING_STEAM_USERID = h.dh.avd();
        public static readonly string SETTING_STEAM_ACCOUNTNAME = h.dh.ave();
        public static readonly string SETTING_STEAM_DISPLAYNAME = h.dh.avf();

        // section of the customer INI
        public const string SECTION_STEAM = "SECTION_STEAM";
    }
}
