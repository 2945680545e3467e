/*
 * Drives the whole program against a web service run over a temporary copy of the sample league
 * data, so tests can change what the league serves between requests. LeagueService copies the data
 * tree, starts the service and points the process-wide default proxy at it. LeagueTests takes it
 * and ProgramRun as class fixtures, calls Use in its constructor, and runs the program through
 * ProgramRun.Run or its own unattended-sync loop. Tests cover refreshing and switching leagues,
 * checked series kept across restarts, and the series password in an unattended sync.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TalroVel.CustomControls;
using TalroVel.Sync;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// The sync web service stand-in over a copy of the sample data, so a test can change what the
    /// league's service answers. The program reaches it as its HTTP proxy.
    /// </summary>
    public sealed class LeagueService : IDisposable
    {
        /// <summary>
        /// A unique temporary folder per fixture, deleted with everything in it on Dispose.
        /// </summary>
        public readonly string Data = Path.Combine(Path.GetTempPath(), "talrovel-league-data-" + Guid.NewGuid().ToString("N"));
        private readonly Process _service;
        public readonly string Url;

        public LeagueService()
        {
            // Folders are created before files so each copy has its target; each path maps by
            // swapping the source prefix for Data.
            string from = Path.Combine(ProgramRun.Root, "stubs", "sample", "service");
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(from, Data));
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(from, Data));
            // The service serves the copy, so tests edit Data and never the sample tree.
            _service = ProgramRun.StartService(Data, out Url);
        }

        /// <summary>Points the program's requests at this service (after ProgramRun set its own).</summary>
        public void Use()
        {
            // This runs from each test's constructor, after ProgramRun set its proxy when it was
            // built, so this assignment is the one requests use.
            WebRequest.DefaultWebProxy = new WebProxy(Url);
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException if the process has already exited; that is
            // ignored so the folder is still deleted.
            try { _service.Kill(); } catch (InvalidOperationException) { }
            Directory.Delete(Data, true);
        }
    }

    public class LeagueTests : IClassFixture<ProgramRun>, IClassFixture<LeagueService>
    {
        private readonly ProgramRun _run;
        private readonly LeagueService _service;
        private readonly string[] _args;

        public LeagueTests(ProgramRun run, LeagueService service)
        {
            _run = run;
            _service = service;
            _service.Use();
            _args = new[] { "/noUpd", "/ini:" + _run.IniFile };
        }

        private static string[] SeriesNames(frmSyncMain form)
        {
            // Item texts in list order, so comparisons check order as well as names.
            return form.lstSeries.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void RefreshReadsTheSeriesListAgain()
        {
            _run.Run(_args, form =>
            {
                Assert.Equal(new[] { "GT Cup", "Endurance" }, SeriesNames(form));
                string series = Path.Combine(_service.Data, "league-one", "series", "sprint");
                Directory.CreateDirectory(Path.Combine(series, "files"));
                // A folder holding series.json and one file is enough for the service to list a
                // new series. It is deleted in finally so other tests still see two series.
                File.WriteAllText(Path.Combine(series, "series.json"), "{\"ID\": 4, \"Name\": \"Sprint\", \"Sim\": \"cid\"}");
                File.WriteAllText(Path.Combine(series, "files", "sprint.txt"), "sprint");
                try
                {
                    // The refresh button rereads the list from the service without restarting the
                    // program.
                    form.btnGetSeries.PerformClick();
                    Assert.Equal(new[] { "GT Cup", "Endurance", "Sprint" }, SeriesNames(form));
                }
                finally { Directory.Delete(series, true); }
            });
        }

        [Fact]
        public void ChoosingLeagueTwoListsItsSeries()
        {
            // The program also reads the league inis lying in its own folder.
            string two = Path.Combine(Application.StartupPath, "league-two.ini"), one = Path.Combine(Application.StartupPath, "league-one.ini");
            // Both inis are copied beside the executable, overwriting older copies, and deleted in
            // finally.
            File.Copy(Path.Combine(ProgramRun.Root, "stubs", "sample", "league-two.ini"), two, true);
            File.Copy(Path.Combine(ProgramRun.Root, "stubs", "sample", "league-one.ini"), one, true);
            // Only there (the unattended sync's copy in the game folder would be found by chance).
            File.Delete(Path.Combine(_run.GameFolder, "league-two.ini"));
            try
            {
                _run.Run(_args, form =>
                {
                    Assert.Contains("League One", form.cboCustomer.Text);
                    // Selecting the combo item switches Vars.CurrentCustomer right away.
                    form.cboCustomer.SelectedItem = form.cboCustomer.Items.Cast<object>().Single(c => c.ToString().Contains("League Two"));
                    Assert.Equal("League Two", Vars.CurrentCustomer.LeagueName);
                    // Oval Night is a series of another game.
                    Assert.Equal(new[] { "Rookie Series" + Vars.PassString }, SeriesNames(form));
                });
                // The chosen league opens at the next start.
                _run.Run(new[] { "/noUpd" }, form => Assert.Equal("League Two", Vars.CurrentCustomer.LeagueName));
            }
            finally { File.Delete(two); File.Delete(one); }
        }

        [Fact]
        public void SelectedSeriesAreCheckedAgainAfterRestart()
        {
            // Main returns between the two runs, so the single checked item must be stored and
            // read back at start.
            _run.Run(_args, form =>
            {
                form.lstSeries_CheckAll(false);
                form.lstSeries.Items[0].Checked = true;
            });
            _run.Run(_args, form =>
            {
                Assert.Equal(new[] { true, false }, form.lstSeries.Items.Cast<ListViewItem>().Select(i => i.Checked).ToArray());
            });
        }

        /// <summary>
        /// Runs the unattended sync of League Two's Rookie Series with the league ini and the
        /// further arguments, typing answer into each password box; gives how often it was asked.
        /// </summary>
        private static int UnattendedSync(string ini, string answer, params string[] more)
        {
            Exception failure = null;
            // StartMain resets the Vars static state; the extra arguments follow the fixed ones.
            Thread main = ProgramRun.StartMain(new[] { "/noUpd", "/sync", "/ser:Rookie Series", "/ini:" + ini }.Concat(more).ToArray(), ex => failure = ex);
            // Background, so a Main that never returns cannot keep the test process alive.
            main.IsBackground = true;

            int asked = 0;
            var watch = Stopwatch.StartNew();
            // Every 200 ms, until Main ends or 60 seconds pass, each visible form with a password
            // box gets the answer and its OK button clicked; asked counts these.
            while (!main.Join(200) && watch.Elapsed.TotalSeconds < 60)
                foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                {
                    var text = box.Controls.OfType<TextBox>().FirstOrDefault(t => t.UseSystemPasswordChar);
                    if (text == null || !box.Visible) continue;
                    // Invoke runs the typing and click on the dialog's own UI thread, where its
                    // controls must be touched.
                    box.Invoke((MethodInvoker)(() =>
                    {
                        text.Text = answer;
                        box.Controls.OfType<CustomButton>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
                    }));
                    asked++;
                }
            Assert.False(main.IsAlive, "the program did not end after the sync");
            Assert.Null(failure);
            return asked;
        }

        [Fact]
        public void UnattendedSyncAsksTheSeriesPasswordSyncsAndEnds()
        {
            string two = Path.Combine(_run.GameFolder, "league-two.ini");
            File.Copy(Path.Combine(ProgramRun.Root, "stubs", "sample", "league-two.ini"), two, true);
            // The series password is asked in an input box: answer it.
            Assert.Equal(1, UnattendedSync(two, "pit"));
            Assert.True(File.Exists(Path.Combine(_run.GameFolder, "GameData", "Vehicles", "Rookie", "kart.txt")));
            // The typed password is kept in the league ini, encrypted with this machine's
            // MAC-address string; reading it back and decrypting must give pit.
            string stored = new IniFile(two).ReadString(h.dh.apd() + "5", h.dh.avh());
            Assert.Equal("pit", Encryption.DecryptString(stored, HttpAccess.BuildMacAddressString()));
        }

        [Fact]
        public void UnattendedSyncTakesTheSeriesPasswordFromTheCommandLineAsWritten()
        {
            string two = Path.Combine(_run.GameFolder, "league-two.ini");
            File.Copy(Path.Combine(ProgramRun.Root, "stubs", "sample", "league-two.ini"), two, true);
            string series = Path.Combine(_service.Data, "league-two", "series", "rookie", "series.json");
            string json = File.ReadAllText(series);
            // The service now wants "Pit", so only an exact-case /pass: value matches; zero
            // prompts shows it was taken as written. The JSON is restored in finally.
            File.WriteAllText(series, json.Replace("\"pit\"", "\"Pit\""));
            try
            {
                Assert.Equal(0, UnattendedSync(two, "Pit", "/pass:Pit"));
            }
            finally { File.WriteAllText(series, json); }
        }
    }
}
