/*
 * Lets strings and dates call the Helper parsers, SHA-1 and date formatter as instance methods;
 * each one only forwards to Helper.
 */
using System;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Extension forms of the Helper parsers and formatters.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// As an extension, calling this on a null string does not throw at the call; the null goes
        /// on to Helper.
        /// </summary>
        public static int ParseInt(this string val, int defaultVal)
        {
            return Helper.ParseInt(val, defaultVal);
        }

        public static DateTime ParseDateTime(this string val, DateTime defaultVal)
        {
            return Helper.ParseDateTime(val, defaultVal);
        }

        public static string GetSHA1(this string textToHash)
        {
            return Helper.GetSHA1(textToHash);
        }

        public static string FormatDate(this DateTime date)
        {
            return Helper.FormatDate(date);
        }
    }
}
