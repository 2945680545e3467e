using System;
using System.Security.Principal;
using Microsoft.Win32;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// What Windows reports about elevation and UAC. On other platforms there is no UAC, and the
    /// process counts as elevated when Mono reports the user in the administrators' role (root).
    /// </summary>
    internal static class UacHelper
    {
        private const string UacRegistryKey = @"Software\Microsoft\Windows\CurrentVersion\Policies\System";
        private const string UacRegistryValue = "EnableLUA";

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Windows Vista or later (NT 6 and up), the versions that have UAC.
        /// </summary>
        public static bool IsReallyVista
        {
            get { return IsWindows && Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// UAC is on when the EnableLUA policy value is set and not 0.
        /// </summary>
        public static bool IsUacEnabled
        {
            get
            {
                if (!IsReallyVista)
                {
                    return false;
                }
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UacRegistryKey, false))
                    {
                        return key != null && Convert.ToInt32(key.GetValue(UacRegistryValue, 0)) != 0;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The process runs with administrator rights; under UAC only an elevated process has
        /// the administrators group in its token.
        /// </summary>
        public static bool IsProcessElevated
        {
            get
            {
                try
                {
                    using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                    {
                        return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
