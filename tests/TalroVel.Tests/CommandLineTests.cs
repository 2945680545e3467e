using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TalroVel.Sync;
using TalroVel.Sync.Utils;
using Xunit;

namespace TalroVel.Tests
{
    /// <summary>
    /// Answers the message boxes the program shows while it runs: keeps each box's text and closes
    /// the box with the answer chosen for that text.
    /// </summary>
    internal sealed class Boxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Thread _thread;
        private volatile bool _stop;

        public Boxes(Func<string, DialogResult> answer = null)
        {
            var seen = new HashSet<Form>();
            _thread = new Thread(() =>
            {
                while (!_stop)
                {
                    Thread.Sleep(100);
                    Form[] open;
                    try { open = Application.OpenForms.Cast<Form>().ToArray(); }
                    catch (InvalidOperationException) { continue; }
                    foreach (Form box in open)
                    {
                        if (box.GetType().Name != "MessageBoxForm" || !box.Visible || !seen.Add(box)) continue;
                        string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        lock (Texts) Texts.Add(text);
                        DialogResult result = answer == null ? DialogResult.OK : answer(text);
                        box.BeginInvoke((MethodInvoker)(() => box.DialogResult = result));
                    }
                }
            }) { IsBackground = true };
            _thread.Start();
        }

        public void Dispose()
        {
            _stop = true;
            _thread.Join();
        }
    }

    /// <summary>
    /// The command-line switches (help, HTTPS repair, /debug, /noUpd, /ini:, /template:, the
    /// switch that forces one game detector) and the main window's jobs of language, Steam
    /// identity, debug mode, HTTPS repair, About/Help, log, list size and exit.
    /// </summary>
    public class CommandLineTests : IClassFixture<ProgramRun>
    {
        private readonly ProgramRun _run;
        public CommandLineTests(ProgramRun run) { _run = run; }

        private string[] Start(params string[] more)
        {
            return new[] { "/noUpd", "/ini:" + _run.IniFile }.Concat(more).ToArray();
        }

        private static T Field<T>(frmSyncMain form, string name)
        {
            return (T)typeof(frmSyncMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Runs Program.Main to its end on a UI thread of its own. When the main window shows,
        /// onMain runs on it (it has to end the program); returns whether the main window showed.
        /// </summary>
        private static bool RunToEnd(string[] args, Action<frmSyncMain> onMain = null, int timeoutSeconds = 60)
        {
            Exception failure = null;
            Thread main = ProgramRun.StartMain(args, ex => failure = ex);
            bool shown = false;
            var watch = Stopwatch.StartNew();
            while (main.IsAlive && watch.Elapsed.TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(200);
                frmSyncMain form = null;
                try { form = Application.OpenForms.OfType<frmSyncMain>().FirstOrDefault(f => f.IsHandleCreated && f.Visible); }
                catch (InvalidOperationException) { }
                if (form == null || shown) continue;
                shown = true;
                Assert.True(onMain != null, "the main window opened");
                Thread.Sleep(1000);
                form.BeginInvoke((MethodInvoker)(() => onMain(form)));
            }
            Assert.False(main.IsAlive, "Main did not end");
            Assert.Null(failure);
            return shown;
        }

        [Fact]
        public void HelpSwitchesShowTheHelpAndEndBeforeTheMainWindow()
        {
            foreach (string help in new[] { "/h", "-h2" })
                using (var boxes = new Boxes())
                {
                    Assert.False(RunToEnd(new[] { help, "/noUpd" }));
                    Assert.Single(boxes.Texts);
                    Assert.Contains(" /template: Template external", boxes.Texts[0]);
                }
        }

        // The TLS values the HTTPS repair sets, under HKEY_LOCAL_MACHINE
        private static readonly string[] TlsKeys = { @"SOFTWARE\Microsoft\.NETFramework\v4.0.30319", @"SOFTWARE\WOW6432Node\Microsoft\.NETFramework\v4.0.30319",
                                                     @"SOFTWARE\Microsoft\.NETFramework\v2.0.50727", @"SOFTWARE\WOW6432Node\Microsoft\.NETFramework\v2.0.50727" };
        private static readonly string[] TlsNames = { "SchUseStrongCrypto", "SystemDefaultTlsVersions" };

        [Fact]
        public void HttpsSwitchSetsTheTlsValuesAndReportsHowMany()
        {
            foreach (string key in TlsKeys)
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
                    foreach (string name in TlsNames) k.DeleteValue(name, false);

            using (var boxes = new Boxes())
            {
                Assert.False(RunToEnd(new[] { "/" + ConstData.Param_Https }));
                Assert.Equal(new[] { string.Format(ConstData.FixHttpsOK, 8) }, boxes.Texts);
            }
            foreach (string key in TlsKeys)
                foreach (string name in TlsNames)
                    Assert.Equal(1, Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + key, name, null));

            // A second run finds every value set already.
            using (var boxes = new Boxes())
            {
                RunToEnd(new[] { "-" + ConstData.Param_Https });
                Assert.Equal(new[] { ConstData.FixHttpsNothing }, boxes.Texts);
            }
        }

        [Fact]
        public void DebugSwitchWritesTheDebugLogAndKeepsTheSetting_NoUpdSkipsTheUpdateCheck()
        {
            try
            {
                _run.Run(new[] { "/debug", "/noUpd", "/ini:" + _run.IniFile }, form => Assert.True(Field<ToolStripMenuItem>(form, "mnuDebugMode").Checked));
                Vars.Log.Flush();
                string log = File.ReadAllText(Vars.Log.DebugFile);
                Assert.Contains("Start Folder: " + _run.GameFolder, log);
                Assert.Contains("readCustomer", log);
                Assert.DoesNotContain("[AUTOUPDATE]", log);
                Settings.Init();
                Assert.True(Settings.Get(ConstData.SettingsKeyDebug, false));
            }
            finally
            {
                Settings.Set(ConstData.SettingsKeyDebug, false, true);
                Vars.Log.StopDebug();
            }
        }

        [Fact]
        public void TemplateSwitchShowsTheFileTexts_EnglishItemSwitchesBackAndIsKept()
        {
            // The custom file's lines hold the separator phrase, a hidden text whose stand-in is
            // its own name; a line without ';' is skipped.
            string file = Path.Combine(_run.GameFolder, "custom-lang.txt");
            File.WriteAllLines(file, new[] { "MnuAbout;About phrSpace custom", "no key phrSpace here", "BtnExit;Quit phrSpace custom" });
            _run.Run(Start("/template:" + file), form =>
            {
                Assert.Equal("About phrSpace custom", Field<ToolStripMenuItem>(form, "mnuAbout").Text);
                Assert.Equal("Quit phrSpace custom", form.btnCancel.Text);

                Field<ToolStripMenuItem>(form, "mnuLangEN").PerformClick();
                Assert.Equal("MnuAbout", Field<ToolStripMenuItem>(form, "mnuAbout").Text);
                Assert.Equal("BtnExit", form.btnCancel.Text);
            });
            Settings.Init();
            Assert.Equal("en", Settings.Get(ConstData.SettingsKeyLanguage, ""));
        }

        [Fact]
        public void DetectorSwitchUsesOnlyTheNamedDetector()
        {
            // The folder holds the marker files of two games; the switch picks the second one.
            string marker = Path.Combine(_run.GameFolder, h.dh.cjw());
            File.WriteAllText(marker, "");
            try
            {
                _run.Run(Start("/" + ConstData.Param_LangFile + ":nr2003"), form => Assert.Equal(h.dh.cjx(), Vars.gInfo.Sim));
            }
            finally
            {
                File.Delete(marker);
            }
        }

        [Fact]
        public void CommandLineMistakesStopBeforeTheMainWindowWithTheirMessage()
        {
            string empty = Path.Combine(_run.GameFolder, "empty-lang.txt");
            File.WriteAllText(empty, " \n");
            var cases = new Dictionary<string[], string>
            {
                { new[] { "/noUpd", "/ini:" + Path.Combine(_run.GameFolder, "missing.ini") }, ConstData.SyncIniNotFound },
                { Start("/template:" + Path.Combine(_run.GameFolder, "missing-lang.txt")), ConstData.CommandLineLanguageFileError },
                { Start("/template:" + empty), ConstData.CommandLineLanguageFileError },
                // the detector of a game that is not in the folder
                { Start("/" + ConstData.Param_LangFile + ":nr2003"), h.dh.ccn() },
            };
            foreach (var run in cases)
                using (var boxes = new Boxes())
                {
                    Assert.False(RunToEnd(run.Key), string.Join(" ", run.Key));
                    Assert.Equal(new[] { Vars.Lang.GetString(run.Value) }, boxes.Texts);
                }
        }

        [Fact]
        public void ForgetSteamIdentityClearsTheSavedIdentityAndTheLeaguesSteamSection()
        {
            using (var boxes = new Boxes(text => DialogResult.Yes))
                _run.Run(Start(), form =>
                {
                    Settings.Set(Constants.SETTING_STEAM_USERID, 76561190000000001ul, false);
                    Settings.Set(Constants.SETTING_STEAM_ACCOUNTNAME, "driver", true);
                    Vars.CurrentCustomer.Ini.Write(Constants.SECTION_STEAM, "_2", "driver");
                    Vars.CurrentCustomer.Ini.Save();

                    Field<ToolStripMenuItem>(form, "mnuClearSavedSteam").PerformClick();
                    Assert.Equal(new[] { Vars.Lang.GetString("V3.259") }, boxes.Texts);
                    Assert.Equal(Vars.Lang.GetString("V3.260"), form.lstLog.Items[form.lstLog.Items.Count - 1].Text);
                });
            Settings.Init();
            Assert.Equal(0ul, Settings.Get(Constants.SETTING_STEAM_USERID, 1ul));
            Assert.Equal("", Settings.Get(Constants.SETTING_STEAM_ACCOUNTNAME, "x"));
            Assert.DoesNotContain(Constants.SECTION_STEAM, File.ReadAllText(_run.IniFile));
        }

        [Fact]
        public void DebugModeItemStartsTheDebugLogAndKeepsTheSetting()
        {
            try
            {
                _run.Run(Start(), form =>
                {
                    var item = Field<ToolStripMenuItem>(form, "mnuDebugMode");
                    Assert.False(item.Checked);
                    item.PerformClick();
                    Assert.True(item.Checked && Vars.Log.IsDebugging);
                });
                Vars.Log.Flush();
                Assert.Contains("Start Folder: " + _run.GameFolder, File.ReadAllText(Vars.Log.DebugFile));
                Settings.Init();
                Assert.True(Settings.Get(ConstData.SettingsKeyDebug, false));
            }
            finally
            {
                Settings.Set(ConstData.SettingsKeyDebug, false, true);
                Vars.Log.StopDebug();
            }
        }

        [Fact]
        public void FixHttpsItemAsksThenSetsTheMissingTlsValue()
        {
            foreach (string key in TlsKeys)
                foreach (string name in TlsNames)
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + key, name, name == TlsNames[0] && key == TlsKeys[0] ? 0 : 1, RegistryValueKind.DWord);
            using (var boxes = new Boxes())
            {
                _run.Run(Start(), form => Field<ToolStripMenuItem>(form, "mnuFixHTTSProtocolVersion").PerformClick());
                Assert.Equal(new[] { Vars.Lang.GetString("V7.57"), Vars.Lang.GetString("V7.60", 1) }, boxes.Texts);
            }
            Assert.Equal(1, Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + TlsKeys[0], TlsNames[0], null));
        }

        [Fact]
        public void AboutShowsTheProgramInformation_HelpHandsTheHelpAddressOver()
        {
            // Under Mono the address handed to the system is first looked for as a program on
            // PATH: a script of that name stands in for the browser and records the call.
            string bin = Path.Combine(_run.GameFolder, "bin");
            string record = Path.Combine(bin, "opened.txt");
            Directory.CreateDirectory(bin);
            string browser = Path.Combine(bin, Vars.HelpUrl);
            File.WriteAllText(browser, "#!/bin/sh\necho \"$0\" > '" + record + "'\n");
            Process.Start("chmod", "+x '" + browser + "'").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                _run.Run(Start(), form =>
                {
                    Field<ToolStripMenuItem>(form, "mnuAbout").PerformClick();
                    frmAbout about = Application.OpenForms.OfType<frmAbout>().Single();
                    Assert.True(about.Visible);
                    Assert.Equal(Vars.Lang.GetString(h.dh.amp()), about.Text);
                    // Closed with its button, it opens anew.
                    ((TalroVel.CustomControls.CustomButton)typeof(frmAbout).GetField("btnClose", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(about)).PerformClick();
                    Field<ToolStripMenuItem>(form, "mnuAbout").PerformClick();
                    Assert.True(Application.OpenForms.OfType<frmAbout>().Single().Visible);

                    Field<ToolStripMenuItem>(form, "mnuHelp").PerformClick();
                });
                for (int i = 0; i < 50 && !(File.Exists(record) && new FileInfo(record).Length > 0); i++) Thread.Sleep(100);
                Assert.Equal(browser, File.ReadAllText(record).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void LogButtonsHideAndShowTheLogAndSaveIt()
        {
            using (var boxes = new Boxes())
            {
                _run.Run(Start(), form =>
                {
                    Assert.True(form.lstLog.Visible && form.lstLog.Items.Count > 0);
                    form.btnShowLog.PerformClick();
                    Assert.False(form.lstLog.Visible);
                    form.btnShowLog.PerformClick();
                    Assert.True(form.lstLog.Visible);
                    typeof(frmSyncMain).GetMethod("btnSaveLog_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form.btnSaveLog, EventArgs.Empty });
                });
                Assert.Equal(new[] { Vars.Lang.GetString("LogSaved") }, boxes.Texts);
            }
            string saved = File.ReadAllText(Path.Combine(_run.GameFolder, Vars.SyncLogFile));
            Assert.Contains("Sync Log " + Vars.AppCaption, saved);
            Assert.Contains(Vars.Lang.GetString(Handler.CommandsHelper.Loading), saved);
        }

        [Fact]
        public void ResizeButtonTogglesTheSeriesListBetweenItsTwoSizes()
        {
            _run.Run(Start(), form =>
            {
                var small = form.lstSeries.Size;
                form.btnResize.PerformClick();
                Assert.Equal(Field<System.Drawing.Size>(form, "lstSeriesMaxSize"), form.lstSeries.Size);
                Assert.True(form.lstSeries.Height > small.Height);
                Assert.Equal(Constants.SMALLER, form.btnResize.Text);
                form.btnResize.PerformClick();
                Assert.Equal(small, form.lstSeries.Size);
                Assert.Equal(Constants.BIGGER, form.btnResize.Text);
            });
        }

        [Fact]
        public void ExitButtonClosesTheMainWindowAndEndsTheProgram()
        {
            Assert.True(RunToEnd(Start(), form => form.btnCancel.PerformClick()));
            Assert.False(Vars.IsAppOpen);
        }
    }
}
