// ********************************************************************************
// * frmSyncMain.cs
// ********************************************************************************

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Sync.Autoupdate;
using Sync.Cache;
using Sync.Customer;
using Sync.External;
using Sync.Files;
using Sync.Game;
using Sync.Lang;
using Sync.Utils;

namespace Sync
{
    /// <summary>
    /// Das Hauptformular welches beim Start der Anwendung angezeigt wird.
    /// </summary>
    public partial class frmSyncMain : Form
    {

        #region Vars

        /// <summary>
        /// Runs the main form's sync and game-start actions. The series checklist writes each check
        /// into the customer's ini. The OK button either runs a whole sync or, while IsRunning is
        /// true, aborts it, and both paths end in the same reset tail. The start button builds a
        /// command line from the checked option, profile and server menu items and then launches
        /// the game. Menu handlers flip settings, copy them into the shared Vars state, persist
        /// them through Settings and refresh dependent UI. UpdateFrmSyncMain lets other threads
        /// change labels and the log list by string keys. When blstSeries_ReadOnly is true,
        /// lstSeries rejects every check change.
        /// </summary>
        private bool blstSeries_ReadOnly = false;

        #endregion

        #region Methods

        #region lstSeries_ItemCheck

        /// <summary>
        /// Handles a check change in the series list. ItemCheck fires before the state changes, so
        /// e.CurrentValue holds the old state and e.NewValue the requested one. A change is
        /// persisted only if four things hold: the list is editable, it is not being filled, a
        /// customer is selected, and the item's Tag (a boxed int series key) exists in
        /// customer.Series.
        /// </summary>
        private void lstSeries_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Read only?
            if (this.blstSeries_ReadOnly)
            {
                // Putting the old value back cancels the click, so the box never changes while the
                // list is read-only.
                e.NewValue =
                    e.CurrentValue;
                return;
            }

            // Initializing ListView "lstSeries"?
            if (this.bInitListSeries)
            {
                // exit here
                return;
            }

            bool bChecked =
                e.NewValue ==
                CheckState.Checked;

            CustomerInfo customer =
                getSelectedCustomer();

            // With no selected customer nothing is written, and btnOK keeps its current state.
            if (customer == null)
            {
                return;
            }

            // get index
            int iValue =
                (int)lstSeries.Items[e.Index].Tag;

            // A Tag with no matching series entry is ignored, so only known series reach the ini.
            if (!customer.Series.ContainsKey(iValue))
            {
                return;
            }

            // The ini keeps the flag as the text 1 or 0.
            string sUpdateValue =
                bChecked ?
                    "1" :
                    "0";

            Vars.Log.Append(
                "'lstSeries' value changed 'Serie" +
                iValue.ToString() +
                "': " +
                sUpdateValue);

            // write to ini
            customer.Ini.Write(
                "Serie" + iValue.ToString(),
                "Update",
                sUpdateValue);

            // The series name is written next to the flag in the same section. For example,
            // section Serie3 gets Update=1 and Name set from customer.Series[3].Name.
            customer.Ini.Write(
                "Serie" + iValue.ToString(),
                "Name",
                customer.Series[iValue].Name);

            // Saved once, after both writes, so the section is stored with both keys.
            customer.Ini.Save();

            // CheckedItems still counts this item when it is being unchecked, so its current state
            // is taken off the count. A non-bitwise OR of the same two values would behave the
            // same here.
            this.btnOK.Enabled =
                ((lstSeries.CheckedItems.Count - (e.CurrentValue == CheckState.Checked ? 1 : 0)) > 0) | bChecked;

            // The info box is refreshed after the ini and the OK button are updated.
            InfoBox();
        }

        #endregion

        #region btnOK_Click

