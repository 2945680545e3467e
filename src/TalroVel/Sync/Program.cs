/*
 * Startup for the sync application runs as a fixed sequence in Main. It loads settings, picks the
 * working folder and language, and reads command-line switches. It may check for and install an
 * update, then resolves user folders, detects the game, reads external tools and customers, and
 * only then opens the main form. All results go into the shared static Vars state, which later
 * steps and the main form read. Any failure in the sequence is logged with debug logging forced
 * on. The finally block always closes the info window and releases the standby block.
 */
namespace TalroVel.Sync {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.CSharp.RuntimeBinder;
    using Microsoft.Win32;
    using Syroot.Windows.IO;
    using TalroVel;
    using TalroVel.Sync.Autoupdate;
    using TalroVel.Sync.Busy;
    using TalroVel.Sync.Cache;
    using TalroVel.Sync.External;
    using TalroVel.Sync.Game;
    using TalroVel.Sync.Resources;
    using TalroVel.Sync.Sync;
    using TalroVel.Sync.Utils;

    internal static class Program {
        [STAThread]
        private static void Main(string[] args) {
            // Kept so the general exception handler can compute how long the program ran before
            // failing.
            DateTime startTime = DateTime.Now;
            bool debug = false;
            bool checkUpdate = true;
            string languageFile = EncodedText.Blank();
            string series = EncodedText.Blank();
            string password = EncodedText.Blank();
            string game = EncodedText.Blank();

            Settings.Init();
            Vars.IniFile = EncodedText.Blank();
            Vars.StartFolder = Application.StartupPath;
            // A current directory that exists and differs from the executable's folder wins, so a
            // launch from a shortcut or shell with another working folder uses that folder as the
            // base.
            if (!string.IsNullOrEmpty(Environment.CurrentDirectory) && Directory.Exists(Environment.CurrentDirectory) && !Vars.StartFolder.Equals(Environment.CurrentDirectory, StringComparison.OrdinalIgnoreCase)) {
                Vars.StartFolder = Environment.CurrentDirectory;
            }
            // Fallback in case the current directory check left the folder empty.
            if (string.IsNullOrEmpty(Vars.StartFolder)) {
                Vars.StartFolder = Application.StartupPath;
            }
            Vars.AutoSync = false;

            string language = Vars.UserCulture.TwoLetterISOLanguageName.ToLowerInvariant();
            // A stored language setting overrides the two-letter language of the user culture, but
            // only when it is non-empty and actually differs.
            if (Settings.Get(EncodedText.SettingLanguage()).Length > 0 && Settings.Get(EncodedText.SettingLanguage()) != language) {
                language = Settings.Get(EncodedText.SettingLanguage());
            }
            Vars.Lang.SwitchLanguage(language);
            Vars.PassString = Vars.Lang.GetStringIf(EncodedText.PassStringKey(), true, EncodedText.PassStringAltKey(), EncodedText.PassStringDefault());
            Vars.AppCaption = Vars.AppTitle + EncodedText.CaptionSeparator() + Vars.AppVersion;

            try {
                PowerClass.PreventStandBy();
                // With no arguments, every local keeps its default; in particular checkUpdate
                // stays true.
                if (args.Length != 0) {
                    debug = GetCommandlineBool(args, EncodedText.ArgDebug(), true);
                    // The default is inverted here: the switch returns false when present and true
                    // when absent, so checkUpdate is false only if the switch is given.
                    checkUpdate = GetCommandlineBool(args, EncodedText.ArgNoUpdate(), false);
                    Vars.AutoSync = GetCommandlineBool(args, EncodedText.ArgAutoSync(), true);
                    series = GetCommandlineString(args, EncodedText.ArgSeries(), EncodedText.MsgArgSeries());
                    password = GetCommandlineString(args, EncodedText.ArgPassword(), EncodedText.MsgArgPassword());
                    Vars.IniFile = GetCommandlineString(args, EncodedText.ArgIniFile(), EncodedText.MsgIniFile());
                    languageFile = GetCommandlineString(args, EncodedText.ArgLanguageFile(), EncodedText.MsgArgLanguageFile());
                    game = GetCommandlineString(args, EncodedText.ArgGame(), EncodedText.MsgArgGame());
                }

                // Debug mode is on if either the command-line switch or the stored setting asks
                // for it.
                if (!debug && Settings.Get(EncodedText.SettingDebug())) {
                    debug = true;
                }
                if (debug) {
                    Vars.Log.StartDebug();
                }
                // A password without a series is discarded.
                if (series.Length == 0) {
                    password = EncodedText.Blank();
                }

                if (languageFile.Length > 0) {
                    Vars.Log.Append(EncodedText.LogReadingLanguage() + Vars.Lang.Language + EncodedText.LogLanguageSuffix());
                    // On a failed read the program stops before any window is shown; this return
                    // skips the final end-of-program log line, but the finally block still runs.
                    if (!Vars.Lang.ReadLanguageFile(languageFile)) {
                        Vars.Log.Append(EncodedText.LogLanguageFailed() + Vars.Lang.Language + EncodedText.LogLanguageSuffix());
                        MsgBox.Stop(Vars.Lang.GetString(EncodedText.MsgLanguageFileError()));
                        Application.Exit();
                        return;
                    }
                }
                if (!string.IsNullOrEmpty(Vars.IniFile) && !File.Exists(Vars.IniFile)) {
                    MsgBox.Stop(Vars.Lang.GetString(EncodedText.MsgIniFile()));
                    Application.Exit();
                    return;
                }

                Vars.Auto_Series = series.Trim();
                Vars.Auto_Password = password.Trim();
                // Giving a series switches to silent mode, which is later passed to game
                // detection.
                if (Vars.Auto_Series.Length > 0) {
                    Vars.Silent = true;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // The update check runs only for interactive starts (no series) and when updates
                // are not disabled; the single ampersand evaluates both sides, with no side
                // effects.
                if (series.Length == 0 & checkUpdate) {
                    FormHelper.Info_Show(Vars.Lang.GetString(EncodedText.MsgStarting(), Vars.AppCaption), false);
                    Application.DoEvents();
                    Vars.Log.Append(EncodedText.LogCheckUpdate());
                    FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgCheckUpdate()));
                    // First checks the regular update path; the beta path is tried only if nothing
                    // was found there and this build is a beta.
                    bool updateFound = AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, false, Vars.AppTitle, false);
                    bool isBetaUpdate = false;
                    if (!updateFound && Vars.IsBeta) {
                        Vars.Log.Append(EncodedText.LogCheckBetaUpdate());
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgCheckBetaUpdate()));
                        updateFound = AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePathBeta, false, Vars.AppTitle, false);
                        // Remembers which path produced the update so the install below uses that
                        // same path.
                        isBetaUpdate = updateFound;
                    }
                    if (updateFound) {
                        Vars.Log.Append(EncodedText.LogUpdateFound());
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgUpdateFound()) + AutoUpdate.UpdateDetails);
                        if (MsgBox.QuestionYesNo(Vars.Lang.GetString(EncodedText.MsgAskInstallUpdate(), AutoUpdate.UpdateDetails), MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                            FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgInstallingUpdate()));
                            Application.DoEvents();
                            Vars.Log.Append(EncodedText.LogInstallingUpdate());
                            // The same call with true runs once the user agrees; on success the
                            // local cache is cleared and the program exits, so the user restarts
                            // into the new files.
                            if (AutoUpdate.UpdateFiles(isBetaUpdate ? Vars.AutoUpdateRemotePathBeta : Vars.AutoUpdateRemotePath, true, Vars.AppTitle, false)) {
                                CacheLocal.Clear();
                                Vars.Log.Append(EncodedText.LogUpdateDone());
                                FormHelper.Info_Close();
                                Application.DoEvents();
                                MsgBox.Info(Vars.Lang.GetString(EncodedText.MsgUpdateDone()));
                                Application.Exit();
                                PowerClass.AllowAll();
                                return;
                            }
                            Vars.Log.Append(EncodedText.LogUpdateFailed());
                            FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgUpdateFailed()));
                        } else {
                            Vars.Log.Append(EncodedText.LogUpdateSkipped());
                            FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgUpdateSkipped()));
                        }
                    } else {
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgNoUpdate()));
                        Vars.Log.Append(EncodedText.LogNoUpdate());
                        // Leftover update files matching the pattern are removed only when no
                        // update was found.
                        AutoUpdate.CleanUp(EncodedText.UpdateCleanUpPattern());
                    }
                }

                FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgInitFolders()));
                Vars.Log.Append(EncodedText.LogInitFolders());
                // The base folder is the start folder chosen above, which may be the current
                // directory rather than the executable's folder.
                Vars.BaseFolder = Vars.StartFolder;
                Vars.Log.Append(EncodedText.LogBaseFolder() + Vars.BaseFolder);
                Vars.UserProfile = KnownFolders.Profile.Path;
                Vars.Log.Append(EncodedText.LogUserProfile() + Vars.UserProfile);
                Vars.UserDocuments = KnownFolders.Documents.Path;
                Vars.Log.Append(EncodedText.LogUserDocuments() + Vars.UserDocuments);
                Vars.UserSavedGames = KnownFolders.SavedGames.Path;
                Vars.Log.Append(EncodedText.LogUserSavedGames() + Vars.UserSavedGames);

                // From here the info window can be closed by the user.
                FormHelper.Info_SetCloseButton(true);
                FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgDetectGame()));
                Vars.Log.Append(EncodedText.LogDetectGame());
                Vars.gInfo = GameInfo.CreateFromBaseFolder(Vars.BaseFolder, game, Vars.Silent);
                // Without a detected game the program ends quietly; the finally block closes the
                // info window.
                if (!Vars.gInfo.GameFound) {
                    return;
                }

                // The external tools file is always read from the executable's folder, not from
                // the base folder.
                Vars.Externals = new ExternalHandler(new IniFile(Path.Combine(Application.StartupPath, Vars.SyncUtilsFile)));
                Vars.Externals.Read();

                FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgLoadCustomers()));
                Vars.Log.Append(EncodedText.LogLoadCustomers());
                Helper.InitCustomers();
                // An empty customer list stops the program, since the main form has nothing to
                // work with.
                if (Vars.listCustomers.Count == 0) {
                    MsgBox.Stop(Vars.Lang.GetString(EncodedText.MsgNoCustomers()));
                    return;
                }

                FormHelper.Info_SetMessage(Vars.Lang.GetString(EncodedText.MsgStartMain()));
                // Blocks until the main form closes.
                Application.Run(new frmSyncMain());
            } catch (NullReferenceException ex) {
                // Debug logging is forced on so the error details below are written even when
                // debug mode was off.
                if (!Vars.Log.IsDebugging) {
                    Vars.Log.StartDebug();
                }
                Vars.Log.Append(EncodedText.LogErrorLabel(), EncodedText.LogNullReference());
                Vars.Log.Append(EncodedText.LogMessageLabel(), ex.Message);
                Vars.Log.Append(EncodedText.LogStackLabel(), string.IsNullOrEmpty(ex.StackTrace) ? EncodedText.LogNoStackTrace() : ex.StackTrace);
            } catch (ObjectDisposedException ex) {
                if (!Vars.Log.IsDebugging) {
                    Vars.Log.StartDebug();
                }
                Vars.Log.Append(EncodedText.LogErrorLabel(), EncodedText.LogObjectDisposed());
                Vars.Log.Append(EncodedText.LogMessageLabel(), ex.Message);
                Vars.Log.Append(EncodedText.LogStackLabel(), string.IsNullOrEmpty(ex.StackTrace) ? EncodedText.LogNoStackTrace() : ex.StackTrace);
            } catch (Exception ex) {
                if (!Vars.Log.IsDebugging) {
                    Vars.Log.StartDebug();
                }
                // Messages starting with the command-line error prefix are logged as one plain
                // line with no dialog; all others are logged with the stack trace and shown in
                // full in an error box.
                if (!ex.Message.StartsWith(EncodedText.CommandlineErrorPrefix())) {
                    TimeSpan elapsed = DateTime.Now - startTime;
                    Vars.Log.Append(EncodedText.LogErrorLabel(), EncodedText.LogException());
                    Vars.Log.Append(EncodedText.LogMessageLabel(), ex.Message);
                    Vars.Log.Append(EncodedText.LogStackLabel(), string.IsNullOrEmpty(ex.StackTrace) ? EncodedText.LogNoStackTrace() : ex.StackTrace);
                    debug = true;
                    if (debug || elapsed.TotalSeconds < 10d) {
                        MsgBox.Error(ex.ToString());
                    }
                } else {
                    Vars.Log.Append(ex.Message);
                }
            } finally {
                // Runs on every path, including the early returns, so the info window never stays
                // open and standby is allowed again.
                FormHelper.Info_Close();
                PowerClass.AllowAll();
            }
            // Reached only after the main form closes or an exception was handled; the early
            // returns inside the try skip this line.
            Vars.Log.Append(EncodedText.LogProgramEnd());
        }

        /// <summary>
        /// Finds the first argument that starts with either prefix plus the key and the value
        /// separator, ignoring case and surrounding spaces. The value is what follows the first
        /// colon of the untrimmed argument, so later colons stay in the value. It is trimmed and
        /// lowercased, except the password, which keeps its case; for example a value part of " Abc
        /// " gives "abc", or "Abc" for the password. An empty value shows the given message and
        /// throws, which ends startup through Main's handler. No matching argument gives a blank
        /// string.
        /// </summary>
        private static string GetCommandlineString(string[] args, string key, string msg) {
            string prefixedKey = EncodedText.ArgPrefix() + key + EncodedText.ArgValueSeparator();
            string altPrefixedKey = EncodedText.ArgPrefixAlt() + key + EncodedText.ArgValueSeparator();
            for (int i = 0; i < args.Length; i++) {
                string arg = args[i].Trim();
                if (arg.StartsWith(prefixedKey, StringComparison.OrdinalIgnoreCase) || arg.StartsWith(altPrefixedKey, StringComparison.OrdinalIgnoreCase)) {
                    string[] parts = args[i].Split(new char[] { ':' }, 2);
                    if (parts.Length == 2 && parts[1].Trim().Length > 0) {
                        return key == EncodedText.ArgPassword() ? parts[1].Trim() : parts[1].Trim().ToLowerInvariant();
                    }
                    MsgBox.Stop(Vars.Lang.GetString(msg));
                    throw new Exception(EncodedText.CommandlineMissingValue() + key);
                }
            }
            return EncodedText.Blank();
        }

        /// <summary>
        /// Returns isSet when an argument equals either prefix plus the key exactly (ignoring case
        /// and surrounding spaces), and !isSet otherwise, so isSet = false turns a switch into one
        /// that disables something.
        /// </summary>
        private static bool GetCommandlineBool(string[] args, string key, bool isSet = true) {
            string prefixedKey = EncodedText.ArgPrefix() + key;
            string altPrefixedKey = EncodedText.ArgPrefixAlt() + key;
            for (int i = 0; i < args.Length; i++) {
                string arg = args[i].Trim();
                if (arg.Equals(prefixedKey, StringComparison.OrdinalIgnoreCase) || arg.Equals(altPrefixedKey, StringComparison.OrdinalIgnoreCase)) {
                    return isSet;
                }
            }
            return !isSet;
        }

        private static int GetDotNetReleaseKey() {
            // Reads from the 32-bit view of the local machine hive.
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(EncodedText.DotNetRegistryKey())) {
                if (key != null && key.GetValue(EncodedText.DotNetReleaseValue()) != null) {
                    return (int)key.GetValue(EncodedText.DotNetReleaseValue());
                }
                // Returns 0 when the key or the value is missing.
                return 0;
            }
        }

        /// <summary>
        /// Thresholds are tested from highest to lowest, so the first one the release reaches wins;
        /// for example a release of 461810 fails 528040 and matches 461808. A release of 0, from a
        /// missing key, falls through to the default version.
        /// </summary>
        private static Version GetDotNetVersion() {
            int release = GetDotNetReleaseKey();
            if (release >= 528040) {
                return new Version(EncodedText.DotNetVersion528040());
            }
            if (release >= 461808) {
                return new Version(EncodedText.DotNetVersion461808());
            }
            if (release >= 461308) {
                return new Version(EncodedText.DotNetVersion461308());
            }
            if (release >= 460798) {
                return new Version(EncodedText.DotNetVersion460798());
            }
            if (release >= 394802) {
                return new Version(EncodedText.DotNetVersion394802());
            }
            if (release >= 394254) {
                return new Version(EncodedText.DotNetVersion394254());
            }
            if (release >= 393295) {
                return new Version(EncodedText.DotNetVersion393295());
            }
            if (release >= 379893) {
                return new Version(EncodedText.DotNetVersion379893());
            }
            if (release >= 378675) {
                return new Version(EncodedText.DotNetVersion378675());
            }
            if (release >= 378389) {
                return new Version(EncodedText.DotNetVersion378389());
            }
            return new Version(EncodedText.DotNetVersionDefault());
        }
    }
}
