/*
 * Checks the request URLs built for the sync service: the index request carries the league's
 * login, the series id and the list type in its query, and file requests carry the scrambled file
 * name. Query splits a URL's query into names and values without URL-decoding them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalroVel.Sync;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;
using Xunit;

namespace TalroVel.Tests
{
    // Every request to the sync service is a URL with the league's login in its query.
    public class HttpUrlBuilderTests
    {
        private static Dictionary<string, string> Query(Uri uri)
        {
            // Splitting on the first '=' only keeps a value whole when it contains '=' itself, as
            // Base64 padding does; a repeated name would make ToDictionary throw.
            return uri.Query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
        }

        [Fact]
        public void IndexAndFileRequestsCarryLoginAndTheirData()
        {
            var league = new CustomerInfo(Path.Combine(Path.GetTempPath(), "none.ini")) { CustomerId = 17, FTP_Master_User = "league_user",
                FTP_Pass = "p@ss word", FTP_Host = "files.example", FTP_Master_Host = "files.example", Sim = "gsc" };
            // The two static settings are changed for this request and restored in finally, so
            // that other tests see them unchanged.
            bool useHttp = Vars.UseHTTP;
            string server = Vars.WebSync_IndexServer;
            try
            {
                Vars.UseHTTP = false;
                Vars.WebSync_IndexServer = "https://index.example/";
                Uri index = HttpUrlBuilder.GetIndexUri(league, 42, HttpUrlBuilder.SecuredListType.GameIndexDate);
                Assert.Equal(new Uri("https://index.example/" + Vars.WebSync_SyncIndex).AbsoluteUri, index.GetLeftPart(UriPartial.Path));
                var q = Query(index);
                Assert.Equal(new[] { "17", Base64.Encode("p@ss word"), "gsc", "42", Base64.Encode("files.example"), "0" },
                    new[] { q["ui"], q["up"], q["us"], q["sid"], q["host"], q["http"] });
                Assert.Equal(((int)HttpUrlBuilder.SecuredListType.GameIndexDate).ToString(), q["liststyp"]);
            }
            finally
            {
                Vars.UseHTTP = useHttp;
                Vars.WebSync_IndexServer = server;
            }

            Uri plain = HttpUrlBuilder.GetFileUri(league, "https://sync.example/", false, "GameData/ä.txt");
            Assert.Equal(new Uri("https://sync.example/" + Vars.WebSync_SyncFile).AbsolutePath, plain.AbsolutePath);
            // The file name is Base64 (UTF-8) with a random digit after every fifth character.
            string sfile = Query(plain)["sfile"];
            // The digits sit at indices 5, 11, 17 and so on; dropping them, as in "abcde7fghij3"
            // to "abcdefghij", must give the plain Base64 text.
            Assert.True(sfile.Where((c, i) => i % 6 == 5).All(char.IsDigit));
            Assert.Equal(Base64.EncodeUTF8("GameData/ä.txt"), new string(sfile.Where((c, i) => i % 6 != 5).ToArray()));

            // Compressed files come from another path; without an id the master user stands in.
            league.CustomerId = 0;
            Uri packed = HttpUrlBuilder.GetFileUri(league, "https://sync.example/", true, "GameData/ä.txt");
            Assert.Equal(new Uri("https://sync.example/" + Vars.WebSync_SyncZFile).AbsolutePath, packed.AbsolutePath);
            // With CustomerId 0, ui holds the master user in Base64, where before it held the
            // plain id "17".
            Assert.Equal(Base64.Encode("league_user"), Query(packed)["ui"]);
        }
    }
}
