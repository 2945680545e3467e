/*
 * Handles the main window's menu and list events, mostly by flipping a menu item's check state,
 * writing the result into the shared Vars state, the settings store or the customer INI, and then
 * refreshing the series list or the info box. The join-password handler reads the checked items of
 * two drop-down menus to choose a dedicated server and a profile, then stores that server's
 * password in the profile. Filter and check changes go through FillSeriesBox and InfoBox, so the
 * list and its summary follow what Vars holds. The move back to the stable release runs the
 * updater twice, first to fetch files and then to apply them, and then exits. The TLS fix runs
 * only in an elevated process and reports how many registry settings it changed.
 */
using System;
using System.Windows.Forms;
using TalroVel.Sync.Files;
using TalroVel.Sync.Utils;
using System.Drawing;
using TalroVel.Sync;
using System.Linq;
using TalroVel.Sync.Cache;
using TalroVel.Sync.Net;
using TalroVel.Sync.Autoupdate;
using System.Threading;
using TalroVel.Sync.Game;
using Microsoft.Win32;
using System.IO;

namespace TalroVel
{
    public partial class frmSyncMain
    {

        #region "   Game:Profiles/Joins"

        /// <summary>
        /// Set server password
        /// </summary>
        private void mnuContextGameSetServerPassword_Click(object sender, EventArgs e)
        {
            // sJoinKey and sProfileKey stay empty when nothing is checked in their menus, and the
            // later checks use that empty value to choose defaults.
            string sJoinKey = String.Empty;
            string sPassword = String.Empty;
            string sProfileKey = String.Empty;

            // With no profiles there is nowhere to store a password, so the user is told and
            // nothing changes.
            if (Vars.gInfo.Profiles.Count == 0)
            {
                MsgBox.Info(Vars.Lang.GetString("V6.370"));
                return;
            }

            GameContextTag gct;
            var dediServers = Vars.CurrentCustomer.GetDediServersBySim(Vars.gInfo);

            // Every item is visited and the last checked one wins, so if several are checked the
            // lowest one in the menu decides; each drop-down item is expected to carry a
            // GameContextTag.
            foreach (ToolStripMenuItem tsi in mnuContextGameJoin.DropDownItems)
            {
                gct = (GameContextTag)tsi.Tag;
                if (tsi.Checked == true)
                {
                    sJoinKey = gct.Name;
                }
            }

            foreach (ToolStripMenuItem tsi in mnuContextGameProfile.DropDownItems)
            {
                gct = (GameContextTag)tsi.Tag;
                if (tsi.Checked == true)
                {
                    sProfileKey = gct.Name;
                }
            }

            // If server was selected = get server password
            if (sJoinKey != String.Empty && sJoinKey != Language.LANG_DO_NOT_CHANGE)
            {
                // When nothing or the do-not-change item is checked, sPassword stays empty, so the
                // profile's join password is set to an empty string.
                sPassword = dediServers[sJoinKey].Password;
            }
            // If for some reason sProfileKey is empty = select first key
            if (sProfileKey == String.Empty && Vars.gInfo.Profiles.Count > 0)
            {
                // Example: with no checked profile item and profiles keyed A and B, the password
                // goes to whichever key the collection yields first, here A.
                sProfileKey = Vars.gInfo.Profiles.Keys.First().ToString();
            }

            if (sProfileKey != String.Empty)
            {
                Vars.gInfo.Profiles[sProfileKey].UpdateDediJoinPassword(sPassword);
                MsgBox.Info(Vars.Lang.GetString("V6.371", sPassword));
            }
            else
            {
                // Reached only when the chosen key is itself an empty string, because a non-empty
                // Profiles always supplies a first key.
                MsgBox.Error(Vars.Lang.GetString("V6.372"));
            }
        }

        #endregion

        #region "   Toolstrip menu clicks"

        private void mnuSelectAll_Click(object sender, EventArgs e)
        {
            lstSeries_CheckAll(true);
        }

        private void mnuSelectNone_Click(object sender, EventArgs e)
        {
            lstSeries_CheckAll(false);
        }

        private void mnuSelectInvert_Click(object sender, EventArgs e)
        {
            // Setting Checked raises the list's ItemChecked event for each changed item, so the
            // selection and info box are recomputed once per item.
            int n;
            for (n = 0; n < this.lstSeries.Items.Count; n++)
            {
                lstSeries.Items[n].Checked = !lstSeries.Items[n].Checked;
            }
        }

