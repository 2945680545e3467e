/*
 * Runs the program against the game copied from stubs/sample/game-isi and checks what the Start
 * button hands to the game's programs, that launch choices are kept across runs, the server
 * password written into a profile, dedicated server mode and the viewer. Each check runs on the
 * main window's UI thread while Answering answers modal dialogs from a polling thread through
 * Invoke. Starting the game closes the program, so those checks run through RunToExit, which
 * starts Program.Main on its own thread and waits for it to end. The arguments the game's programs
 * receive are read back through Recorded. SeriesListTests uses the same helpers for the series
 * filter and the protected files list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TalroVel.Sync;
using TalroVel.Sync.Series;
using TalroVel.CustomControls;
using TalroVel.Sync.Utils;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// Main window jobs around the Start button and the viewer, run on the game with profiles,
    /// options and a dedicated server (stubs/sample/game-isi, series ISI Cup of League One), whose
    /// program files record their command lines in &lt;file&gt;.args. Pages are fetched by the
    /// stand-in browser engine (tests/BrowserEngine).
    /// </summary>
    public class GameLaunchTests : IClassFixture<ProgramRun>
    {
        private readonly ProgramRun _run;
        private readonly string[] _args;

        public GameLaunchTests(ProgramRun run)
        {
            _run = run;
            _args = new[] { "/noUpd", "/ini:" + run.IniFile };
            // Set before the first run, since the variable must be present in the process when the
            // viewer's WebBrowser starts.
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            string marker = Path.Combine(run.GameFolder, "cic");
            // The copy happens only while the marker exists; deleting it first makes it a one-time
            // step for this game folder, since File.Copy without overwrite would fail on a second
            // copy.
            if (File.Exists(marker))
            {
                File.Delete(marker);
                string isi = Path.Combine(ProgramRun.Root, "stubs", "sample", "game-isi");
                foreach (string file in Directory.GetFiles(isi, "*", SearchOption.AllDirectories))
                {
                    // Length + 1 also drops the separator after the stub folder, leaving a path
                    // relative to it.
                    string target = Path.Combine(run.GameFolder, file.Substring(isi.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
        }

        [Fact]
        public void StartHandsProfileOptionAndServerToTheGame()
        {
            string question = null;
            // The Start click ends the program, so the check has to run through RunToExit.
            RunToExit(form =>
            {
                Check(form, "mnuContextGameProfile", "Driver");
                Check(form, "mnuContextGameOption", h.dh.cey());
                Check(form, "mnuContextGameJoin", "ISI Cup - League One ISI Server");
                // The confirmation text is kept so that the test can check it names the chosen
                // profile.
                using (Answering(dialog => { question = MessageText(dialog); dialog.DialogResult = DialogResult.Yes; }))
                    form.btnStartGame.PerformClick();
            });
            Assert.Contains("Driver", question);
            // The three recorded lines must come in exactly this order: the option value, the
            // profile switch, then the server address with its password.
            Assert.Equal(new[] { h.dh.cez(), "+pf=Driver", "127.0.0.1:34298:pit" }, Recorded(h.dh.cfe()));
        }

        [Fact]
        public void LaunchSettingsAreKeptInTheLeagueIni()
        {
            // This run only makes the choices; the next run, a fresh start with the same ini, must
            // show them checked.
            _run.Run(_args, form =>
            {
                Check(form, "mnuContextGameOption", h.dh.cey());
                Check(form, "mnuContextGameJoin", "ISI Cup - League One ISI Server");
            });
            _run.Run(_args, form =>
            {
                Assert.True(Item(form, "mnuContextGameOption", h.dh.cey()).Checked);
                Assert.False(Item(form, "mnuContextGameOption", h.dh.cfa()).Checked);
                Assert.True(Item(form, "mnuContextGameJoin", "ISI Cup - League One ISI Server").Checked);
                Assert.False(Item(form, "mnuContextGameJoin", "NotJoinServer").Checked);
                Assert.True(Item(form, "mnuContextGameProfile", "Driver").Checked);
                // A click on the chosen server un-chooses it: "not join".
                Item(form, "mnuContextGameJoin", "ISI Cup - League One ISI Server").PerformClick();
            });
            _run.Run(_args, form =>
            {
                Assert.True(Item(form, "mnuContextGameJoin", "NotJoinServer").Checked);
                Assert.False(Item(form, "mnuContextGameJoin", "ISI Cup - League One ISI Server").Checked);
            });
        }

        [Fact]
        public void ServerPasswordIsWrittenIntoTheProfile()
        {
            string told = null;
            _run.Run(_args, form =>
            {
                var dedicated = Field<ToolStripMenuItem>(form, "mnuDedicatedServerMode");
                // Dedicated mode is switched on for the password item and always switched off
                // again in the finally block.
                dedicated.PerformClick();
                try
                {
                    Check(form, "mnuContextGameJoin", "ISI Cup - League One ISI Server");
                    using (Answering(dialog => { told = MessageText(dialog); dialog.DialogResult = DialogResult.OK; }))
                        Field<ToolStripMenuItem>(form, "mnuContextGameSetServerPassword").PerformClick();
                }
                finally
                {
                    dedicated.PerformClick();
                }
            });
            Assert.NotNull(told);
            // The password chosen for the joined server must end up in the Driver profile's file.
            Assert.Contains("JoinPassword=pit", File.ReadAllText(Path.Combine(_run.GameFolder, "ccr", "Driver", "cexcew")));
        }

        [Fact]
        public void DedicatedModeStartsTheServerWithServerOptions()
        {
            try
            {
                RunToExit(form =>
                {
                    Field<ToolStripMenuItem>(form, "mnuDedicatedServerMode").PerformClick();
                    // Switching the mode on must store the setting at once, not only change the
                    // menus.
                    Assert.True((bool)Settings.Get(h.dh.ajp()));
                    var options = Field<ToolStripMenuItem>(form, "mnuContextGameOption").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text);
                    // In dedicated mode the option menu holds exactly these two items, in this
                    // order.
                    Assert.Equal(new[] { h.dh.cey(), h.dh.cfc() }, options);
                    Check(form, "mnuContextGameOption", h.dh.cfc());
                    using (Answering(dialog => dialog.DialogResult = DialogResult.Yes))
                        form.btnStartGame.PerformClick();
                });
                Assert.Contains(h.dh.cfd(), Recorded(h.dh.cfj()));
            }
            finally
            {
                // Puts the stored setting back even when an assert fails, since the program closes
                // while still in dedicated mode.
                Settings.Set(h.dh.ajp(), false, true);
            }
        }

        [Fact]
        public void ViewerStepsReloadsAndSavesThePagesShownBeforeASync()
        {
            string saved = Path.Combine(_run.GameFolder, "readme-saved.html");
            _run.Run(_args, form =>
            {
                // A sync shows the pages of the checked series that are shown before a sync.
                form.lstSeries.Items[0].Checked = true;
                // The sync opens the viewer, whose pages are then checked.
                using (Answering(dialog => dialog.DialogResult = DialogResult.OK))
                    form.btnOK.PerformClick();
                // The last open viewer is the one this sync opened.
                var viewer = Application.OpenForms.OfType<frmViewer>().Last();
                var pages = Field<ComboBox>(viewer, "cboUrl");
                var browser = Field<WebBrowser>(viewer, "webHTML");
                Assert.Equal(new[] { "Readme: ISI Cup", "Changelog: ISI Cup" }, pages.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Contains("<h1>ISI Cup</h1>", browser.DocumentText);

                Field<CustomButton>(viewer, "btnInc").PerformClick();
                // btnInc moves from page 0 to page 1; a second click wraps back to 0 because there
                // are only two pages.
                Assert.Equal(1, pages.SelectedIndex);
                Assert.Contains("ISI Cup changes", browser.DocumentText);
                Field<CustomButton>(viewer, "btnInc").PerformClick();
                Assert.Equal(0, pages.SelectedIndex);
                Field<CustomButton>(viewer, "btnDec").PerformClick();
                // Two clicks of btnDec go 0 to 1 to 0, so the reload shows the readme again.
                Field<CustomButton>(viewer, "btnDec").PerformClick();
                Field<CustomButton>(viewer, "btnReload").PerformClick();
                Assert.Contains("<h1>ISI Cup</h1>", browser.DocumentText);

                var save = Field<SaveFileDialog>(viewer, "dlgSaveAs");
                using (Answering(dialog =>
                {
                    // The save dialog's private fields are declared on FileDialog, and reflection
                    // on the derived type does not return a base class's private fields, so the
                    // base type is passed.
                    Field<ComboBox>(save, "fileNameComboBox", typeof(FileDialog)).Text = saved;
                    Field<Button>(save, "openSaveButton", typeof(FileDialog)).PerformClick();
                }))
                    Field<CustomButton>(viewer, "btnFileSaveAs").PerformClick();
                viewer.Close();

                // Both pages were looked at: the next sync of the series shows neither.
                form.lstSeries.Items[0].Checked = true;
                // Both calls, with false and with true, must find nothing once both pages have
                // been viewed.
                Assert.Empty(form.CollectViewerData(false, SeriesInfo.ShowMode.Before));
                Assert.Empty(form.CollectViewerData(true, SeriesInfo.ShowMode.Before));
            });
            // Read after the run has ended, from the file the save dialog wrote.
            Assert.Contains("<h1>ISI Cup</h1>", File.ReadAllText(saved));
        }

        // The lines a stand-in program file of the game folder recorded (it runs on its own, and
        // its file is there before its lines are).
        private string[] Recorded(string program)
        {
            string file = Path.Combine(_run.GameFolder, program + ".args");
            // Polls at most 50 times, 100 ms apart, about 5 s in all; if the file is still
            // missing, ReadAllLines below throws.
            for (int i = 0; i < 50 && !(File.Exists(file) && new FileInfo(file).Length > 0); i++)
                Thread.Sleep(100);
            return File.ReadAllLines(file);
        }

        private static ToolStripMenuItem Item(frmSyncMain form, string menu, string text)
        {
            // Cast fails if the drop-down holds anything other than menu items, and Single fails
            // unless exactly one item has that text.
            return Field<ToolStripMenuItem>(form, menu).DropDownItems.Cast<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        // Clicks the item unless it is checked already (a click on a checked item unchecks it).
        private static void Check(frmSyncMain form, string menu, string text)
        {
            var item = Item(form, menu, text);
            if (!item.Checked)
                item.PerformClick();
            Assert.True(item.Checked);
        }

        internal static T Field<T>(object owner, string name, Type type = null)
        {
            // When type is given, the field is looked up on that type, so that private fields
            // declared on a base class can be read.
            return (T)(type ?? owner.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static string MessageText(Form dialog)
        {
            return Field<string>(dialog, "msgbox_text");
        }

        /// <summary>
        /// Answers each modal dialog the program shows until disposed, from a helper thread, as a
        /// user would.
        /// </summary>
        internal static IDisposable Answering(Action<Form> answer)
        {
            // Unlike DialogAnswers, Invoke waits until the answer returns, so the poller handles
            // one dialog at a time.
            var answering = new Answerer();
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(100);
                    if (answering.Stopped)
                        return;
                    Form[] open;
                    try { open = Application.OpenForms.Cast<Form>().ToArray(); }
                    catch (InvalidOperationException) { continue; }
                    // Answered.Add returns false for a dialog already handled, which filters it
                    // out; since the set is static, that holds across every Answering call in the
                    // process.
                    foreach (Form dialog in open.Where(f => f.Modal && f.Visible && Answered.Add(f)))
                        dialog.Invoke((MethodInvoker)(() => answer(dialog)));
                }
            }) { IsBackground = true }.Start();
            return answering;
        }

        // Each dialog is answered once: a closed one can linger among the open forms.
        private static readonly HashSet<Form> Answered = new HashSet<Form>();

        private sealed class Answerer : IDisposable
        {
            public volatile bool Stopped;
            /// <summary>
            /// Only stops the polling; the thread notices the flag after its next sleep.
            /// </summary>
            public void Dispose() { Stopped = true; }
        }

        /// <summary>
        /// Like ProgramRun.Run, for a check after which the program closes its main window itself
        /// (the game was started): waits for Program.Main to return.
        /// </summary>
        private void RunToExit(Action<frmSyncMain> check)
        {
            // Exceptions from Program.Main are ignored here; a failed start shows as the form
            // never appearing or Main not ending.
            Thread main = ProgramRun.StartMain(_args, ex => { });
            frmSyncMain form = null;
            // Waits up to 300 polls, 200 ms apart, about 60 s, and stops early if the main thread
            // has already ended.
            for (int i = 0; i < 300 && form == null && main.IsAlive; i++)
            {
                Thread.Sleep(200);
                form = Application.OpenForms.OfType<frmSyncMain>().FirstOrDefault(f => f.IsHandleCreated && f.Visible);
            }
            Assert.NotNull(form);
            // Waits a further second once the window is visible before running the check.
            Thread.Sleep(1000);
            try
            {
                form.Invoke((MethodInvoker)(() =>
                {
                    // Other windows of this UI thread are hidden first: it ends with the main window.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray())
                        open.Hide();
                    check(form);
                }));
                // Starting the game must end Program.Main within 30 s.
                Assert.True(main.Join(TimeSpan.FromSeconds(30)), "the program did not end after starting the game");
            }
            finally
            {
                // Closes the main window only if the program has not ended on its own, then waits
                // for Main again so that the next test starts without it.
                if (!form.IsDisposed)
                    form.Invoke((MethodInvoker)(() => form.Close()));
                main.Join(TimeSpan.FromSeconds(30));
            }
        }
    }

    /// <summary>Main window jobs on the series list of the sample game (stubs/sample/game).</summary>
    public class SeriesListTests : IClassFixture<ProgramRun>
    {
        private readonly ProgramRun _run;

        public SeriesListTests(ProgramRun run) { _run = run; }

        [Fact]
        public void FilterWithWildcardsAndEmptyFilter()
        {
            _run.Run(new[] { "/noUpd", "/ini:" + _run.IniFile }, form =>
            {
                // Matching ignores case ("gt*" finds "GT Cup"), ? stands for one character, and an
                // empty filter shows every series again.
                var filters = new[] { ("gt*", new[] { "GT Cup" }), ("?ndur*e", new[] { "Endurance" }), ("", new[] { "GT Cup", "Endurance" }) };
                foreach (var (filter, shown) in filters)
                {
                    // The filter dialog holds exactly one text box; Single fails otherwise.
                    using (GameLaunchTests.Answering(dialog => { dialog.Controls.OfType<TextBox>().Single().Text = filter; dialog.DialogResult = DialogResult.OK; }))
                        GameLaunchTests.Field<ToolStripMenuItem>(form, "mnuSeriesFilter").PerformClick();
                    Assert.Equal(shown, form.lstSeries.Items.Cast<ListViewItem>().Select(i => i.Text));
                }
            });
        }

        [Fact]
        public void ProtectedFilesListsTheUserListAndTheSeriesConfigFiles()
        {
            // The user's list of files and folders the sync leaves alone (Vars.ConfigFile, a language key).
            File.WriteAllText(Path.Combine(_run.GameFolder, "phrConfigFile"), "[files]\nUserData/my.ini\n[paths]\nUserData/Keep\n");
            string shown = null;
            _run.Run(new[] { "/noUpd", "/ini:" + _run.IniFile }, form =>
            {
                using (GameLaunchTests.Answering(dialog => { shown = GameLaunchTests.MessageText(dialog); dialog.DialogResult = DialogResult.OK; }))
                    GameLaunchTests.Field<ToolStripMenuItem>(form, "mnuProtectedFilesInfo").PerformClick();
            });
            // Entries from the user's list appear in lower case; the folder entry also gets "/"
            // and h.dh.aqx() appended, while the series' config file keeps its case.
            Assert.Contains("userdata/my.ini", shown);
            Assert.Contains("userdata/keep/" + h.dh.aqx(), shown);
            Assert.Contains("UserData/Setups/gtcup_local.svm", shown);
        }
    }
}
