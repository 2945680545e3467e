/*
 * Checks how SteamInfo picks a platform account from loginusers.vdf and confirms it against
 * config.vdf. Each test gets a SteamInfo built without its constructor, with its folder property
 * pointed at a fresh temp folder and Clear called to set its state. Tests then write VDF files
 * there and read the load or check result. xUnit creates one instance per test, so each test gets
 * its own folder, removed in Dispose.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using TalroVel.Sync;
using TalroVel.Sync.Steam;
using Xunit;

namespace TalroVel.Tests
{
    // A series bound to platform accounts syncs only for the account found in loginusers.vdf (the
    // saved one if named) and confirmed by config.vdf in the client's config folder.
    public class SteamInfoTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tv-steam-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// GetUninitializedObject skips the constructor, so fields are set only by the reflection
        /// below and Clear.
        /// </summary>
        private readonly SteamInfo _steam = (SteamInfo)FormatterServices.GetUninitializedObject(typeof(SteamInfo));

        public SteamInfoTests()
        {
            Directory.CreateDirectory(_dir);
            // The client's folder comes from the registry; here it is the temp folder.
            typeof(SteamInfo).GetField("<SteamPath>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_steam, _dir);
            _steam.Clear();
        }

        public void Dispose() { Directory.Delete(_dir, true); }

        private static string User(string id, string account, int mostRecent, long timestamp)
        {
            // One VDF user block: the id as block name, AccountName, PersonaName as the
            // upper-cased account, the MostRecent flag, and the login time as Unix seconds.
            return $"\"{id}\"\n{{\n\t\"AccountName\"\t\"{account}\"\n\t\"PersonaName\"\t\"{account.ToUpperInvariant()}\"\n"
                + $"\t\"MostRecent\"\t\"{mostRecent}\"\n\t\"Timestamp\"\t\"{timestamp}\"\n}}\n";
        }

        private void Write(string file, string text) => File.WriteAllText(Path.Combine(_dir, file), text);

        private void LoginUsers(params string[] users) => Write("loginusers.vdf", "\"users\"\n{\n" + string.Concat(users) + "}\n");

        [Fact]
        public void MostRecentUserWinsThenTheLatestLoginUnlessOneIsNamed()
        {
            string first = User("76561190000000001", "first", 0, 100), second = User("76561190000000002", "second", 0, 200);

            // third has MostRecent 1, so it wins over second even though its timestamp, 150, is
            // earlier than 200.
            LoginUsers(first, second, User("76561190000000003", "third", 1, 150));
            Assert.Equal(SteamInfo.Result.OK, _steam.LoadFromLoginUsers());
            Assert.Equal(76561190000000003UL, _steam.SteamId);
            Assert.Equal(new[] { "third", "THIRD" }, new[] { _steam.AccountName, _steam.PersonaName });
            Assert.True(_steam.MostRecent);
            // LastLogin is the timestamp counted in seconds from DATE_UNIX: here 150 seconds after
            // it.
            Assert.Equal(Vars.DATE_UNIX.AddSeconds(150), _steam.LastLogin);

            LoginUsers(first, second);
            Assert.Equal(SteamInfo.Result.OK, _steam.LoadFromLoginUsers());
            // With no MostRecent flag set, the latest timestamp, 200, picks second, and MostRecent
            // reads false.
            Assert.Equal("second", _steam.AccountName);
            Assert.False(_steam.MostRecent);

            // A named account beats both rules. An unknown name gives NotFound and leaves
            // AccountName empty.
            Assert.Equal(SteamInfo.Result.OK, _steam.LoadFromLoginUsers("first"));
            Assert.Equal(76561190000000001UL, _steam.SteamId);
            Assert.Equal(SteamInfo.Result.NotFound, _steam.LoadFromLoginUsers("nobody"));
            Assert.Equal(string.Empty, _steam.AccountName);
        }

        [Fact]
        public void MissingBrokenOrSignedOutLoginFileGivesNoAccount()
        {
            // With no loginusers.vdf at all the result is Error, and LastError holds the
            // not-installed text.
            Assert.Equal(SteamInfo.Result.Error, _steam.LoadFromLoginUsers());
            Assert.Equal(Vars.Lang.GetString("ERROR_STEAM_NO_INSTALL"), _steam.LastError);
            // An id of 0 gives LoginRequired even when marked most recent.
            LoginUsers(User("0", "first", 1, 100));
            Assert.Equal(SteamInfo.Result.LoginRequired, _steam.LoadFromLoginUsers());
            // A file cut off before its braces close gives Error.
            Write("loginusers.vdf", "\"users\"\n{\n\t\"1\"\n\t{\n");
            Assert.Equal(SteamInfo.Result.Error, _steam.LoadFromLoginUsers());
        }

        [Fact]
        public void ConfigConfirmsTheAccountWithItsId()
        {
            LoginUsers(User("76561190000000002", "second", 1, 200));
            Assert.Equal(SteamInfo.Result.OK, _steam.LoadFromLoginUsers());

            // Key spelling differs between client versions.
            string config = "\"InstallConfigStore\" { \"Software\" { \"valve\" { \"Steam\" { \"Accounts\" {\n"
                + " \"other\" { \"SteamID\" \"76561190000000009\" }\n \"second\" { \"steamid\" \"76561190000000002\" }\n} } } } }\n";
            // The loaded account's entry must carry the same id as SteamId; another account's
            // entry does not count.
            Write("config.vdf", config);
            Assert.Equal(SteamInfo.Result.OK, _steam.CheckWithConfig());
            // A different id, or no Accounts section, gives NotVerified; a missing config.vdf
            // gives Error.
            Write("config.vdf", config.Replace("76561190000000002", "76561190000000003"));
            Assert.Equal(SteamInfo.Result.NotVerified, _steam.CheckWithConfig());
            Write("config.vdf", "\"InstallConfigStore\" { \"Software\" { } }\n");
            Assert.Equal(SteamInfo.Result.NotVerified, _steam.CheckWithConfig());
            File.Delete(Path.Combine(_dir, "config.vdf"));
            Assert.Equal(SteamInfo.Result.Error, _steam.CheckWithConfig());
        }
    }
}
