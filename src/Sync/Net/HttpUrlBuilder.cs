/*
 * Builds request URIs for the sync web service by pairing a server base and an endpoint path from
 * Vars with a dictionary of single-letter query keys. Each Get method fills that dictionary from a
 * CustomerInfo or from Vars.CurrentCustomer, mostly passing text through Base64 encoding, and
 * hands it to BuildUri. BuildUri joins the pairs into the query string. EncodeUrl is used for file
 * names and inserts random numbers into their encoded form.
 */
using Sync.Customer;
using Sync.Utils;
using System;
using System.Collections.Generic;

namespace Sync.Net
{
    internal static class HttpUrlBuilder
    {
        /// <summary>
        /// Builds the entire Index URL with the URIBuilder
        /// It handles everything from the base url, queries, encoding, etc
        /// </summary>
public static Uri GetIndexUrl(CustomerInfo customerInfo, string sSeriesID, SecuredListType securedListType)
        {
            // B carries the numeric CustomerId when it is positive and the encoded user otherwise.
            // V is empty for a null or empty series ID; otherwise it is trimmed and lower-cased
            // before encoding, so " Abc " and "abc" give the same value. G is the enum's integer
            // value.
            return BuildUri(Vars.WebSync_IndexServer + Vars.WebSync_SyncIndex, new Dictionary<string, object>
            {
                {"B", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true))},
                {"P", Base64.Encode(customerInfo.FTP_Pass)},
                { "S", customerInfo.Sim},
                { "V", string.IsNullOrEmpty(sSeriesID) ? "" : Base64.Encode(sSeriesID.Trim().ToLowerInvariant())},
                { "A", Base64.Encode(customerInfo.GetHostName(Vars.ForceMasterServer))},
                { "T", Vars.dTimezone},
                { "G", (int) securedListType},
                { "H", Vars.UseHTTP ? 1 : 0}
            }).Uri;
        }

        public static Uri GetCfgUrl(CustomerInfo customerInfo, string sBaseUrl)
        {
            // Unlike the other builders, H is always 1 here instead of following Vars.UseHTTP, and
            // the base URL comes from the caller.
            return BuildUri(sBaseUrl + Vars.WebSync_SyncCfg, new Dictionary<string, object>
            {
                {"B", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true))},
                {"P", Base64.Encode(customerInfo.FTP_Pass)},
                { "S", customerInfo.Sim},
                { "T", Vars.dTimezone},
                { "H", 1}
            }).Uri;
        }

        public static Uri GetSyncCheckUrl(CustomerInfo customerInfo)
        {
            // Uses GetHost for A, where the index and transfer-size URLs use GetHostName.
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncCheck, new Dictionary<string, object>
            {
                {"B", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true))},
                {"P", Base64.Encode(customerInfo.FTP_Pass)},
                { "S", customerInfo.Sim},
                { "A", Base64.Encode(customerInfo.GetHost(Vars.ForceMasterServer))},
                { "H", Vars.UseHTTP ? 1 : 0}
            }).Uri;
        }

        public static Uri GetSkinUrl(CustomerInfo customerInfo)
        {
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncSkin, new Dictionary<string, object>
            {
                {"B", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true))},
                {"P", Base64.Encode(customerInfo.FTP_Pass)}
            }).Uri;
        }

        /// <summary>
        /// Gets the URL of the transfer size update
        /// </summary>
        public static Uri GetTransferSizeUrl(CustomerInfo customerInfo, string sSeriesID, long lTransferSize, long lTransferSizeCompressed)
        {
            // Returns null when Vars.IsSizeSend is already set or the size is zero or negative, so
            // callers must check for null before use.
            if (!Vars.IsSizeSend && lTransferSize > 0)
            {
                // Z carries the plain transfer size and Y the compressed one; the path adds
                // WebSync_BaseFolder before the index endpoint.
                return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_BaseFolder + Vars.WebSync_SyncIndex, new Dictionary<string, object>
                {
                    {"B", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true))},
                    {"P", Base64.Encode(customerInfo.FTP_Pass)},
                    { "S", customerInfo.Sim},
                    { "V", string.IsNullOrEmpty(sSeriesID) ? "" : Base64.Encode(sSeriesID.Trim().ToLowerInvariant())},
                    { "Z", lTransferSize},
                    { "A", Base64.Encode(customerInfo.GetHostName(Vars.ForceMasterServer))},
                    { "T", Vars.dTimezone},
                    { "Y", lTransferSizeCompressed},
                    { "H", Vars.UseHTTP ? 1 : 0}
                }).Uri;
            }

            return null;
        }

        /// <summary>
        /// Gets the URL of a file, plain or compressed
        /// </summary>
        public static Uri GetFileUrl(CustomerInfo customerInfo, string sBaseUrl, bool bCompressed, string sFilename)
        {
            // B is always the encoded user here, without the CustomerId preference of the other
            // builders. The file name goes through EncodeUrl with UTF-8, and bCompressed only
            // picks the endpoint path.
            return BuildUri(sBaseUrl + (bCompressed ? Vars.WebSync_SyncZFile : Vars.WebSync_SyncFile), new Dictionary<string, object>
            {
                {"B", Base64.Encode(customerInfo.GetUser(true))},
                {"P", Base64.Encode(customerInfo.FTP_Pass)},
                { "S", customerInfo.Sim},
                { "A", EncodeUrl(sFilename, true)}
            }).Uri;
        }

        public static Uri GetCheckFileUrl(CustomerInfo customerInfo, string sBaseUrl, string sFilename)
        {
            // Same query as GetFileUrl, except that B prefers a positive CustomerId.
            return BuildUri(sBaseUrl + Vars.WebSync_SyncCheckFile, new Dictionary<string, object>
            {
                {"B", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.GetUser(true))},
                {"P", Base64.Encode(customerInfo.FTP_Pass)},
                { "S", customerInfo.Sim},                
                { "A", EncodeUrl(sFilename, true)}
            }).Uri;
        }

        public static Uri GetReadmeUrl(int seriesId)
        {
            // Reads the customer from Vars.CurrentCustomer and falls back to FTP_Master_User
            // rather than GetUser(true). V is the integer series ID, not encoded.
            return BuildUri(Vars.WebSync_IndexServer + Vars.WebSync_SyncReadme, new Dictionary<string, object>
            {
                { "B", Vars.CurrentCustomer.CustomerId > 0 ? Vars.CurrentCustomer.CustomerId.ToString() : Base64.Encode(Vars.CurrentCustomer.FTP_Master_User)},
                { "P", Base64.Encode(Vars.CurrentCustomer.FTP_Pass)},
                { "V", seriesId },
                { "L", Base64.Encode(Vars.Lang.Language) }
            }).Uri;
        }

        public static Uri GetChangeLogUrl(int seriesId)
        {
            return BuildUri(Vars.WebSync_IndexServer + Vars.WebSync_SyncChangeLog, new Dictionary<string, object>
            {
                { "B", Vars.CurrentCustomer.CustomerId > 0 ? Vars.CurrentCustomer.CustomerId.ToString() : Base64.Encode(Vars.CurrentCustomer.FTP_Master_User)},
                { "P", Base64.Encode(Vars.CurrentCustomer.FTP_Pass)},
                { "V", seriesId }
            }).Uri;
        }

        public static Uri GetCultureStatsUri(CustomerInfo customerInfo)
        {
            // R falls back to an encoded empty string when Vars.UserRegion is null.
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncCultureStats, new Dictionary<string, object>
            {
                {"B", customerInfo.CustomerId > 0 ? customerInfo.CustomerId.ToString() : Base64.Encode(customerInfo.FTP_Master_User)},
                {"P", Base64.Encode(customerInfo.FTP_Pass)},
                { "L", Base64.Encode(Vars.Lang.Language)},
                { "Q", Base64.Encode(Vars.UserCulture.Name)},
                { "R", Base64.Encode(Vars.UserRegion != null ? Vars.UserRegion.EnglishName : "")}
            }).Uri;
        }

        public static Uri GetAnnouncementUrl()
        {
            return BuildUri(Vars.WebSync_MainServer + Vars.WebSync_SyncAnnouncement, new Dictionary<string, object>
            {
                { "B", Vars.CurrentCustomer.CustomerId > 0 ? Vars.CurrentCustomer.CustomerId.ToString() : Base64.Encode(Vars.CurrentCustomer.FTP_Master_User)},
                { "P", Base64.Encode(Vars.CurrentCustomer.FTP_Pass)}
            }).Uri;
        }

        public static UriBuilder BuildUri(string url, Dictionary<string, object> queryDictionary, bool replaceQuery = true)
        {
            var uriBuilder = new UriBuilder(url);
            // With replaceQuery true, any query already in url is dropped. Otherwise it is kept,
            // including the leading '?' that UriBuilder.Query returns.
            var query = replaceQuery ? "" : string.IsNullOrEmpty(uriBuilder.Query) ? "" : uriBuilder.Query;

            foreach (var kvp in queryDictionary)
            {
                // Each pair is appended as &key=value using the value's string form, with no
                // escaping in this loop.
                query += $"&{kvp.Key}={kvp.Value}";
            }

            // Strips the first '&' and any kept '?', because the Query setter adds its own '?'.
            // For example, {B=5, P=x} becomes B=5&P=x, and a kept ?a=1 becomes a=1&B=5.
            query = query.TrimStart(new char[] { '?', '&' });

            uriBuilder.Query = query;

            return uriBuilder;
        }

        /// <summary>
        /// Encode the specified sToEncode in Base64
        /// Add a random digit after every 5 characters
        /// </summary>
        public static string EncodeUrl(string sToEncode, bool bUTF8)
        {
            string sReturn = "";
            // GetFileUrl and GetCheckFileUrl pass true, which selects Base64.EncodeUTF8.
            if (bUTF8)
                sReturn = Base64.EncodeUTF8(sToEncode);
            else
                sReturn = Base64.Encode(sToEncode);

            string sPage = sReturn;
            sReturn = "";
            int i = 0;
            var rand = new Sync.Utils.Rand();
            // Walks the encoded text in 5-character steps: 12 characters give ABCDE plus a random
            // number, FGHIJ plus a random number, then KL. A tail shorter than five gets nothing
            // added. When the length is a multiple of five, as with 10, the last chunk is followed
            // by a number too. Because of the random numbers, the same input can give a different
            // result on each call.
            for (i = 0; i < sPage.Length; i += 5)
            {
                if (i + 5 > sPage.Length)
                    sReturn += sPage.Substring(i);
                else
                    sReturn += sPage.Substring(i, 5) + rand.Number(0, 9);
            }
            return sReturn.Trim();
        }

        /// <summary>
        /// Sent as its integer value in the G key of GetIndexUrl.
        /// </summary>
        public enum SecuredListType
        {
            None = 0,
            GameFilelist = 1,
            GameIndexDate = 2
        }
    }
}