        // button clicked
        private void btnOK_Click(object sender, EventArgs e)
        {
            // clear FIFO speed list
            _FiFoSpeed.Clear();

            // reset average speed
            _AvgSpeed = 0;

            // Both stop flags are cleared and the app is marked open before either branch runs, so
            // flags left over from an earlier click start out cleared.
            Vars.IsErrorStopped =
                false;

            Vars.IsUserStopped =
                false;

            Vars.IsAppOpen =
                true;

            // Sync or Abort?
            if (!Vars.IsRunning)
            {
                // verify if type and version is avalibale
                if (!Vars.CurrentCustomer.IsValid)
                {
                    // get update list
                    if (Vars.CurrentCustomer.UpdateFromServer(VerifyVersion: true) !=
                        Prepare.ReturnValue.ReturnEmpty)
                    {
                        // print current state
                        this.lblSingle.Text = "";

                        // Any result other than ReturnEmpty counts as failure. The customer error
                        // goes to the file log, the log buffer and a message box, followed by the
                        // text for h.cz.싾싚(). The click then ends with IsErrorStopped set, before
                        // any button has been disabled.
                        Helper.WriteLog(
                            Vars.CurrentCustomer.Error,
                            true);

                        Vars.Log.Append(
                            Vars.CurrentCustomer.Error);

                        MsgBox.Error(
                            Vars.CurrentCustomer.Error);

                        Helper.WriteLog(
                            Vars.Lang.GetString(
                                h.cz.싾싚()));

                        Vars.Log.Append(
                            Vars.Lang.GetString(
                                h.cz.싾싚()));

                        Application.DoEvents();

                        Vars.IsErrorStopped =
                            true;

                        // exit here
                        return;
                    }

                    // After a successful refresh the series box is refilled, with logging off, so
                    // it matches the refreshed customer data.
                    FillSeriesBox(
                        vdowritelog: false);
                }

                // From here on the form is in running mode: the list is resized, the buttons are
                // off and IsRunning is set. The no-customer branch below and the shared tail both
                // undo this state.
                Vars.Log.Append(h.cz.싾슒());

                // set focus on abort button
                this.btnCancel.Focus();

                // set to abort label
                this.btnOK.Text =
                    Vars.Lang.GetString(h.cz.싲슺());

                Resize_lstSeries(
                    fIsVisible: true);

                DisableButtons();

                // update status
                Vars.IsRunning =
                    true;

                // if log open, close first
                if (this.lstLog.Visible)
                {
                    // If the log list is showing, the show-log button is clicked to switch it away
                    // during the run. At the end the same button is clicked again if the log is
                    // hidden.
                    btnShowLog.PerformClick();
                }

                // reset "download" progressbars
                ResetStats();

                // reset all progressbars
                ResetProgress();

                // set total series progress label
                this.lblTotal.Text =
                    Vars.Lang.GetString(h.cz.싾슩());

                // get current customer
                CustomerInfo customer =
                    getSelectedCustomer();

                // If no customer is selected, the running state, the buttons and the OK text are
                // restored before returning.
                if (customer == null)
                {
                    Vars.IsRunning =
                        false;

                    EnableButtons();

                    this.btnOK.Text =
                        Vars.Lang.GetString(h.cz.슑쌁());

                    return;
                }

                // The external-sync context item is read once, so the BeforeSync and AfterSync
                // steps both use the same choice. The programs of a type run only when at least
                // one is registered.
                bool bUseExternals = mnuContextExternalSync.Checked;
                if (bUseExternals && Vars.Externals.CountByType(ExternalInfo.AutoRunType.BeforeSync) > 0)
                {
                    Vars.Externals.RunByType(
                        ExternalInfo.AutoRunType.BeforeSync);
                }

                // abort sync?
                if (!Helper.CheckAbort(h.cz.싾쌋()))
                {
                    // sync series
                    Syncer syncer =
                        new Syncer(
                            customer);

                    // A new Syncer is built for each run from the customer returned by
                    // getSelectedCustomer.
                    syncer.SyncSeries();
                }

                // write log buffer
                Vars.Log.Flush();

                // abort sync?
                if (!Helper.CheckAbort(h.cz.싾스()))
                {
                    // AfterSync programs run only if no abort is reported after the sync and after
                    // the log buffer has been flushed.
                    if (bUseExternals && Vars.Externals.CountByType(ExternalInfo.AutoRunType.AfterSync) > 0)
                    {
                        Vars.Externals.RunByType(
                            ExternalInfo.AutoRunType.AfterSync);
                    }
                }

                // error occurred?
                if (Helper.CheckAbort(h.cz.싾슠()))
                {
                    // When an abort is reported, the single-file label is cleared and the text for
                    // h.cz.싾싚() is logged. DoEvents lets the label repaint.
                    this.lblSingle.Text = "";

                    Helper.WriteLog(
                        Vars.Lang.GetString(h.cz.싾싚()),
                        true);

                    Vars.Log.Append(
                        Vars.Lang.GetString(h.cz.싾싚()));

                    Application.DoEvents();
                }

                // log showing?
                if (!this.lstLog.Visible)
                {
                    // The log is made visible at the end so the run's output can be seen.
                    btnShowLog.PerformClick();
                }
            }
            // abort synchronisation!
            else
            {
                // Reached when the click arrives while IsRunning is still true, that is, while the
                // button shows the abort text. It logs the stop, sets IsUserStopped and cancels
                // the current transfer on Vars.ftp.
                Vars.Log.Append(h.cz.싾슡());

                Helper.WriteLog(
                    Vars.Lang.GetString(h.cz.싲슜()),
                    true);

                Vars.Log.Append(
                    Vars.Lang.GetString(h.cz.싲슜()));

                Vars.IsUserStopped =
                    true;

                // cancel current transfer
                Vars.ftp.CancelTransfer();

                // DoEvents processes pending messages before the shared tail below runs.
                Application.DoEvents();
            }

            // Shared tail for both branches. It leaves running mode, reloads the series list with
            // a log reset, refills the box, resets stats and bars, and restores the buttons and
            // the OK text.
            Vars.IsRunning =
                false;

            fetch_Serieslist(
                bDone: false,
                ResetVarsLog: true);

            FillSeriesBox();

            ResetStats();

            // reset all progressbars
            ResetProgress();

            // enable buttons
            EnableButtons();

            this.btnOK.Text =
                Vars.Lang.GetString(h.cz.슑쌁());

            // Saving the log is enabled only when the log has at least one entry.
            if (this.lstLog.Items.Count > 0)
            {
                btnSaveLog.Enabled =
                    true;
            }

            // write log buffer
            Vars.Log.Flush();
        }
        #endregion

        #region btnStartGame_Click
        /// <summary>
        /// Starts the game after a Yes answer. IsGameStarted and the abort state are reset first,
        /// so the checks below reflect only this click. Command-line pieces are appended in a fixed
        /// order: options, then profiles, then server. Each builder also appends its menu texts to
        /// sOptionsString, which is shown in the confirmation dialog.
        /// </summary>
        private void btnStartGame_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(h.cz.싾싅());
            Vars.IsGameStarted = false;
            Helper.ResetAbort();

            // Dedicated mode applies only when the filter is on and the game reports that a
            // dedicated server can be started. It picks the executable and adds the title suffix
            // in the dialog.
            bool hasUseDediFilter = Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted;

            string sOptionsString = h.cz.싲();
            // The external-game context item controls the BeforeGame and AfterGame programs and
            // picks which dialog text key is used.
            bool hasUsePowerGames = mnuContextExternalGame.Checked;

            string sCmdline = h.cz.싲();

            // Get options
            sCmdline += this.BuildCmdLineFromOptions(ref sOptionsString);

            // abort start?
            if (Helper.CheckAbort(h.cz.싾슖()))
            {
                // Returning here leaves IsGameStarted false, so the form stays open. An input box
                // cancelled in BuildCmdLineFromOptions sets IsUserStopped just before this check.
                return;
            }

            // Get selected profiles
            sCmdline += this.BuildCmdLineFromProfiles(ref sOptionsString);

