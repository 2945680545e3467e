/*
 * Event handlers and helpers for the main sync form, with shared state held in the static Vars and
 * Settings classes. Checking a series writes the choice into the selected customer's ini file. The
 * OK button starts a sync run through Syncer; a click while Vars.IsRunning is set becomes a stop
 * request instead. The start-game button builds a command line from the checked option, profile
 * and join-server menu items, asks the user to confirm, and runs the game or its dedicated server.
 * Other code reaches a few named controls through UpdateFrmSyncMain and ReadFrmSyncMain, and the
 * menu toggles copy their checked state into Vars, the log and persisted settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using TalroVel.My;
using TalroVel.Sync.Autoupdate;
using TalroVel.Sync.Cache;
using TalroVel.Sync.Customer;
using TalroVel.Sync.External;
using TalroVel.Sync.Files;
using TalroVel.Sync.Game;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync
{
    public partial class frmSyncMain : Form
    {
        // check / uncheck series
        private void lstSeries_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // While the list is read-only, setting NewValue back to CurrentValue cancels the
            // user's change before the list applies it.
            if (blstSeries_ReadOnly)
            {
                e.NewValue = e.CurrentValue;
                return;
            }

            // During list initialisation the checks are set by code, so nothing is written back to
            // the ini file.
            if (bInitListSeries)
                return;

            bool blnSelect = e.NewValue == CheckState.Checked;
            // Without a selected customer there is no ini file to write, so the check change is
            // only shown and not saved.
            var customer = getSelectedCustomer();
            if (customer == null)
                return;

            // Each item's Tag holds the series number as an int, and that number is the key into
            // customer.Series; a number missing from the dictionary is ignored.
            int s = (int)lstSeries.Items[e.Index].Tag;
            if (!customer.Series.ContainsKey(s))
                return;

            string checkValue = blnSelect ? Args.TRUE : Args.FALSE;

            Vars.Log.Append(Args.Series + s + Args.EQUALSSIGN + checkValue);
            // The ini section name is the series prefix joined with the number, so series 7 is
            // stored under section Args.Series + 7. The series name is stored next to the flag
            // under the Original key.
            customer.Ini.Write(Args.Series + s, Args.Selected, checkValue);
            customer.Ini.Write(Args.Series + s, Args.Original, customer.Series[s].Name);
            // Save comes after both writes so that one save covers both keys. The button-state
            // line below relies on ItemCheck firing before the list updates its check state, which
            // means CheckedItems.Count still counts this item if it was checked. For example, with
            // one item checked and the user unchecking it, the count is 1 - 1 = 0 and blnSelect is
            // false, so the sync button is disabled.
            customer.Ini.Save();

            // enable/disable sync button if needed
            btnOK.Enabled = (lstSeries.CheckedItems.Count - (e.CurrentValue == CheckState.Checked ? 1 : 0) > 0) | blnSelect;

            InfoBox();
        }

        /// <summary>
        /// One button serves as both Start and Cancel. If no sync is running, the handler runs the
        /// whole sync in sequence: validate the customer, prepare the UI, run the before-sync
        /// externals, run Syncer, then run the after-sync externals. If a sync is running, the
        /// click only records a user stop. Both paths finish with the shared reset block at the
        /// end.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // reset the FiFo buffer
            _FiFoSpeed.Clear();
            // The speed FIFO and average speed are cleared so that the speed display of a new run
            // does not include samples from the last run.
            _AvgSpeed = 0;

            // reset the stop variables
            Vars.IsErrorStopped = false;
            Vars.IsUserStopped = false;
            // The stop flags are cleared before the branch, so a stop left over from an earlier
            // run does not end this one at once.
            Vars.IsAppOpen = true;

            if (!Vars.IsRunning)
            {
                // update server customer if needed
                if (!Vars.CurrentCustomer.IsValid)
                {
                    // A customer that is not valid is refreshed from the server first. On any
                    // result other than OK, the error is logged and shown, IsErrorStopped is set,
                    // and the handler returns before the reset block, so IsRunning, the button
                    // texts and the button states stay unchanged.
                    if (Vars.CurrentCustomer.UpdateFromServer(true) != CustomerInfo.CustomerInfoTypes.OK)
                    {
                        lblSingle.Text = Args.EMPTY;
                        Helper.WriteLog(Vars.CurrentCustomer.Error, true);
                        Vars.Log.Append(Vars.CurrentCustomer.Error);
                        MsgBox.Error(Vars.CurrentCustomer.Error);
                        Helper.WriteLog(Vars.Lang.GetString(LanguageItems.TaskAborted), true);
                        Vars.Log.Append(Vars.Lang.GetString(LanguageItems.TaskAborted));
                        Application.DoEvents();
                        Vars.IsErrorStopped = true;
                        return;
                    }
                    // The series box is refilled after a successful refresh because the refresh
                    // may have changed the customer's series.
                    FillSeriesBox(false);
                }

                var customer = getSelectedCustomer();
                if (customer == null)
                    return;

                Vars.Log.Append(Args.PROFILESCLONED);

                btnCancel.Focus();

                // The OK button now reads Cancel; the reset block at the end sets its text back to
                // OK.
                btnOK.Text = Vars.Lang.GetString(LanguageItems.Cancel);

                Resize_lstSeries(true);
                DisableButtons();

                // IsRunning is set only after the UI is locked. From this point a later click on
                // the same button takes the stop branch.
                Vars.IsRunning = true;

                // The log list is hidden while syncing and shown again once the run is over.
                if (lstLog.Visible)
                {
                    btnShowLog.PerformClick();
                }

                ResetStats();
                ResetProgress();

                lblTotal.Text = Vars.Lang.GetString(LanguageItems.Important_Message_Preparing);

                // The external-sync menu check is read once here, so the before-sync and
                // after-sync externals follow the same setting even if the menu changes during the
                // run.
                bool syncByExternal = mnuContextExternalSync.Checked;

                if (syncByExternal && Vars.Externals.CountByType(ExternalInfo.AutoRunType.BeforeSync) > 0)
                {
                    // start external BEFORE syncing
                    Vars.Externals.RunByType(ExternalInfo.AutoRunType.BeforeSync);
                }

                // Each stage is gated by its own abort check. An abort raised by the before-sync
                // externals skips Syncer, and one raised during syncing skips the after-sync
                // externals.
                if (!Helper.CheckAbort(Args.BeforeSyncAbort))
                {
                    Syncer sync = new Syncer(customer);
                    sync.SyncSeries();
                }

                // flush log
                Vars.Log.Flush();

                if (!Helper.CheckAbort(Args.AfterSyncAbort))
                {
                    if (syncByExternal && Vars.Externals.CountByType(ExternalInfo.AutoRunType.AfterSync) > 0)
                    {
                        // start external AFTER syncing
                        Vars.Externals.RunByType(ExternalInfo.AutoRunType.AfterSync);
                    }
                }

                // A syncing abort is reported as a task abort in both the visible log and
                // Vars.Log.
                if (Helper.CheckAbort(Args.SyncingAbort))
                {
                    lblSingle.Text = Args.EMPTY;
                    Helper.WriteLog(Vars.Lang.GetString(LanguageItems.TaskAborted), true);
                    Vars.Log.Append(Vars.Lang.GetString(LanguageItems.TaskAborted));
                    Application.DoEvents();
                }

                if (!lstLog.Visible)
                {
                    btnShowLog.PerformClick();
                }
            }
            else
            {
                // user stopped syncing
                Vars.Log.Append(Args.CANCELSYNC);

                Helper.WriteLog(Vars.Lang.GetString(LanguageItems.TaskStopped), true);
                Vars.Log.Append(Vars.Lang.GetString(LanguageItems.TaskStopped));

                // Setting IsUserStopped is what reaches the running sync. CancelTransfer also
                // stops an FTP transfer that is already in progress.
                Vars.IsUserStopped = true;

                // make sure ftp stops transfer
                Vars.ftp.CancelTransfer();

                Application.DoEvents();
            }

            // The reset block runs after both the start path and the stop path: it clears
            // IsRunning, fetches and refills the series list, resets the counters and restores the
            // button states and text.
            Vars.IsRunning = false;
            fetch_Serieslist(false, true);
            FillSeriesBox();

            ResetStats();
            ResetProgress();
            EnableButtons();

            btnOK.Text = Vars.Lang.GetString(LanguageItems.MsgBox_Ok);

            // Saving the log is only enabled when the log list has entries.
            if (lstLog.Items.Count > 0)
            {
                btnSaveLog.Enabled = true;
            }

            Vars.Log.Flush();
        }

        /// <summary>
        /// Builds the launch command line in a fixed order: options, then profiles, then the server
        /// connection. It asks the user to confirm, runs the externals around the launch, and
        /// closes the form when the game process started.
        /// </summary>
        private void btnStartGame_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(Args.BeforeStartingGame);
            // IsGameStarted starts false, so declining the question or a failed launch leaves the
            // form open.
            Vars.IsGameStarted = false;
            Helper.ResetAbort();

            // Dedicated-server mode only has an effect when the current game supports starting a
            // dedicated server. In that case the server executable is launched instead of the
            // game.
            bool bDediServerAndStart = Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted;

            string cmd = Args.EMPTY;
            string sOptionInfo = Args.EMPTY;

            // This menu check decides both the wording of the confirmation and whether the
            // before-game and after-game externals run.
            bool bStartInternal = mnuContextExternalGame.Checked;

            // Options come first because a checked option can ask for a value in an input box. If
            // the user cancels that box, the method returns empty, and the abort check below stops
            // the launch before any profile or server text is built.
            cmd += BuildCmdLineFromOptions(ref sOptionInfo);
            if (Helper.CheckAbort(Args.OptionsSelectionAbort))
            {
                // at least one required input box was not filled out
                return;
            }

            // sOptionInfo is passed by ref through all three builders, so each one adds its
            // heading and choices to the text of the same confirmation.
            cmd += BuildCmdLineFromProfiles(ref sOptionInfo);

            // only if we want to connect to it on server
            if (!Vars.UseDediFilter || Vars.gInfo.DediCanBeStarted)
            {
                // normal game(!)
                cmd += BuildConnectionStringFromServer(ref sOptionInfo);
            }

            // The confirmation text names the game, adds the server suffix in dedicated mode, and
            // ends with the options, profile and server collected above.
            if (MsgBox.QuestionYesNo(Vars.Lang.GetString(bStartInternal ? LanguageItems.BtnStart_ToolTipText_Game : LanguageItems.BtnStart_ToolTipText_NoGame, Vars.gInfo.Title + (bDediServerAndStart ? Args.SERVER : Args.EMPTY), Vars.AppTitle) + sOptionInfo, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {

                if (bStartInternal && Vars.Externals.CountByType(ExternalInfo.AutoRunType.BeforeGame) > 0)
                {
                    // start external BEFORE game
                    Vars.Externals.RunByType(ExternalInfo.AutoRunType.BeforeGame);
                }

                // An abort raised by the before-game externals skips the launch, so IsGameStarted
                // stays false and the after-game externals are skipped too.
                if (!Helper.CheckAbort(Args.BeforeStartGameAbort))
                {
                    if (bDediServerAndStart)
                    {
                        Vars.IsGameStarted = Vars.gInfo.Run(Vars.gInfo.DediFullname, cmd);
                    }
                    else
                    {
                        Vars.IsGameStarted = Vars.gInfo.Run(Vars.gInfo.FullFileName, cmd);
                    }
                }

                // After-game externals run only when the launch returned true.
                if (bStartInternal && Vars.IsGameStarted && Vars.Externals.CountByType(ExternalInfo.AutoRunType.AfterGame) > 0)
                {
                    // start external AFTER game
                    Vars.Externals.RunByType(ExternalInfo.AutoRunType.AfterGame);
                }
            }

            if (Vars.IsGameStarted)
            {
                // The main form is closed and disposed once the game is running.
                Close();
                Dispose();
            }
        }

        /// <summary>
        /// Returns a space followed by the connect string of the first checked join-server entry,
        /// or an empty string. The entry name is also added to OptionsString under the join-server
        /// heading.
        /// </summary>
        private string BuildConnectionStringFromServer(ref string OptionsString)
        {
            var selList = new List<string>();  // needed to build the command line
            var selInfoList = new List<string>();  // needed to show info to user
            var contextTag = default(GameContextTag);

            // The dedicated servers for the current game are looked up by name through each menu
            // item's tag.
            var DediList = Vars.CurrentCustomer.GetDediServersBySim(Vars.gInfo);

            if (mnuContextGameJoin.DropDownItems.Count > 0)
            {
                // at least 1
                foreach (ToolStripMenuItem mnu in mnuContextGameJoin.DropDownItems)
                {
                    contextTag = (GameContextTag)mnu.Tag;

                    // The custom-server entry is recognised by the tag's string form and skipped
                    // here. The first other checked entry ends the loop, so at most one server is
                    // used.
                    if (mnu.Checked && !contextTag.ToString().Equals(Args.CUSTOMSERVER))
                    {
                        // one choice per sim
                        try
                        {
                            // If the tag name is not a key of DediList, or the lookup throws, the
                            // catch also ends the loop. Nothing is added, and both the command
                            // line and the info text stay empty.
                            selList.Add(DediList[contextTag.Name].GetConnectStringISI());
                            selInfoList.Add(mnu.Text);
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }

            if (selInfoList.Count > 0)
            {
                // The heading goes on its own line, and each chosen entry is then added with a
                // leading space.
                OptionsString += Environment.NewLine + Vars.Lang.GetString(LanguageItems.Title_Question_Info_JoinServer) + Environment.NewLine;

                foreach (string s in selInfoList)
                {
                    OptionsString += Args.SPACE + s;
                }
            }

            // Each part gets a leading space, so the result can be appended to the command line
            // directly; for one server it is " " + connect string.
            string sCmd = Args.EMPTY;

            foreach (string s in selList)
            {
                sCmd += Args.SPACE + s;
            }
            return sCmd;
        }

        /// <summary>
        /// Works like the join-server builder, but over the profile menu. The first checked profile
        /// is looked up in Vars.gInfo.Profiles by its tag name, and its command-line text is
        /// returned with a leading space.
        /// </summary>
        private string BuildCmdLineFromProfiles(ref string OptionsString)
        {
            var selList = new List<string>();  // needed to build the command line
            var selInfoList = new List<string>();  // needed to show info to user
            var contextTag = default(GameContextTag);

            if (mnuContextGameProfile.DropDownItems.Count > 0)
            {
                // at least 1
                foreach (ToolStripMenuItem mnu in mnuContextGameProfile.DropDownItems)
                {
                    contextTag = (GameContextTag)mnu.Tag;

                    if (mnu.Checked)
                    {
                        // one choice per sim
                        try
                        {
                            // A missing profile key, or any exception, is caught and ends the loop
                            // with nothing added for profiles.
                            selList.Add(Vars.gInfo.Profiles[contextTag.Name].GetProfileCmdline());
                            selInfoList.Add(mnu.Text);
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }

            // Info text is added only when a profile was actually chosen, so an empty selection
            // leaves OptionsString unchanged.
            if (selInfoList.Count > 0)
            {
                OptionsString += Environment.NewLine + Vars.Lang.GetString(LanguageItems.Title_Question_Info_GameProfile) + Environment.NewLine;

                foreach (string s in selInfoList)
                {
                    OptionsString += Args.SPACE + s;
                }
            }

            string sCmd = Args.EMPTY;

            foreach (string s in selList)
            {
                sCmd += Args.SPACE + s;
            }
            return sCmd;
        }

        /// <summary>
        /// Collects the command-line text of every checked option in menu order. An exclusive
        /// option replaces everything collected before it and stops the loop. If an input box is
        /// cancelled, IsUserStopped is set and an empty string is returned.
        /// </summary>
        private string BuildCmdLineFromOptions(ref string OptionsString)
        {
            var selList = new List<string>();  // needed to build the command line
            var selInfoList = new List<string>();  // needed to show info to user
            var contextTag = default(GameContextTag);

            if (mnuContextGameOption.DropDownItems.Count > 0)
            {
                // at least 1
                foreach (ToolStripMenuItem mnu in mnuContextGameOption.DropDownItems)
                {
                    contextTag = (GameContextTag)mnu.Tag;
                    // The option is looked up by tag name for every menu item, checked or not,
                    // outside the try block.
                    GameOptionInfo tmpOpt = Vars.gInfo.Options[contextTag.Name];

                    if (mnu.Checked)
                    {
                        try
                        {
                            // Options that take their value from an input box show it now. A
                            // cancelled box shows a stop message and returns at once, before any
                            // text is built.
                            if (tmpOpt.HasParameters == GameOptionInfo.ParameterType.FromInputBox && !tmpOpt.SetParameterFromInputBox())
                            {
                                MsgBox.Stop(Vars.Lang.GetString(LanguageItems.MsgBox_Start_Cancel));
                                Vars.IsUserStopped = true;
                                return Args.EMPTY;
                            }

                            // Example: with A checked, then exclusive B, then C, the loop collects
                            // A, clears it when it reaches B, keeps only B and breaks, so C is
                            // never looked at.
                            if (tmpOpt.IsExclusive)
                            {
                                // clear the list, because we only want this command
                                selList.Clear();
                                selInfoList.Clear();
                                selList.Add(tmpOpt.GetCmdline());
                                selInfoList.Add(Args.SPACE + (mnu.Text + Args.SPACE + tmpOpt.ParameterValue).Trim());
                                break; // no need to collect more
                            }

                            // Each info entry is the menu text and parameter value trimmed and
                            // given a leading space, so an option with no value shows just its
                            // text.
                            selList.Add(tmpOpt.GetCmdline());
                            selInfoList.Add(Args.SPACE + (mnu.Text + Args.SPACE + tmpOpt.ParameterValue).Trim());
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // The options heading and choices are appended after any text already in
            // OptionsString.
            if (selInfoList.Count > 0)
            {
                OptionsString += Environment.NewLine + Vars.Lang.GetString(LanguageItems.Title_Question_Info_GameOptions) + Environment.NewLine;

                foreach (string s in selInfoList)
                {
                    OptionsString += Args.SPACE + s;
                }
            }

            string sCmd = Args.EMPTY;

            foreach (string s in selList)
            {
                sCmd += Args.SPACE + s;
            }
            return sCmd;
        }

        /// <summary>
        /// After the externals dialog closes with OK, the tooltips of the sync and start buttons
        /// are rebuilt from whether sync or game externals now exist, and the externals context
        /// menu is rebuilt.
        /// </summary>
        private void btnExternal_Click(object sender, EventArgs e)
        {
            if (FormHelper.External_Show() == DialogResult.OK)
            {
                if (Vars.Externals.HasSyncPrograms())
                {
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString(LanguageItems.btnExternal_ToolTipText_Sync));
                }
                else
                {
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString(LanguageItems.btnOK_ToolTipText));
                }

                if (Vars.Externals.HasGamePrograms())
                {
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString(LanguageItems.BtnStart_ToolTipText_Game, Vars.gInfo.Title, Vars.AppTitle));
                }
                else
                {
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString(LanguageItems.BtnStart_ToolTipText_NoGame, Vars.gInfo.Title, Vars.AppTitle));
                }
                InitContextExternal();
            }
        }

        // needed for InvokeRequired because it's called from thread sub
        public delegate void DelegateUpdateFrmSyncMain(string element, string what, string val);

        /// <summary>
        /// Entry point for code that may run on another thread. The element name is looked up in
        /// the form's Controls collection. If that control exists and needs invoking, the call is
        /// marshalled to its thread with Invoke; otherwise the update runs on the calling thread.
        /// </summary>
        public void UpdateFrmSyncMain(string element, string what, string val)
        {
            try
            {
                if ((Controls[element] != null) && Controls[element].InvokeRequired)
                {
                    DelegateUpdateFrmSyncMain del = InvokedUpdateFrmSyncMain;
                    Invoke(del, new object[] { element, what, val });
                }
                else
                {
                    // A name not found in Controls, such as a control held inside a container, is
                    // updated directly without marshalling.
                    InvokedUpdateFrmSyncMain(element, what, val);
                }
            }
            catch
            {
                // If the lookup or the Invoke throws, the update is tried once more directly on
                // the current thread.
                InvokedUpdateFrmSyncMain(element, what, val);
            }
        }

        /// <summary>
        /// Dispatches on the control name and an action name. Unknown pairs are ignored. Only
        /// lblSingle, lblTotal, lstLog and btnSaveLog are handled.
        /// </summary>
        private void InvokedUpdateFrmSyncMain(string element, string what, string val)
        {
            switch (element)
            {
                case Args.lblSingle:
                    {
                        if (what == Args.Text)
                            lblSingle.Text = val;
                        break;
                    }

                case Args.lblTotal:
                    {
                        if (what == Args.Text)
                            lblTotal.Text = val;
                        break;
                    }

                case Args.lstLog:
                    {
                        // Add and AddRed both append a row that shows the text and uses it as its
                        // tooltip; AddRed also colours the row red.
                        if ((what == Args.Add) || (what == Args.AddRed))
                        {
                            var addItem = new ListViewItem(val);
                            if (what == Args.AddRed)
                            {
                                addItem.ForeColor = Color.Red;
                            }

                            addItem.ToolTipText = val;

                            lstLog.Items.Add(addItem);
                        }
                        if (what == Args.Clear)
                        {
                            lstLog.Items.Clear();
                        }
                        if (what == Args.EnsureVisible)
                        {
                            // For EnsureVisible, val must be an item index written as an integer
                            // string, for example "12", which scrolls row 12 into view.
                            lstLog.Items[int.Parse(val)].EnsureVisible();
                        }

                        break;
                    }

                case Args.btnSaveLog:
                    {
                        if (what == Args.Enabled)
                        {
                            // val must be a string that bool.Parse accepts, such as "True" or
                            // "false".
                            btnSaveLog.Enabled = bool.Parse(val);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads run on the calling thread with no Invoke, unlike UpdateFrmSyncMain.
        /// </summary>
        public string ReadFrmSyncMain(string element, string what)
        {
            return InvokedReadFrmSyncMain(element, what);
        }

        private string InvokedReadFrmSyncMain(string element, string what)
        {
            switch (element)
            {
                case Args.lstLog:
                    {
                        if (what == Args.EnsureVisible)
                        {
                            // Returns the first selected row index as a string, so at least one
                            // row must be selected.
                            return lstLog.SelectedIndices[0].ToString();
                        }
                        if (what == Args.Count)
                        {
                            return lstLog.Items.Count.ToString();
                        }

                        break;
                    }

                case Args.btnSaveLog:
                    {
                        if (what == Args.Enabled)
                        {
                            // bool.ToString gives "True" or "False", which bool.Parse in the
                            // update path can read back.
                            return btnSaveLog.Enabled.ToString();
                        }
                        break;
                    }
            }
            // Any unknown element or action returns Args.EMPTY.
            return Args.EMPTY;
        }

        /// <summary>
        /// Application.UseWaitCursor switches the cursor for all open forms, and DoEvents lets the
        /// new cursor show before long work starts. Exceptions are swallowed.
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

        private void mnuLang_UpdateGui(string sLang)
        {
            SetCursor(true);

            // The language is switched before anything is redrawn, and the resolved language name
            // is what gets persisted. The series box is then refilled with true so that its text
            // follows the new language.
            Vars.Lang.SwitchLanguage(sLang);

            Settings.Set(Args.Language, Vars.Lang.Language);

            mnuLang_SetImage();
            mnuLang_SetSelected();
            UpdateUI();
            // fill list box for chosen language
            FillSeriesBox(true);

            SetCursor(false);
        }

        /// <summary>
        /// Runs after Vars.NumThreads changes. It persists the value, then rebuilds the download
        /// menu checks, the progress bars and the info box from it.
        /// </summary>
        private void mnuNumThreads_UpdateIni()
        {
            Vars.Log.Append(Args.NumberOfThreadsSet + Vars.NumThreads);
            Settings.Set(Args.NumThreads, Vars.NumThreads);

            InitDownloadMenu();
            InitProgressBars();
            InfoBox();
        }

        internal void InitProgressBars()
        {
            // The 24-pixel band is split evenly by integer division: 2 threads give 12, 3 give 8
            // and 4 give 6. A single thread uses a fixed height of 16.
            int percent = (int)Math.Floor((double)(24 / Vars.NumThreads));
            int y_position = progressSingle1.Top;

            progressSingle1.Height = Vars.NumThreads == 1 ? 16 : percent;
            progressSingle1.BringToFront();

            // Bars 2 to 4 are shown only when the thread count reaches their number; higher bars
            // are hidden.
            if (Vars.NumThreads > 1)
            {
                progressSingle2.Height = percent;
                // Each bar starts at the first bar's Top plus (index × (height − 1)), so
                // neighbouring bars overlap by one pixel. With 3 threads, the tops are +0, +7 and
                // +14.
                progressSingle2.Top = y_position + (percent - 1);
                progressSingle2.BringToFront();
                progressSingle2.Visible = true;
            }
            else
            {
                progressSingle2.Visible = false;
            }

            if (Vars.NumThreads > 2)
            {
                progressSingle3.Height = percent;
                progressSingle3.Top = y_position + (2 * (percent - 1));
                progressSingle3.BringToFront();
                progressSingle3.Visible = true;
            }
            else
            {
                progressSingle3.Visible = false;
            }

            if (Vars.NumThreads > 3)
            {
                progressSingle4.Height = percent;
                progressSingle4.Top = y_position + (3 * (percent - 1));
                progressSingle4.BringToFront();
                progressSingle4.Visible = true;
            }
            else
            {
                progressSingle4.Visible = false;
            }
        }

        /// <summary>
        /// Each download menu item sets a fixed thread count from 1 to 4 and then runs the shared
        /// update.
        /// </summary>
        private void mnuDownload1_Click(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Toggles sync after load. The menu check is the source, and it is copied into Vars, the
        /// log and settings.
        /// </summary>
        private void mnuAutoload_Click(object sender, EventArgs e)
        {
            mnuAutoload.Checked = !mnuAutoload.Checked;
            Vars.IsAutoload = mnuAutoload.Checked;
            Vars.Log.Append(Args.SyncAfterLoadSet + (mnuAutoload.Checked ? Args.TRUE : Args.FALSE));
            Settings.Set(Args.AutoLoadStart, Vars.IsAutoload);
        }

        /// <summary>
        /// The preview flag is persisted, and the info box is refreshed to show it.
        /// </summary>
        private void mnuPreview_Click(object sender, EventArgs e)
        {
            mnuPreview.Checked = !mnuPreview.Checked;
            Vars.IsPreview = mnuPreview.Checked;
            Vars.Log.Append(Args.PreviewSet + (mnuPreview.Checked ? Args.TRUE : Args.FALSE));
            Settings.Set(Args.PreviewMode, Vars.IsPreview);
            InfoBox();
        }

        /// <summary>
        /// Turning the master-server option on updates the server properties right away. Turning it
        /// off fetches the series list again while the buttons are disabled.
        /// </summary>
        private void mnuMainServer_Click(object sender, EventArgs e)
        {
            mnuMainServer.Checked = !mnuMainServer.Checked;
            Vars.ForceMasterServer = mnuMainServer.Checked;
            Vars.Log.Append(Args.MasterServerSet + (Vars.ForceMasterServer ? Args.TRUE : Args.FALSE));

            if (Vars.ForceMasterServer)
            {
                // use main server
                Vars.Log.Append(Args.SwitchingToMaster);

                Helper.WriteLog(Args.EMPTY);
                Helper.WriteLog(Vars.Lang.GetString(LanguageItems.SwitchingToMaster));

                UpdateServerProperties();
            }
            else
            {
                Vars.Log.Append(Args.SwitchingFromMaster);

                // revert back by downloading list of customers from master server
                DisableButtons();
                // IsRunning is set during the fetch, as in a sync run, and cleared afterwards
                // together with re-enabling the buttons.
                Vars.IsRunning = true;

                fetch_Serieslist(false, false);
                ResetProgress();

                Vars.IsRunning = false;
                EnableButtons();

                Helper.WriteLog(Args.EMPTY);
                Helper.WriteLog(Vars.Lang.GetString(LanguageItems.SwitchingFromMaster));
            }
        }

        /// <summary>
        /// Checks for a beta update and, if one exists, asks the user before installing it. The
        /// info window stays open through each step and is closed at the end, after a short pause
        /// on the outcome message.
        /// </summary>
        private void mnuCheckBeta_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(Args.CheckingForBetaVersion);
            FormHelper.Info_Show(Vars.Lang.GetString(LanguageItems.Title_Autoupdate_CheckBeta), false);

            // The first UpdateFiles call, with false as its second argument, decides whether a
            // newer beta exists. The call with true is made only after the user says yes.
            if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePathBeta, false, Vars.AppTitle, false))
            {
                // a newer version was found
                // beta version available
                Vars.Log.Append(Args.NewerBetaVersion);
                // The version details that UpdateFiles filled in are shown in the info window and
                // in the question.
                FormHelper.Info_SetMessage(Args.VersionInfo + AutoUpdate.UpdateDetails);

                if (MsgBox.QuestionYesNo(Vars.Lang.GetString(LanguageItems.Question_Autoupdate_ProceedBeta, AutoUpdate.UpdateDetails), MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    FormHelper.Info_SetMessage(Vars.Lang.GetString(LanguageItems.Autoupdate_Install));

                    Vars.Log.Append(Args.StartDownloadingBeta);
                    if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePathBeta, true, Vars.AppTitle, false))
                    {
                        // cache needs clearing
                        CacheLocal.Clear();

                        // After a successful install, the local cache is cleared, the info window
                        // is closed and the user is told to restart.
                        Vars.Log.Append(Args.BetaDownloadOk);
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(LanguageItems.Autoupdate_Install));
                        FormHelper.Info_SetCloseButton(true);
                        Application.DoEvents();

                        FormHelper.Info_Close();

                        MsgBox.Info(Vars.Lang.GetString(LanguageItems.Autoupdate_RestartWeb));
                        // Application.Exit returns to the caller after closing the forms, so the
                        // power settings are still released before the handler returns.
                        Application.Exit();

                        PowerClass.AllowAll();
                        return;
                    }
                    else
                    {
                        Vars.Log.Append(Args.BetaDownloadFail);
                        FormHelper.Info_SetMessage(Vars.Lang.GetString(LanguageItems.Autoupdate_Error));
                        FormHelper.Info_SetCloseButton(true);
                        // The pauses of 5000, 1000 and 2000 ms keep the error, abort or no-update
                        // message visible before the info window is closed.
                        Thread.Sleep(5000);
                    }
                }
                else
                {
                    Vars.Log.Append(Args.AbortUpdateBeta);
                    FormHelper.Info_SetMessage(Vars.Lang.GetString(LanguageItems.Autoupdate_Abort));
                    FormHelper.Info_SetCloseButton(true);
                    Thread.Sleep(1000);
                }
            }
            else
            {
                Vars.Log.Append(Args.NoNewBetaVersion);

                FormHelper.Info_SetMessage(Vars.Lang.GetString(LanguageItems.Autoupdate_Nonewer));
                FormHelper.Info_SetCloseButton(true);
                // When there is no newer beta, the update cleanup runs for this application title.
                AutoUpdate.CleanUp(Vars.AppTitle);
                Thread.Sleep(2000);
            }
            FormHelper.Info_Close();
        }

        /// <summary>
        /// Debug mode is persisted first. Turning it on clears the local cache before debug logging
        /// starts; turning it off stops debug logging.
        /// </summary>
        private void mnuDebugMode_Click(object sender, EventArgs e)
        {
            mnuDebugMode.Checked = !mnuDebugMode.Checked;
            Settings.Set(Args.EnableDebugMode, mnuDebugMode.Checked);
            InfoBox();
            if (mnuDebugMode.Checked)
            {
                // cache needs clearing
                CacheLocal.Clear();
                Vars.Log.StartDebug();
            }
            else
            {
                Vars.Log.StopDebug();
            }
        }

        /// <summary>
        /// Besides persisting the filter, the start button text is rebuilt. The context game menu
        /// is rebuilt too, because the join-server entries depend on the filter.
        /// </summary>
        private void mnuDedicatedServerMode_Click(object sender, EventArgs e)
        {
            mnuDedicatedServerMode.Checked = !mnuDedicatedServerMode.Checked;
            Vars.UseDediFilter = mnuDedicatedServerMode.Checked;
            Settings.Set(Args.DedicatedServerFilter, Vars.UseDediFilter);
            InfoBox();

            // update UI
            btnStartGame.Text = Vars.Lang.GetString(LanguageItems.BtnStart_Text, Vars.gInfo.Title);

            // The server suffix is added only when the filter is on and the game can start a
            // dedicated server, the same test used when launching.
            if (Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted)
            {
                btnStartGame.Text += Args.SERVER;
            }
            // because the menu item for server connect should be enabled/disabled
            InitContextGame();
        }

        /// <summary>
        /// Compression and verify are plain toggles: the menu check is copied to Vars, logged and
        /// persisted; compression also refreshes the info box.
        /// </summary>
        private void mnuCompression_Click(object sender, EventArgs e)
        {
            mnuCompression.Checked = !mnuCompression.Checked;
            Vars.UseCompression = mnuCompression.Checked;
            Vars.Log.Append(Args.UseCompressionSet + (Vars.UseCompression ? Args.TRUE : Args.FALSE));
            Settings.Set(Args.UseCompression, Vars.UseCompression);
            InfoBox();
        }

        private void mnuVerifySync_Click(object sender, EventArgs e)
        {
            mnuVerifySync.Checked = !mnuVerifySync.Checked;
            Vars.VerifySync = mnuVerifySync.Checked;
            Vars.Log.Append(Args.VerifySyncSet + (Vars.VerifySync ? Args.TRUE : Args.FALSE));
            Settings.Set(Args.VerifySync, Vars.VerifySync);
        }

        private void mnuHelp_Click(object sender, EventArgs e)
        {
            Helper.OpenHelp(Args.Topic);
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(Args.OpeningAboutBox);

            // The arguments are filled into the InfoAboutText template in order. The administrator
            // check tests the current Windows identity against the built-in Administrators role
            // and shows the localised Yes or No.
            FormHelper.About_Show(string.Format(Args.InfoAboutText.Trim(), Vars.AppCaption, Application.ProductVersion, DateTime.Now.Year, Vars.AppCompany, Thread.CurrentThread.CurrentUICulture.DisplayName, Thread.CurrentThread.CurrentUICulture.Name, Environment.OSVersion.VersionString, Environment.Version, Application.StartupPath, Vars.AppCreator, Helper.FormatDate(Vars.AppDate),
            new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator) ? Vars.Lang.GetString(LanguageItems.Yes) : Vars.Lang.GetString(LanguageItems.No), Vars.Lang.About(), Vars.AppTitle, Vars.StartFolder), Vars.Lang.GetString(LanguageItems.Title_Info_About));

            Vars.Log.Append(Args.AboutClosed);
        }

        /// <summary>
        /// Static, so it works through the form instance in Vars.frmSync. The three connection
        /// items act as one choice: HTTP when UseHTTP is set, otherwise active or passive FTP
        /// chosen by FTP_Active.
        /// </summary>
        internal static void mnuConnectionType_UpdateGui()
        {
            Vars.frmSync.mnuConnectionFTP.Checked = !Vars.UseHTTP && !Vars.FTP_Active;
            Vars.frmSync.mnuConnectionFTPActive.Checked = !Vars.UseHTTP && Vars.FTP_Active;
            Vars.frmSync.mnuConnectionHTTP.Checked = Vars.UseHTTP;

            if (Vars.ForceMasterServer)
            {
                Vars.frmSync.mnuMainServer.Checked = true;
            }

            // Changing the connection type resets the thread count to the maximum for that
            // protocol.
            Vars.NumThreads = Vars.UseHTTP ? Vars.HttpMaxThreads : Vars.FtpMaxThreads;

            // The three settings are written with Save: false, then saved once together.
            Settings.Set(Args.NumThreads, Vars.NumThreads, Save: false);
            Settings.Set(Args.UseHTTP, Vars.UseHTTP, Save: false);
            Settings.Set(Args.FTPActive, Vars.FTP_Active, Save: false);
            Settings.Save();

            // The menus, progress bars, compression item and info box are rebuilt from the new
            // thread count and protocol.
            Vars.frmSync.InitDownloadMenu();
            Vars.frmSync.mnuNumThreads_UpdateIni();
            Vars.frmSync.InitProgressBars();
            Vars.frmSync.mnuCompression_UpdateUI();
            Vars.frmSync.InfoBox();
        }

        /// <summary>
        /// Passive FTP clears both flags; active FTP sets FTP_Active.
        /// </summary>
        private void mnuConnectionFTP_Click(object sender, EventArgs e)
        {
            Vars.UseHTTP = false;
            Vars.FTP_Active = false;
            mnuConnectionType_UpdateGui();
        }

        private void mnuConnectionFTPActive_Click(object sender, EventArgs e)
        {
            Vars.UseHTTP = false;
            Vars.FTP_Active = true;
            mnuConnectionType_UpdateGui();
        }

        private void mnuConnectionHTTP_Click(object sender, EventArgs e)
        {
            // HTTP leaves FTP_Active as it was. While UseHTTP is set, both FTP items show
            // unchecked whatever FTP_Active holds.
            Vars.UseHTTP = true;
            mnuConnectionType_UpdateGui();
        }
    }
}
