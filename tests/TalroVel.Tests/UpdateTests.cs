using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// The update at start writes into the program's folder (Application.StartupPath), which under
    /// the test runner is the runner's own folder. So these runs start the built program as a
    /// process of its own from a copy of its folder, against a stand-in service (stubs/server)
    /// whose update folder offers a version and a file, and answer its question boxes with xdotool.
    /// </summary>
    public class UpdateTests
    {
        [Fact]
        public void StartWithNewerVersionReplacesProgramFile()
        {
            using (var run = new UpdateRun(1))
            {
                // Yes to the update question, OK to the closing message; then the program ends.
                while (!run.Child.WaitForExit(300) && run.Watch.Elapsed.TotalSeconds < 30)
                    Process.Start("xdotool", "search --onlyvisible --name \"^(Yes|OK)$\" mousemove --window %1 5 5 click 1").WaitForExit();
                Assert.True(run.Child.HasExited, "the program did not end after the update");
                Assert.StartsWith("new", File.ReadAllText(Path.Combine(run.ProgramFolder, "update-notes.txt")));
                Assert.False(Directory.Exists(Path.Combine(run.ProgramFolder, "TempUpdateFolder", "TalroVelPro")));
            }
        }

        [Fact]
        public void StartWithSameVersionKeepsProgramFile()
        {
            using (var run = new UpdateRun(0))
            {
                // No question: the program goes on and asks the service for its league.
                while (!run.Log.Contains("phrwebsync") && !run.Child.HasExited && run.Watch.Elapsed.TotalSeconds < 30)
                    Thread.Sleep(300);
                Assert.Contains("phrautoupdateremotepath/version.txt", run.Log);
                Assert.Contains("phrwebsync", run.Log);
                Assert.Equal("old", File.ReadAllText(Path.Combine(run.ProgramFolder, "update-notes.txt")));
            }
        }

        private sealed class UpdateRun : IDisposable
        {
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "talrovel-update-" + Guid.NewGuid().ToString("N"));
            public readonly StringBuilder Requests = new StringBuilder();
            public readonly Stopwatch Watch = Stopwatch.StartNew();
            public readonly Process Child;
            private readonly Process _service;

            public string ProgramFolder { get { return Path.Combine(Folder, "program"); } }
            public string Log { get { lock (Requests) return Requests.ToString(); } }

            /// <summary>The stand-in offers the built version with its build number raised by step.</summary>
            public UpdateRun(int step)
            {
                string bin = Path.Combine(ProgramRun.Root, "bin", "Debug", "net48"), game = Path.Combine(Folder, "game");
                Directory.CreateDirectory(ProgramFolder);
                foreach (string file in Directory.GetFiles(bin))
                    if (file.EndsWith(".exe") || file.EndsWith(".dll") || file.EndsWith(".config"))
                        File.Copy(file, Path.Combine(ProgramFolder, Path.GetFileName(file)));
                File.WriteAllText(Path.Combine(ProgramFolder, "update-notes.txt"), "old");

                Version built = new Version(FileVersionInfo.GetVersionInfo(Path.Combine(bin, "TalroVel.exe")).ProductVersion);
                string offered = new Version(built.Major, built.Minor, built.Build + step, Math.Max(built.Revision, 0)).ToString();
                string update = Path.Combine(Folder, "service", "update", "stable");
                Directory.CreateDirectory(update);
                File.WriteAllText(Path.Combine(update, "version.txt"), offered + "\nupdate-notes.txt\n");
                File.WriteAllText(Path.Combine(update, "update-notes.txt"), "new " + offered);

                Directory.CreateDirectory(game);
                foreach (string file in Directory.GetFiles(Path.Combine(ProgramRun.Root, "stubs", "sample", "game")))
                    File.Copy(file, Path.Combine(game, Path.GetFileName(file)));
                File.Copy(Path.Combine(ProgramRun.Root, "stubs", "sample", "league-one.ini"), Path.Combine(game, "league-one.ini"));

                _service = ProgramRun.StartService(Path.Combine(Folder, "service"), out string url, (s, e) => { lock (Requests) Requests.AppendLine(e.Data); });

                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramFolder, "TalroVel.exe") + "\" \"/ini:" + Path.Combine(game, "league-one.ini") + "\"")
                {
                    WorkingDirectory = game, UseShellExecute = false
                };
                start.EnvironmentVariables["http_proxy"] = url;
                Child = Process.Start(start);
            }

            public void Dispose()
            {
                foreach (Process process in new[] { Child, _service })
                    try { process.Kill(); } catch (InvalidOperationException) { }
                Child.WaitForExit(5000);
                try { Directory.Delete(Folder, true); } catch (IOException) { }
            }
        }
    }
}
