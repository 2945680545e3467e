/*
 * Runs the program against a local league service and checks what syncs do to the game folder: the
 * preview list and its CSV export, deleting a series (including a file another series shares), the
 * three read-only modes and clearing the cache. Each check clicks the main window's controls on
 * its UI thread. The modal dialogs those clicks open are picked up by DialogAnswers, which polls
 * the open forms from a background thread and queues each answer back onto the dialog's own
 * thread. Dialogs can nest, as a save dialog opened from the file list, and each is answered on
 * its own polling pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// Answers the program's modal dialogs from a background thread while a check runs on the UI
    /// thread: each dialog that opens is recorded (type and caption) and handed, on its own
    /// thread, to the answer action (which clicks a button or sets DialogResult).
    /// </summary>
    public sealed class DialogAnswers : IDisposable
    {
        /// <summary>
        /// Filled on the UI thread under lock(Seen) and read by the caller once the dialogs are
        /// done.
        /// </summary>
        public readonly List<string> Seen = new List<string>();
        private readonly Thread _thread;
        /// <summary>
        /// Volatile so that the polling loop sees the flag set by Dispose on another thread.
        /// </summary>
        private volatile bool _stop;

        public DialogAnswers(Form main, Action<Form> answer)
        {
            // Owned by the polling thread alone, so no lock is needed; a dialog stays in it and is
            // never answered twice, even while it is still listed as open.
            var done = new HashSet<Form>();
            _thread = new Thread(() =>
            {
                while (!_stop)
                {
                    Thread.Sleep(100);
                    Form[] open;
                    // Enumerating OpenForms while the UI thread opens or closes a form throws
                    // InvalidOperationException; that pass is skipped and retried after the next
                    // sleep.
                    try { open = Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { continue; }
                    foreach (Form f in open)
                    {
                        // A form without a handle cannot take BeginInvoke, and hidden or non-modal
                        // forms are not dialogs waiting for an answer.
                        if (f == main || done.Contains(f) || !f.IsHandleCreated || !f.Visible || !f.Modal) continue;
                        done.Add(f);
                        // BeginInvoke does not wait, so the poller keeps running while the answer
                        // opens further dialogs; a nested dialog is handled on a later pass inside
                        // the first one's modal loop.
                        try { f.BeginInvoke((MethodInvoker)(() => { lock (Seen) Seen.Add(f.GetType().Name + ": " + f.Text); answer(f); })); } catch (Exception) { }
                    }
                }
            }) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>Clicks the button the form holds in the named field.</summary>
        public static void Click(Form f, string field)
        {
            // Throws NullReferenceException if the form has no such field and InvalidCastException
            // if the field is not a CustomButton.
            var button = (TalroVel.CustomControls.CustomButton)f.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
            button.PerformClick();
        }

        public void Dispose()
        {
            _stop = true;
            // Join waits out the current pass (at most one 100 ms sleep plus a scan), so no new
            // dialog is picked up once Dispose returns.
            _thread.Join();
        }
    }

    public class FilesTests : IClassFixture<ProgramRun>, IClassFixture<LeagueService>
    {
        /// <summary>
        /// Relative to the game folder; the first series of the league is expected to install
        /// exactly these three files.
        /// </summary>
        private static readonly string[] GtCupFiles = { "GameData/Locations/Ring/track.txt", "GameData/Vehicles/GTCup/car_a.txt", "GameData/Vehicles/GTCup/car_b.txt" };
        private readonly ProgramRun _run;
        private readonly LeagueService _service;
        /// <summary>
        /// xUnit builds a new instance for every test, so Use() runs before each test.
        /// </summary>
        public FilesTests(ProgramRun run, LeagueService service) { _run = run; _service = service; _service.Use(); }

        private string[] Args => new[] { "/noUpd", "/ini:" + _run.IniFile };
        private string Game(string file) => Path.Combine(_run.GameFolder, file);

        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>Checks only the series at the index and starts a sync with the main button.</summary>
        private List<string> Sync(frmSyncMain form, int series, Action<Form> answer)
        {
            // Leaves exactly one series checked, so the sync touches only that series' files.
            foreach (ListViewItem item in form.lstSeries.Items) item.Checked = item.Index == series;
            using (var answers = new DialogAnswers(form, answer))
            {
                // Runs synchronously; it returns only after every dialog the sync opened has been
                // answered and closed.
                form.btnOK.PerformClick();
                return answers.Seen;
            }
        }

        /// <summary>
        /// Preview: Save CSV (the save dialog answered with its own Save button, the file in the
        /// game folder), then OK; message boxes: Yes.
        /// </summary>
        private void PreviewSaveAndOK(Form f)
        {
            // Clicking Save As blocks inside the file list until the poller answers the save
            // dialog in the branch below; only then is OK clicked.
            if (f is TalroVel.Sync.frmFilelist) { DialogAnswers.Click(f, "btnFileSaveAs"); DialogAnswers.Click(f, "btnOK"); }
            else if (f.GetType().Name == "DialogForm")
            {
                // The combo box holding a proposed .csv name is the file name box; pointing it
                // into the game folder lets the test read the CSV.
                f.Controls.OfType<ComboBox>().First(c => c.Text.EndsWith(".csv")).Text = Game("Filelist.csv");
                f.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
            }
            else f.DialogResult = DialogResult.Yes;
        }

        /// <summary>Preview: OK; message boxes: Yes.</summary>
        private static void PreviewOK(Form f)
        {
            if (f is TalroVel.Sync.frmFilelist) DialogAnswers.Click(f, "btnOK");
            else f.DialogResult = DialogResult.Yes;
        }

        [Fact]
        public void PreviewListsTheFilesSavesThemAsCsvAndCancelStopsTheSync()
        {
            _run.Run(Args, form =>
            {
                // PerformClick toggles the item, so it is clicked only when preview is off.
                if (!form.mnuPreview.Checked) form.mnuPreview.PerformClick();
                // Removing the files first means their presence afterwards can come only from this
                // test's syncs.
                foreach (string file in GtCupFiles.Concat(new[] { "Filelist.csv" })) File.Delete(Game(file));
                List<string> seen = Sync(form, 0, f =>
                {
                    // Save first, then Cancel: the CSV is written while the sync itself must not
                    // install anything.
                    if (f is TalroVel.Sync.frmFilelist) { DialogAnswers.Click(f, "btnFileSaveAs"); DialogAnswers.Click(f, "btnCancel"); }
                    else PreviewSaveAndOK(f);
                });
                Assert.Contains(seen, d => d.StartsWith("frmFilelist"));
                Assert.All(GtCupFiles, file => Assert.False(File.Exists(Game(file)), file));
                string[] csv = File.ReadAllLines(Game("Filelist.csv"));
                // The CSV has exactly one line more than there are files.
                Assert.Equal(1 + GtCupFiles.Length, csv.Length);
                // Backslashes are turned into slashes so the check holds whichever separator the
                // CSV uses.
                Assert.All(GtCupFiles, file => Assert.Contains(csv, line => line.Replace('\\', '/').Contains(file)));

                // The same series again with OK in the preview now installs all three files.
                Sync(form, 0, PreviewSaveAndOK);
                Assert.All(GtCupFiles, file => Assert.True(File.Exists(Game(file)), file));
            });
        }

        /// <summary>Deletes the first series from its context menu, the dialogs answered by answer.</summary>
        private static void DeleteFirstSeries(frmSyncMain form, Action<Form> answer)
        {
            Rectangle box = form.lstSeries.Items[0].Bounds;
            // A right click at the first item's left edge, halfway down, is built by hand because
            // PerformClick cannot produce a right click.
            var click = new MouseEventArgs(MouseButtons.Right, 1, box.X + 5, box.Y + box.Height / 2, 0);
            // The private handler is called directly with that click before the delete item is
            // used.
            form.GetType().GetMethod("lstSeries_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form.lstSeries, click });
            using (new DialogAnswers(form, answer))
                Field<ToolStripMenuItem>(form, "mnuSeriesDelete").PerformClick();
            // Closes the context menu so that it is not left open for the next step.
            Field<ContextMenuStrip>(form, "contextSeries").Close();
        }

        [Fact]
        public void DeleteSeriesFilesAfterPreviewAndConfirmation()
        {
            // A first run installs the files so that the delete below has something to remove.
            _run.Run(Args, form => Sync(form, 0, PreviewOK));
            Assert.All(GtCupFiles, file => Assert.True(File.Exists(Game(file)), file));
            // the delete as the first thing after a start
            _run.Run(Args, form =>
            {
                // Cancel in the file list must keep every file.
                DeleteFirstSeries(form, f => { if (f is TalroVel.Sync.frmFilelist) DialogAnswers.Click(f, "btnCancel"); else f.DialogResult = DialogResult.Yes; });
                Assert.All(GtCupFiles, file => Assert.True(File.Exists(Game(file)), file));

                int listed = -1;
                DeleteFirstSeries(form, f =>
                {
                    // Starts at -1 so the assert below fails if the file list never opened; the
                    // grid must hold one row per file.
                    if (f is TalroVel.Sync.frmFilelist) { listed = Field<DataGridView>(f, "gridList").Rows.Count; DialogAnswers.Click(f, "btnOK"); }
                    else f.DialogResult = DialogResult.Yes;
                });
                Assert.Equal(GtCupFiles.Length, listed);
                Assert.All(GtCupFiles, file => Assert.False(File.Exists(Game(file)), file));
            });
        }

        [Fact]
        public void DeleteSeriesKeepsAFileThatAnotherSeriesShares()
        {
            // Endurance lists the GT Cup's track too (in the index the sync fetches, which the delete uses).
            string shared = Path.Combine(_service.Data, "league-one", "series", "endurance", "files", GtCupFiles[0]);
            Directory.CreateDirectory(Path.GetDirectoryName(shared));
            File.WriteAllText(shared, "shared");
            try
            {
                // The sync fetches the index that now holds the shared entry, and the delete reads
                // that index.
                _run.Run(Args, form => Sync(form, 0, PreviewOK));
                _run.Run(Args, form => DeleteFirstSeries(form, PreviewOK));
                // The shared track survives the delete while car_a.txt, listed only by GT Cup, is
                // removed.
                Assert.True(File.Exists(Game(GtCupFiles[0])));
                Assert.False(File.Exists(Game(GtCupFiles[1])));
            }
            finally { File.Delete(shared); }
        }

        [Fact]
        public void ReadOnlyLocalFileIsKeptOrOverwrittenAsChosen()
        {
            _run.Run(Args, form =>
            {
                // a file of Endurance, whose series leaves the read-only choice to the user
                string rules = Game("GameData/Vehicles/Endurance/proto.txt");
                Sync(form, 1, PreviewOK);
                string served = File.ReadAllText(rules);
                // Clears read-only before writing and sets it again afterwards; SetAttributes
                // replaces every attribute, so the file ends up read-only only.
                Action<string> readOnlyChanged = text => { File.SetAttributes(rules, FileAttributes.Normal); File.WriteAllText(rules, text); File.SetAttributes(rules, FileAttributes.ReadOnly); };

                Field<ToolStripMenuItem>(form, "mnuReadOnlyKeep").PerformClick();
                // The menu choice must reach the stored ReadonlyMode setting at once, not only the
                // menu's check mark.
                Assert.Equal(TalroVel.Sync.Net.NetHelper.ReadOnlyModes.Keep, (TalroVel.Sync.Net.NetHelper.ReadOnlyModes)TalroVel.Sync.Utils.Settings.Get(SettingKey.ReadonlyMode));
                readOnlyChanged("mine");
                Sync(form, 1, PreviewOK);
                // With Keep, the sync leaves the changed read-only file as it is.
                Assert.Equal("mine", File.ReadAllText(rules));

                // Ask: the conflict dialog comes up; "skip" keeps the file
                Field<ToolStripMenuItem>(form, "mnuReadOnlyAsk").PerformClick();
                List<string> seen = Sync(form, 1, f =>
                {
                    // The skip button is found by its language text; any dialog without one is
                    // answered by PreviewOK.
                    var skip = f.Controls.OfType<IButtonControl>().FirstOrDefault(b => ((Control)b).Text == TalroVel.Sync.Vars.Lang.GetString("READONLY_SKIP"));
                    if (skip != null) skip.PerformClick(); else PreviewOK(f);
                });
                // Seen records each dialog's caption, so the conflict dialog shows up there by its
                // language text.
                Assert.Contains(seen, d => d.Contains(TalroVel.Sync.Vars.Lang.GetString("READONLY_CONFLICT")));
                Assert.Equal("mine", File.ReadAllText(rules));

                Field<ToolStripMenuItem>(form, "mnuReadOnlyOverwrite").PerformClick();
                Sync(form, 1, PreviewOK);
                // Overwrite replaces the user's text with the served content read after the first
                // sync.
                Assert.Equal(served, File.ReadAllText(rules));
                // Returns to Ask so that later tests start from the same mode.
                Field<ToolStripMenuItem>(form, "mnuReadOnlyAsk").PerformClick();
            });
        }

        [Fact]
        public void ReadOnlyChoiceStaysCheckedInTheMenuAfterARestart()
        {
            // The first run only chooses Keep; the second run, a fresh start with the same ini,
            // must show Keep checked.
            _run.Run(Args, form => Field<ToolStripMenuItem>(form, "mnuReadOnlyKeep").PerformClick());
            _run.Run(Args, form =>
            {
                Assert.True(Field<ToolStripMenuItem>(form, "mnuReadOnlyKeep").Checked);
                Assert.False(Field<ToolStripMenuItem>(form, "mnuReadOnlyAsk").Checked);
                // Returns to Ask so the stored mode does not leak into other tests.
                Field<ToolStripMenuItem>(form, "mnuReadOnlyAsk").PerformClick();
            });
        }

        [Fact]
        public void ClearCacheEmptiesTheCacheFolder()
        {
            _run.Run(Args, form =>
            {
                Sync(form, 0, PreviewOK);
                string cache = Path.Combine(TalroVel.Sync.Vars.StartFolder, TalroVel.Sync.Vars.CacheFolder);
                // The sync must have left files in the cache for the clear to have something to
                // remove.
                Assert.NotEmpty(Directory.GetFiles(cache));
                // The confirmation is answered Yes; only the files directly in the cache folder
                // are checked afterwards.
                using (new DialogAnswers(form, f => f.DialogResult = DialogResult.Yes))
                    Field<ToolStripMenuItem>(form, "mnuClearCache").PerformClick();
                Assert.Empty(Directory.GetFiles(cache));
            });
        }
    }
}
