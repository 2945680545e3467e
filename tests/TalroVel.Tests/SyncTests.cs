using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TalroVel.Sync;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// The league's servers for the sync tests: the sync web service (stubs/server/syncservice.py)
    /// and the FTP server (stubs/server/ftpservice.py, on port 21 as the program always uses it)
    /// over a copy of the sample data, so a test can change the league's files.
    /// </summary>
    public sealed class SyncServers : IDisposable
    {
        private readonly LeagueService _web = new LeagueService();
        public readonly List<string> FtpReports = new List<string>();
        private readonly Process _ftp;

        public string Data => _web.Data;

        public SyncServers()
        {
            _ftp = Process.Start(new ProcessStartInfo(File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3", "stubs/server/ftpservice.py --port 21 --data " + Data)
            {
                WorkingDirectory = ProgramRun.Root, UseShellExecute = false, RedirectStandardOutput = true
            });
            _ftp.StandardOutput.ReadLine();
            new Thread(() =>
            {
                for (string line; (line = _ftp.StandardOutput.ReadLine()) != null; )
                    lock (FtpReports) FtpReports.Add(line);
            }) { IsBackground = true }.Start();
        }

        /// <summary>Points the program's requests at this web service (the program reaches it as
        /// its HTTP proxy; the process keeps its first proxy, so it is set here, not by http_proxy).</summary>
        public void Use()
        {
            Environment.SetEnvironmentVariable("http_proxy", _web.Url);
            WebRequest.DefaultWebProxy = new EnvironmentProxy();
        }

        public string Stats()
        {
            using (var client = new WebClient { Proxy = null }) return client.DownloadString(_web.Url + "/_stats");
        }

        public string SeriesFiles(string baseDir) { return Path.Combine(Data, "league-one", "series", baseDir, "files"); }

        public void Dispose()
        {
            try { _ftp.Kill(); } catch (InvalidOperationException) { }
            _web.Dispose();
        }

        /// <summary>The proxy named by http_proxy at each request, so later runs reach their own service.</summary>
        private sealed class EnvironmentProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) { return new Uri(Environment.GetEnvironmentVariable("http_proxy")); }
            public bool IsBypassed(Uri host) { return false; }
        }
    }

    public class SyncTests : IClassFixture<ProgramRun>, IClassFixture<SyncServers>
    {
        private readonly ProgramRun _run;
        private readonly SyncServers _servers;
        private readonly string[] _args;

        public SyncTests(ProgramRun run, SyncServers servers)
        {
            _run = run;
            _servers = servers;
            _servers.Use();
            _args = new[] { "/noUpd", "/ini:" + _run.IniFile };
            foreach (string dir in Directory.GetDirectories(run.GameFolder)) Directory.Delete(dir, true);
        }

        internal static void Click(frmSyncMain form, string item)
        {
            ((ToolStripMenuItem)typeof(frmSyncMain).GetField(item, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).PerformClick();
        }

        /// <summary>
        /// Runs the action on the UI thread while a helper answers the dialogs it opens: answer
        /// handles a dialog (true when it did), others are closed. Returns the dialogs seen.
        /// </summary>
        private static List<string> WithDialogs(Action action, Func<Form, bool> answer = null)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            bool done = false;
            var helper = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    Thread.Sleep(200);
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (!(f is frmSyncMain) && f.Visible && handled.Add(f))
                            try
                            {
                                f.Invoke((MethodInvoker)(() =>
                                {
                                    seen.Add(f.GetType().Name + ": " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                                    if (answer == null || !answer(f)) f.Close();
                                }));
                            }
                            catch (Exception ex) { seen.Add(ex.GetType().Name + ": " + ex.Message); }
                }
            }) { IsBackground = true };
            helper.Start();
            try { action(); }
            finally
            {
                // The helper may be waiting for this thread to run its answer.
                Volatile.Write(ref done, true);
                while (!helper.Join(20)) Application.DoEvents();
            }
            return seen;
        }

        /// <summary>Checks the series as a user does and clicks the sync button.</summary>
        internal static List<string> Sync(frmSyncMain form, string series, Func<Form, bool> answer = null)
        {
            form.mnuPreview.Checked = false;
            foreach (ListViewItem item in form.lstSeries.Items) item.Checked = item.Text == series;
            return WithDialogs(() => form.btnOK.PerformClick(), answer);
        }

        internal static string[] Log(frmSyncMain form)
        {
            return form.lstLog.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>Files of the series as the league serves them, and as they lie in the game folder.</summary>
        private void AssertSynced(string baseDir)
        {
            string served = _servers.SeriesFiles(baseDir);
            foreach (string file in Directory.GetFiles(served, "*", SearchOption.AllDirectories))
            {
                string local = Path.Combine(_run.GameFolder, file.Substring(served.Length + 1));
                Assert.True(File.Exists(local), local + " missing");
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(local));
            }
        }

        private static void Edit(string file, string from, string to)
        {
            File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
        }

        private int Count(string text) { return (_servers.Stats().Length - _servers.Stats().Replace(text, "").Length) / text.Length; }

        [Fact]
        public void SyncDownloadsCheckedSeriesReplacesChangedFilesAndRemovesUnusedFolders()
        {
            // The league removes unused files (all its series say so), and unused folders below its
            // car folder. The program compares lower-cased paths (names on Windows ignore case), so
            // on this file system only a lower-case folder can be matched: the car folder is one.
            string series = Path.Combine(_servers.Data, "league-one", "series");
            Edit(Path.Combine(series, "endurance", "series.json"), "\"RemoveUnusedFiles\": false", "\"RemoveUnusedFiles\": true");
            Edit(Path.Combine(series, "gt-cup", "series.json"), "\"Undeleteable\"", "\"RemoveUnusedSubDirs\": [\"gamedata/vehicles/gtcup\"],\n \"Undeleteable\"");
            string cars = Path.Combine(series, "gt-cup", "files", "GameData", "Vehicles", "GTCup");
            if (Directory.Exists(cars))
            {
                Directory.CreateDirectory(Path.Combine(series, "gt-cup", "files", "gamedata", "vehicles"));
                Directory.Move(cars, Path.Combine(series, "gt-cup", "files", "gamedata", "vehicles", "gtcup"));
            }
            _run.Run(_args, form =>
            {
                int indexes = Count("\"liststyp\": \"0\"");
                Sync(form, "GT Cup");
                AssertSynced("gt-cup");
                Assert.False(Directory.Exists(Path.Combine(_run.GameFolder, "GameData", "Vehicles", "Endurance")));
                Assert.Equal(indexes + 1, Count("\"liststyp\": \"0\""));

                // A changed file is replaced, a folder the league does not list is removed, and the
                // cached index serves while the league's files are unchanged.
                string car = Path.Combine(_run.GameFolder, "gamedata", "vehicles", "gtcup", "car_a.txt");
                File.WriteAllText(car, "changed by the user");
                string old = Path.Combine(_run.GameFolder, "gamedata", "vehicles", "gtcup", "oldcar");
                Directory.CreateDirectory(old);
                File.WriteAllText(Path.Combine(old, "old.txt"), "a car the league dropped");
                Sync(form, "GT Cup");
                AssertSynced("gt-cup");
                Assert.False(Directory.Exists(old));
                Assert.Equal(indexes + 1, Count("\"liststyp\": \"0\""));
                Assert.Contains(Vars.Lang.GetString(h.dh.coc()), Log(form));
            });
        }

        [Fact]
        public void CancelWhileSyncingStopsTheSync()
        {
            _run.Run(_args, form =>
            {
                // The user clicks the button again once the sync runs.
                new Thread(() =>
                {
                    while (!Vars.IsRunning) Thread.Sleep(5);
                    form.BeginInvoke((MethodInvoker)(() => form.btnOK.PerformClick()));
                }) { IsBackground = true }.Start();
                Sync(form, "GT Cup");
                Assert.False(Directory.Exists(Path.Combine(_run.GameFolder, "GameData", "Locations")));
                Assert.Contains(Vars.Lang.GetString("M_Sync_OK_Cancel_Msg"), Log(form));
                Assert.Equal(Vars.Lang.GetString("M_Sync_OK_Button"), form.btnOK.Text);
                Sync(form, "GT Cup");
                AssertSynced("gt-cup");
            });
        }

        [Fact]
        public void SyncOverFtpPassiveAndActiveInThePortRange()
        {
            _run.Run(_args, form =>
            {
                try
                {
                    // The two ports in either order: the smaller is the start of the range.
                    var ports = new Queue<string>(new[] { "40100", "40000" });
                    WithDialogs(() => Click(form, "mnuFTPActiveEditPortrange"), f => Enter(f, ports));
                    Assert.Equal(new[] { 40000, 40100 }, new[] { Vars.FTP_MinPort, Vars.FTP_MaxPort });

                    Click(form, "mnuConnectionFTP");
                    lock (_servers.FtpReports) _servers.FtpReports.Clear();
                    Sync(form, "GT Cup");
                    AssertSynced("gt-cup");
                    lock (_servers.FtpReports) Assert.All(_servers.FtpReports, r => Assert.Equal("passive", r));

                    Directory.Delete(Path.Combine(_run.GameFolder, "GameData"), true);
                    Click(form, "mnuConnectionFTPActive");
                    lock (_servers.FtpReports) _servers.FtpReports.Clear();
                    Sync(form, "GT Cup");
                    AssertSynced("gt-cup");
                    lock (_servers.FtpReports)
                    {
                        Assert.NotEmpty(_servers.FtpReports);
                        Assert.All(_servers.FtpReports, r => Assert.InRange(int.Parse(r.Replace("active ", "")), 40000, 40100));
                    }
                }
                finally
                {
                    var ports = new Queue<string>(new[] { "1024", "5000" });
                    WithDialogs(() => Click(form, "mnuFTPActiveEditPortrange"), f => Enter(f, ports));
                    Click(form, "mnuConnectionHTTP");
                }
            });
        }

        /// <summary>Adds the series "Setups" of as many small files to the league.</summary>
        private void AddSetups(int files)
        {
            string setups = Path.Combine(_servers.Data, "league-one", "series", "setups");
            Directory.CreateDirectory(Path.Combine(setups, "files", "UserData", "Setups", "Pack"));
            File.WriteAllText(Path.Combine(setups, "series.json"), "{\"ID\": 7, \"Name\": \"Setups\", \"Sim\": \"cid\", \"RemoveUnusedFiles\": true}");
            for (int i = 0; i < files; i++)
                File.WriteAllText(Path.Combine(setups, "files", "UserData", "Setups", "Pack", "setup" + i + ".svm"), "setup " + i);
        }

        [Fact]
        public void SyncsOfManyFilesOneAfterAnotherAllFinish()
        {
            // Two download threads log and wait while the window's thread scrolls the log.
            AddSetups(120);
            _run.Run(_args, form =>
            {
                Click(form, "mnuDownload2");
                for (int i = 0; i < 4; i++)
                {
                    Sync(form, "Setups");
                    AssertSynced("setups");
                    Directory.Delete(Path.Combine(_run.GameFolder, "UserData"), true);
                }
            });
        }

        [Fact]
        public void NumberOfParallelDownloadsIsUsedAndKept()
        {
            // A series of many files, so that downloads overlap.
            AddSetups(24);
            try
            {
                _run.Run(_args, form =>
                {
                    Click(form, "mnuConnectionFTP");
                    Click(form, "mnuDownload4");
                    Sync(form, "Setups");
                    AssertSynced("setups");
                    // Workers start half a second apart while files are left, up to four.
                    Assert.InRange(Threads(form).Length, 2, 4);

                    foreach (string file in Directory.GetFiles(Path.Combine(_run.GameFolder, "UserData", "Setups", "Pack")).Take(4)) File.Delete(file);
                    form.lstLog.Items.Clear();
                    Click(form, "mnuDownload1");
                    Sync(form, "Setups");
                    AssertSynced("setups");
                    Assert.Equal(new[] { "1" }, Threads(form));
                });
                _run.Run(_args, form => Assert.Equal(1, Vars.NumThreads));
            }
            finally
            {
                _run.Run(_args, form => Click(form, "mnuConnectionHTTP"));
            }
        }

        [Fact]
        public void CompressionAndMainServerTakeEffect()
        {
            try
            {
                _run.Run(_args, form =>
                {
                    // The files are fetched from the compressed route, then from the plain one.
                    string zipped = "\"compressed\": \"1\"", plain = "\"compressed\": \"0\"";
                    int before = Count(zipped);
                    Sync(form, "GT Cup");
                    AssertSynced("gt-cup");
                    Assert.Equal(before + 3, Count(zipped));

                    Directory.Delete(Path.Combine(_run.GameFolder, "GameData"), true);
                    Click(form, "mnuCompression");
                    before = Count(plain);
                    Sync(form, "GT Cup");
                    AssertSynced("gt-cup");
                    Assert.Equal(before + 3, Count(plain));

                    // The main server is asked instead of the league's own host.
                    Directory.Delete(Path.Combine(_run.GameFolder, "GameData"), true);
                    Click(form, "mnuMainServer");
                    Sync(form, "GT Cup");
                    AssertSynced("gt-cup");
                    Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Vars.FTP_Master_Host)), LastSyncCheckHost());
                });
                _run.Run(_args, form => Assert.False(Vars.UseCompression));
            }
            finally
            {
                _run.Run(_args, form => { if (!Vars.UseCompression) Click(form, "mnuCompression"); });
            }
        }

        [Fact]
        public void ForceChecksumsAndVerifyCatchAFileUnlikeTheIndex()
        {
            _run.Run(_args, form =>
            {
                Sync(form, "GT Cup");
                // The league replaces a car with another of the same size and date, so the program
                // keeps its cached index, whose checksum no longer fits the file.
                string served = Directory.GetFiles(_servers.SeriesFiles("gt-cup"), "car_b.txt", SearchOption.AllDirectories)[0];
                string local = Path.Combine(_run.GameFolder, served.Substring(_servers.SeriesFiles("gt-cup").Length + 1));
                DateTime date = File.GetLastWriteTimeUtc(served);
                File.WriteAllText(served, new string('x', (int)new FileInfo(served).Length));
                File.SetLastWriteTimeUtc(served, date);
                File.Delete(local);
                try
                {
                    Click(form, "mnuForceChecksums");
                    Sync(form, "GT Cup");
                    Assert.False(File.Exists(local));
                    Assert.Contains(Vars.Lang.GetString(h.dh.akm()), Log(form));

                    Click(form, "mnuForceChecksums");
                    Click(form, "mnuVerifySync");
                    var dialogs = Sync(form, "GT Cup");
                    Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(local));
                    Assert.Contains(dialogs, d => d.StartsWith("MessageBoxForm") && d.Contains("No"));
                }
                finally
                {
                    Click(form, "mnuVerifySync");
                }
            });
        }

        /// <summary>Enters the next text in an input box and confirms it.</summary>
        private static bool Enter(Form box, Queue<string> texts)
        {
            var input = box.Controls.OfType<TextBox>().FirstOrDefault();
            if (input == null) return false;
            input.Text = texts.Dequeue();
            box.AcceptButton.PerformClick();
            return true;
        }

        /// <summary>Numbers of the download threads named in the log.</summary>
        private static string[] Threads(frmSyncMain form)
        {
            string start = Vars.Lang.GetString("FILE_COPYING_START");
            return Log(form).Where(l => l.Contains(start)).Select(l => l.Split(' ')[0]).Distinct().OrderBy(n => n).ToArray();
        }

        private string LastSyncCheckHost()
        {
            string stats = _servers.Stats();
            stats = stats.Substring(stats.IndexOf("\"syncchecks\""));
            var all = System.Text.RegularExpressions.Regex.Matches(stats.Substring(0, stats.IndexOf(']')), "\"host\": \"([^\"]*)\"");
            return all[all.Count - 1].Groups[1].Value;
        }
    }

    /// <summary>No FTP stand-in runs for this class: the league's FTP server cannot be reached.</summary>
    public class SyncWithoutFtpServerTests : IClassFixture<ProgramRun>
    {
        private readonly ProgramRun _run;
        public SyncWithoutFtpServerTests(ProgramRun run) { _run = run; }

        [Fact]
        public void UnreachableFtpServerEndsTheSyncWithErrors()
        {
            _run.Run(new[] { "/noUpd", "/ini:" + _run.IniFile }, form =>
            {
                try
                {
                    SyncTests.Click(form, "mnuConnectionFTP");
                    SyncTests.Sync(form, "GT Cup");
                    Assert.Empty(Directory.GetFiles(Path.Combine(_run.GameFolder, "GameData"), "*", SearchOption.AllDirectories));
                    Assert.Contains(Vars.Lang.GetString(h.dh.akm()), SyncTests.Log(form));
                    Assert.DoesNotContain(Vars.Lang.GetString(h.dh.coc()), SyncTests.Log(form));
                }
                finally
                {
                    SyncTests.Click(form, "mnuConnectionHTTP");
                }
            });
        }
    }
}