        private void mnuSeriesFilter_Click(object sender, EventArgs e)
        {
            // The dialog is prefilled with the last filter text; on cancel neither the filter nor
            // the list changes.
            string sFilter = sLastSeriesFilter;
            if (InputBox.Show(Vars.Lang.GetString("V3.124"), Vars.Lang.GetString("V3.123"), ref sFilter)
                == System.Windows.Forms.DialogResult.OK)
            {
                // The trimmed text becomes both the active filter and the next default, so "  GT3
                // " is stored as "GT3" before the list is refilled.
                Vars.SeriesFilter = sLastSeriesFilter = sFilter.Trim();
                this.FillSeriesBox(false);
            }
        }

        private void mnuSeriesFilterClear_Click(object sender, EventArgs e)
        {
            // sLastSeriesFilter is left as it is, so the filter dialog still offers the old text
            // next time.
            Vars.SeriesFilter = String.Empty;
            Vars.Log.Append("Series filter cleared.");
            Helper.WriteLog(Vars.Lang.GetString("V3.136"));
            this.FillSeriesBox(false);
        }

        private void btnResize_Click(object sender, EventArgs e)
        {
            this.Resize_lstSeries();
        }

        /// <summary>
        /// With no argument the size toggles between the small and large layouts.
        /// </summary>
        void Resize_lstSeries()
        {
            Resize_lstSeries(false);
        }

