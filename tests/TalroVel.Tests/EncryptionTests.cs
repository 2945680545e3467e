/*
 * Checks the string encryption used for league logins: text comes back only with the key it was
 * encrypted with, and CustomerInfo reads an encrypted login entry from a league ini into host,
 * user and password, or fails with an error when the entry was written with another key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using TalroVel.Sync;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Utils;
using Xunit;

namespace TalroVel.Tests
{
    // League files hold their login encrypted; a saved series password is encrypted too.
    public class EncryptionTests
    {
        [Fact]
        public void TextComesBackOnlyWithTheSameKey()
        {
            // The non-ASCII letter checks that the round trip keeps more than plain ASCII intact.
            string plain = "login|host.example|user|pässword|end";
            string cipher = Encryption.EncryptString(plain, "key one");

            Assert.NotEqual(plain, cipher);
            Assert.Equal(plain, Encryption.DecryptString(cipher, "key one"));
            string wrong = null;
            // A wrong key may throw CryptographicException or return other text; both leave wrong
            // unequal to plain, so either outcome passes.
            try { wrong = Encryption.DecryptString(cipher, "key two"); } catch (CryptographicException) { }
            Assert.NotEqual(plain, wrong);
        }

        [Fact]
        public void LeagueFileLoginIsReadWithTheProgramsKey()
        {
            // The test expects CustomerInfo to decrypt with a key built this way.
            string key = h.dh.bmx() + string.Join(h.dh.zj(), Vars.FTP_Pass_default) + h.dh.cxm();
            string login = h.dh.cxn() + "|files.example|league_user|secret|" + h.dh.cxo();
            // The GUID in the name keeps runs apart, and finally deletes the file even when an
            // assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "tv-enc-" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                File.WriteAllText(path, "[" + h.dh.apo() + "]\r\n" + h.dh.cxh() + "=" + Encryption.EncryptString(login, key) + "\r\n");
                var league = new CustomerInfo(path);
                Assert.True(league.ReadIni(true));
                Assert.Equal(new[] { "files.example", "league_user", "secret" }, new[] { league.FTP_Host, league.FTP_Master_User, league.FTP_Pass });

                File.WriteAllText(path, "[" + h.dh.apo() + "]\r\n" + h.dh.cxh() + "=" + Encryption.EncryptString(login, "another key") + "\r\n");
                var wrong = new CustomerInfo(path);
                Assert.False(wrong.ReadIni(true));
                Assert.Equal(Vars.Lang.GetString(h.dh.cxw()), wrong.Error);
                Assert.Equal(h.dh.zj(), wrong.FTP_Pass);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
