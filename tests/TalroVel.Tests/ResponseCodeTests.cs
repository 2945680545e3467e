/*
 * Checks how HttpAccess turns a raw service answer into a response code and how each code maps to
 * the message shown. It also checks how a NEXT answer switches the sync server. That test changes
 * the global WebSync_Number and WebSync_Base and restores both in finally.
 */
using System;
using TalroVel.Sync;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;
using Xunit;
using Code = TalroVel.Sync.Net.HttpAccess.HttpResponseCode;

namespace TalroVel.Tests
{
    // The sync service answers with a four-digit code in front, the HTTP layer with "#NNN";
    // start-up and sync show the message that belongs to it.
    public class ResponseCodeTests
    {
        /// <summary>
        /// 0413 and 0423 both give Locked, and text after the four digits is ignored. An answer
        /// with no leading code, such as a START list, counts as OK, and null gives MalformedURL.
        /// </summary>
        [Theory]
        [InlineData("0401 bad password", (int)Code.WrongPass)]
        [InlineData("0300", (int)Code.WrongUser)]
        [InlineData("0200:2030-01-02 03:04:05", (int)Code.Expired)]
        [InlineData("0400", (int)Code.NotActive)]
        [InlineData("0413", (int)Code.Locked)]
        [InlineData("0423", (int)Code.Locked)]
        [InlineData("0000 failure", (int)Code.SystemError)]
        [InlineData("0404", (int)Code.NoContent)]
        [InlineData("0001", (int)Code.OK)]
        [InlineData("#500) Internal Server Error.", (int)Code.SystemError)]
        [InlineData("START series\nfile|1|2\nEND", (int)Code.OK)]
        [InlineData(null, (int)Code.MalformedURL)]
        public void ResponseTextGivesItsCode(string response, int expected)
        {
            Assert.Equal((Code)expected, HttpAccess.GetResponseErrorCode(response));
        }

        [Fact]
        public void EachCodeHasItsMessage()
        {
            Func<Code, string, string> message = HttpAccess.GetResponseErrorMessage;
            Assert.Equal(Vars.MSG_NONE, message(Code.OK, "0001"));
            Assert.Equal(Vars.Lang.GetString("error_wrong_pass"), message(Code.WrongPass, "0401"));
            Assert.Equal(Vars.Lang.GetString("error_server_locked"), message(Code.Locked, "0423"));
            Assert.Equal(Vars.Lang.GetString("error_server_01", "0000 x"), message(Code.SystemError, "0000 x"));
            // The expiry time after the colon is read as UTC and shown in local time in the
            // message.
            Assert.Equal(Vars.Lang.GetString("error_subscription_expired", new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc).ToLocalTime().FormatDate()),
                message(Code.Expired, "0200:2030-01-02 03:04:05"));
            // Any other HTTP status: the server's own text after "#NNN".
            Assert.Equal(") Bad Gateway.", message((Code)502, "#502) Bad Gateway."));
            // A good answer goes through the check unchanged.
            Assert.Equal("START x\nEND", HttpAccess.CheckUrlResponse("START x\nEND"));
        }

        [Fact]
        public void NextAnswerMovesToTheNextServer()
        {
            int number = Vars.WebSync_Number;
            string webBase = Vars.WebSync_Base;
            try
            {
                Vars.WebSync_Number = 0;
                // An ordinary answer gives OK. #NEXT moves the server index from 0 to 1 and
                // rebuilds WebSync_Base from entry 1 of WebSync_Domains plus WebSync_BaseFolder.
                Assert.Equal(HttpAccess.HttpAccessResponse.OK, HttpAccess.TryNextServer("0001 data"));
                Assert.Equal(HttpAccess.HttpAccessResponse.NEXT, HttpAccess.TryNextServer("#NEXT|busy"));
                Assert.Equal(1, Vars.WebSync_Number);
                Assert.Equal(Vars.WebSync_Domains[1] + Vars.WebSync_BaseFolder, Vars.WebSync_Base);
            }
            finally
            {
                Vars.WebSync_Number = number;
                Vars.WebSync_Base = webBase;
            }
        }
    }
}
