using System;
using System.IO;
using TalroVel.Sync;
using TalroVel.Sync.Cache;
using Xunit;

namespace TalroVel.Tests
{
    // A league's index is kept in the cache and used again while the server reports the same
    // index date and the entry is not too old.
    public class CacheLocalTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tv-cache-" + Guid.NewGuid().ToString("N"));
        private readonly string _startFolder = Vars.StartFolder;
        private readonly DateTime _serverDate = new DateTime(2024, 5, 1, 10, 20, 30, DateTimeKind.Utc);

        public CacheLocalTests() { Directory.CreateDirectory(_dir); Vars.StartFolder = _dir; }

        public void Dispose()
        {
            CacheLocal.CacheEnabled = true;
            Vars.StartFolder = _startFolder;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void EntryIsValidOnlyForTheDataDateItWasSavedWith()
        {
            Assert.True(CacheLocal.Save("League One", "index text", _serverDate));
            Assert.Equal("index text", CacheLocal.Read(" LEAGUE ONE "));
            Assert.True(CacheLocal.IsValid("league one", _serverDate));
            Assert.False(CacheLocal.IsValid("league one", _serverDate.AddSeconds(1)));
            Assert.False(CacheLocal.IsValid("league one", Vars.DATE_ZERO));

            // A date from the future is stored as now, so it never matches.
            DateTime future = _serverDate.AddYears(100);
            Assert.True(CacheLocal.Save("league two", "x", future));
            Assert.False(CacheLocal.IsValid("league two", future));

            Assert.True(CacheLocal.Delete("league two"));
            Assert.False(CacheLocal.Exists("league two"));
            Assert.Equal(h.cz.싲(), CacheLocal.Read("league two"));

            // A disabled cache is never used.
            CacheLocal.CacheEnabled = false;
            Assert.False(CacheLocal.IsValid("league one", _serverDate));
            Assert.False(CacheLocal.Save("league two", "x", _serverDate));
        }

        [Fact]
        public void EntryExpiresWhenOlderThanTheLimit()
        {
            Assert.True(CacheLocal.IsExpired("never saved"));
            Assert.True(CacheLocal.Save("league", "content", _serverDate));
            string file = Directory.GetFiles(Path.Combine(_dir, Vars.CacheFolder))[0];

            foreach (int age in new[] { 1, 10 })
            {
                File.SetCreationTimeUtc(file, DateTime.UtcNow.AddDays(-age));
                File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddDays(-age));
                Assert.Equal(age > 7, CacheLocal.IsExpired("league"));
            }
            Assert.False(CacheLocal.IsExpired("league", 30));
            Assert.False(CacheLocal.IsExpired("league", 0));

            CacheLocal.CacheEnabled = false;
            Assert.True(CacheLocal.IsExpired("league", 30));
        }
    }
}
