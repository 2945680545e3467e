namespace TalroVel
{
    internal static class Language
    {
        /// <summary>
        /// Name in the tag of the join menu's "do not join a server" item.
        /// </summary>
        public const string LANG_DO_NOT_CHANGE = "disabled";
    }
}
