namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Language keys of the error reports.
    /// </summary>
    internal static class LangCnf
    {
        public const string L_ERROR = "L_ERROR";
    }
}
