using System;
using System.Text;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Base64 of a string's bytes. Encode and Decode use Encoding.Default, the system ANSI code
    /// page (as the hash helpers in Helper do); EncodeUTF8 takes the UTF-8 bytes instead.
    /// </summary>
    internal static class Base64
    {
        public static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(text));
        }

        public static string EncodeUTF8(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Text that is not Base64 throws a FormatException.
        /// </summary>
        public static string Decode(string text)
        {
            return Encoding.Default.GetString(Convert.FromBase64String(text));
        }
    }
}
