/*
 * Runs the program twice through the ProgramRun fixture and drives its external-tool windows as a
 * user would. The test thread stays on the UI thread inside a modal window, while a driver thread
 * finds forms, sets private controls reached by reflection and presses buttons through Invoke or
 * BeginInvoke. The first run adds two tools, executes one and turns off both toggles. The second
 * run checks that tools and toggles came back and that Cancel leaves the tool list and its file
 * unchanged. A second test checks that dlgExternal stays open while the tool file does not exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TalroVel.Sync;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// External tools: frmExternal from the main window's External button, tools added
    /// through dlgExternal, saved to the utilities ini next to the program, and the run with
    /// game / with sync toggles kept in the league ini. A driver thread answers the dialogs.
    /// </summary>
    public class ExternalTests : IClassFixture<ProgramRun>
    {
        /// <summary>
        /// Shared by both tests through IClassFixture; it supplies the game folder, the league ini
        /// path and Run, whose callback gets the main window used below.
        /// </summary>
        private readonly ProgramRun _run;
        public ExternalTests(ProgramRun run) { _run = run; }

        /// <summary>
        /// Reads an instance field, public or not, by name, so designer controls such as btnAdd can
        /// be reached; a wrong name leaves GetField null and GetValue then throws
        /// NullReferenceException, and a wrong T throws InvalidCastException.
        /// </summary>
        private static T Get<T>(object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        // Polls on the UI thread (through the main window) until the test gives a value.
        private static T WaitFor<T>(Form main, Func<T> find, string what) where T : class
        {
            // Up to 10 seconds in 100 ms steps, about 100 polls; find runs through main.Invoke so
            // forms and controls are read on the thread that owns them.
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < 10)
            {
                T found = (T)main.Invoke(find);
                if (found != null) return found;
                Thread.Sleep(100);
            }
            throw new TimeoutException("waited in vain for " + what);
        }

        /// <summary>
        /// Only a visible form counts, so one that is created but not yet shown is not returned.
        /// </summary>
        private static F Open<F>(Form main) where F : Form =>
            WaitFor(main, () => Application.OpenForms.OfType<F>().FirstOrDefault(f => f.Visible), typeof(F).Name);

        // Runs the steps on a thread of their own while the UI thread sits in a modal dialog; on a
        // failure every dialog is closed so the UI thread comes back, and the failure is rethrown.
        private static void Drive(Form main, Action steps, Action modal)
        {
            Exception failure = null;
            var driver = new Thread(() =>
            {
                try { steps(); }
                catch (Exception ex)
                {
                    failure = ex;
                    // Closing every form but the main one ends the modal loop that modal() is in,
                    // so the UI thread returns and the failure can be rethrown.
                    main.Invoke((MethodInvoker)(() => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) if (f != main) f.Close(); }));
                }
            });
            driver.Start();
            // modal() runs on this UI thread and blocks until the dialog it opens is closed, by
            // the steps or by the failure handler.
            modal();
            // After 15 seconds the test goes on even if the driver thread is still running.
            driver.Join(TimeSpan.FromSeconds(15));
            if (failure != null) throw failure;
        }

        private static string Script(string folder)
        {
            // The script writes ran into the file named by its first argument, so the test can see
            // that the tool really ran; WaitForExit makes sure chmod has made it executable before
            // use.
            string script = Path.Combine(folder, "recorder.sh");
            File.WriteAllText(script, "#!/bin/sh\necho ran > \"$1\"\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            return script;
        }

        [Fact]
        public void ToolsAddedRunAndSavedAndTogglesKeptForNextStart()
        {
            string script = Script(_run.GameFolder);
            string marker = Path.Combine(_run.GameFolder, "recorder-ran.txt");
            string utilsIni = Path.Combine(Application.StartupPath, Vars.SyncUtilsFile);
            // Deleted first so the run starts with no saved tools and the count checked below
            // covers only the two added here.
            File.Delete(utilsIni);
            try
            {
                _run.Run(new[] { "/noUpd", "/ini:" + _run.IniFile }, form =>
                {
                    Drive(form, () =>
                    {
                        var external = Open<frmExternal>(form);
                        // One tool before the game, one after the sync (dialog indexes follow AutoRunType), both maximized.
                        foreach (var (name, autorun) in new[] { ("Recorder", 1), ("AfterSync", 4) })
                        {
                            // BeginInvoke, not Invoke: btnAdd opens dlgExternal modally, so an
                            // Invoke would not return until the dialog closed and the driver could
                            // never fill it.
                            form.BeginInvoke((MethodInvoker)(() => Get<CustomControls.CustomButton>(external, "btnAdd").PerformClick()));
                            var dlg = Open<dlgExternal>(form);
                            form.Invoke((MethodInvoker)(() =>
                            {
                                Get<TextBox>(dlg, "txtName").Text = name;
                                Get<TextBox>(dlg, "txtFullFilename").Text = script;
                                Get<TextBox>(dlg, "txtArguments").Text = marker;
                                Get<ComboBox>(dlg, "cboAutorun").SelectedIndex = autorun;
                                var style = Get<ComboBox>(dlg, "cboWindowStyle");
                                // The style is picked by its translated text, so the index follows
                                // the item order of the current language.
                                style.SelectedIndex = style.Items.IndexOf(Vars.Lang.GetString("ExternalDlgWindowStyleMaximized"));
                                Get<CustomControls.CustomButton>(dlg, "btnOK").PerformClick();
                            }));
                            // Returns dlg once hidden; waiting keeps the next btnAdd press from
                            // reaching a dialog that is still open.
                            WaitFor(form, () => dlg.Visible ? null : dlg, "dlgExternal to close");
                        }
                        var list = Get<CheckedListBox>(external, "chkExternal");
                        form.Invoke((MethodInvoker)(() =>
                        {
                            // The test takes the list text to start with the tool name;
                            // SelectedIndex decides which tool btnExecute runs.
                            list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString().StartsWith("Recorder"));
                            Get<CustomControls.CustomButton>(external, "btnExecute").PerformClick();
                        }));
                        // The marker appears only after the script has run with the marker path as
                        // its argument.
                        WaitFor(form, () => File.Exists(marker) ? marker : null, "the tool to run");
                        // OK closes frmExternal, which ends modal() and lets Drive return.
                        form.Invoke((MethodInvoker)(() => Get<CustomControls.CustomButton>(external, "btnOK").PerformClick()));
                    }, () => form.btnExternal.PerformClick());

                    string[] saved = File.ReadAllLines(utilsIni);
                    // Each tool line ends with name, file, arguments, a 0, the autorun index
                    // chosen in the dialog, and a last value that matches for both tools since
                    // both picked the same window style.
                    Assert.Contains("ExternalPrograms=2", saved);
                    Assert.Contains(saved, l => l.EndsWith("|Recorder|" + script + "|" + marker + "|0|1|3"));
                    Assert.Contains(saved, l => l.EndsWith("|AfterSync|" + script + "|" + marker + "|0|4|3"));

                    // Both toggles start on (no key yet); the user turns both off.
                    foreach (string item in new[] { "mnuContextExternalGame", "mnuContextExternalSync" })
                    {
                        var menu = Get<ToolStripMenuItem>(form, item);
                        // The item name is the assert message, so a failure says which toggle was
                        // disabled or unchecked.
                        Assert.True(menu.Enabled && menu.Checked, item);
                        menu.PerformClick();
                    }
                });

                _run.Run(new[] { "/noUpd", "/ini:" + _run.IniFile }, form =>
                {
                    // Names are sorted before comparing, so the order in which the tools load does
                    // not matter.
                    Assert.Equal(new[] { "AfterSync", "Recorder" }, Vars.Externals.ExternalPrograms.Select(e => e.Name).OrderBy(n => n));
                    Assert.False(Get<ToolStripMenuItem>(form, "mnuContextExternalGame").Checked);
                    Assert.False(Get<ToolStripMenuItem>(form, "mnuContextExternalSync").Checked);

                    // Cancel drops a changed check box, also for the next OK.
                    string[] kept = File.ReadAllLines(utilsIni);
                    // Snapshots of the saved file and of each tool's Enabled flag, taken before
                    // the two passes below.
                    bool[] enabled = Vars.Externals.ExternalPrograms.Select(e => e.Enabled).ToArray();
                    // The first pass flips item 0's check and cancels; the second presses OK
                    // without changes, so an unchanged file and unchanged flags show the flip was
                    // dropped, not merely left unsaved.
                    foreach (string button in new[] { "btnCancel", "btnOK" })
                        Drive(form, () =>
                        {
                            var external = Open<frmExternal>(form);
                            form.Invoke((MethodInvoker)(() =>
                            {
                                var list = Get<CheckedListBox>(external, "chkExternal");
                                if (button == "btnCancel") list.SetItemChecked(0, !list.GetItemChecked(0));
                                Get<CustomControls.CustomButton>(external, button).PerformClick();
                            }));
                        }, () => form.btnExternal.PerformClick());
                    Assert.Equal(enabled, Vars.Externals.ExternalPrograms.Select(e => e.Enabled));
                    Assert.Equal(kept, File.ReadAllLines(utilsIni));
                });
            }
            finally
            {
                File.Delete(utilsIni);
            }
        }

        [Fact]
        public void DialogRefusesMissingToolFile()
        {
            string script = Script(_run.GameFolder);
            _run.Run(new[] { "/noUpd", "/ini:" + _run.IniFile }, form =>
            {
                // Created here rather than through frmExternal so its ExternalInfo can be read
                // after ShowDialog returns.
                var dlg = new dlgExternal();
                DialogResult result = DialogResult.None;
                Drive(form, () =>
                {
                    Open<dlgExternal>(form);
                    // BeginInvoke because OK with a missing file brings up a modal error box,
                    // which an Invoke would wait on.
                    form.BeginInvoke((MethodInvoker)(() =>
                    {
                        Get<TextBox>(dlg, "txtFullFilename").Text = Path.Combine(_run.GameFolder, "missing.sh");
                        Get<CustomControls.CustomButton>(dlg, "btnOK").PerformClick();
                    }));
                    // The error box is answered; the dialog stays open and the entry untouched.
                    Form box = WaitFor(form, () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Assembly != typeof(dlgExternal).Assembly), "the error box");
                    form.Invoke((MethodInvoker)(() =>
                    {
                        box.Close();
                        Assert.True(dlg.Visible);
                        // An empty FullFilename shows the rejected path was not copied into the
                        // entry.
                        Assert.Equal("", dlg.ExternalInfo.FullFilename);
                        Get<TextBox>(dlg, "txtFullFilename").Text = script;
                        Get<CustomControls.CustomButton>(dlg, "btnOK").PerformClick();
                    }));
                }, () => result = dlg.ShowDialog(form));
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(script, dlg.ExternalInfo.FullFilename);
                // ShowDialog does not dispose the form when it closes, so it is disposed here.
                dlg.Dispose();
            });
        }
    }
}
