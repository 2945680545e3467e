/*
 * Starts the desktop sync tool. Main loads the settings, picks the start folder and language, and
 * reads the command-line switches. Help or the HTTPS repair end the run early. It then sets up
 * debug logging and auto-sync, may run the autoupdate, finds the user folders, and loads the game
 * info, the external tools and the customer list before it opens the main form. All results go
 * into the static Vars, which later code reads. Standby is blocked for the whole run and released,
 * with the info window closed, in Main's finally block.
 */
using System;
using System.IO;
using Syroot.Windows.IO;
using Microsoft.CSharp.RuntimeBinder;
using System.Windows.Forms;
using TalroVel.Sync;
using TalroVel.Sync.Utils;
using TalroVel.Sync.Game;
using TalroVel.Sync.Autoupdate;


namespace TalroVel
{
    /// <summary>
    /// Holds only the static entry point and the helpers that parse switches, run the update and
    /// repair HTTPS.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // The launch time lets the generic exception handler work out how long startup ran
            // before it failed.
            DateTime started = DateTime.Now;
            bool isDebug = false;
            bool update = true;
            string templateFolder = "";
            string series = "";
            string password = "";
            string langFile = "";

            Application.EnableVisualStyles();

            //this is the default values
            Vars.IniFile = "";

            // read startup config file
            try
            {
                // If reading the settings fails, the error is logged with debug logging forced on
                // and startup goes on with whatever Settings then returns.
                Settings.Init();
            }
            catch (Exception exs)
            {
                Vars.Log.StartDebug();
                Vars.Log.Append("readSettings: {0}", exs.Message);
            }

            // determine startfolder
            Vars.StartFolder = Application.StartupPath;
            if (!string.IsNullOrEmpty(Environment.CurrentDirectory) && Directory.Exists(Environment.CurrentDirectory))
            {
                // The current directory replaces the executable folder when the two differ,
                // ignoring case, so a shortcut's working directory decides where files are looked
                // up.
                if (!Vars.StartFolder.Equals(Environment.CurrentDirectory, System.StringComparison.OrdinalIgnoreCase))
                    Vars.StartFolder = Environment.CurrentDirectory;
            }
            // Falls back to the executable folder if the chosen start folder ended up empty.
            if (string.IsNullOrEmpty(Vars.StartFolder)) Vars.StartFolder = Application.StartupPath;

            Vars.AutoSync = false;

            // use the language from the settings if one is set
            string startingLanguage = Vars.UserCulture.TwoLetterISOLanguageName.ToLowerInvariant();
            // A stored language wins over the system culture only when it is non-empty and differs
            // from it; otherwise the culture's two-letter code is used.
            if (Settings.Get(ConstData.SettingsKeyLanguage).Length > 0 && Settings.Get(ConstData.SettingsKeyLanguage) != startingLanguage)
            {
                startingLanguage = Settings.Get(ConstData.SettingsKeyLanguage);
            }

            // The language must be switched before any GetString call, including the error
            // messages GetCommandlineString shows for an empty switch value.
            Vars.Lang.SwitchLanguage(startingLanguage);
            Vars.PassString = Vars.Lang.GetStringIf("PassText", true, "Password", ": ");
            Vars.AppCaption = Vars.AppTitle + " | " + Vars.AppVersion;

