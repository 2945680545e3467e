/*
 * Starts the desktop sync application: it resolves the working folder, picks the UI language,
 * reads command-line switches, optionally checks for and applies an auto-update, then records user
 * folder paths, detects the game, and loads external helpers and customers before running the main
 * form. Most results go into the static Vars holder, which later code reads, so order matters: the
 * language is switched before any localized message appears, and the Auto_ values are set before
 * frmSyncMain runs. Switches come from GetCommandlineBool and GetCommandlineString, and a
 * malformed string switch throws into the catch blocks. The finally block closes the info window
 * and releases the standby block taken at the start of the try.
 */
using h;
using Syroot.Windows.IO;
using Sync.Autoupdate;
using Sync.Cache;
using Sync.External;
using Sync.Game;
using Sync.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Sync
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Start time, used by the general catch block to measure how long the program ran
            // before failing.
            DateTime tStart = DateTime.Now;
            bool debug = false;
            bool update = true;
            string folder = cz.싲();
            string series = cz.싲();
            string password = cz.싲();
            string currentCommandStr = cz.싲();

            Settings.Init();

            Vars.IniFile = cz.싲();
            Vars.StartFolder = Application.StartupPath;
            // Prefers the process working directory over the executable folder when it exists and
            // differs, such as when the program is started from a shortcut with another working
            // folder.
            if (
                !String.IsNullOrEmpty(Environment.CurrentDirectory)
                && Directory.Exists(Environment.CurrentDirectory)
                && !Vars.StartFolder.Equals(Environment.CurrentDirectory, StringComparison.OrdinalIgnoreCase)
            )
            {
                Vars.StartFolder = Environment.CurrentDirectory;
            }
            if (string.IsNullOrEmpty(Vars.StartFolder))
            {
                Vars.StartFolder = Application.StartupPath;
            }
            Vars.AutoSync = false;

            // The language defaults to the user's culture, and a non-empty stored setting
            // overrides it.
            string language = Vars.UserCulture.TwoLetterISOLanguageName.ToLowerInvariant();
            if (Settings.Get(cz.싾싌()).Length > 0 && Settings.Get(cz.싾싌()) != language)
            {
                language = Settings.Get(cz.싾싌());
            }
            Vars.Lang.SwitchLanguage(language);
            Vars.PassString = Vars.Lang.GetStringIf(cz.싲싯(), true, cz.싲슼(), cz.싃());
            Vars.AppCaption = Vars.AppTitle + cz.슪() + Vars.AppVersion;

            // Paired with PowerClass.AllowAll in the finally block and on the post-update exit
            // path.
            try
            {
                PowerClass.PreventStandBy();

                // Each switch is looked up independently, so order on the command line does not
                // matter. update passes isSet false, so it stays true unless its flag is present;
                // with no arguments the defaults above remain.
                if (args.Length > 0)
                {
                    debug = GetCommandlineBool(args, cz.싽슩(), true);
                    update = GetCommandlineBool(args, cz.싽쌋(), false);
                    Vars.AutoSync = GetCommandlineBool(args, cz.싽스(), true);
                    series = GetCommandlineString(args, cz.싽슠(), cz.싽슡());
                    password = GetCommandlineString(args, cz.싋싊(), cz.싽싅());
                    Vars.IniFile = GetCommandlineString(args, cz.싽슖(), cz.싽싫());
                    folder = GetCommandlineString(args, cz.싽슎(), cz.싽슙());
                    currentCommandStr = GetCommandlineString(args, cz.싽슻(), cz.싽쌅());
                }

                // The stored setting can turn debugging on but never off.
                if (!debug && string.Equals(Settings.Get(cz.싲실()), bool.TrueString, StringComparison.OrdinalIgnoreCase))
                {
                    debug = true;
                }
                if (debug)
                {
                    Vars.Log.StartDebug();
                }

                // Without a series, any password given is discarded.
                if (series.Length == 0)
                {
                    password = cz.싲();
                }

                // When a folder is given, a language file is read from it, and a failed read stops
                // the program before any form runs.
                if (folder.Length > 0)
                {
                    Vars.Log.Append(cz.싽싈() + Vars.Lang.Language + cz.싲슴());
                    if (!Vars.Lang.ReadLanguageFile(folder))
                    {
                        Vars.Log.Append(cz.싽싑() + Vars.Lang.Language + cz.싲슴());
                        MsgBox.Stop(Vars.Lang.GetString(cz.싽슸()));
                        Application.Exit();
                        return;
                    }
                }

                // An ini file given on the command line must exist, otherwise the program stops.
                if (!string.IsNullOrEmpty(Vars.IniFile) && !File.Exists(Vars.IniFile))
                {
                    MsgBox.Stop(Vars.Lang.GetString(cz.싽싫()));
                    Application.Exit();
                    return;
                }

                // SetCompatibleTextRenderingDefault must be called before the first window is
                // created, so both calls precede the info window below.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // The update check runs only in interactive mode (no series) and when not disabled
                // by its switch.
                if (series.Length == 0 && update)
                {
                    FormHelper.Info_Show(Vars.Lang.GetString(cz.싲승(), new object[] { Vars.AppCaption }), false);
                    Application.DoEvents();
                    Vars.Log.Append(cz.싽슢());
                    FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싲신()));
                    // UpdateFiles is first called with its second argument false. Only after the
                    // user answers Yes is it called again with true, and a true result from that
                    // call clears the local cache and ends the program.
                    bool result = AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, false, Vars.AppTitle, false);
                    bool useBeta = false;
                    // The beta location is tried only when the regular one returned false and this
                    // build is a beta. useBeta remembers which location produced the result, so
                    // the second call uses the same one.
                    if (!result && Vars.IsBeta)
                    {
                        Vars.Log.Append(cz.싽신());
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싲슸(), new object[] { }));
                        result = AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePathBeta, false, Vars.AppTitle, false);
                        useBeta = result;
                    }
                    if (result)
                    {
                        Vars.Log.Append(cz.싋싲());
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싽슲(), new object[] { }) + AutoUpdate.UpdateDetails);
                        if (MsgBox.QuestionYesNo(Vars.Lang.GetString(cz.싋싏(), AutoUpdate.UpdateDetails), MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싋싽(), new object[] { }));
                            Application.DoEvents();
                            Vars.Log.Append(cz.싋슟());
                            if (AutoUpdate.UpdateFiles(useBeta ? Vars.AutoUpdateRemotePathBeta : Vars.AutoUpdateRemotePath, true, Vars.AppTitle, false))
                            {
                                CacheLocal.Clear();
                                Vars.Log.Append(cz.싋쌈());
                                FormHelper.Info_Close();
                                Application.DoEvents();
                                MsgBox.Info(Vars.Lang.GetString(cz.싋슼(), new object[] { }));
                                // Ends here after a successful update; the finally block still
                                // runs, and the closing log entry after it is skipped.
                                Application.Exit();
                                PowerClass.AllowAll();
                                return;
                            }
                            Vars.Log.Append(cz.싋싍());
                            FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싋싳(), new object[] { }));
                        }
                        else
                        {
                            Vars.Log.Append(cz.싋쌊());
                            FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싋싁(), new object[] { }));
                        }
                    }
                    else
                    {
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싋싷(), new object[] { }));
                        Vars.Log.Append(cz.싽쌃());
                        AutoUpdate.CleanUp(cz.싽싒());
                    }
                }
                FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.싽싂(), new object[] { }));
                Vars.Log.Append(cz.싽쌁());
                // BaseFolder takes the start folder as resolved above, not necessarily the
                // executable folder.
                Vars.BaseFolder = Vars.StartFolder;
                Vars.Log.Append(cz.싽쌆() + Vars.BaseFolder);
                Vars.UserProfile = KnownFolders.Profile.Path;
                Vars.Log.Append(cz.싽싉() + Vars.UserProfile);
                Vars.UserDocuments = KnownFolders.Documents.Path;
                Vars.Log.Append(cz.슟십() + Vars.UserDocuments);
                Vars.UserSavedGames = KnownFolders.SavedGames.Path;
                Vars.Log.Append(cz.슟슑() + Vars.UserSavedGames);
                FormHelper.Info_SetCloseButton(true);
                FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.슟쌇(), new object[] { }));
                Vars.Log.Append(cz.슟싲());

                // Game detection uses the command string from the command line. If no game is
                // found, the program returns quietly; finally closes the info window.
                Vars.gInfo = new GameInfo(currentCommandStr);
                if (!Vars.gInfo.GameFound)
                {
                    return;
                }

                // The externals ini is always read from the executable folder, not from the
                // resolved start folder.
                Vars.Externals = new ExternalHandler(new IniFile(Path.Combine(Application.StartupPath, Vars.SyncUtilsFile)));
                Vars.Externals.Read();

                FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.슟싾(), new object[] { }));
                Vars.Log.Append(cz.슟싋());
                Helper.InitCustomers();

                // Without at least one customer, there is nothing to sync, so the program stops.
                if (Vars.listCustomers.Count == 0)
                {
                    MsgBox.Stop(Vars.Lang.GetString(cz.슟싽(), new object[] { }));
                    return;
                }

                Vars.Auto_Series = series.Trim();
                Vars.Auto_Password = password.Trim();
                // A non-empty series switches the main form to silent mode.
                if (Vars.Auto_Series.Length > 0)
                {
                    Vars.Silent = true;
                }

                FormHelper.Info_SetMessage(Vars.Lang.GetString(cz.슟슟(), new object[] { }));
                // Blocks until the main form closes.
                Application.Run(new frmSyncMain());
            }
            catch (NullReferenceException nre)
            {
                Console.Write(nre.Message);
                if (!Vars.Log.IsDebugging)
                {
                    Vars.Log.StartDebug();
                }
                Vars.Log.Append(nre.Message);
            }
            catch (ObjectDisposedException ode)
            {
                Console.Write(ode.Message);
                if (!Vars.Log.IsDebugging)
                {
                    Vars.Log.StartDebug();
                }
                Vars.Log.Append(ode.Message);
            }
            catch (Exception ex)
            {
                if (!Vars.Log.IsDebugging)
                {
                    Vars.Log.StartDebug();
                }
                // Messages starting with this prefix are only logged. Any other exception is
                // logged with its message and stack trace, then shown in an error box.
                if (!ex.Message.StartsWith(cz.슟쌈()))
                {
                    TimeSpan execution_length = DateTime.Now - tStart;

                    if (!Vars.Log.IsDebugging)
                    {
                        Vars.Log.StartDebug();
                    }
                    Vars.Log.Append(cz.슟슼(), cz.슟싍());
                    Vars.Log.Append(cz.슟싳(), ex.Message);
                    Vars.Log.Append(cz.슟쌊(), string.IsNullOrEmpty(ex.StackTrace) ? cz.슟싁() : ex.StackTrace);

                    debug = true;
                    if (debug || execution_length.TotalSeconds < 10)
                    {
                        MsgBox.Error(ex.ToString());
                    }
                }
                else
                {
                    Vars.Log.Append(ex.Message);
                }
            }
            finally
            {
                FormHelper.Info_Close();
                PowerClass.AllowAll();
            }
            // Reached only when the try block finishes without returning; the early returns above
            // skip this entry.
            Vars.Log.Append(cz.슟싮());
        }

        /// <summary>
        /// Matches the first argument whose trimmed text starts with either of two prefixes built
        /// around key, ignoring case. The value is everything after the argument's first colon,
        /// trimmed and lowercased; for example, text " ABC " after the colon yields "abc", and
        /// later colons stay in the value. A matching argument with no colon, or nothing after it,
        /// shows the msg text as a stop message and throws, and Main's catch logs that. When
        /// nothing matches, the value from cz.싲() is returned.
        /// </summary>
        private static string GetCommandlineString(string[] args, string key, string msg)
        {
            string s1 = cz.싲심() + key + cz.싲싋();
            string s2 = cz.슱() + key + cz.싲싋();
            for (int i = 0; i < args.Length; i++)
            {
                string s = args[i].Trim();
                if (s.StartsWith(s1, StringComparison.OrdinalIgnoreCase)
                    || s.StartsWith(s2, StringComparison.OrdinalIgnoreCase)
                )
                {
                    string[] arr = args[i].Split(new[] { ':' }, 2);
                    if (arr.Length == 2 && arr[1].Trim().Length > 0)
                    {
                        return arr[1].Trim().ToLowerInvariant();
                    }

                    MsgBox.Stop(Vars.Lang.GetString(msg));
                    throw new Exception(cz.슟싷() + key);
                }
            }
            return cz.싲();
        }

        /// <summary>
        /// An argument counts only when its trimmed text equals either prefix joined to key,
        /// ignoring case; extra text after the key does not match. A present flag returns isSet and
        /// an absent one returns its negation, so isSet false makes the switch turn a default-on
        /// option off.
        /// </summary>
        private static bool GetCommandlineBool(string[] args, string key, bool isSet = true)
        {
            string s1 = cz.싲심() + key;
            string s2 = cz.슱() + key;
            for (int i = 0; i < args.Length; i++)
            {
                string s = args[i].Trim();
                if (s.Equals(s1, StringComparison.OrdinalIgnoreCase)
                    || s.Equals(s2, StringComparison.OrdinalIgnoreCase)
                )
                {
                    return isSet;
                }
            }
            return !isSet;
        }
    }
}
