/*
 * Unlike string.Empty, Globals.String.Empty is a const, so it can be used in switch cases and
 * attribute arguments.
 */
namespace TalroVel.Sync.Utils
{
    internal static class Globals
    {
        internal static class String
        {
            public const string Empty = "";
        }
    }
}
