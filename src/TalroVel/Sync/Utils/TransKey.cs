namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Language keys of the message boxes.
    /// </summary>
    internal static class TransKey
    {
        public const string ERROR = "ERROR";
    }
}
