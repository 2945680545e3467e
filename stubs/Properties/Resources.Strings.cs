// Stand-in for the string resources of TalroVel.Properties.Resources; the real texts are not part of
// this source. Each member returns its own name, except where the name states the value: vbCrLf,
// vbTab, vbNullString, Colon, rsColon, declTrue/declFalse.
namespace TalroVel.Properties
{
    internal sealed partial class Resources
    {
        internal static string vbCrLf { get { return "\r\n"; } }
        internal static string vbTab { get { return "\t"; } }
        internal static string vbNullString { get { return ""; } }
        internal static string Colon { get { return ":"; } }
        internal static string rsColon { get { return ":"; } }
        internal static string declTrue { get { return "True"; } }
        internal static string declFalse { get { return "False"; } }
        /// <summary>
        /// A generated Resources class reads each string through its ResourceManager for the
        /// culture in use, so the text can change with the language. These stubs return one fixed
        /// string whatever the culture.
        /// </summary>
        internal static string Parenthesis { get { return "Parenthesis"; } }
        internal static string panel_divider { get { return "panel_divider"; } }
        internal static string sDownload { get { return "sDownload"; } }
        internal static string userLang { get { return "userLang"; } }
        internal static string Err_ { get { return "Err_"; } }
        internal static string Err_Number { get { return "Err_Number"; } }
        internal static string Function { get { return "Function"; } }
        internal static string M_Config_Autoload_Msg { get { return "M_Config_Autoload_Msg"; } }
        internal static string M_Config_Preview_Msg { get { return "M_Config_Preview_Msg"; } }
        internal static string M_Config_Main_Server_FTP_Msg { get { return "M_Config_Main_Server_FTP_Msg"; } }
        internal static string M_Config_Disable_Alt_Server_FTP_Msg { get { return "M_Config_Disable_Alt_Server_FTP_Msg"; } }
        internal static string M_Config_Enable_Alt_Server_FTP_Msg { get { return "M_Config_Enable_Alt_Server_FTP_Msg"; } }
        internal static string M_Sync_Num_Threads_Msg { get { return "M_Sync_Num_Threads_Msg"; } }
        internal static string M_Sync_OK_Cancel_Msg { get { return "M_Sync_OK_Cancel_Msg"; } }
        internal static string M_Sync_OK_Start_Sync_Msg { get { return "M_Sync_OK_Start_Sync_Msg"; } }
        internal static string DotNetVersid_528040 { get { return "DotNetVersid_528040"; } }
        internal static string DotNetVersid_461808 { get { return "DotNetVersid_461808"; } }
        internal static string DotNetVersid_461308 { get { return "DotNetVersid_461308"; } }
        internal static string DotNetVersid_460798 { get { return "DotNetVersid_460798"; } }
        internal static string DotNetVersid_394802 { get { return "DotNetVersid_394802"; } }
        internal static string DotNetVersid_394254 { get { return "DotNetVersid_394254"; } }
        internal static string DotNetVersid_393295 { get { return "DotNetVersid_393295"; } }
        internal static string DotNetVersid_379893 { get { return "DotNetVersid_379893"; } }
        internal static string DotNetVersid_378675 { get { return "DotNetVersid_378675"; } }
        internal static string DotNetVersid_378389 { get { return "DotNetVersid_378389"; } }
        internal static string DotNetVersid_no_4_5_or_later { get { return "DotNetVersid_no_4_5_or_later"; } }
    }
}
