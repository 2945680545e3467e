/*
 * Reads the installed .NET Framework 4.x release number from the registry and maps it to a version
 * string held in resources. GetDotNetVersion calls GetDotNetReleaseKey and checks thresholds from
 * highest to lowest, with a separate resource used when none matches.
 */
using TalroVel.Properties;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace TalroVel.Sync.Utils
{
    internal class DotNetVersion
    {
        [SuppressMessage("ReSharper", "ObsoleteInternalNetApiUsage")]
        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public static int GetDotNetReleaseKey()
        {
            // The 32-bit registry view is opened explicitly, so the same key is read whether the
            // process runs as 32- or 64-bit.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                // A missing key or Release value returns 0, which matches no threshold.
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    return (int)ndpKey.GetValue("Release");
                }
                return 0;
            }
        }

        [SuppressMessage("ReSharper", "IdentifierTypo")]
        public static System.Version GetDotNetVersion()
        {
            int release = GetDotNetReleaseKey();
            // The first threshold met wins. For example, 461900 fails 528040 and matches 461808.
            if (release >= 528040) return new System.Version(Resources.DotNetVersid_528040);
            if (release >= 461808) return new System.Version(Resources.DotNetVersid_461808);
            if (release >= 461308) return new System.Version(Resources.DotNetVersid_461308);
            if (release >= 460798) return new System.Version(Resources.DotNetVersid_460798);
            if (release >= 394802) return new System.Version(Resources.DotNetVersid_394802);
            if (release >= 394254) return new System.Version(Resources.DotNetVersid_394254);
            if (release >= 393295) return new System.Version(Resources.DotNetVersid_393295);
            if (release >= 379893) return new System.Version(Resources.DotNetVersid_379893);
            if (release >= 378675) return new System.Version(Resources.DotNetVersid_378675);
            if (release >= 378389) return new System.Version(Resources.DotNetVersid_378389);

            // Unlike the constructor calls above, TryParse turns an unparseable string into null
            // instead of an exception.
            return System.Version.TryParse(Resources.DotNetVersid_no_4_5_or_later, out System.Version version) ? version : null;
        }
    }
}
