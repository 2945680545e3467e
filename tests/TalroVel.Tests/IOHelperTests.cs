/*
 * Checks how local paths are normalised and how index paths are placed under the game folder, then
 * checks FileExists and FileDelete on a real file in a temporary folder that is removed
 * afterwards.
 */
using System;
using System.IO;
using TalroVel.Sync;
using TalroVel.Sync.Game;
using TalroVel.Sync.Utils;
using Xunit;

namespace TalroVel.Tests
{
    // Every local path of a sync (game folder, cache, index entries) goes through CorrectPath.
    public class IOHelperTests
    {
        private static readonly string S = Path.DirectorySeparatorChar.ToString();

        [Fact]
        public void CorrectPathUnifiesSlashesAndKeepsTheRoot()
        {
            // Doubled and mixed slashes collapse into one platform separator each, and the leading
            // root stays.
            Assert.Equal(S + "games" + S + "sim" + S + "a.txt", IOHelper.CorrectPath("/games//sim\\a.txt"));
            // The leading double backslash shrinks to one separator and the trailing one is
            // removed.
            Assert.Equal(S + "server" + S + "share", IOHelper.CorrectPath("\\\\server\\share\\"));
            // Spaces are trimmed and the segment matching phrIODotDot is dropped instead of going
            // up a level, so "GameData/<it>/Cars" gives "GameData/Cars".
            Assert.Equal("GameData" + S + "Cars", IOHelper.CorrectPath(" GameData/" + Vars.Lang.GetString("phrIODotDot") + "/Cars/ "));
            // With true a trailing separator is added.
            Assert.Equal(S + "games" + S, IOHelper.CorrectPath("/games", true));
            Assert.Equal(Vars.Lang.GetString("phrEmptyString"), IOHelper.CorrectPath(null));
        }

        [Fact]
        public void IndexPathsGoUnderTheGameFolderAndFilesThereAreFound()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tv-io-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "GameData", "a.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            try
            {
                var game = new GameInfo();
                Assert.True(game.SetBaseFolder(dir));
                Assert.Equal(file, game.GetBasePath("GameData\\a.txt"));
                Assert.Equal(Path.Combine(dir, "GameData"), game.GetBasePath("/GameData/"));
                // A path is joined to the base folder whether or not it exists.
                Assert.Equal(Path.Combine(dir, "X"), game.GetBasePath("X"));

                File.WriteAllText(file, "x");
                // Doubled separators in the path still find the file.
                Assert.True(IOHelper.FileExists(file.Replace(S, "//")));
                Assert.True(IOHelper.FileDelete(file));
                Assert.False(IOHelper.FileExists(file));
                // Deleting a file that no longer exists still returns true.
                Assert.True(IOHelper.FileDelete(file));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