            // dedi mode is used?
            if (!Vars.UseDediFilter || Vars.gInfo.DediCanBeStarted)
            {
                // Get selected server (join)
                sCmdline += this.BuildConnectionStringFromServer(ref sOptionsString);
            }

            // start game?
            if (MsgBox.QuestionYesNo(Vars.Lang.GetString(
                        hasUsePowerGames ? h.cz.싲스() : h.cz.싲슠(),
                        Vars.gInfo.Title +
                            (hasUseDediFilter ? h.cz.싲싥() : ""),
                        Vars.AppTitle) + sOptionsString, 
                    MessageBoxDefaultButton.Button1) ==
                DialogResult.Yes)
            {
                // External programs enabled?
                if (hasUsePowerGames &&
                    Vars.Externals.CountByType(
                        ExternalInfo.AutoRunType.BeforeGame) > 0)
                {
                    // BeforeGame programs run only after the user answers Yes.
                    Vars.Externals.RunByType(
                        ExternalInfo.AutoRunType.BeforeGame);
                }

                // not aborted?
                if (!Helper.CheckAbort(h.cz.싾싫()))
                {
                    // start via ISI Connection String
                    if (hasUseDediFilter)
                    {
                        // Dedicated mode runs DediFullname and the normal mode runs FullFileName,
                        // both with the same command line. The result of Run decides whether the
                        // form closes.
                        Vars.IsGameStarted =
                            Vars.gInfo.Run(
                                Vars.gInfo.DediFullname,
                                sCmdline);
                    }
                    else
                    {
                        Vars.IsGameStarted =
                            Vars.gInfo.Run(
                                Vars.gInfo.FullFileName,
                                sCmdline);
                    }
                }

                // External programs enabled?
                if (hasUsePowerGames &&
                    Vars.IsGameStarted && 
                    Vars.Externals.CountByType(
                        ExternalInfo.AutoRunType.AfterGame) > 0)
                {
                    // AfterGame programs are skipped when the launch failed or was aborted.
                    Vars.Externals.RunByType(
                        ExternalInfo.AutoRunType.AfterGame);
                }
            }

