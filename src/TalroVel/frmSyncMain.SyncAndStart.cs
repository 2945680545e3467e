/*
 * Runs the sync window's main actions: picking a customer, ticking series, running a sync,
 * building a game command line and launching the game, and flipping menu settings such as
 * language, thread count and server choice. Most handlers read and change the shared state in Vars
 * and save each choice at once through Settings or the customer's Ini. btnOK_Click is both start
 * and cancel, chosen by Vars.IsRunning; a sync runs external pre-actions, Syncer.SyncSeries,
 * external post-actions and a UI reset, with Helper.CheckAbort consulted between stages.
 * UpdateFrmSyncMain and ReadFrmSyncMain reach the labels, log list and save button by string
 * element and action names, and the update side marshals onto the UI thread when required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TalroVel.CustomControls;
using TalroVel.Properties;
using TalroVel.Sync;
using TalroVel.Sync.Customer;
using TalroVel.Sync.External;
using TalroVel.Sync.Files;
using TalroVel.Sync.Game;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;
using Convert = System.Convert;
using Settings = TalroVel.Sync.Utils.Settings;
using ExternalInfo = TalroVel.Sync.External.ExternalInfo;

namespace TalroVel
{
    public partial class frmSyncMain : Form
    {
        /// <summary>
        /// Compression can be ticked only while it is also enabled. The item is enabled only for
        /// HTTP transfers with a customer that allows compressed HTTP, and only then shows the
        /// saved CompressionEnabled setting; in every other case it is disabled and unchecked,
        /// whatever the setting holds.
        /// </summary>
        private void mnuCompression_UpdateUI()
        {
            Vars.frmSync.mnuCompression.Enabled = Vars.UseHTTP && Vars.CurrentCustomer.CanHTTPCompressed;
            Vars.frmSync.mnuCompression.Checked = Vars.frmSync.mnuCompression.Enabled && (bool)Settings.Get("SyncISI.CompressionEnabled");
        }

        private void cboCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the combo is locked, any selection change is undone by putting the last saved
            // customer name back into the box.
            if (bcboCustomer_ReadOnly)
            {
                cboCustomer.Text = (string)Settings.Get("SyncISI.LastCustomer");
                Helper.SetToolTip(tt, cboCustomer, Vars.CurrentCustomer.ToString());
            }
            else if (!Vars.IsStartup)
            {
                // A null selection ends the handler before any setting is written or the current
                // customer is replaced.
                var selected = GetSelectedCustomer();
                if (selected is null)
                    return;
                // The last-customer setting is written before SetCustomer, so it names the new
                // choice even if a later refresh step fails.
                Settings.Set("SyncISI.LastCustomer", selected.IniName, true);
                SetCustomer(selected);
                // The caption joins the application caption, the game title and the league name,
                // with Resources.panel_divider between each pair.
                Vars.frmSync.Text = Vars.AppCaption + Resources.panel_divider + Vars.gInfo.Title + Resources.panel_divider + Vars.CurrentCustomer.LeagueName;
                Vars.CurrentCustomer.UpdateFromServer();
                // Call ApplyStyling first, since updateserverproperties may round back to default colours/settings.
                Vars.CurrentCustomer.Styling.Apply();
                UpdateServerProperties();
                // The series box, tooltip, info box and game context menu are rebuilt only after
                // the server update and styling, so they show the refreshed customer data.
                FillSeriesBox(true);
                Helper.SetToolTip(tt, cboCustomer, Vars.CurrentCustomer.ToString());
                InfoBox();
                InitContextGame();
                if (Vars.CurrentCustomer.Announcements)
                {
                    // The announcement viewer is a single entry with id 0 that points at the
                    // announcement URI built by HttpUrlBuilder.
                    var viewer = new List<ViewerInfo>() { new ViewerInfo(0, Resources.vbNullString, HttpUrlBuilder.GetAnnouncementUri(), ViewerInfo.ViewerInfoType.Announcement) };
                    ShowViewer(viewer);
                }
            }
        }

        private void btnShowLog_Click(object sender, EventArgs e)
        {
            // Toggles the log list and swaps the button text to match the state it now offers.
            lstLog.Visible = !lstLog.Visible;
            if (lstLog.Visible)
            {
                btnShowLog.Text = Vars.Lang.GetString("M_Sync_Hide_Log_Text");
                // Scrolls to the newest log entry; this indexes Count - 1, so it relies on the log
                // holding at least one item.
                lstLog.Items[lstLog.Items.Count - 1].EnsureVisible();
            }
            else
                btnShowLog.Text = Vars.Lang.GetString("M_Sync_Show_Log_Text");
        }

        private void lstSeries_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // With the series list locked, the new check state is replaced by the current one,
            // which cancels the user's click.
            if (blstSeries_ReadOnly)
            {
                e.NewValue = e.CurrentValue;
                return;
            }

            // While bInitListSeries is set, the check goes through but nothing is logged or
            // written to the Ini.
            if (bInitListSeries)
                return;

            bool selected = e.NewValue == CheckState.Checked;
            string status;
            var selected_customer = GetSelectedCustomer();
            if (selected_customer is null)
                return;
            // Each item's Tag holds its series id; ids the selected customer does not list in
            // Series are ignored without saving.
            int series_id = (int)lstSeries.Items[e.Index].Tag;
            if (!selected_customer.Series.ContainsKey(series_id))
                return;
            if (selected == true)
                status = Resources.declTrue;
            else
                status = Resources.declFalse;
            Vars.Log.Append("Series selected: " + series_id.ToString() + " : " + status);
            // The flag and the series name are written under the section "Series" plus the id, for
            // example "Series12", and saved at once, so every click reaches disk.
            selected_customer.Ini.Write("Series" + series_id.ToString(), Resources.sDownload, status);
            selected_customer.Ini.Write("Series" + series_id.ToString(), "Name", selected_customer.Series[series_id].Name);
            selected_customer.Ini.Save();
            // CheckedItems still shows the old state while ItemCheck runs, so the item's current
            // check is taken out and the new state is ORed in; otherwise checking the first series
            // would leave OK disabled.
            btnOK.Enabled = (lstSeries.CheckedItems.Count - (e.CurrentValue == CheckState.Checked ? 1 : 0) > 0) | selected;
        }

        /// <summary>
        /// One button both starts and cancels a sync. While Vars.IsRunning is set, a click only
        /// raises the user-stop flag and cancels the current transfer. Otherwise the whole sync
        /// runs inside this handler: customer validation, UI lockdown, optional external actions,
        /// the series sync, and a closing reset that restores the buttons and reloads the series
        /// list.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The speed history and average are cleared so rate figures from an earlier run do not
            // carry into this one.
            _FiFoSpeed.Clear();
            _AvgSpeed = 0d;

            // Reset Flag to support manual Abort
            Vars.IsErrorStopped = false;
            Vars.IsUserStopped = false;
            // Allow HCI access after completion, since last startup routine "steals" focus.
            Vars.IsAppOpen = true;

            // Cancel branch: IsUserStopped is what the running stages see through
            // Helper.CheckAbort, and CancelTransfer stops the FTP transfer in progress.
            if (Vars.IsRunning)
            {
                // Abort Download
                Vars.Log.Append(Resources.M_Sync_OK_Cancel_Msg);
                Helper.WriteLog(Vars.Lang.GetString("M_Sync_OK_Cancel_Msg"), true);
                Vars.IsUserStopped = true;
                Vars.ftp.CancelTransfer();
                // DoEvents lets the UI repaint the log lines written just above before the handler
                // returns.
                Application.DoEvents();
            }
            else
            {
                Vars.Log.Append(Resources.M_Sync_OK_Start_Sync_Msg);

                // Do not validate/replace initial load state! Force fetching config!
                if (!Vars.CurrentCustomer.IsValid)
                {
                    // An invalid customer forces a fresh server fetch. On failure the error goes
                    // to the label, log and a message box, IsErrorStopped is set, and the handler
                    // returns before any button state changes.
                    if (Vars.CurrentCustomer.UpdateFromServer(true) != CustomerInfo.UpdateStatus.OK)
                    {
                        lblSingle.Text = Resources.vbNullString;
                        Helper.WriteLog(Vars.CurrentCustomer.Error, true);
                        Vars.Log.Append(Vars.CurrentCustomer.Error);
                        MsgBox.Error(Vars.CurrentCustomer.Error);
                        Helper.WriteLog(Vars.Lang.GetString("M_Sync_OK_Stop_Sync_Error_Msg"), true);
                        Vars.Log.Append(Vars.Lang.GetString("M_Sync_OK_Stop_Sync_Error_Msg"));
                        Application.DoEvents();
                        Vars.IsErrorStopped = true;
                        return;
                    }

                    // After a successful fetch the series box is refilled so the list reflects the
                    // newly loaded configuration.
                    FillSeriesBox();
                }

                // Returning here happens before the buttons are disabled, so the form stays usable.
                var selectedCustomer = GetSelectedCustomer();
                if (selectedCustomer is null)
                    return;
                // Clear Download Button
                btnCancel.Focus();
                btnOK.Text = Vars.Lang.GetString("M_Sync_Cancel_Button");
                Resize_lstSeries(true);
                DisableButtons();
                // Setting IsRunning here makes the next click on this same button take the cancel
                // branch above.
                Vars.IsRunning = true;
                if (lstLog.Visible)
                    btnShowLog.PerformClick();
                ResetStats();
                ResetProgress();
                lblTotal.Text = Vars.Lang.GetString("M_Sync_Start_Sync_Msg");
                // The external-actions choice is read once, so the pre-sync and post-sync actions
                // follow the same setting even if the menu item changes mid-run.
                bool callExternal = mnuContextExternalSync.Checked;
                if (callExternal)
                {
                    // Pre-Sync External Actions
                    if (Vars.Externals.CountByType(ExternalInfo.AutoRunType.BeforeSync) > 0)
                        Vars.Externals.RunByType(ExternalInfo.AutoRunType.BeforeSync);
                }

                // Each stage runs only when Helper.CheckAbort, given that stage's cancellation
                // message, returns false; a stop during the sync therefore also skips the
                // post-sync actions.
                if (!Helper.CheckAbort(Vars.Lang.GetString("M_Sync_Cancelled_Msg_Sync_Series")))
                {
                    var s = new Syncer(selectedCustomer);
                    s.SyncSeries();
                    // The customer's entry in Vars.CReg is saved right after SyncSeries, within
                    // the same not-aborted branch.
                    Vars.CReg[selectedCustomer.CustomerId].SaveFile();
                }

                Vars.Log.Flush();
                if (!Helper.CheckAbort(Vars.Lang.GetString("M_Sync_Cancelled_Msg_Remove_Series")))
                {
                    if (callExternal)
                    {
                        // Post-Sync External Actions
                        if (Vars.Externals.CountByType(ExternalInfo.AutoRunType.AfterSync) > 0)
                            Vars.Externals.RunByType(ExternalInfo.AutoRunType.AfterSync);
                    }
                }

                // This last check writes the stop message to the label, log and on-screen log when
                // the run ended in an abort.
                if (Helper.CheckAbort(Vars.Lang.GetString("M_Sync_Cancelled_Msg_Sync_Failure")))
                {
                    lblSingle.Text = Resources.vbNullString;
                    Helper.WriteLog(Vars.Lang.GetString("M_Sync_OK_Stop_Sync_Error_Msg"), true);
                    Vars.Log.Append(Vars.Lang.GetString("M_Sync_OK_Stop_Sync_Error_Msg"));
                    Application.DoEvents();
                }

                // If users clicks checkbox while in log view, the list
                // will not properly scroll to the last item. So invoke
                // end event manually simulate click on button.
                if (!lstLog.Visible)
                    btnShowLog.PerformClick();
                // IsRunning is cleared before the series list is fetched and refilled, then stats
                // and progress are reset and the buttons come back with the OK caption.
                Vars.IsRunning = false;
                FetchSerieslist(false, true, false);
                FillSeriesBox();
                ResetStats();
                ResetProgress();
                EnableButtons();
                btnOK.Text = Vars.Lang.GetString("M_Sync_OK_Button");
                // Saving the log is offered only when the on-screen log has at least one entry.
                if (lstLog.Items.Count > 0)
                    btnSaveLog.Enabled = true;
                Vars.Log.Flush();
            }
        }

        /// <summary>
        /// Builds the launch command line from the checked game options, the checked profile and,
        /// where allowed, a server connect string, and collects matching display text in
        /// OptionsString. After the user confirms, optional external actions run around the launch.
        /// The form closes and is disposed only when the game reports as started.
        /// </summary>
        private void btnStartGame_Click(object sender, EventArgs e)
        {

            Vars.Log.Append(Vars.Lang.GetString("M_Launch_Start_Msg"));
            Vars.IsGameStarted = false;
            // Clearing the abort state first means a stop left over from an earlier sync cannot
            // cancel this launch.
            Helper.ResetAbort();
            bool useDedicationFilter = Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted;
            string CmdLineString = string.Empty;
            string OptionsString = string.Empty;
            bool callExternal = mnuContextExternalGame.Checked;
            // Options are built first because a cancelled parameter input box sets IsUserStopped,
            // and the check below then stops the launch before profiles or servers are read.
            CmdLineString += BuildCmdLineFromOptions(ref OptionsString);
            if (Helper.CheckAbort(Vars.Lang.GetString("M_Launch_Cancelled_Msg")))
                return;

            CmdLineString += BuildCmdLineFromProfiles(ref OptionsString);
            // A server connect string is added when the dedicated filter is off, or when the
            // dedicated executable can be started.
            if (!Vars.UseDediFilter || Vars.gInfo.DediCanBeStarted)
                CmdLineString += BuildConnectionStringFromServer(ref OptionsString);

            // The confirmation text uses the external-actions wording when those actions are
            // ticked, appends "(Dedicated)" to the title when the dedicated executable will be
            // used, and ends with the collected OptionsString.
            if (MsgBox.QuestionYesNo(Vars.Lang.GetString(callExternal ? "M_MBox_Start_External_Msg" : "M_MBox_Start_Msg", Vars.gInfo.Title + (useDedicationFilter ? " (Dedicated)" : Resources.vbNullString), Vars.AppTitle) + OptionsString, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Pre-Game External Actions
                if (callExternal)
                {
                    if (Vars.Externals.CountByType(ExternalInfo.AutoRunType.BeforeGame) > 0)
                        Vars.Externals.RunByType(ExternalInfo.AutoRunType.BeforeGame);
                }

                // IsGameStarted takes the result of gInfo.Run, which starts the dedicated
                // executable when the filter applies and the normal one otherwise.
                if (!Helper.CheckAbort(Vars.Lang.GetString("M_Launch_Cancelled_Msg_Action")))
                {
                    // Start the game with parameters
                    if (useDedicationFilter)
                        Vars.IsGameStarted = Vars.gInfo.Run(Vars.gInfo.DediFullname, CmdLineString);
                    else
                        Vars.IsGameStarted = Vars.gInfo.Run(Vars.gInfo.FullFileName, CmdLineString);
                }

                // After-game external actions run only when the launch reported success.
                if (callExternal && Vars.IsGameStarted)
                {
                    // Post-Game External Actions
                    if (Vars.Externals.CountByType(ExternalInfo.AutoRunType.AfterGame) > 0)
                        Vars.Externals.RunByType(ExternalInfo.AutoRunType.AfterGame);
                }
            }

            // A declined dialog, an abort or a failed start leaves the form open for another try.
            if (Vars.IsGameStarted)
            {
                Close();
                Dispose();
            }
        }

        /// <summary>
        /// Uses only the first checked join entry whose tag does not read "None", looking up its
        /// dedicated server by the tag's name. If the lookup or GetConnectStringISI throws, the
        /// loop ends with nothing added, so at most one connect string is ever returned.
        /// </summary>
        private string BuildConnectionStringFromServer(ref string OptionsString)
        {
            string RetCmdline = string.Empty;
            List<string> activeCmdlines = new List<string>();
            List<string> activeCmdlineNames = new List<string>();
            var cServer = Vars.CurrentCustomer.GetDediServersBySim(Vars.gInfo);
            if (mnuContextGameJoin.DropDownItems.Count > 0)
            {
                foreach (ToolStripMenuItem ToolStripItem in mnuContextGameJoin.DropDownItems)
                {
                    var gctag = (GameContextTag)ToolStripItem.Tag;
                    // alltime rule: there can be only 1 cmdline
                    if (ToolStripItem.Checked && !gctag.ToString().Equals("None"))
                    {
                        try
                        {
                            // dedicated, use quick join link
                            activeCmdlines.Add(cServer[gctag.Name].GetConnectStringISI());
                            activeCmdlineNames.Add(ToolStripItem.Text);
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }

            if (activeCmdlineNames.Count > 0)
            {
                // The confirmation gets a new line with the server heading, followed by the chosen
                // menu text.
                OptionsString += Resources.vbCrLf + Vars.Lang.GetString("M_MBox_Start_Server_Msg") + Resources.rsColon;
                foreach (string connectionString in activeCmdlineNames)
                    OptionsString += Resources.vbTab + connectionString;
            }

            RetCmdline += Resources.vbNullString;
            // Each collected command is prefixed with Resources.vbTab, which keeps it apart from
            // whatever the caller has already built.
            foreach (string x in activeCmdlines)
                RetCmdline += Resources.vbTab + x;
            return RetCmdline;
        }

        /// <summary>
        /// Works like the server builder: the first checked profile item alone is used, its command
        /// line taken from gInfo.Profiles by the tag's name, and an exception in that lookup ends
        /// the loop with nothing added.
        /// </summary>
        private string BuildCmdLineFromProfiles(ref string OptionsString)
        {
            string RetCmdline = string.Empty;
            List<string> activeCmdlines = new List<string>();
            List<string> activeCmdlineNames = new List<string>();
            if (mnuContextGameProfile.DropDownItems.Count > 0)
            {
                foreach (ToolStripMenuItem ToolStripItem in mnuContextGameProfile.DropDownItems)
                {
                    var gctag = (GameContextTag)ToolStripItem.Tag;
                    if (ToolStripItem.Checked)
                    {
                        try
                        {
                            activeCmdlines.Add(Vars.gInfo.Profiles[gctag.Name].GetProfileCmdline());
                            activeCmdlineNames.Add(ToolStripItem.Text);
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }

            if (activeCmdlineNames.Count > 0)
            {
                OptionsString += Resources.vbCrLf + Vars.Lang.GetString("M_MBox_Start_Profile_Msg") + Resources.rsColon;
                foreach (string connectionString in activeCmdlineNames)
                    OptionsString += Resources.vbTab + connectionString;
            }

            RetCmdline += Resources.vbNullString;
            foreach (string x in activeCmdlines)
                RetCmdline += Resources.vbTab + x;
            return RetCmdline;
        }

        /// <summary>
        /// Unlike profiles and servers, every checked option is collected, in menu order. Options
        /// that need a value first ask the user for it through an input box, and an exclusive
        /// option replaces everything collected so far. A failing option is skipped while the loop
        /// continues.
        /// </summary>
        private string BuildCmdLineFromOptions(ref string OptionsString)
        {
            string RetCmdline = string.Empty;
            List<string> activeCmdlines = new List<string>();
            // activeCmdlines will contain in the correct order, the commands the user asked for to pass to the executable on command line.
            List<string> activeCmdlineNames = new List<string>();

            // activeCmdlineNames will contain in the correct order, the descriptions of the cmdlines the user asked for and will be used to display a confirmation page.
            if (mnuContextGameOption.DropDownItems.Count > 0)
            {
                foreach (ToolStripMenuItem ToolStripItem in mnuContextGameOption.DropDownItems)
                {
                    var gctag = (GameContextTag)ToolStripItem.Tag;
                    var opt = Vars.gInfo.Options[gctag.Name];
                    if (ToolStripItem.Checked)
                    {
                        try
                        {
                            if (opt.HasParameters == GameOptionInfo.ParameterType.FromInputBox)
                            {
                                // Dismissing the input box is treated as a cancellation: an empty
                                // command line is returned, and IsUserStopped makes the caller's
                                // abort check end the launch.
                                if (!opt.SetParameterFromInputBox())
                                {
                                    MsgBox.Error(Vars.Lang.GetString("M_Launch_Cancelled_Missing_Param_Msg"));
                                    // We treat this as an user cancellation.
                                    Vars.IsUserStopped = true;
                                    return Resources.vbNullString;
                                }
                            }

                            // Example: with A (normal), B (exclusive) and C (normal) checked in
                            // that order, A is dropped when B is reached, B is added, and the loop
                            // ends before C, so only B is passed.
                            if (opt.IsExclusive)
                            {
                                // empty the stacks and push the exclusive option. No more commands will be included. Earlier commands selected will be lost.
                                activeCmdlines.Clear();
                                activeCmdlineNames.Clear();
                                activeCmdlines.Add(opt.GetCmdline());
                                // The display line is the menu text plus the parameter value,
                                // trimmed so an option without a value leaves no trailing
                                // separator.
                                activeCmdlineNames.Add(Resources.vbTab + (ToolStripItem.Text + Resources.vbTab + opt.ParameterValue).Trim());
                                break;
                            }
                            else
                            {
                                activeCmdlines.Add(opt.GetCmdline());
                                activeCmdlineNames.Add(Resources.vbTab + (ToolStripItem.Text + Resources.vbTab + opt.ParameterValue).Trim());
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            if (activeCmdlineNames.Count > 0)
            {
                OptionsString += Resources.vbCrLf + Vars.Lang.GetString("M_MBox_Start_Option_Msg") + Resources.rsColon;
                foreach (string connectionString in activeCmdlineNames)
                    OptionsString += Resources.vbTab + connectionString;
            }

            RetCmdline += Resources.vbNullString;
            foreach (string x in activeCmdlines)
                RetCmdline += Resources.vbTab + x;
            return RetCmdline;
        }

        private void btnExternal_Click(object sender, EventArgs e)
        {
            // After the external programs dialog returns OK, the tooltips on the sync and game
            // buttons are rebuilt to show whether external programs will run, and the external
            // context menu is reloaded.
            if (FormHelper.External_Show() == DialogResult.OK)
            {
                if (Vars.Externals.HasSyncPrograms())
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString("TT_CmdExec"));
                else
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString("TT_Sync"));
                if (Vars.Externals.HasGamePrograms())
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString("M_MBox_Start_External_Msg", Vars.gInfo.Title, Vars.AppTitle));
                else
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString("M_MBox_Start_Msg", Vars.gInfo.Title, Vars.AppTitle));
                InitContextExternal();
            }
        }

        /// <summary>
        /// Entry point for updating controls by name from any thread. Off the UI thread the call is
        /// marshalled through Invoke and blocks until it has run.
        /// </summary>
        public void UpdateFrmSyncMain(string element, string what, string val)
        {
            try
            {
                // try catch here avoid new exception "being handled on object was disposed" :)
                if (InvokeRequired)
                {
                    var d = new DelegateUpdateFrmSyncMain(InvokedUpdateFrmSyncMain);
                    Invoke(d, element, what, val);
                }
                else
                    InvokedUpdateFrmSyncMain(element, what, val);
            }
            catch
            {
                // When Invoke throws, the update is applied directly on the calling thread.
                InvokedUpdateFrmSyncMain(element, what, val);
            }
        }

        /// <summary>
        /// Matches an element name, then an action, and applies val to that control; unknown
        /// element or action pairs do nothing, and null names are treated as empty.
        /// </summary>
        private void InvokedUpdateFrmSyncMain(string element, string what, string val)
        {
            switch (element ?? "")
            {
                case "lblSingle":
                    {
                        switch (what ?? "")
                        {
                            case "text":
                                {
                                    lblSingle.Text = val;
                                    break;
                                }
                        }

                        break;
                    }

                case "lblTotal":
                    {
                        switch (what ?? "")
                        {
                            case "text":
                                {
                                    lblTotal.Text = val;
                                    break;
                                }
                        }

                        break;
                    }

                case "lstLog":
                    {
                        switch (what ?? "")
                        {
                            case "add":
                            case "add+e":
                                {
                                    var myitem = new ListViewItem(val);
                                    // "add+e" adds the same entry as "add" but in
                                    // Vars.HighliteColor; both set the tooltip to the full text
                                    // and scroll to the new entry.
                                    if (what == "add+e")
                                        myitem.ForeColor = Vars.HighliteColor;
                                    myitem.ToolTipText = val;
                                    lstLog.Items.Add(myitem);
                                    lstLog.Items[lstLog.Items.Count - 1].EnsureVisible();
                                    break;
                                }

                            case "clear":
                                {
                                    lstLog.Items.Clear();
                                    break;
                                }
                            case "lastitem":
                                {
                                    // val must parse as an integer index into the log; this pairs
                                    // with the "lastitem" value returned by ReadFrmSyncMain.
                                    lstLog.Items[int.Parse(val)].EnsureVisible();
                                    break;
                                }
                        }

                        break;
                    }

                case "btnSaveLog":
                    {
                        switch (what ?? "")
                        {
                            case "enabled":
                                {
                                    // bool.Parse accepts the "True"/"False" form that
                                    // ReadFrmSyncMain returns for the same button.
                                    btnSaveLog.Enabled = bool.Parse(val);
                                    break;
                                }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Unlike the update path, reading runs straight on the calling thread without Invoke.
        /// </summary>
        public string ReadFrmSyncMain(string element, string what)
        {
            return InvokedReadFrmSyncMain(element, what);
        }

        private string InvokedReadFrmSyncMain(string element, string what)
        {
            switch (element ?? "")
            {
                case "lstLog":
                    {
                        switch (what ?? "")
                        {
                            // This case returns the selected index, or the empty string when
                            // nothing is selected.
                            case "lastitem":
                                {
                                    if (lstLog.SelectedIndices.Count == 0)
                                        break;
                                    // only 1 item can be selected
                                    string ri = lstLog.SelectedIndices[0].ToString();
                                    return ri;
                                }
                            case "count":
                                {
                                    // The item count comes back as a decimal string.
                                    return lstLog.Items.Count.ToString();
                                }
                        }

                        break;
                    }

                case "btnSaveLog":
                    {
                        switch (what ?? "")
                        {
                            case "enabled":
                                {
                                    return btnSaveLog.Enabled.ToString();
                                }
                        }

                        break;
                    }
            }

            // Any unmatched element or action, and "lastitem" with nothing selected, fall through
            // to this return.
            return Resources.vbNullString;
        }

        /// <summary>
        /// Switches the application-wide wait cursor and pumps messages so the change shows at
        /// once; any exception from either step is ignored.
        /// </summary>
        private void SetCursor(bool bWaitCursor)
        {
            try
            {
                Application.UseWaitCursor = bWaitCursor;
                Application.DoEvents();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches the interface language and rebuilds the menus, UI text and series list under a
        /// wait cursor.
        /// </summary>
        private void mnuLang_UpdateGui(string sLang)
        {
            SetCursor(true);
            Vars.Lang.SwitchLanguage(sLang);
            // The language is saved only when it differs from Resources.userLang.
            if (Vars.Lang.Language != Resources.userLang)
                Settings.Set("User.GUI.Language", Vars.Lang.Language, true);
            mnuLang_SetImage();
            mnuLang_SetSelected();
            UpdateUI();
            FillSeriesBox(true);
            SetCursor(false);
        }

        /// <summary>
        /// Logs and saves the new thread count, then rebuilds the download menu, the per-thread
        /// progress bars and the info box so all three match.
        /// </summary>
        private void mnuNumThreads_UpdateIni()
        {
            Vars.Log.Append(Resources.M_Sync_Num_Threads_Msg + Vars.NumThreads.ToString());
            Settings.Set("SyncISI.Threads", Vars.NumThreads, true);
            InitDownloadMenu();
            // also init num progress bars!
            InitProgressBars();
            InfoBox();
        }

        /// <summary>
        /// Splits a 24-pixel band among up to four progress bars, one per thread, each overlapping
        /// the one above by one pixel. Example: with 3 threads, 24 / 3 = 8, so bars 2 and 3 sit 7
        /// and 14 pixels below bar 1 and bar 4 is hidden. The division is integer, so 24 / 4 gives
        /// 6.
        /// </summary>
        internal void InitProgressBars()
        {
            int hh = (int)Math.Floor((double)(24 / Vars.NumThreads));
            // thread 1 always drawn?!
            int tt = progressSingle1.Top;
            // just in case reference point is changed 1 px the box will look good anyway
            progressSingle1.Height = Vars.NumThreads == 1 ? 16 : hh;
            progressSingle1.BringToFront();

            // show 2?
            if (Vars.NumThreads > 1)
            {
                progressSingle2.Height = hh;
                progressSingle2.Top = tt + hh - 1;
                progressSingle2.BringToFront();
                progressSingle2.Visible = true;
            }
            else
                progressSingle2.Visible = false;

            // show 3?
            if (Vars.NumThreads > 2)
            {
                progressSingle3.Height = hh;
                progressSingle3.Top = tt + 2 * (hh - 1);
                progressSingle3.BringToFront();
                progressSingle3.Visible = true;
            }
            else
                progressSingle3.Visible = false;

            // show 4?
            if (Vars.NumThreads > 3)
            {
                progressSingle4.Height = hh;
                progressSingle4.Top = tt + 3 * (hh - 1);
                progressSingle4.BringToFront();
                progressSingle4.Visible = true;
            }
            else
                progressSingle4.Visible = false;
        }

        private void mnuDownload1_Click(object sender, EventArgs e)
        {
            // The four thread menu items set counts 1 to 4, matching the four progress bars
            // handled in InitProgressBars.
            Vars.NumThreads = 1;
            mnuNumThreads_UpdateIni();
        }

        private void mnuDownload2_Click(object sender, EventArgs e)
        {
            Vars.NumThreads = 2;
            mnuNumThreads_UpdateIni();
        }

        private void mnuDownload3_Click(object sender, EventArgs e)
        {
            Vars.NumThreads = 3;
            mnuNumThreads_UpdateIni();
        }

        private void mnuDownload4_Click(object sender, EventArgs e)
        {
            Vars.NumThreads = 4;
            mnuNumThreads_UpdateIni();
        }

        private void mnuAutoload_Click(object sender, EventArgs e)
        {
            // Flips the menu check, copies it into Vars, logs it and saves it to settings at once.
            mnuAutoload.Checked = !mnuAutoload.Checked;
            Vars.IsAutoload = mnuAutoload.Checked;
            Vars.Log.Append(Resources.M_Config_Autoload_Msg + (mnuAutoload.Checked ? Resources.declTrue : Resources.declFalse));
            Settings.Set("SyncISI.Autoload", Vars.IsAutoload, true);
        }

        private void mnuPreview_Click(object sender, EventArgs e)
        {
            // Same toggle pattern as autoload; the info box is refreshed as well so it shows the
            // new preview state.
            mnuPreview.Checked = !mnuPreview.Checked;
            Vars.IsPreview = mnuPreview.Checked;
            Vars.Log.Append(Resources.M_Config_Preview_Msg + (mnuPreview.Checked ? Resources.declTrue : Resources.declFalse));
            Settings.Set("SyncISI.Preview", Vars.IsPreview, true);
            InfoBox();
        }

        /// <summary>
        /// Forcing the master server only recomputes the server properties. Turning it off reloads
        /// the series list with the buttons disabled and IsRunning set, which clicks on OK during
        /// that reload would see.
        /// </summary>
        private void mnuMainServer_Click(object sender, EventArgs e)
        {
            mnuMainServer.Checked = !mnuMainServer.Checked;
            Vars.ForceMasterServer = mnuMainServer.Checked;
            Vars.Log.Append(Resources.M_Config_Main_Server_FTP_Msg + (Vars.ForceMasterServer ? Resources.declTrue : Resources.declFalse));
            if (Vars.ForceMasterServer)
            {
                // null the slave servers and switch urls
                Vars.Log.Append(Resources.M_Config_Disable_Alt_Server_FTP_Msg);
                Helper.WriteLog(Vars.Lang.GetString("M_Config_Disable_Alt_Server_Msg"));
                UpdateServerProperties();
            }
            else
            {
                Vars.Log.Append(Resources.M_Config_Enable_Alt_Server_FTP_Msg);
                DisableButtons();
                Vars.IsRunning = true;
                // Progress is reset after the fetch, before IsRunning is cleared and the buttons
                // return.
                FetchSerieslist(false, false);
                ResetProgress();
                Vars.IsRunning = false;
                EnableButtons();
                Helper.WriteLog(Vars.Lang.GetString("M_Config_Enable_Alt_Server_Msg"));
            }
        }
    }
}