            try
            {
                // Paired with PowerClass.AllowAll in the finally block, so standby is released on
                // every exit path of this try.
                PowerClass.PreventStandBy();

                #region Auswertung Commandline Parameter
                // With no arguments, every switch keeps the default set above: no debug, update
                // on, no series, password, INI, template or language file.
                if (args.Length > 0)
                {
                    //Parameter Prüfung auf Hilfe anfordern
                    if (
                        GetCommandlineBool(args, ConstData.Param_Help) == true ||
                        GetCommandlineBool(args, ConstData.Param_HelpShort) == true ||
                        GetCommandlineBool(args, ConstData.Param_HelpShort2) == true
                        )
                    {
                        // Help is checked before any other switch and ends the run, so other
                        // switches passed with it are ignored.
                        PrintCommandlineHelp();
                        Application.Exit();
                        return;
                    }

                    //Parameter Prüfung auf HTTPS reparieren anfordern
                    if (GetCommandlineBool(args, ConstData.Param_Https) == true)
                    {
                        // The HTTPS repair also ends the run without loading settings-dependent
                        // data or opening the main form.
                        FixHttps();
                        Application.Exit();
                        return;
                    }

                    //Parameter Prüfung auf DebugLog anfordern
                    isDebug = GetCommandlineBool(args, ConstData.Param_Debug);

                    //Parameter Prüfung auf NO-Update anfordern
                    update = GetCommandlineBool(args, ConstData.Param_NoUpdate, false);

                    //Parameter Prüfung auf AutoSync
                    Vars.AutoSync = GetCommandlineBool(args, ConstData.Param_AutoSync);

                    //Parameter Prüfung Serien
                    series = GetCommandlineString(args, ConstData.Param_Series, ConstData.AutoSyncSeriesEmpty);

                    //Parameter Prüfung Passworte
                    password = GetCommandlineString(args, ConstData.Param_Password, ConstData.AutoSyncPassEmpty);

                    //Parameter Prüfung Override INI
                    Vars.IniFile = GetCommandlineString(args, ConstData.Param_INI, ConstData.SyncIniNotFound);

                    //Parameter Prüfung Vorlagen-Ordner
                    templateFolder = GetCommandlineString(args, ConstData.Param_Templates, ConstData.ParamNotSet);

                    //Parameter Prüfung Sprach-DATA
                    langFile = GetCommandlineString(args, ConstData.Param_LangFile, ConstData.ParamNotSet);
                }
                #endregion

                // Debug mode turns on from the switch, from Vars.IsDev, or from the stored
                // setting.
                isDebug = isDebug || Vars.IsDev || Settings.Get(ConstData.SettingsKeyDebug);
                // Only writes the setting when debug is on but not yet stored, so a debug run
                // stays on for later starts.
                if (isDebug && isDebug != Settings.Get(ConstData.SettingsKeyDebug))
                {
                    Settings.Set(ConstData.SettingsKeyDebug, true, true);
                }
                if (isDebug) Vars.Log.StartDebug();

                // A password without a series is dropped, because only the series list turns on
                // silent auto-sync below.
                if (series.Length == 0)
                {
                    password = "";
                }

                // The template value comes back in lower case from GetCommandlineString and is
                // passed as a folder to ReadLanguageFile; a failed read shows an error and quits.
                if (templateFolder.Length > 0)
                {
                    Vars.Log.Append("readLangdata: {0}", Vars.Lang.Language);
                    if (!Vars.Lang.ReadLanguageFile(templateFolder))
                    {
                        Vars.Log.Append("readLangdata FAILED: {0}", Vars.Lang.Language);
                        MsgBox.Error(Vars.Lang.GetString(ConstData.CommandLineLanguageFileError));
                        Application.Exit();
                        return;
                    }
                }

                // An INI override given on the command line must exist; the path is compared in
                // lower case, as the parser returns it.
                if (!string.IsNullOrEmpty(Vars.IniFile) && !File.Exists(Vars.IniFile))
                {
                    MsgBox.Error(Vars.Lang.GetString(ConstData.SyncIniNotFound));
                    Application.Exit();
                    return;
                }

                Vars.AutoSyncSeries = series.Trim();
                Vars.AutoSyncPassword = password.Trim();
                // A non-empty series list puts the run into silent mode, which
                // GameInfo.CreateFromBaseFolder also receives.
                if (Vars.AutoSyncSeries.Length > 0)
                {
                    // Minimale Bedienungsmöglichkeit bei einem Autostart ohne Param1 (Vars.AutoSyncSeries)
                    Vars.Silent = true;
                }


                #region Autoupdate Prüfen
                FormHelper.Info_Show(Vars.Lang.GetString(ConstData.StartApplication, Vars.AppCaption), false);
                // Lets the info window paint before the blocking update check starts.
                Application.DoEvents();

                // The update runs only for interactive starts without a series and without
                // "/noUpd"; a completed update returns here, and the finally block still closes
                // the info window and restores power settings.
                if (series.Length == 0 && update)
                {
                    // Prüft auf Autoupdate bei einem Autostart OHNE Param1 (Vars.AutoSyncSeries)
                    if (RunAutoupdate()) return;
                }
                #endregion

                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.UpdateFilesLocalize));

                string runningFilename = Path.GetFileName(Application.ExecutablePath);

                //baseFolder
                Vars.Log.Append("getBaseFolder");
                // The base folder is the start folder chosen above, so it can differ from
                // Application.StartupPath.
                Vars.BaseFolder = Vars.StartFolder;
                Vars.Log.Append("getBaseFolder:{0}", Vars.BaseFolder);

                //Userprofile
                Vars.UserProfile = KnownFolders.Profile.Path;
                Vars.Log.Append("getProfile:{0}", Vars.UserProfile);

                //Documents
                Vars.UserDocuments = KnownFolders.Documents.Path;
                Vars.Log.Append("getMyDocuments:{0}", Vars.UserDocuments);

                //SavedGames
                Vars.UserSavedGames = KnownFolders.SavedGames.Path;
                Vars.Log.Append("getSavedGames:{0}", Vars.UserSavedGames);

                FormHelper.Info_SetCloseButton(true);

                #region Load local TalroVelGameUtils.ini file
                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.ReadFiles));
                Vars.Log.Append("readFiles");

                // Without a found game, Main returns quietly here; the finally block still runs.
                Vars.gInfo = GameInfo.CreateFromBaseFolder(Vars.BaseFolder, langFile, Vars.Silent);
                if (!Vars.gInfo.GameFound)
                {
                    return;
                }

                // The externals INI is read from the executable folder, not from the start folder,
                // so the two can point to different places.
                Vars.Externals = new Sync.External.ExternalHandler(new IniFile(Path.Combine(Application.StartupPath, Vars.SyncUtilsFile)));
                Vars.Externals.Read();
                #endregion

                #region load customer files

                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.ReadingCustomer));
                Vars.Log.Append("readCustomer");

                Helper.InitCustomers();

                // An empty customer list is fatal: the error is shown and the main form never
                // opens.
                if (Vars.listCustomers.Count == 0)
                {
                    Vars.Log.Append("readCustomerED");

                    MsgBox.Error(Vars.Lang.GetString(ConstData.ReadCustomerError));

                    return;
                }
                #endregion

                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.ReadCustomerFinished));

                // Blocks until the main form closes; only then does the finally block run.
                Application.Run(new frmSyncMain());
            }
            catch (NullReferenceException exn)
            {
                // Null-reference and disposed-object errors are only logged, with debug logging
                // forced on, and no dialog is shown.
                if (!Vars.Log.IsDebugging) Vars.Log.StartDebug();
                Vars.Log.Append("ERROR at Main");
                Vars.Log.Append("Message: {0}", exn.Message);
                Vars.Log.Append("Stack  : {0}", Helper.GetStackTrace(exn));
            }
            catch (ObjectDisposedException exob)
            {
                if (!Vars.Log.IsDebugging) Vars.Log.StartDebug();
                Vars.Log.Append("ERROR at Main");
                Vars.Log.Append("Message: {0}", exob.Message);
                Vars.Log.Append("Stack  : {0}", Helper.GetStackTrace(exob));
            }
            catch (Exception ex)
            {
                if (!Vars.Log.IsDebugging) Vars.Log.StartDebug();

                // Messages prefixed "(LOG)" are appended as they stand; any other exception, such
                // as the one GetCommandlineString throws, is logged with its stack trace and shown
                // in full.
                if (!ex.Message.StartsWith("(LOG)"))
                {
                    TimeSpan span = DateTime.Now - started;
                    Vars.Log.Append("ERROR in Main");
                    Vars.Log.Append("Message: {0}", ex.Message);
                    Vars.Log.Append("Stack  : {0}", Helper.GetStackTrace(ex));
                    isDebug = true;
                    if (isDebug || (span.TotalSeconds < 10))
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
                Vars.Log.Append("Main finish");
            }
        }

        #region functions
        /// <summary>
        /// Returns true only when an update was installed, which tells Main to stop. A failed
        /// check, a user refusal or a failed install returns false, and startup goes on.
        /// </summary>
        private static bool RunAutoupdate()
        {
            Vars.Log.Append("[AUTOUPDATE] Start");

            FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.AutoUpdateCheck));

            // The first call passes false and only leads to the question below; the call after the
            // user agrees passes true and is logged as the execution.
            bool result = AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, false, Vars.AppTitle, false);

            bool isBetaRun = false;
            // The beta path is tried only when the normal path fails and Vars.IsBeta is set;
            // isBetaRun remembers that the beta path succeeded, so the install uses the same
            // source.
            if (!result && Vars.IsBeta)
            {
                Vars.Log.Append("Autoupdate first try failed, try beta versions URL");
                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.AutoUpdateUpdateCheck));
                result = AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePathBeta, false, Vars.AppTitle, false);
                isBetaRun = result;
            }

            if (!result)
            {
                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.AutoUpdateError));
                Vars.Log.Append("[AUTOUPDATE] FAILED");

                //im TempUpdateFolder befinden sich Dateien die nicht ins StartFolder kopiert wurden --> löschen
                AutoUpdate.CleanUp(Vars.TempUpdateFolder);
                return false;
            }

            Vars.Log.Append("[AUTOUPDATE] UpdateDetails:");
            FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.AutoUpdateShowDetails) + AutoUpdate.UpdateDetails);

            // Button1 is the default, so pressing Enter accepts the update.
            DialogResult erg = MsgBox.QuestionYesNo(Vars.Lang.GetString(ConstData.AutoUpdateDetails, AutoUpdate.UpdateDetails), MessageBoxDefaultButton.Button1);
            if (erg == DialogResult.No)
            {
                Vars.Log.Append("[AUTOUPDATE] UpdateDetails NO");
                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.AutoUpdateDoSkip));
                return false;
            }

            FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.AutoUpdateDoUpdate));
            Application.DoEvents();

            Vars.Log.Append("[AUTOUPDATE] UpdateDetails YES");

            if (!AutoUpdate.UpdateFiles(isBetaRun ? Vars.AutoUpdateRemotePathBeta : Vars.AutoUpdateRemotePath, true, Vars.AppTitle, false))
            {
                Vars.Log.Append("[AUTOUPDATE] EXECUTION failed");
                FormHelper.Info_SetMessage(Vars.Lang.GetString(ConstData.AutoUpdateError));
                return false;
            }

            // After a successful install, the local cache is cleared and the info window and power
            // state are released before the final message, which keeps the window from staying
            // open behind the dialog.
            Sync.Cache.CacheLocal.Clear();
            Vars.Log.Append("[AUTOUPDATE] EXECUTION OK");
            FormHelper.Info_Close();
            Application.DoEvents();
            PowerClass.AllowAll();

            MsgBox.Info(Vars.Lang.GetString(ConstData.AutoUpdateFinish));
            return true;
        }
        private static void PrintCommandlineHelp()
        {
            // The help text is fixed and not built from the ConstData switch names, so it must be
            // edited by hand when a switch changes.
            MsgBox.Info(
                    "Run Commandline Syncronizer Tool" + Environment.NewLine +
                    "Parameters:" + Environment.NewLine +
                    Environment.NewLine +
                    " /h       : Help" + Environment.NewLine +
                    " /h2      : Help" + Environment.NewLine +
                    " /debug   : Trigger debuglog on and create debug.log" + Environment.NewLine +
                    " /noUpd   : Do not ask for a update" + Environment.NewLine +
                    " /sync    : Trigger autosyncronize mode" + Environment.NewLine +
                    " /pass:xx : Password for syncronize if mode /sync is set" + Environment.NewLine +
                    " /ser:xx  : List of series for syncronize if mode /sync is set" + Environment.NewLine +
                    " /ini     : custom syncronize ini file for syncronize and sync tools" + Environment.NewLine +
                    " /template: Template external loctionization file" + Environment.NewLine +
                    Environment.NewLine +
                    "For more information see텲" + Environment.NewLine +
                    "https://talrovel.example"
                    );
        }
        private static void FixHttps()
        {
            try
            {
                // The registry repair is only tried in an elevated process; otherwise only the
                // needs-admin error is shown.
                if (UacHelper.IsProcessElevated)
                    try
                    {
                        // The result is read as -1 for failure, 0 for nothing to change, and a
                        // positive count of keys set; any value below -1 shows no message.
                        int keysSet = Sync.Net.HttpAccess.FixTlsRegistrySettings();
                        if (keysSet == -1) //Fail
                        {
                            MsgBox.Warn(ConstData.FixHttpsWarning);
                        }
                        else if (keysSet == 0) //Nothing to do
                        {
                            MsgBox.Info(ConstData.FixHttpsNothing);
                        }
                        else if (keysSet > 0) //OK
                        {
                            MsgBox.Info(string.Format(ConstData.FixHttpsOK, keysSet));
                        }
                    }
                    catch (Exception ex)
                    {
                        Vars.Log.AppendError(ConstData.FixHttpsError, ex.Message);
                        MsgBox.Error(ConstData.FixHttpsError, ex.Message);
                    }
                else
                    MsgBox.Error(ConstData.FixHttpsNeedsAdmin);
            }
            catch (Exception ex2)
            {
                Vars.Log.AppendError("FixHttpsException: {0}", ex2.Message);
                MsgBox.Error("FixHttpsException: {0}", ex2.Message);
            }
        }
        /// <summary>
        /// Matches "/key:value" or "-key:value", case-insensitive, and returns the trimmed value in
        /// lower case, except the password, which keeps its case. It returns empty when the option is absent. When the option is present with
        /// an empty value, it shows msg and throws, so Main's generic handler logs the error.
        /// </summary>
        private static string GetCommandlineString(string[] args, string key, string msg)
        {
            string wordIsSlash = "/" + key + ":";
            string wordIsMinus = "-" + key + ":";

            // The first matching argument wins; a later repeat of the same switch is ignored.
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i].Trim();
                if (arg.StartsWith(wordIsSlash, System.StringComparison.OrdinalIgnoreCase) || arg.StartsWith(wordIsMinus, System.StringComparison.OrdinalIgnoreCase))
                {
                    // The untrimmed argument is split at the first colon only, so
                    // "/ini:C:\Game\sync.ini" gives "C:\Game\sync.ini", which becomes
                    // "c:\game\sync.ini".
                    string[] sz = args[i].Split(new[] { ':' }, 2);
                    if (sz.Length == 2 && sz[1].Trim().Length > 0)
                    {
                        return key == ConstData.Param_Password ? sz[1].Trim() : sz[1].Trim().ToLowerInvariant();
                    }
                    MsgBox.Error(Vars.Lang.GetString(msg));
                    Vars.Log.Append("isParam " + key + ": " + Vars.Lang.GetString(msg));
                    throw new Exception("isParam " + key);
                }
            }
            Vars.Log.Append("Param " + key + ": " + ConstData.ParamNotSet);
            return string.Empty;
        }
        /// <summary>
        /// Needs an exact match, so "/debug:1" or "/debugx" does not count. Returns isSet when
        /// found and its opposite when absent; the first match wins.
        /// </summary>
        private static bool GetCommandlineBool(string[] args, string key, bool isSet = true)
        {
            string wordIsSlash = "/" + key;
            string wordIsMinus = "-" + key;

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i].Trim();
                if (arg.Equals(wordIsSlash, System.StringComparison.OrdinalIgnoreCase) || arg.Equals(wordIsMinus, System.StringComparison.OrdinalIgnoreCase))
                {
                    Vars.Log.Append("Param " + key + ": " + (isSet ? ConstData.ParamIsSet : ConstData.ParamNotSet));
                    return isSet;
                }
            }
            Vars.Log.Append("Param " + key + ": " + (!isSet ? ConstData.ParamIsSet : ConstData.ParamNotSet));
            return !isSet;
        }
        #endregion
    }
}
