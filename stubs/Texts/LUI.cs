// Stand-in for the hidden text holder LUI (log and error texts of the skin handling in Style); the
// real texts are not part of this source. Each member returns its own name.
namespace TalroVel.Sync.Customer
{
    internal static class LUI
    {
        internal const string Log_Cap_SkinStartDownload = "Log_Cap_SkinStartDownload";
        internal const string Log_Err_SkinCantOpen = "Log_Err_SkinCantOpen";
        internal const string Log_Err_SkinDLError = "Log_Err_SkinDLError";
        internal const string Log_Err_SkinURLMissing = "Log_Err_SkinURLMissing";
        internal const string Log_Txt_SkinApplied = "Log_Txt_SkinApplied";
        internal const string Log_Txt_SkinLoaded = "Log_Txt_SkinLoaded";
        internal const string Log_Txt_SkinNotExists = "Log_Txt_SkinNotExists";
        internal const string Log_Txt_SkinReady = "Log_Txt_SkinReady";
        internal const string Txt_Err_DetailSep = "Txt_Err_DetailSep";
        internal const string Val_Err_RangePercentage = "Val_Err_RangePercentage";
    }
}
