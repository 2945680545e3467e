/*
 * Checks how one index line becomes a file entry and how a whole index text is split into
 * per-series file lists, calling the private parser by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TalroVel.Sync;
using TalroVel.Sync.Files;
using TalroVel.Sync.Series;
using Xunit;

namespace TalroVel.Tests
{
    // The server's file index: per series a start line with its name, one "path|size|time|hash"
    // line per file and an end line. The sync reads it into each series' file list.
    public class FileIndexTests
    {
        [Fact]
        public void IndexLineGivesNameSizeTimeAndHash()
        {
            SyncFile full = SyncFile.FromIndexLine(" GameData/Cars/a.txt |1234|16000000000|ABCDEF \r");
            Assert.Equal("GameData/Cars/a.txt", full.Name);
            Assert.Equal(1234, full.Size);
            // The long literal keeps the product in 64-bit arithmetic before the division by
            // FileTimeResolutionLocal.
            Assert.Equal(16000000000L * Vars.FileTimeResolutionServer / Vars.FileTimeResolutionLocal, full.Timestamp);
            Assert.Equal("ABCDEF", full.Hash);

            // A line without a hash gets Vars.EmptyStr, and a size that is not a number leaves
            // size and timestamp at 0 rather than failing.
            Assert.Equal(Vars.EmptyStr, SyncFile.FromIndexLine("b.txt|5|16000000000").Hash);
            Assert.Equal(0, SyncFile.FromIndexLine("c.txt|x").Size);
            Assert.Equal(0, SyncFile.FromIndexLine("c.txt|x").Timestamp);
        }

        [Fact]
        public void SyncSplitsTheIndexIntoItsSeries()
        {
            string start = h.dh.cna(), end = h.dh.cnc();
            // Only car.txt and track.txt should reach GT Cup: the line without separators and the
            // one starting with h.dh.cpk() are dropped, and "Unfinished", which has no end line,
            // yields no series.
            string index = start + " GT Cup\nGameData/GT/car.txt|10|1|h1\nno separator line\n" + h.dh.cpk() + "|skipped|1\n"
                + "GameData/GT/track.txt|20|1\n" + end + "\n" + start + " Endurance\nrules.txt|30|1\n" + end + "\n"
                + start + " Unfinished\nlost.txt|40|1\n";

            // GetUninitializedObject skips the Syncer constructor, so this works only while
            // ParseFileIndex needs none of the state it sets.
            object syncer = FormatterServices.GetUninitializedObject(typeof(Syncer));
            var list = (List<SeriesIndex>)typeof(Syncer).GetMethod("ParseFileIndex", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(syncer, new object[] { index });

            Assert.Equal(new[] { "GT Cup", "Endurance" }, list.Select(s => s.SeriesName));
            Assert.Equal(new[] { "GameData/GT/car.txt", "GameData/GT/track.txt" }, list[0].Files.Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(30, list[1].Files.Single().Size);
        }
    }
}