        void Resize_lstSeries(bool minimize)
        {
            try
            {
                lstSeries.BeginUpdate();

                // Any height above the minimum counts as expanded and shrinks the list, while
                // minimize forces the small size. Example: at minimum height with minimize false,
                // the list grows to lstSeriesMaxSize.
                if (lstSeries.Height > this.lstSeriesMinSize.Height || minimize)
                {
                    lstSeries.Size = lstSeriesMinSize;
                    // The button text and tooltip describe what the next click will do.
                    btnResize.Text = Constants.BIGGER;
                    Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString("V3.201"));
                }
                else
                {
                    lstSeries.Size = this.lstSeriesMaxSize;
                    btnResize.Text = Constants.SMALLER;
                    Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString("V3.200"));
                }
                // The single column follows the list width less 23 pixels, so a 300-pixel list
                // gets a 277-pixel column.
                columnHeader1.Width = lstSeries.Width - 23;
            }
            catch (Exception ex)
            {
                // Errors are only logged and the user sees no message.
                Vars.Log.Append(Constants.ERROR + ex.Message + Helper.GetStackTrace(ex));
            }
            finally
            {
                // EndUpdate has its own try so that a failure there cannot escape the finally
                // block.
                try
                {
                    lstSeries.EndUpdate();
                }
                catch { }
            }
        }

        #endregion

        #region "   Toolstrip File menu clicks"

        private void mnuProtectedFilesInfo_Click(object sender, EventArgs e)
        {
            Syncer sync = new Syncer(Vars.CurrentCustomer);
            var files = sync.GetProtectedFiles();
            // With no protected files the message shows only the heading text followed by two line
            // breaks.
            string text = Constants.EMPTY;
            if (files.Count > 0)
            {
                text = String.Join(Constants.NEW_LINE, files.ToArray());
            }
            MsgBox.Info(Vars.Lang.GetString("V6.279") + Constants.NEW_LINE + Constants.NEW_LINE + text);
        }

        #endregion

        #region "   Context menu clicks"

        private void lstSeries_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse press in the list greys out the change log, readme and delete items.
            mnuViewChangeLogContext.Enabled = false;
            mnuViewReadmeContext.Enabled = false;
            mnuSeriesDelete.Enabled = false;
        }

        #endregion

        #region "   ToolStrip Tools Menu clicks"

        private void mnuDowngradeBeta_Click(object sender, EventArgs e)
        {
            if (MsgBox.QuestionYesNo(Vars.Lang.GetString("V3.233")) == DialogResult.No)
            {
                return;
            }
            try
            {
                Vars.Log.Append("Downgrading to stable release...");
                FormHelper.Info_Show(Vars.Lang.GetString("V3.202"), false);
                // The first call passes false and, as the log lines show, only downloads; the
                // second call passes true and applies the release.
                if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, false, Vars.AppTitle, true))
                {
                    Vars.Log.Append("Update file(s) downloaded.");
                    FormHelper.Info_SetMessage("Updated: " + AutoUpdate.UpdateDetails);
                    // The pause keeps the list of updated files on screen before the message is
                    // replaced.
                    Thread.Sleep(3000); // let the user check what was updated
                    FormHelper.Info_SetMessage(Vars.Lang.GetString("V3.39"));
                    Vars.Log.Append("Applying new release version...");
                    if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, true, Vars.AppTitle, true))
                    {
                        CacheLocal.Clear();
                        Vars.Log.Append("New release copied to program directory.");
                        FormHelper.Info_SetMessage(Vars.Lang.GetString("V3.39"));
                        // DoEvents lets the info window repaint before it is closed.
                        Application.DoEvents();

                        //Inform user
                        FormHelper.Info_Close();
                        this.BringToFront();

                        MsgBox.Info(Vars.Lang.GetString("V3.219"));
                        // Application.Exit returns after asking the message loops to end, so
                        // PowerClass.AllowAll and the finally block still run.
                        Application.Exit();
                        // Allow to close the app
                        TalroVel.Sync.Utils.PowerClass.AllowAll();
                    }
                    else
                    {
                        Vars.Log.Append("Updater: Failed to create update script file!");
                        FormHelper.Info_SetMessage(Vars.Lang.GetString("V3.46"));
                        // The pause keeps the failure message readable before the finally block
                        // closes the info window.
                        Thread.Sleep(5000);
                    }
                }
                else
                {
                    Vars.Log.Append("No update files found.");
                    FormHelper.Info_SetMessage(Vars.Lang.GetString("V3.209"));
                    // When nothing was downloaded, CleanUp runs before the info window closes.
                    AutoUpdate.CleanUp(Vars.AppTitle);
                    Thread.Sleep(2000);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either update step end here, and the finally block then closes
                // the info window, even after the success path has already closed it.
                MsgBox.Error(Vars.Lang.GetString("V3.46"), ex.Message);
            }
            finally
            {
                //Inform user
                Application.DoEvents();
                FormHelper.Info_Close();
            }
        }

        #endregion

        #region "   Main window options"

        private void mnuContextExternalGame_Click(object sender, EventArgs e)
        {
            // The new check state is written and saved to the customer INI at once.
            mnuContextExternalGame.Checked = !mnuContextExternalGame.Checked;
            Vars.CurrentCustomer.Ini.Write("EXTERNALS", "game_enabled", mnuContextExternalGame.Checked);
            Vars.CurrentCustomer.Ini.Save();
        }

        private void mnuContextExternalSync_Click(object sender, EventArgs e)
        {
            mnuContextExternalSync.Checked = !mnuContextExternalSync.Checked;
            Vars.CurrentCustomer.Ini.Write("EXTERNALS", "sync_enabled", mnuContextExternalSync.Checked);
            Vars.CurrentCustomer.Ini.Save();
        }

        private void mnuContextScanUtilitiesOnStartup_Click(object sender, EventArgs e)
        {
            mnuContextScanUtilitiesOnStartup.Checked = !mnuContextScanUtilitiesOnStartup.Checked;
            // The third argument is true here, while the Steam handler passes false and calls
            // Settings.Save itself.
            Settings.Set(Constants.SETTING_SCANNING_UTILITIES_ON_STARTUP, mnuContextScanUtilitiesOnStartup.Checked, true);
        }

        private void mnuClearSavedSteam_Click(object sender, EventArgs e)
        {
            // The default button is Button2, so pressing Enter answers No and keeps the saved
            // data.
            if (MsgBox.QuestionYesNo(Vars.Lang.GetString("V3.259"), MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                Vars.Log.Append("Deleting Steam user info from registry...");
                // Clear reg values
                Settings.Set(Constants.SETTING_STEAM_USERID, 0ul, false);
                Settings.Set(Constants.SETTING_STEAM_ACCOUNTNAME, "", false);
                Settings.Set(Constants.SETTING_STEAM_DISPLAYNAME, "", false);
                // The three Set calls pass false and a single Save follows, so the cleared values
                // are written together.
                Settings.Save();
                Vars.Log.Append("Deleting Steam user info from INI file...");
                // Clear ini values
                Vars.CurrentCustomer.Ini.DeleteSection(Constants.SECTION_STEAM);
                foreach (var item in Vars.CurrentCustomer.Series.Values)
                {
                    // For each series, DeleteKey gets an underscore plus the series ID, so series
                    // 42 gives "_42", together with the Steam section name.
                    Vars.CurrentCustomer.Ini.DeleteKey("_" + item.ID.ToString(), Constants.SECTION_STEAM);
                }
                Vars.CurrentCustomer.Ini.Save();
                Vars.gInfo.GameIndexFound = false;
                Vars.Log.Append("Steam info deleted.");
                Helper.WriteLog(Vars.Lang.GetString("V3.260"));
            }
        }

        /// <summary>
        /// Every read-only choice goes through here: it updates Vars, saves the mode as an int,
        /// refreshes the info box and checks exactly one of the three menu items, like a radio
        /// group.
        /// </summary>
        internal void Set_mnuReadOnly(NetHelper.ReadOnlyModes mode)
        {
            Vars.ReadOnlyMode = mode;
            Settings.Set(Constants.READONLY_MODE, (int)mode, true);
            this.InfoBox();
            mnuReadOnlyAsk.Checked = mode == NetHelper.ReadOnlyModes.Ask;
            mnuReadOnlyKeep.Checked = mode == NetHelper.ReadOnlyModes.Keep;
            mnuReadOnlyOverwrite.Checked = mode == NetHelper.ReadOnlyModes.Overwrite;
        }

        private void mnuReadOnlyAsk_Click(object sender, EventArgs e)
        {
            Set_mnuReadOnly(NetHelper.ReadOnlyModes.Ask);
        }

        private void mnuReadOnlyKeep_Click(object sender, EventArgs e)
        {
            Set_mnuReadOnly(NetHelper.ReadOnlyModes.Keep);
        }

        private void mnuReadOnlyOverwrite_Click(object sender, EventArgs e)
        {
            Set_mnuReadOnly(NetHelper.ReadOnlyModes.Overwrite);
        }

        #endregion

        #region "   ListView events"

        private void lstSeries_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The selection is gathered first so that InfoBox works from the current checks.
            FormHelper.Sync_GetSelectedSeries();
            this.InfoBox();
        }

        #endregion

        #region "   Miscellaneous"

        private void mnuFixHTTSProtocolVersion_Click(object sender, EventArgs e)
        {
            Vars.Log.Append("Fix HTTPS Protocol Version: Starting...");

            // Cancel returns before any elevation check or registry access.
            if (MsgBox.QuestionOKCancel(Vars.Lang.GetString("V7.57")) == DialogResult.Cancel)
            {
                Vars.Log.Append("Fix HTTPS Protocol Version: User cancelled...");
                return;
            }

            FixHttpsProtocolVersion();

            Vars.Log.Append("Fix HTTPS Protocol Version: Done.");
        }

        /// <summary>
        /// Being static, this can run without a form instance.
        /// </summary>
        public static void FixHttpsProtocolVersion()
        {
            Vars.Log.Append("FixHTTPSProtocolVersion...");
            try
            {
                Vars.Log.Append("FixHTTPSProtocolVersion: Checking access rights...");
                // The registry change is tried only in an elevated process; otherwise the user
                // gets an error message and nothing is changed.
                if (UacHelper.IsProcessElevated)
                {
                    Vars.Log.Append("FixHTTPSProtocolVersion: Application has access rights...");

                    // OK, running with administrator rights so fix the issue by updating the registry
                    try
                    {
                        Vars.Log.Append("FixHTTPSProtocolVersion: Updating Registry...");
                        var result = HttpAccess.FixTlsRegistrySettings();
                        Vars.Log.Append("FixHTTPSProtocolVersion: Updated " + result.ToString());

                        // A result of -1 gives a warning, 0 means nothing needed changing and a
                        // positive value is the count shown in the log, while other negative
                        // values show no message.
                        if (result == -1)
                        {
                            MsgBox.Warn(Vars.Lang.GetString("V7.58"));
                        }
                        else if (result == 0)
                        {
                            // no changes, therefore already updated
                            MsgBox.Info(Vars.Lang.GetString("V7.59"));
                        }
                        else if (result > 0)
                        {
                            MsgBox.Info(Vars.Lang.GetString("V7.60", result));
                        }
                    }
                    catch (Exception ex)
                    {
                        // something went wrong updating the registry ... or not running as admin
                        Vars.Log.AppendError("FixHTTPSProtocolVersion: Exception updating Registry ", ex.Message);
                        MsgBox.Error("FixHTTPSProtocolVersion: Exception updating Registry ", ex.Message);
                    }
                }
                else
                {
                    // Let the user know you need to run as an admin
                    Vars.Log.Append("FixHTTPSProtocolVersion: Application DOES NOT have access rights...");
                    MsgBox.Error(Vars.Lang.GetString("V7.61"));
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers failures from the elevation check itself.
                Vars.Log.AppendError("FixHTTPSProtocolVersion Exception:", ex.Message);
                MsgBox.Error(Vars.Lang.GetString("V7.62"), ex.Message);
            }
            Vars.Log.Append("FixHTTPSProtocolVersion: Done.");
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only when disposing is true, and the base class is
            // always called.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


    }
}
