using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// Runs the program as a user starts it: the stand-in sync web service (stubs/server) on
    /// 127.0.0.1 reached through http_proxy, a copy of the sample game folder as the current
    /// directory, the sample league ini, and Program.Main on a UI thread of its own.
    /// </summary>
    public sealed class ProgramRun : IDisposable
    {
        public static readonly string Root = FindRoot();
        private readonly Process _service;
        public readonly string GameFolder;
        public readonly string IniFile;

        public ProgramRun()
        {
            GameFolder = Path.Combine(Path.GetTempPath(), "talrovel-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(GameFolder);
            foreach (string file in Directory.GetFiles(Path.Combine(Root, "stubs", "sample", "game")))
                File.Copy(file, Path.Combine(GameFolder, Path.GetFileName(file)));
            IniFile = Path.Combine(GameFolder, "league-one.ini");
            File.Copy(Path.Combine(Root, "stubs", "sample", "league-one.ini"), IniFile);

            _service = StartService("stubs/sample/service", out string url);
            Environment.SetEnvironmentVariable("http_proxy", url);
            // The framework reads http_proxy once per process: a later fixture (another test class) sets its own service.
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(url);
            Environment.CurrentDirectory = GameFolder;
        }

        /// <summary>
        /// Starts the sync web service stand-in over the data folder on a free port and gives its
        /// address. Its request log (stderr) is read in any case, so a full pipe cannot stop the
        /// service; log receives its lines.
        /// </summary>
        internal static Process StartService(string data, out string url, DataReceivedEventHandler log = null)
        {
            var service = Process.Start(new ProcessStartInfo("python3", "stubs/server/syncservice.py --port 0 --data \"" + data + "\"")
            {
                WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            if (log != null) service.ErrorDataReceived += log;
            service.BeginErrorReadLine();
            string first = service.StandardOutput.ReadLine();
            url = "http://127.0.0.1:" + first.Substring(first.LastIndexOf(':') + 1).Split(',')[0];
            return service;
        }

        /// <summary>
        /// Starts Program.Main with the arguments, waits for the main window, runs the check on
        /// its UI thread, then closes it and waits for Main to return.
        /// </summary>
        public void Run(string[] args, Action<frmSyncMain> check, int timeoutSeconds = 60)
        {
            Exception failure = null;
            Thread main = StartMain(args, ex => failure = ex);

            frmSyncMain form = null;
            var watch = Stopwatch.StartNew();
            while (form == null && main.IsAlive && watch.Elapsed.TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(200);
                foreach (Form open in Application.OpenForms)
                    if (open is frmSyncMain f && f.IsHandleCreated && f.Visible) form = f;
            }
            Assert.True(form != null, "the main window did not open" + (failure == null ? "" : ": " + failure));
            Thread.Sleep(1000);
            try
            {
                form.Invoke((MethodInvoker)(() => check(form)));
            }
            finally
            {
                form.Invoke((MethodInvoker)(() => { foreach (Form open in Application.OpenForms) if (open != form) open.Hide(); form.Close(); }));
                main.Join(TimeSpan.FromSeconds(timeoutSeconds));
            }
        }

        /// <summary>
        /// Starts Program.Main with the arguments on a UI (STA) thread of its own, from the
        /// program's first state (the static initialisers of Vars run again); an exception that
        /// ends Main goes to failed.
        /// </summary>
        internal static Thread StartMain(string[] args, Action<Exception> failed)
        {
            typeof(TalroVel.Sync.Vars).TypeInitializer.Invoke(null, null);
            var main = new Thread(() =>
            {
                try { typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args }); }
                catch (Exception ex) { failed(ex); }
            });
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            return main;
        }

        public void Dispose()
        {
            try { _service.Kill(); } catch (InvalidOperationException) { }
        }

        private static string FindRoot()
        {
            string dir = Path.GetDirectoryName(typeof(ProgramRun).Assembly.Location);
            while (!Directory.Exists(Path.Combine(dir, "stubs", "sample"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    public class ProgramStartTests : IClassFixture<ProgramRun>
    {
        private readonly ProgramRun _run;
        public ProgramStartTests(ProgramRun run) { _run = run; }

        [Fact]
        public void StartOpensMainWindowWithLeagueAndItsSeries()
        {
            _run.Run(new[] { "/noUpd", "/ini:" + _run.IniFile }, form =>
            {
                Assert.Contains("League One", form.cboCustomer.Text);
                var names = new System.Collections.Generic.List<string>();
                foreach (ListViewItem item in form.lstSeries.Items) names.Add(item.Text);
                Assert.Equal(new[] { "GT Cup", "Endurance" }, names);
            });
        }
    }
}
