/*
 * Builds the request URIs the sync client sends to its index and main web servers, one method per
 * endpoint. Each method picks a base address from Vars and puts the customer's identity, password
 * and other query values into a dictionary. BuildUri then joins these values into the query
 * string. The "ui" value is the numeric customer id when it is above zero, otherwise the
 * Base64-encoded user name. File names pass through EncodeUrlParam before being placed in the
 * query.
 */
using System;
using System.Collections.Generic;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Net
{
    static class HttpUrlBuilder
    {
        /// <summary>
        /// Sent by GetIndexUri as "liststyp"; declaration order gives the numbers None 0,
        /// GameFilelist 1, GameIndexDate 2.
        /// </summary>
        public enum SecuredListType
        {
            None,
            GameFilelist,
            GameIndexDate
        }

        /// <summary>
        /// The host is the Base64 host name chosen through Vars.ForceMasterServer, and "liststyp"
        /// is the enum's GetHashCode, which for an int-backed enum equals its numeric value.
        /// </summary>
        public static Uri GetIndexUri(CustomerInfo customerInfo, int iSeriesID, SecuredListType securedListType)
        {
            return BuildUri(Vars.WebSync_IndexServer + Vars.WebSync_SyncIndex, new Dictionary<string, object>
            {
                { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true)) },
                { "up", Base64.Encode(customerInfo.FTP_Pass) },
                { "us", customerInfo.Sim },
                { "sid", iSeriesID },
                { "host", Base64.Encode(customerInfo.GetHostName(Vars.ForceMasterServer)) },
                { "dtz", Vars.dTimezone },
                { "liststyp", securedListType.GetHashCode() },
                { "http", Vars.UseHTTP ? 1 : 0 }
            }).Uri;
        }

        /// <summary>
        /// Unlike most builders here, the base address comes from the caller, and "index" is always
        /// sent as 1.
        /// </summary>
        public static Uri GetCfgUri(CustomerInfo customerInfo, string sBaseUrl)
        {
            return BuildUri(sBaseUrl + Vars.WebSync_SyncCfg, new Dictionary<string, object>
            {
                { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true)) },
                { "up", Base64.Encode(customerInfo.FTP_Pass) },
                { "us", customerInfo.Sim },
                { "dtz", Vars.dTimezone },
                { "index", 1 }
            }).Uri;
        }

        public static Uri GetSyncCheckUri(CustomerInfo customerInfo)
        {
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncCheck, new Dictionary<string, object>
            {
                { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true)) },
                { "up", Base64.Encode(customerInfo.FTP_Pass) },
                { "us", customerInfo.Sim },
                { "host", Base64.Encode(customerInfo.GetHost(Vars.ForceMasterServer)) },
                { "http", Vars.UseHTTP ? 1 : 0 }
            }).Uri;
        }

        public static Uri GetSkinUri(CustomerInfo customerInfo)
        {
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncSkin, new Dictionary<string, object>
            {
                { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true)) },
                { "up", Base64.Encode(customerInfo.FTP_Pass) }
            }).Uri;
        }

        /// <summary>
        /// Returns null when Vars.IsSizeSend is set or lTransferSize is zero or below, so callers
        /// must check for null; otherwise it reports both the raw and the compressed size for the
        /// series.
        /// </summary>
        public static Uri GetTransferSizeUri(CustomerInfo customerInfo, int iSeriesId, long lTransferSize, long lTransferSizeCompressed)
        {
            if (!Vars.IsSizeSend && lTransferSize > 0) {
                return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_BaseFolder + Vars.WebSync_SyncIndex, new Dictionary<string, object>
                {
                    { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true)) },
                    { "up", Base64.Encode(customerInfo.FTP_Pass) },
                    { "us", customerInfo.Sim },
                    { "sid", iSeriesId },
                    { "ts", lTransferSize },
                    { "host", Base64.Encode(customerInfo.GetHostName(Vars.ForceMasterServer)) },
                    { "dtz", Vars.dTimezone },
                    { "tsz", lTransferSizeCompressed },
                    { "http", Vars.UseHTTP ? 1 : 0 }
                }).Uri;
            }

            return null;
        }

        /// <summary>
        /// bCompressed selects the compressed-file endpoint over the plain one; the file name is
        /// UTF-8 Base64-encoded and digit-interleaved by EncodeUrlParam.
        /// </summary>
        public static Uri GetFileUri(CustomerInfo customerInfo, string sBaseUrl, bool bCompressed, string sFilename)
        {
            return BuildUri(sBaseUrl + (bCompressed ? Vars.WebSync_SyncZFile : Vars.WebSync_SyncFile), new Dictionary<string, object>
            {
                { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true)) },
                { "up", Base64.Encode(customerInfo.FTP_Pass) },
                { "us", customerInfo.Sim },
                { "sfile", EncodeUrlParam(sFilename, true) }
            }).Uri;
        }

        public static Uri GetCheckFileUri(CustomerInfo customerInfo, string sBaseUrl, string sFilename)
        {
            return BuildUri(sBaseUrl + Vars.WebSync_SyncCheckFile, new Dictionary<string, object>
            {
                { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true)) },
                { "up", Base64.Encode(customerInfo.FTP_Pass) },
                { "us", customerInfo.Sim },
                { "sfile", EncodeUrlParam(sFilename, true) }
            }).Uri;
        }

        /// <summary>
        /// Reads the global Vars.CurrentCustomer and its FTP_Master_User instead of taking a
        /// customer, and sends the UI language Base64-encoded.
        /// </summary>
        public static Uri GetReadmeUri(int seriesId)
        {
            return BuildUri(Vars.WebSync_IndexServer + Vars.WebSync_SyncReadme, new Dictionary<string, object>
            {
                { "ui", Vars.CurrentCustomer.CustomerId > 0 ? Vars.CurrentCustomer.CustomerId.ToString() : Base64.Encode(Vars.CurrentCustomer.FTP_Master_User) },
                { "up", Base64.Encode(Vars.CurrentCustomer.FTP_Pass) },
                { "sid", seriesId },
                { "lg", Base64.Encode(Vars.Lang.Language) }
            }).Uri;
        }

        public static Uri GetChangeLogUri(int seriesId)
        {
            return BuildUri(Vars.WebSync_IndexServer + Vars.WebSync_SyncChangeLog, new Dictionary<string, object>
            {
                { "ui", Vars.CurrentCustomer.CustomerId > 0 ? Vars.CurrentCustomer.CustomerId.ToString() : Base64.Encode(Vars.CurrentCustomer.FTP_Master_User) },
                { "up", Base64.Encode(Vars.CurrentCustomer.FTP_Pass) },
                { "sid", seriesId }
            }).Uri;
        }

        /// <summary>
        /// When Vars.UserRegion is null the region is sent as an empty string, still
        /// Base64-encoded.
        /// </summary>
        public static Uri GetCultureStatsUri(CustomerInfo customerInfo)
        {
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncCultureStats, new Dictionary<string, object>
            {
                { "ui", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.FTP_Master_User) },
                { "up", Base64.Encode(customerInfo.FTP_Pass) },
                { "lg", Base64.Encode(Vars.Lang.Language) },
                { "usrculture", Base64.Encode(Vars.UserCulture.Name) },
                { "usrregion", Base64.Encode(Vars.UserRegion != null ? Vars.UserRegion.EnglishName : string.Empty) }
            }).Uri;
        }

        public static Uri GetAnnouncementUri()
        {
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncAnnouncement, new Dictionary<string, object>
            {
                { "ui", Vars.CurrentCustomer.CustomerId > 0 ? Vars.CurrentCustomer.CustomerId.ToString() : Base64.Encode(Vars.CurrentCustomer.FTP_Master_User) },
                { "up", Base64.Encode(Vars.CurrentCustomer.FTP_Pass) }
            }).Uri;
        }

        /// <summary>
        /// Appends each pair as "&amp;key=value" using the value's default string form, with no
        /// escaping; replaceQuery decides whether any query already in url is kept.
        /// </summary>
        public static UriBuilder BuildUri(string url, Dictionary<string, object> queryDictionary, bool replaceQuery = true)
        {
            var uriBuilder = new UriBuilder(url);
            // With replaceQuery false the existing query, if any, becomes the prefix; otherwise it
            // is discarded.
            var result = replaceQuery ? string.Empty : string.IsNullOrEmpty(uriBuilder.Query) ? string.Empty : uriBuilder.Query;

            foreach (var kvpair in queryDictionary) {
                result += "&" + kvpair.Key + "=" + kvpair.Value;
            }

            // Strips the leading '?' carried over from an old query and the '&' before the first
            // pair; e.g. existing "?a=1" plus {b: 2} gives "?a=1&b=2", trimmed to "a=1&b=2". An
            // empty dictionary with replaceQuery true leaves an empty query.
            result = result.TrimStart(new[] { '?', '&' });
            uriBuilder.Query = result;

            return uriBuilder;
        }

        /// <summary>
        /// Base64-encodes the text, as UTF-8 when bUTF8 is set, then inserts a digit from
        /// rnd.Number(0, 9) after every full five-character block.
        /// </summary>
        public static string EncodeUrlParam(string sToEncode, bool bUTF8)
        {
            string result = string.Empty;
            string s = bUTF8 ? Base64.EncodeUTF8(sToEncode) : Base64.Encode(sToEncode);
            Rand rnd = new Rand();

            // Trace for a 12-character string "ABCDEFGHIJKL": i=0 adds "ABCDE" plus a digit, i=5
            // adds "FGHIJ" plus a digit, i=10 finds 15 > 12 and adds "KL" alone, giving 14
            // characters. When the length is a multiple of five, the last block still gets a
            // trailing digit.
            for (int i = 0; i < s.Length; i += 5) {
                if (i + 5 > s.Length) {                    
                    result += s.Substring(i);
                } else {
                    result += s.Substring(i, 5) + rnd.Number(0, 9);
                }
            }

            return result.Trim();
        }
    }
}
