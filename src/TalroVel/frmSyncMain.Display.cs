/*
 * Partial part of the main sync form that deals with what the user sees. It relabels every button,
 * menu and label from the language table in Vars.Lang and loads the language flag from embedded
 * resources. It writes the on-screen log to a file with an environment header, and locks or
 * unlocks controls while series load. It also gathers changelog and readme links of the checked
 * series for the viewer window and checks port strings typed by the user. State is shared through
 * the static Vars class (Lang, gInfo, CurrentCustomer, Log). UpdateUI reaches mnuLang_SetImage,
 * which calls GetImageByName, while CollectViewerData, ShowChangeLog and ShowReadme all end in
 * ShowViewer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TalroVel.CustomControls;
using TalroVel.Sync;
using TalroVel.Sync.Net;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;

namespace TalroVel
{
    public partial class frmSyncMain : Form
    {
        #region Liste der Sims aktualisieren

        /// <summary>
        /// Aktualisiere die Benutzeroberfläche
        /// </summary>
        private void UpdateUI()
        {
            // Every text comes from Vars.Lang, so calling this again after a language switch
            // relabels the whole form. An exception is logged with its stack trace, and every
            // assignment after the failing one is skipped; the end marker is still logged because
            // it sits outside the try block.
            try
            {
                Vars.Log.Append("UpdateUI()");
                Vars.PassString = Vars.Lang.GetStringIf("PassString", true, "PassStringTrue", "PassStringFalse");

                // Alle Buttons beschriften
                btnOK.Text = Vars.Lang.GetString(Vars.IsRunning ? "BtnSync" : "BtnSyncRestart");
                // The sync button text depends on Vars.IsRunning. Its tooltip depends on whether
                // external sync programs are registered; with none, the installer tooltip is used
                // instead.
                if (Vars.Externals.HasSyncPrograms())
                {
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString("BtnSync_ToolTip"));
                }
                else
                {
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString("BtnSyncInstaller_ToolTip"));
                }

                btnCancel.Text = Vars.Lang.GetString("BtnExit");
                Helper.SetToolTip(tt, btnCancel, Vars.Lang.GetString("BtnExit"));
                // The game title from Vars.gInfo is inserted into the language string. The
                // trailing ellipsis is appended outside the language table, so it appears in every
                // language.
                btnGetSeries.Text = Vars.Lang.GetString("BtnGetSeries", Vars.gInfo.Title) + "...";
                Helper.SetToolTip(tt, btnGetSeries, Vars.Lang.GetString("BtnGetSeries_ToolTip", Vars.gInfo.Title));
                Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString("BtnResize_ToolTip"));
                
                btnStartGame.Text = Vars.Lang.GetString("BtnStartGame", Vars.gInfo.Title);
                // Both game tooltips get the game title and the application title; the no-profile
                // text is chosen when no external game programs are registered.
                if (Vars.Externals.HasGamePrograms())
                {
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString("BtnStartGame_ToolTip", Vars.gInfo.Title, Vars.AppTitle));
                }
                else
                {
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString("BtnStartGameNoProfile_ToolTip", Vars.gInfo.Title, Vars.AppTitle));
                }

                btnSaveLog.Text = Vars.Lang.GetString("BtnSaveLog");
                // The label follows the current visibility of lstLog: the Hide text while the list
                // is shown, the Show text otherwise.
                btnShowLog.Text = lstLog.Visible ? Vars.Lang.GetString("BtnShowLog_Hide") : Vars.Lang.GetString("BtnShowLog_Show");
                btnExternal.Text = Vars.Lang.GetString("BtnExternal");
                Helper.SetToolTip(tt, btnExternal, Vars.Lang.GetString("BtnExternal_ToolTip"));

                // Allgemeine Menü-Einträge
                mnuSelection.Text = Vars.Lang.GetString("MnuSelection");
                mnuOptions.Text = Vars.Lang.GetString("MnuOptions");
                mnuAutoload.Text = Vars.Lang.GetString("MnuAutoload");
                mnuPreview.Text = Vars.Lang.GetString("MnuPreview");
                mnuMainServer.Text = Vars.Lang.GetString("MnuMainServer");
                mnuNumThreads.Text = Vars.Lang.GetString("MnuNumThreads");
                mnuCheckBeta.Text = Vars.Lang.GetString("MnuCheckBeta");
                // Only one of the two version entries is made visible here: the downgrade entry
                // for beta builds, the update check otherwise. The other keeps whatever visibility
                // it already had.
                if (Vars.IsBeta)
                {
                    mnuDowngradeBeta.Text = Vars.Lang.GetString("MnuDowngradeBeta");
                    mnuDowngradeBeta.Visible = true;
                }
                else
                {
                    mnuCheckNewVersion.Text = Vars.Lang.GetString("MnuCheckNewVersion");
                    mnuCheckNewVersion.Visible = true;
                }
                mnuAbout.Text = Vars.Lang.GetString("MnuAbout");
                mnuLang_SetImage();
                mnuLangCustom.Text = Vars.Lang.GetString("MnuCustom");
                mnuHelp.Text = Vars.Lang.GetString("MnuHelp");
                mnuDebugMode.Text = Vars.Lang.GetString("MnuDebugMode");
                mnuConnectionType.Text = Vars.Lang.GetString("MnuConnectionType");
                // The Passive and Active suffixes are literal text, so they stay the same in every
                // language.
                mnuConnectionFTP.Text = Vars.Lang.GetString("MnuConnectionFTP") + " (Passive)";
                mnuConnectionFTPActive.Text = Vars.Lang.GetString("MnuConnectionFTP") + " (Active)";
                // The current FTP port range is baked into the text, so it only updates when this
                // method runs again.
                mnuFTPActiveEditPortrange.Text = Vars.Lang.GetString("MnuFTPActiveEditPortrange", Vars.FTP_MinPort, Vars.FTP_MaxPort);
                mnuConnectionHTTP.Text = Vars.Lang.GetString("MnuConnectionHTTP");
                
                mnuDedicatedServerMode.Text = Vars.Lang.GetString("MnuDedicatedServerMode");
                // The dedicated server entry is shown only when the game info allows a dedicated
                // server to be started.
                mnuDedicatedServerMode.Visible = Vars.gInfo.DediCanBeStarted;

                mnuVerifySync.Text = Vars.Lang.GetString("MnuVerifySync");
                mnuCompression.Text = Vars.Lang.GetString("MnuCompression");
                mnuClearCache.Text = Vars.Lang.GetString("MnuClearCache");
                mnuClearSavedSteam.Text = Vars.Lang.GetString("MnuClearSavedSteam");
                mnuForceChecksums.Text = Vars.Lang.GetString("MnuForceChecksums");
                mnuReadOnly.Text = Vars.Lang.GetString("MnuReadOnly");
                mnuReadOnlyAsk.Text = Vars.Lang.GetString("MnuReadOnlyAsk");
                mnuReadOnlyKeep.Text = Vars.Lang.GetString("MnuReadOnlyKeep");
                mnuReadOnlyOverwrite.Text = Vars.Lang.GetString("MnuReadOnlyOverwrite");

                mnuProtectedFilesInfo.Text = Vars.Lang.GetString("MnuProtectedFilesInfo");
                mnuContextExternalGame.Text = Vars.Lang.GetString("MnuContextExternalGame");
                mnuContextExternalSync.Text = Vars.Lang.GetString("MnuContextExternalSync");
                mnuContextScanUtilitiesOnStartup.Text = Vars.Lang.GetString("MnuContextScanUtilitiesOnStartup");
                mnuViewReadmeContext.Text = Vars.Lang.GetString("MnuViewReadme");
                mnuViewChangeLogContext.Text = Vars.Lang.GetString("MnuViewChangeLog");
                mnuSeriesDelete.Text = Vars.Lang.GetString("MnuSeriesDelete");
                mnuSelectAll.Text = Vars.Lang.GetString("MnuSelectAll");
                mnuSelectNone.Text = Vars.Lang.GetString("MnuSelectNone");
                mnuSelectInvert.Text = Vars.Lang.GetString("MnuSelectInvert");
                mnuSeriesFilter.Text = Vars.Lang.GetString("MnuSeriesFilter");
                mnuSeriesFilterClear.Text = Vars.Lang.GetString("MnuSeriesFilterClear");
                mnuContextGameProfile.Text = Vars.Lang.GetString("MnuContextGameSettings");
                mnuContextGameJoin.Text = Vars.Lang.GetString("MnuContextGameJoin");
                mnuContextGameOption.Text = Vars.Lang.GetString("MnuContextGameOptions");
                mnuContextGameSetServerPassword.Text = Vars.Lang.GetString("MnuContextGameSetServerPassword");

                // Join menu - Profil laden ohne Classic 
                if (mnuContextGameJoin.DropDownItems.Count == 1 &&
                    mnuContextGameJoin.DropDownItems[0].Tag.ToString().Equals("classic"))
                {
                    // When the join menu holds exactly one entry tagged "classic", no other
                    // profile exists, so that entry gets the empty-profile text. The first item's
                    // Tag must not be null for this check.
                    mnuContextGameJoin.DropDownItems[0].Text = Vars.Lang.GetString("MnuContextGameProfileEmpty");
                }

                // Alle Labels
                label2.Text = Vars.Lang.GetString("LblUpdating");
                // Several labels share the LblOverall key and always show the same text.
                label3.Text = Vars.Lang.GetString("LblSpeed");
                label4.Text = Vars.Lang.GetString("LblTotal");
                label6.Text = Vars.Lang.GetString("LblOverall");
                label7.Text = Vars.Lang.GetString("LblOverall");
                label8.Text = Vars.Lang.GetString("LblOverall");
                label9.Text = Vars.Lang.GetString("LblOverall");
                label10.Text = Vars.Lang.GetString("LblOverall");
                grpStatus.Text = Vars.Lang.GetString("GrpStatus");

                // Falls Sprachen fehlen, diese auch aus dem Menü ausblenden
                foreach (ToolStripDropDownItem item in mnuLang.DropDownItems)
                {
                    // Each language item's Tag must hold its language key. Missing languages are
                    // hidden, but this loop never sets Visible back to true.
                    if (!Vars.Lang.LanguageExists(item.Tag.ToString()))
                    {
                        item.Visible = false;
                    }
                }

                // The series box is not rebuilt while Vars.IsStartup is set, so relabelling during
                // startup leaves the series list alone.
                if (!Vars.IsStartup)
                {
                    FillSeriesBox(false);
                }
                
                // InfoBox runs last, after all texts are set.
                InfoBox();
            }
            catch (Exception ex)
            {
                Vars.Log.Append("Exception in UpdateUI(): " + ex.Message + Helper.GetStackTrace(ex));
            }
            Vars.Log.Append("UpdateUI() end");
        }
        #endregion

        #region Sprachen - Flaggen zuweisen
        private void mnuLang_SetImage()
        {
            try
            {
                // The current language name is the resource key, so each language needs an image
                // of that name. A missing name makes GetObject return null and clears the flag.
                // Any exception, such as a resource that is not a bitmap, is swallowed and keeps
                // the previous flag.
                mnuLang.Image = (Image)GetImageByName(Vars.Lang.Language);
                // DoEvents lets the menu repaint at once instead of after the caller returns.
                System.Windows.Forms.Application.DoEvents();
            }
            catch
            {
                // Sollte beim Versagen einfach ignoriert werden
            }
        }
        #endregion

        #region Bilder per Name finden

        public static Bitmap GetImageByName(string imageName)
        {
            // A new ResourceManager over the embedded TalroVel.resources.images set is created on
            // each call. The finally block releases its resource sets whether GetObject returns or
            // throws. An object that is not a Bitmap makes the cast throw to the caller.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            ResourceManager rm = new ResourceManager("TalroVel.resources.images", myAssembly);
            
            try
            {
                return (Bitmap)rm.GetObject(imageName);
            }
            finally
            {
                rm.ReleaseAllResources();
            }
        }
        #endregion

        #region Log speichern
        private void btnSaveLog_Click(object sender, EventArgs e)
        {
            Vars.Log.Append("Log speichern...");
            // The confirmation only appears when there were entries to save; the closing log entry
            // is written either way.
            if (lstLog.Items.Count > 0)
            {
                SaveLog();
                MsgBox.Info(Vars.Lang.GetString("LogSaved"));
            }
            Vars.Log.Append("Log gespeichert.");
        }



        // Log speichern, wird aber auch woanders verwendet
        public void SaveLog()
        {
            // With an empty lstLog nothing is written, so an existing log file stays as it is.
            // Otherwise the file at BaseFolder/SyncLogFile is overwritten, because append is
            // false.
            if (lstLog.Items.Count > 0)
            {
                // Log schreiben
                StreamWriter Writer = new StreamWriter(Path.Combine(Vars.BaseFolder, Vars.SyncLogFile), false);
                // The header holds the application caption and version, culture, OS, .NET runtime,
                // game title and sim, and several folders. A blank line follows, then one line per
                // entry of lstLog.
                Writer.WriteLine("Sync Log {0}", Vars.AppCaption);
                Writer.WriteLine("Version: {0}", Application.ProductVersion);
                Writer.WriteLine("locale: {0}", Application.CurrentCulture.DisplayName);
                Writer.WriteLine("OS: {0}", Environment.OSVersion.VersionString);
                Writer.WriteLine(".NET: {0}", Environment.Version);
                Writer.WriteLine("Spiel: {0} {1}", Vars.gInfo.Title, Vars.gInfo.Sim);
                // The customer's own ini name is written when a customer is selected; otherwise
                // the global Vars.IniFile is written.
                Writer.WriteLine("Konfigurationsdatei: {0}", Vars.CurrentCustomer != null ? Vars.CurrentCustomer.IniName : Vars.IniFile);
                Writer.WriteLine("Startup Folder: {0}", Application.StartupPath);
                Writer.WriteLine("Sim Folder: {0}", Vars.StartFolder);
                // The install and target folder lines are left out when those strings are empty.
                if (Vars.gInfo.InstallFolder.Length > 0)
                {
                    Writer.WriteLine("Install Folder: {0}", Vars.gInfo.InstallFolder);
                }
                if (Vars.BaseFolder.Length > 0)
                {
                    Writer.WriteLine("ZielVerzeichnis: {0}", Vars.BaseFolder);
                }
                
                // The time written is the moment of saving, formatted by Helper.FormatDateTime.
                Writer.WriteLine("Startzeit: {0}", Helper.FormatDateTime(DateTime.Now));
                Writer.WriteLine("");

                // lstLog in Files schreiben
                foreach (ListViewItem item in lstLog.Items)
                {
                    Writer.WriteLine(item.Text);
                }
                Writer.Close();
            }
        }
        #endregion

        #region Buttons aus- und einschalten

        /// <summary>
        /// Disables some buttons and menus while loading all series
        /// </summary>
        /// <param name="bEnable"></param>
        private void EnableDisableControls(bool bEnable)
        {
            // Menus and buttons take bEnable directly, while the customer box and series list get
            // its inverse as a read-only flag, so false locks them all. An exception is swallowed
            // at the failing control and leaves every later control unchanged.
            try
            {
                mnuCheckBeta.Enabled = bEnable;
                mnuCheckNewVersion.Enabled = bEnable;
                mnuDowngradeBeta.Enabled = bEnable;
                mnuOptions.Enabled = bEnable;
                mnuSelection.Enabled = bEnable;
                cboCustomer_ReadOnly(!bEnable);
                lstSeries_ReadOnly(!bEnable);
                btnGetSeries.Enabled = bEnable;
                btnSaveLog.Enabled = bEnable;
                btnStartGame.Enabled = bEnable;
                btnExternal.Enabled = bEnable;
                btnResize.Enabled = bEnable;
                btnAssignGameLocation.Enabled = bEnable;
                // DoEvents repaints the new enabled state before the caller goes on with its work.
                System.Windows.Forms.Application.DoEvents();
            }
            catch
            {
                // ignore if we dont have the needed object
            }
        }

        private void DisableButtons()
        {
            EnableDisableControls(false);
        }
        
        private void EnableButtons()
        {
            EnableDisableControls(true);
        }
        #endregion

        #region ChangeLog/ReadMe anzeigen

        /// <summary>
        /// Zeige Datenliste im Viewer an
        /// </summary>
        /// <param name="data"></param>
        public void ShowViewer(List<ViewerInfo> data)
        {
            // In silent mode, or with an empty list, nothing opens. The viewer is shown modeless,
            // so this returns at once, and each call opens a further window.
            if (Vars.Silent)
            {
                return;
            }
            if (data.Count > 0)
            {
                frmViewer frmViewer = new frmViewer() { ListURL = data };
                frmViewer.Show();
            }
        }

        /// <summary>
        /// Zeige Changelog an
        /// </summary>
        /// <param name="seriesInfo"></param>
        private void ShowChangeLog(SeriesInfo seriesInfo)
        {
            // A null series or a None changelog mode shows nothing. Otherwise one viewer entry is
            // built with the URL that HttpUrlBuilder derives from the series ID.
            if (seriesInfo != null && seriesInfo.ChangeLogMode != SeriesInfo.ShowMode.None)
            {
                List<ViewerInfo> chglogs = new List<ViewerInfo>() 
                { new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetChangeLogUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Changelog) };
                ShowViewer(chglogs);
            }
        }

        /// <summary>
        /// Zeige Readme an
        /// </summary>
        /// <param name="seriesInfo"></param>
        public void ShowReadme(SeriesInfo seriesInfo)
        {
            // Same as for the changelog, but gated by ReadmeMode and using the readme URL.
            if (seriesInfo != null && seriesInfo.ReadmeMode != SeriesInfo.ShowMode.None)
            {
                List<ViewerInfo> readmes = new List<ViewerInfo>() 
                { new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetReadmeUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Readme) };
                ShowViewer(readmes);
            }
        }

        /// <summary>
        /// Sammelt urls für den Viewer ein.
        /// </summary>
        /// <param name="ChangeLog">Typ der Auflistung</param>
        public List<ViewerInfo> CollectViewerData(bool ChangeLog)
        {
            // Manual ignores the stored look dates, so every checked series with a non-None mode
            // is listed.
            return CollectViewerData(ChangeLog, SeriesInfo.ShowMode.Manual);
        }
        
        /// <summary>
        /// Sammelt urls für den Viewer ein.
        /// </summary>
        /// <param name="ChangeLog">Typ der Auflistung</param>
        /// <param name="CollectShowMode">SeriesInfo.ShowMode für welchen Abruf die URL eingesammelt werden sollen</param>
        public List<ViewerInfo> CollectViewerData(bool ChangeLog, SeriesInfo.ShowMode CollectShowMode)
        {
            List<ViewerInfo> reply = new List<ViewerInfo>();
            // Only checked rows count. Each row's Tag is parsed as the series ID, with 0 on
            // failure, and IDs the current customer does not know are skipped.
            // Vars.CurrentCustomer must be set before this runs.
            foreach (ListViewItem item in lstSeries.CheckedItems)
            {
                // Über tag item finden
                SeriesInfo seriesInfo = Vars.CurrentCustomer.GetSeriesInfoByID(Helper.ParseInt(item.Tag.ToString(), 0));

                // Ist irgendein Items null, dann wird nix angezeigt
                if (seriesInfo != null)
                {
                    // Zeitpunkte für ChangeLog oder Readme vergleichen
                    DateTime LastLook, LastIndex;
                    // For the changelog, LastChangelogLook from the ini section "Series<ID>" is
                    // compared with the series' LastIndexed. For the readme, LastReadmeLook is
                    // compared with ReadmeIndex.
                    if (ChangeLog)
                    {
                        LastLook = Vars.CurrentCustomer.Ini.ReadDateTime("Series" + seriesInfo.ID.ToString(), "LastChangelogLook");
                        LastIndex = Vars.CurrentCustomer.Series[seriesInfo.ID].LastIndexed;
                    }
                    else
                    {
                        LastLook = Vars.CurrentCustomer.Ini.ReadDateTime("Series" + seriesInfo.ID.ToString(), "LastReadmeLook");
                        LastIndex = Vars.CurrentCustomer.Series[seriesInfo.ID].ReadmeIndex;
                    }

                    // Manual passes every series. Any other mode passes only when the last look
                    // differs from the index time or was never recorded (DATE_ZERO). Example: with
                    // LastLook equal to LastIndexed and not DATE_ZERO, a non-manual call skips the
                    // series, while a Manual call still lists it.
                    if (CollectShowMode == SeriesInfo.ShowMode.Manual || (LastLook != LastIndex || LastLook == Vars.DATE_ZERO))
                    {
                        // In Manual mode the series' mode for the requested kind only has to be
                        // other than None. In any other mode it must equal CollectShowMode
                        // exactly.
                        if (CollectShowMode == SeriesInfo.ShowMode.Manual)
                        {
                            if (ChangeLog && (seriesInfo.ChangeLogMode != SeriesInfo.ShowMode.None))
                            {
                                reply.Add(new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetChangeLogUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Changelog));
                            }
                            else if (!ChangeLog && (seriesInfo.ReadmeMode != SeriesInfo.ShowMode.None))
                            {
                                reply.Add(new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetReadmeUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Readme));
                            }
                        }
                        else if (ChangeLog && (seriesInfo.ChangeLogMode == CollectShowMode))
                        {
                            reply.Add(new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetChangeLogUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Changelog));
                        }
                        else if (!ChangeLog && (seriesInfo.ReadmeMode == CollectShowMode))
                        {
                            reply.Add(new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetReadmeUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Readme));                            
                        }
                    }
                }
            }
            // The list may be empty. This method only reads the look timestamps and writes none of
            // them back.
            return reply;
        }
        #endregion

        #region CheckPort
        /// <summary>
        /// Check whether port is the number expected for the port type.
        /// </summary>
        /// <param name="sPort">Port number to check.</param>
        /// <returns>An integer from 1024 to 65535 on valid port number, else returns zero.</returns>
        private int CheckPort(string sPort)
        {
            // Text that does not parse becomes 0 and fails the range check. Example: "8080"
            // returns 8080, while "80" or "abc" shows ErrPortNum with the trimmed input and
            // returns 0, so callers treat 0 as rejected.
            int iPort = Helper.ParseInt(sPort, 0);
            if (iPort >= 1024 && iPort <= 65535)
            {
                return iPort;
            }

            MsgBox.Error(Vars.Lang.GetString("ErrPortNum", sPort.Trim()));
            return 0;
        }
        #endregion
    }
}
