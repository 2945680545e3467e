// Stand-in for the language texts the FTP transfer fetches by number (Vars.Lang.GetString(int) and
// GetStringIf(int, ...)); the real keys are not part of this source. Id n stands for the language
// key "GetString" followed by n, which, having no text, resolves to itself.
namespace TalroVel.Sync.Net
{
    internal static class LocaleIds
    {
        internal static string GetString(this TalroVel.Sync.Locale.Locale lang, int id, params object[] args)
        {
            return lang.GetString("GetString" + id, args);
        }

        internal static string GetStringIf(this TalroVel.Sync.Locale.Locale lang, int id, bool condition, string prepend, string append, params object[] args)
        {
            return lang.GetStringIf("GetString" + id, condition, prepend, append, args);
        }
    }
}