            // A started game closes and disposes the main form; otherwise the form stays open for
            // another try.
            if (Vars.IsGameStarted)
            {
                // close form
                Close();

                // game started
                Dispose();
            }
        }
        #endregion

        #region BuildConnectionStringFromServer
        /// <summary>
        /// Turns the checked join-server menu item into an ISI connect string. Only the first
        /// checked item whose tag text is not h.cz.싾싨() is used: the loop breaks after it whether
        /// the lookup succeeds or throws, so a failed lookup adds nothing. Each drop-down item must
        /// be a ToolStripMenuItem with a GameContextTag, or the casts throw. The server's menu text
        /// also goes into OptionsString under a localized heading.
        /// </summary>
        private string BuildConnectionStringFromServer(ref string OptionsString)
        {
            GameContextTag ContextTag;

            List<string> ListCmdline =
                new List<string>();

            List<string> ListOptions =
                new List<string>();

            if (mnuContextGameJoin.DropDownItems.Count > 0)
            {
                foreach (ToolStripMenuItem MenuItem in mnuContextGameJoin.DropDownItems)
                {
                    ContextTag =
                        (GameContextTag)MenuItem.Tag;

                    // The entry whose tag text equals h.cz.싾싨() is never joined, even when it is
                    // checked.
                    if (MenuItem.Checked &&
                        !ContextTag.ToString().Equals(h.cz.싾싨()))
                    {
                        try
                        {
                            // A name missing from DediServers throws. The catch drops the item and
                            // ends the search.
                            ListCmdline.Add(
                                Vars.CurrentCustomer.DediServers[ContextTag.Name].GetConnectStringISI());

                            ListOptions.Add(
                                MenuItem.Text);

                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }

            // The heading is added only when a server was picked; otherwise OptionsString is left
            // unchanged.
            if (ListOptions.Count > 0)
            {
                OptionsString +=
                    h.cz.슑싍() +
                    Vars.Lang.GetString(h.cz.싾슌()) +
                    h.cz.싲싋();

                foreach (string Line in ListOptions)
                {
                    OptionsString +=
                        h.cz.슪() + Line;
                }
            }

            string sCmdline =
                h.cz.싲();

            // Each piece is prefixed with the h.cz.슪() separator, so the result starts with it and
            // the caller can append it as it is.
            foreach (string Line in ListCmdline)
            {
                sCmdline = sCmdline + h.cz.슪() + Line;
            }

            // ISI connection String
            return sCmdline;
        }
        #endregion

        #region BuildCmdLineFromProfiles
        /// <summary>
        /// Has the same shape as the server builder, over the profile menu. The command line of the
        /// first checked profile is taken from Vars.gInfo.Profiles, and the loop stops there
        /// whether or not the lookup throws.
        /// </summary>
        private string BuildCmdLineFromProfiles(ref string OptionsString)
        {
            GameContextTag ContextTag;

            List<string> ListCmdline =
                new List<string>();

            List<string> ListOptions =
                new List<string>();

            if (mnuContextGameProfile.DropDownItems.Count > 0)
            {
                foreach (ToolStripMenuItem MenuItem in mnuContextGameProfile.DropDownItems)
                {
                    ContextTag =
                        (GameContextTag)MenuItem.Tag;

                    if (MenuItem.Checked)
                    {
                        try
                        {
                            // Profiles is keyed by the tag's Name. An unknown name throws, and the
                            // catch ends the loop with nothing added.
                            ListCmdline.Add(
                                Vars.gInfo.Profiles[ContextTag.Name].GetProfileCmdline());

                            ListOptions.Add(
                                MenuItem.Text);

                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }

            // The profile heading and menu text are added only when a profile command line was
            // collected.
            if (ListOptions.Count > 0)
            {
                OptionsString +=
                    h.cz.슑싍() +
                    Vars.Lang.GetString(h.cz.싾싹()) +
                    h.cz.싲싋();

                foreach (string Line in ListOptions)
                {
                    OptionsString +=
                        h.cz.슪() + Line;
                }
            }

            string sCmdline =
                h.cz.싲();

            foreach (string Line in ListCmdline)
            {
                sCmdline = sCmdline + h.cz.슪() + Line;
            }

            // Get profiles
            return sCmdline;
        }
        #endregion

        #region BuildCmdLineFromOptions
        /// <summary>
        /// Collects every checked option, while the profile and server builders take only one. The
        /// option is looked up for each item before the Checked test, so every tag name must exist
        /// in Vars.gInfo.Options. An exclusive option throws away what was gathered so far and
        /// stops the scan, so it ends up alone. An exception from a checked option is swallowed and
        /// that option is skipped.
        /// </summary>
        private string BuildCmdLineFromOptions(ref string OptionsString)
        {
            GameContextTag ContextTag;

            List<string> ListCmdline =
                new List<string>();

            List<string> ListOptions =
                new List<string>();

            if (mnuContextGameOption.DropDownItems.Count > 0)
            {
                foreach (ToolStripMenuItem MenuItem in mnuContextGameOption.DropDownItems)
                {
                    ContextTag =
                        (GameContextTag)MenuItem.Tag;

                    // This lookup also runs for unchecked items. A missing key throws outside the
                    // try and leaves the method.
                    GameOptionInfo Option =
                        Vars.gInfo.Options[ContextTag.Name];

                    if (MenuItem.Checked)
                    {
                        try
                        {
                            // An option that asks for its parameter through an input box must get
                            // one. If SetParameterFromInputBox returns false, the user-stop flag
                            // is set and the h.cz.싲() value is returned with OptionsString
                            // untouched.
                            if (Option.HasParameters ==
                                    GameOptionInfo.ParameterType.FromInputBox &&
                                    !Option.SetParameterFromInputBox())
                            {
                                MsgBox.Stop(Vars.Lang.GetString(h.cz.싲슧()));

                                Vars.IsUserStopped =
                                    true;

                                // exit here
                                return h.cz.싲();
                            }

                            // Example: options A, B (exclusive) and C are all checked, in that
                            // order. The result is only B's command line and text: A is cleared
                            // and C is never visited.
                            if (Option.IsExclusive)
                            {
                                ListCmdline.Clear();
                                ListOptions.Clear();

                                ListCmdline.Add(
                                    Option.GetCmdline());

                                // The menu text and the parameter value are joined and trimmed of
                                // outer whitespace before the separator prefix is added.
                                ListOptions.Add(
                                    h.cz.슪() +
                                    (MenuItem.Text + h.cz.슪() +
                                     Option.ParameterValue)
                                    .Trim());

                                break;
                            }

                            ListCmdline.Add(
                                Option.GetCmdline());

                            ListOptions.Add(
                                h.cz.슪() +
                                (MenuItem.Text + h.cz.슪() +
                                    Option.ParameterValue)
                                .Trim());
                        }
                        catch { }
                    }
                }
            }

            // OptionsString gets a heading block only for groups that have entries.
            if (ListOptions.Count > 0)
            {
                OptionsString +=
                    h.cz.슑싍() +
                    Vars.Lang.GetString(h.cz.싾슗()) +
                    h.cz.싲싋();

                foreach (string Line in ListOptions)
                {
                    OptionsString +=
                        h.cz.슪() + Line;
                }
            }

            string sCmdline =
                h.cz.싲();

            // Same join as in the other builders: the separator goes before each piece, in the
            // order the items were collected.
            foreach (string Line in ListCmdline)
            {
                sCmdline = sCmdline + h.cz.슪() + Line;
            }

            // Get options
            return sCmdline;
        }
        #endregion

        #region btnExternal_Click
        /// <summary>
        /// After the external-programs dialog closes with OK, each tooltip is switched to a text
        /// chosen by whether sync or game programs exist, and the external context menu is rebuilt.
        /// Any other dialog result changes nothing.
        /// </summary>
        private void btnExternal_Click(object sender, EventArgs e)
        {
            // call to control external programs
            if (FormHelper.External_Show() == DialogResult.OK)
            {
                if (Vars.Externals.HasSyncPrograms())
                {
                    Helper.SetToolTip(
                        this.tt,
                        this.btnOK,
                        Vars.Lang.GetString(h.cz.싲싦()));
                }
                else
                {
                    Helper.SetToolTip(
                        this.tt,
                        this.btnOK,
                        Vars.Lang.GetString(h.cz.싲슾()));
                }

                if (Vars.Externals.HasGamePrograms())
                {
                    // Both game tooltip keys take the game title and the app title as format
                    // arguments, as in the start dialog.
                    Helper.SetToolTip(
                        this.tt,
                        this.btnStartGame,
                        Vars.Lang.GetString(
                            h.cz.싲스(),
                            Vars.gInfo.Title,
                            Vars.AppTitle));
                }
                else
                {
                    Helper.SetToolTip(
                        this.tt,
                        this.btnStartGame,
                        Vars.Lang.GetString(
                            h.cz.싲슠(),
                            Vars.gInfo.Title,
                            Vars.AppTitle));
                }

                InitContextExternal();
            }
        }
        #endregion

        #region UpdateFrmSyncMain
        /// <summary>
        /// Aktualisiert die GUI-Elemente des frmSyncMain von einem anderen Thread aus.
        /// </summary>
        /// <param name="element">Control welches aktualisiert werden soll.</param>
        /// <param name="what">Welche Eigenschaft vom Control aktualisiert werden soll.</param>
        /// <param name="val">Welcher Wert soll gesetzt werden.</param>
        public void UpdateFrmSyncMain(string element, string what, string val)
        {
            // update Dialog
            try
            {
                // Thread-Safe Zugriff
                if (Controls[element] != null &&
                    Controls[element].InvokeRequired)
                {
                    // delegate erstellen
                    DelegateUpdateFrmSyncMain d =
                        new DelegateUpdateFrmSyncMain(InvokedUpdateFrmSyncMain);

                    // invoke delegate
                    Invoke(
                        d,
                        new object[] { 
                            element, what, val });
                }
                else
                {
                    // invoke normally because method invoked within GUI thread
                    InvokedUpdateFrmSyncMain(
                        element, what, val);
                }
            }
            catch
            {
                // If the control lookup or Invoke throws, the update is tried directly on the
                // calling thread instead.
                InvokedUpdateFrmSyncMain(
                    element, what, val);
            }
        }

        // delegate to run operation from another thread
        private void InvokedUpdateFrmSyncMain(string element, string what, string val)
        {
            // Dispatches on the element and what keys. A pair that matches no branch does nothing.
            if (element == h.cz.싾슎())
            {
                // Single
                if (what == h.cz.싾쌅())
                {
                    lblSingle.Text =
                        val;
                }
            }
            else if (element == h.cz.싾슙())
            {
                // Total
                if (what == h.cz.싾쌅())
                {
                    lblTotal.Text =
                        val;
                }
            }
            else if (element == h.cz.싾슻())
            {
                // lstLog

                // Text
                if (what == h.cz.싾싈() ||
                    what == h.cz.싾싑())
                {
                    // Two text keys both add a log row, and the h.cz.싾싑() key turns the row red.
                    // The full value is also used as the tooltip, so long lines can be read.
                    ListViewItem itmLastLog =
                        new ListViewItem(
                            val);

                    if (what == h.cz.싾싑())
                    {
                        itmLastLog.ForeColor =
                            Color.Red;
                    }

                    itmLastLog.ToolTipText =
                        val;

                    lstLog.Items.Add(
                        itmLastLog);
                }

                // Clear
                if (what == h.cz.싾슸())
                {
                    lstLog.Items.Clear();
                }

                if (what == h.cz.싾슢())
                {
                    // val is the row index as text. It must parse as an int within the range of
                    // lstLog.Items, or Parse or the indexer throws.
                    lstLog.Items[int.Parse(val)].EnsureVisible();
                }
            }
            else if (element == h.cz.싲슡())
            {
                if (what == h.cz.싾신())
                {
                    // val must be bool text such as True or False; the text ReadFrmSyncMain
                    // returns for btnSaveLog fits.
                    btnSaveLog.Enabled =
                        bool.Parse(val);
                }
            }
        }

        /// <summary>
        /// Reads run directly on the calling thread, without the Invoke path used for updates.
        /// </summary>
        public string ReadFrmSyncMain(string element, string what)
        {
            return this.InvokedReadFrmSyncMain(element, what);
        }

        private string InvokedReadFrmSyncMain(string element, string what)
        {
            if (element == h.cz.싾슻())
            {
                // Needs at least one selected row; with none, SelectedIndices[0] throws.
                if (what == h.cz.싾슢()) return lstLog.SelectedIndices[0].ToString();
                if (what == h.cz.싾슲()) return lstLog.Items.Count.ToString();
            }
            else if (element == h.cz.싲슡())
            {
                if (what == h.cz.싾신()) return btnSaveLog.Enabled.ToString();
            }

            // Unknown keys return the h.cz.싲() value.
            return h.cz.싲();
        }
        #endregion

        #region SetCursor
        /// <summary>
        /// Sets the application-wide wait cursor, and DoEvents lets the change show before the
        /// caller's work. Exceptions are swallowed, so a cursor problem never stops the caller.
        /// </summary>
        private void SetCursor(bool bWaitCursor)
        {
            try
            {
                Application.UseWaitCursor = bWaitCursor;
                Application.DoEvents();
            }
            catch { }
        } 
        #endregion

        #region language
        private void mnuLang_UpdateGui(string sLang)
        {
            // set wait cursor
            SetCursor(true);

            Vars.Lang.SwitchLanguage(sLang);

            // The chosen language is persisted only when it differs from the h.cz.싲슦() value.
            if (Vars.Lang.Language != h.cz.싲슦())
            {
                Settings.Set(h.cz.싾싌(), Vars.Lang.Language, true);
            }

            mnuLang_SetImage();

            mnuLang_SetSelected();

            // update UI
            UpdateUI();

            // The series box is refilled, with logging on, after the rest of the UI has been
            // redrawn.
            FillSeriesBox(
                vdowritelog: true);

            // restore cursor
            SetCursor(false);
        }
        #endregion

        #region mnuSymultaneously
        /// <summary>
        /// Shared by the download menu items and the connection-type update. It logs and persists
        /// Vars.NumThreads, rebuilds the download menu and progress bars, then refreshes the info
        /// box.
        /// </summary>
        private void mnuNumThreads_UpdateIni()
        {
            Vars.Log.Append(h.cz.싾쌃() +
                        Vars.NumThreads.ToString());

            Settings.Set(h.cz.싲싸(), Vars.NumThreads, true);

            InitDownloadMenu();
            InitProgressBars();

            InfoBox();
        }
        #endregion

        #region InitProgressBars
        /// <summary>
        /// Lays out up to four per-thread progress bars in a band starting at progressSingle1.Top.
        /// Bars beyond Vars.NumThreads are hidden.
        /// </summary>
        internal void InitProgressBars()
        {
            // 24 / Vars.NumThreads is integer division, so Floor receives a whole number already:
            // 2 threads give 12, 3 give 8 and 4 give 6.
            int iHeight =
                (int)Math.Floor((double)(24 / Vars.NumThreads));

            int iTop =
                this.progressSingle1.Top;

            // A single thread gets a 16-pixel bar instead of the divided height.
            this.progressSingle1.Height =
                Vars.NumThreads == 1 ?
                    16 : iHeight;

            this.progressSingle1.BringToFront();

            if (Vars.NumThreads > 1)
            {
                this.progressSingle2.Height = iHeight;
                // Each bar starts iHeight - 1 below the one before, so neighbours overlap by one
                // pixel. With 3 threads the tops are Top, Top+7 and Top+14.
                this.progressSingle2.Top = iTop + (iHeight - 1);
                this.progressSingle2.BringToFront();
                this.progressSingle2.Visible = true;
            }
            else
            {
                this.progressSingle2.Visible = false;
            }

            if (Vars.NumThreads > 2)
            {
                this.progressSingle3.Height = iHeight;
                this.progressSingle3.Top = iTop + (2 * (iHeight - 1));
                this.progressSingle3.BringToFront();
                this.progressSingle3.Visible = true;
            }
            else
            {
                this.progressSingle3.Visible = false;
            }

            if (Vars.NumThreads > 3)
            {
                this.progressSingle4.Height = iHeight;
                this.progressSingle4.Top = iTop + (3 * (iHeight - 1));
                this.progressSingle4.BringToFront();
                this.progressSingle4.Visible = true;
            }
            else
            {
                this.progressSingle4.Visible = false;
            }
        }
        #endregion

        #region mnuDownload
        /// <summary>
        /// Each download item sets a thread count from 1 to 4, matching the four bars
        /// InitProgressBars can lay out.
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
        #endregion

        #region mnuAutoLoad
        /// <summary>
        /// Toggle pattern shared by the menu handlers below: flip the check, copy it into Vars, log
        /// it and persist it.
        /// </summary>
        private void mnuAutoload_Click(object sender, EventArgs e)
        {
            mnuAutoload.Checked =
                !mnuAutoload.Checked;

            Vars.IsAutoload =
                mnuAutoload.Checked;

            // The on/off suffix is the h.cz.쌇싐() or h.cz.쌇싏() text, as in the other toggles.
            Vars.Log.Append(h.cz.싾싒() +
                (mnuAutoload.Checked ? 
                    h.cz.쌇싐() : 
                    h.cz.쌇싏()));

            // save to .ini
            Settings.Set(h.cz.싾싡(), Vars.IsAutoload, true);
        }
        #endregion

        #region mnuPreview
        private void mnuPreview_Click(object sender, EventArgs e)
        {
            mnuPreview.Checked =
                !mnuPreview.Checked;

            Vars.IsPreview =
                mnuPreview.Checked;

            Vars.Log.Append(
                h.cz.싾싂() +
                (mnuPreview.Checked ? 
                    h.cz.쌇싐() : 
                    h.cz.쌇싏()));

            // save to .ini
            Settings.Set(h.cz.싾슺(), Vars.IsPreview, true);

            // Preview changes the info box, so it is refreshed after saving.
            InfoBox();
        }
        #endregion

        #region mnuMainServer
        private void mnuMainServer_Click(object sender, EventArgs e)
        {
            mnuMainServer.Checked =
                !mnuMainServer.Checked;

            Vars.ForceMasterServer =
                mnuMainServer.Checked;

            Vars.Log.Append(
                h.cz.싾쌁() +
                (Vars.ForceMasterServer ? 
                    h.cz.쌇싐() : 
                    h.cz.쌇싏()));

            // Turning the option on restarts processing through UpdateServerProperties.
            if (Vars.ForceMasterServer)
            {
                Vars.Log.Append(h.cz.싾쌆());

                Helper.WriteLog(h.cz.싲싽());

                Helper.WriteLog(
                    Vars.Lang.GetString(h.cz.싾싉()));

                // restart processing
                UpdateServerProperties();
            }
            else
            {
                // Turning the option off reloads the series list in place. The buttons are
                // disabled and IsRunning is set around fetch_Serieslist, and the log is kept
                // because ResetVarsLog is false.
                Vars.Log.Append(h.cz.싋십());

                // disable buttons
                DisableButtons();

                // update status
                Vars.IsRunning = true;

                // get serierslist
                fetch_Serieslist(
                    bDone: false,
                    ResetVarsLog: false);

                // reset all progressbars
                ResetProgress();

                // update status
                Vars.IsRunning = false;

                // enable buttons
                EnableButtons();

                Helper.WriteLog(h.cz.싲싽());

                Helper.WriteLog(
                    Vars.Lang.GetString(h.cz.싋슑()));
            }
        }
        #endregion

        #region mnuCheckBeta
        /// <summary>
        /// Runs the beta update check inside an info window. UpdateFiles is first called with false
        /// and, once the user agrees, again with true against the same beta path. On success the
        /// local cache is cleared and the app exits. Every other outcome shows a message with a
        /// close button and blocks the UI thread for a fixed time of 5, 1 or 2 seconds. The window
        /// is closed at the end.
        /// </summary>
        private void mnuCheckBeta_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(h.cz.싋쌇());

            FormHelper.Info_Show(
                Vars.Lang.GetString(h.cz.싲슸()), 
                false);

            if (AutoUpdate.UpdateFiles(
                    Vars.AutoUpdateRemotePathBeta,
                    false,
                    Vars.AppTitle,
                    false))
            {
                Vars.Log.Append(h.cz.싋싲());

                FormHelper.Info_SetMessage(h.cz.싋싾() +
                    AutoUpdate.UpdateDetails);

                if (MsgBox.QuestionYesNo(Vars.Lang.GetString(
                        h.cz.싋싋(),
                        AutoUpdate.UpdateDetails),
                    MessageBoxDefaultButton.Button1) ==
                        DialogResult.Yes)
                {
                    FormHelper.Info_SetMessage(
                        Vars.Lang.GetString(
                            h.cz.싋싽()));

                    Vars.Log.Append(h.cz.싋슟());

                    if (AutoUpdate.UpdateFiles(
                            Vars.AutoUpdateRemotePathBeta,
                            true,
                            Vars.AppTitle,
                            false))
                    {
                        // The local cache is cleared only after a successful install.
                        CacheLocal.Clear();

                        Vars.Log.Append(h.cz.싋쌈());

                        FormHelper.Info_SetMessage(
                            Vars.Lang.GetString(
                                h.cz.싋싽()));

                        FormHelper.Info_SetCloseButton(true);

                        Application.DoEvents();

                        FormHelper.Info_Close();

                        MsgBox.Info(
                            Vars.Lang.GetString(
                                h.cz.싋슼()));

                        // Application.Exit asks forms to close and then returns, so the lines
                        // after it still run, including the final Info_Close.
                        Application.Exit();

                        PowerClass.AllowAll();
                    }
                    else
                    {
                        Vars.Log.Append(h.cz.싋싍());

                        FormHelper.Info_SetMessage(
                            Vars.Lang.GetString(
                                h.cz.싋싳()));

                        FormHelper.Info_SetCloseButton(true);

                        // Sleep blocks the UI thread for 5 seconds, so the failure message stays
                        // visible.
                        System.Threading.Thread.Sleep(5000);
                    }
                }
                else
                {
                    Vars.Log.Append(h.cz.싋쌊());

                    FormHelper.Info_SetMessage(
                        Vars.Lang.GetString(
                            h.cz.싋싁()));

                    FormHelper.Info_SetCloseButton(true);

                    System.Threading.Thread.Sleep(1000);
                }
            }
            else
            {
                Vars.Log.Append(h.cz.싋싮());

                FormHelper.Info_SetMessage(
                    Vars.Lang.GetString(
                        h.cz.싋싷()));

                FormHelper.Info_SetCloseButton(true);

                // When no update is found, AutoUpdate.CleanUp runs for the plain app title.
                AutoUpdate.CleanUp(Vars.AppTitle);

                System.Threading.Thread.Sleep(2000);
            }

            FormHelper.Info_Close();
        } 
        #endregion

        #region mnuDebugMode
        /// <summary>
        /// Persists the debug flag. Turning it on also clears the local cache before debug logging
        /// starts.
        /// </summary>
        private void mnuDebugMode_Click(object sender, EventArgs e)
        {
            mnuDebugMode.Checked = !mnuDebugMode.Checked;
            Settings.Set(h.cz.싲실(), mnuDebugMode.Checked, true);
            InfoBox();

            if (mnuDebugMode.Checked)
            {
                CacheLocal.Clear();
                Vars.Log.StartDebug();
            }
            else
            {
                Vars.Log.StopDebug();
            }
        }
        #endregion

        #region mnuDedicatedServerMode
        private void mnuDedicatedServerMode_Click(object sender, EventArgs e)
        {
            mnuDedicatedServerMode.Checked =
                !mnuDedicatedServerMode.Checked;

            Vars.UseDediFilter = mnuDedicatedServerMode.Checked;
            Settings.Set(h.cz.싲슱(), Vars.UseDediFilter, true);
            InfoBox();

            // The start button text is rebuilt from the title, with the dedicated suffix only when
            // the game can start a dedicated server; this matches the dialog in
            // btnStartGame_Click.
            this.btnStartGame.Text =
                Vars.Lang.GetString(
                    h.cz.싲싵(),
                    Vars.gInfo.Title);

            if (Vars.UseDediFilter &&
                Vars.gInfo.DediCanBeStarted)
            {
                this.btnStartGame.Text +=
                    h.cz.싲싥();
            }

            // Rebuilds the game context menus, whose items the command-line builders read.
            InitContextGame();
        }
        #endregion

        #region mnuCompression
        private void mnuCompression_Click(object sender, EventArgs e)
        {
            mnuCompression.Checked =
                !mnuCompression.Checked;

            Vars.UseCompression =
                mnuCompression.Checked;

            Vars.Log.Append(h.cz.싋슏() +
                (mnuCompression.Checked ? 
                    h.cz.쌇싐() : 
                    h.cz.쌇싏()));

            // save to .ini
            Settings.Set(h.cz.싾슦(), Vars.UseCompression, true);

            // Compression changes the info box, so it is refreshed after saving.
            InfoBox();
        }
        #endregion

        #region mnuVerifySync
        private void mnuVerifySync_Click(object sender, EventArgs e)
        {
            mnuVerifySync.Checked = !mnuVerifySync.Checked;
            // Verify-sync is only logged and persisted; no other UI is refreshed.
            Vars.VerifySync = mnuVerifySync.Checked;

            Vars.Log.Append(
                h.cz.싋싹() +
                (mnuVerifySync.Checked ? h.cz.쌇싐() : h.cz.쌇싏()));

            // save to .ini
            Settings.Set(h.cz.싲슪(), Vars.VerifySync, true);
        }
        #endregion

        #region mnuHelp
        /// <summary>
        /// Opens the help topic selected by the h.cz.싋슌() key.
        /// </summary>
        private void mnuHelp_Click(object sender, EventArgs e)
        {
            // show help
            Helper.OpenHelp(
                h.cz.싋슌());
        }
        #endregion

        #region mnuAbout
        private void mnuAbout_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(h.cz.싋슗());

            // Fills the trimmed about template with 15 arguments, {0} to {14}, ending with the
            // title and start folder. A placeholder above {14} makes string.Format throw a
            // FormatException. The admin entry comes from a WindowsPrincipal check on the current
            // identity and is shown as the localized yes or no text.
            string us = string.Format(
                h.cz.싋슛().Trim(),
                Vars.AppCaption,
                Application.ProductVersion,
                DateTime.Now.Year,
                Vars.AppCompany,
                System.Threading.Thread.CurrentThread.CurrentUICulture.DisplayName,
                System.Threading.Thread.CurrentThread.CurrentUICulture.Name,
                Environment.OSVersion.VersionString,
                Environment.Version,
                Application.StartupPath,
                Vars.AppCreator,
                Helper.FormatDate(Vars.AppDate),
                new System.Security.Principal.WindowsPrincipal(
                    System.Security.Principal.WindowsIdentity.GetCurrent()
                ).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator) ?
                    Vars.Lang.GetString(
                        h.cz.쌇싐()) :
                    Vars.Lang.GetString(
                        h.cz.쌇싏()),
                Vars.Lang.About(),
                Vars.AppTitle,
                Vars.StartFolder);

            // The about window takes the filled text and a localized caption.
            FormHelper.About_Show(
                us,
                Vars.Lang.GetString(
                    h.cz.싲슲()));

            Vars.Log.Append(h.cz.싋싨());
        }
        #endregion

        #region mnuConnectionType_UpdateGui
        /// <summary>
        /// Static so it can run from outside the form; it works through Vars.frmSync. Of the three
        /// connection items exactly one ends up checked: FTP when neither flag is set, FTP active
        /// when only FTP_Active is set, and HTTP whenever UseHTTP is set.
        /// </summary>
        internal static void mnuConnectionType_UpdateGui()
        {
            Vars.frmSync.mnuConnectionFTP.Checked =
                (!Vars.UseHTTP && !Vars.FTP_Active);

            Vars.frmSync.mnuConnectionFTPActive.Checked =
                (!Vars.UseHTTP && Vars.FTP_Active);

            Vars.frmSync.mnuConnectionHTTP.Checked =
                Vars.UseHTTP;

            // This only ever checks the main-server item; it never unchecks it.
            if (Vars.ForceMasterServer)
            {
                Vars.frmSync.mnuMainServer.Checked = true;
            }

            // The thread count is reset to the chosen protocol's maximum: HttpMaxThreads for HTTP,
            // FtpMaxThreads otherwise.
            Vars.NumThreads =
                Vars.UseHTTP ?
                    Vars.HttpMaxThreads :
                    Vars.FtpMaxThreads;

            // The three settings are written with false and then saved together by a single
            // Settings.Save.
            Settings.Set(h.cz.싲싸(), Vars.NumThreads, false);
            Settings.Set(h.cz.싲슘(), Vars.UseHTTP, false);
            Settings.Set(h.cz.싋슽(), Vars.FTP_Active, false);

            Settings.Save();

            Vars.frmSync.InitDownloadMenu();
            // mnuNumThreads_UpdateIni writes NumThreads again with true and also rebuilds the
            // download menu and the bars.
            Vars.frmSync.mnuNumThreads_UpdateIni();
            Vars.frmSync.InitProgressBars();
            Vars.frmSync.mnuCompression_UpdateUI();
            Vars.frmSync.InfoBox();
        }
        #endregion

        #region mnuConnectionType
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

        /// <summary>
        /// HTTP leaves FTP_Active as it was. The FTP-active item still shows unchecked because it
        /// requires UseHTTP to be false, and the old value is saved with the other settings.
        /// </summary>
        private void mnuConnectionHTTP_Click(object sender, EventArgs e)
        {
            Vars.UseHTTP = true;
            mnuConnectionType_UpdateGui();
        }
        #endregion

        #region mnuCheckNewVersion
        /// <summary>
        /// Same flow as the beta check, but against Vars.AutoUpdateRemotePath. The install call and
        /// the cleanup use the app title with the h.cz.싋싐() suffix, and the no-update case logs
        /// h.cz.싋싢().
        /// </summary>
        private void mnuCheckNewVersion_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(h.cz.싋슍());

            FormHelper.Info_Show(
                Vars.Lang.GetString(
                    h.cz.싲신()), 
                false);

            if (AutoUpdate.UpdateFiles(
                    Vars.AutoUpdateRemotePath,
                    false,
                    Vars.AppTitle,
                    false))
            {
                Vars.Log.Append(h.cz.싋싲());

                FormHelper.Info_SetMessage(h.cz.싋싾() +
                    AutoUpdate.UpdateDetails);

                if (MsgBox.QuestionYesNo(Vars.Lang.GetString(
                        h.cz.싋싏(), 
                        AutoUpdate.UpdateDetails),
                    MessageBoxDefaultButton.Button1) ==
                        DialogResult.Yes)
                {
                    FormHelper.Info_SetMessage(
                        Vars.Lang.GetString(
                            h.cz.싋싽()));

                    Vars.Log.Append(h.cz.싋슟());

                    if (AutoUpdate.UpdateFiles(
                            Vars.AutoUpdateRemotePath,
                            true,
                            Vars.AppTitle + h.cz.싋싐(),
                            false))
                    {
                        CacheLocal.Clear();

                        Vars.Log.Append(h.cz.싋쌈());

                        FormHelper.Info_SetMessage(
                            Vars.Lang.GetString(
                                h.cz.싋싽()));

                        FormHelper.Info_SetCloseButton(true);

                        Application.DoEvents();

                        FormHelper.Info_Close();

                        MsgBox.Info(
                            Vars.Lang.GetString(
                                h.cz.싋슼()));

                        Application.Exit();

                        PowerClass.AllowAll();
                    }
                    else
                    {
                        Vars.Log.Append(h.cz.싋싍());

                        FormHelper.Info_SetMessage(
                            Vars.Lang.GetString(
                                h.cz.싋싳()));

                        FormHelper.Info_SetCloseButton(true);

                        System.Threading.Thread.Sleep(5000);
                    }
                }
                else
                {
                    Vars.Log.Append(h.cz.싋쌊());

                    FormHelper.Info_SetMessage(
                        Vars.Lang.GetString(
                            h.cz.싋싁()));

                    FormHelper.Info_SetCloseButton(true);
                    System.Threading.Thread.Sleep(1000);
                }
            }
            else
            {
                Vars.Log.Append(h.cz.싋싢());

                FormHelper.Info_SetMessage(
                    Vars.Lang.GetString(
                        h.cz.싋싷()));

                FormHelper.Info_SetCloseButton(true);

                // Cleanup uses the same suffixed title as the install call above.
                AutoUpdate.CleanUp(Vars.AppTitle + h.cz.싋싐());

                System.Threading.Thread.Sleep(2000);
            }

            FormHelper.Info_Close();
        }
        #endregion

        #endregion

    }
}
