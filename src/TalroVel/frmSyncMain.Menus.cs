/*
 * Handles the main form's menu, context-menu and list events. It toggles options that are mirrored
 * into static settings fields and saved through Settings.Set, runs the beta and regular update
 * checks, edits the active-FTP port range, switches languages, and manages checking, selection and
 * deletion in the series list. Most toggle handlers flip the menu item's Checked state first and
 * copy it into the matching static field, so the menu item sets the new value. Connection-type
 * changes all go through the static mnuConnectionType_UpdateGui, which reaches the form through
 * frmSync and rebuilds dependent menus and progress bars. The game context menu writes the chosen
 * profile, options and join server into the current customer's ini, in a section whose name ends
 * with the game's Sim value.
 */
namespace TalroVel;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using h;
using TalroVel.Sync.Autoupdate;
using TalroVel.Sync.Cache;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Files;
using TalroVel.Sync.Game;
using TalroVel.Sync;
using TalroVel.Sync.Utils;
using TalroVel.Sync.Series;
using static TalroVel.Sync.Vars;

public partial class frmSyncMain : Form
{
    // ------------------------------------------------------------------------
    // Menu Events
    // ------------------------------------------------------------------------
    private void mnuCheckBeta_Click(object sender, EventArgs e)
    {
        // Checks for an update in two phases against the beta remote path. The first UpdateFiles
        // call passes false and only decides whether an update is offered; the second call passes
        // true and runs after the user answers Yes. The info window is closed at the end on every
        // path except a successful install, which returns early after exiting.
        Log.Append(dh.asr());
        FormHelper.Info_Show(Lang.GetString(dh.amm()), false);
        if (AutoUpdate.UpdateFiles(AutoUpdateRemotePathBeta, false, AppTitle, false))
        {
            Log.Append(dh.ass());
            FormHelper.Info_SetMessage(dh.ast() + AutoUpdate.UpdateDetails);

            if (MsgBox.QuestionYesNo(Lang.GetString(dh.asu(), AutoUpdate.UpdateDetails), MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                FormHelper.Info_SetMessage(Lang.GetString(dh.asv()));
                Log.Append(dh.asw());
                if (AutoUpdate.UpdateFiles(AutoUpdateRemotePathBeta, true, AppTitle, false))
                {
                    // The local cache is cleared before the application exits after a successful
                    // install, so the next start does not reuse it.
                    CacheLocal.Clear();
                    Log.Append(dh.asx());
                    FormHelper.Info_SetMessage(Lang.GetString(dh.asv()));
                    FormHelper.Info_SetCloseButton(true);
                    // Pending messages are pumped so the final message and close button are drawn
                    // before the info window is closed.
                    Application.DoEvents();
                    FormHelper.Info_Close();
                    MsgBox.Info(Lang.GetString(dh.asy()));
                    // Application.Exit only asks the message loops to end and does not stop this
                    // method, so PowerClass.AllowAll still runs before the return.
                    Application.Exit();
                    PowerClass.AllowAll();
                    return;
                }
                Log.Append(dh.asz());
                FormHelper.Info_SetMessage(Lang.GetString(dh.ata()));
                FormHelper.Info_SetCloseButton(true);
                // Sleep runs on the UI thread, so the failure text stays visible for five seconds
                // while the form cannot respond; the other branches wait one or two seconds the
                // same way.
                Thread.Sleep(5000);
            }
            else
            {
                Log.Append(dh.atb());
                FormHelper.Info_SetMessage(Lang.GetString(dh.atc()));
                FormHelper.Info_SetCloseButton(true);
                Thread.Sleep(1000);
            }
        }
        else
        {
            Log.Append(dh.atd());
            FormHelper.Info_SetMessage(Lang.GetString(dh.ate()));
            FormHelper.Info_SetCloseButton(true);
            // When no update is found, CleanUp receives plain AppTitle here, while the regular
            // check passes AppTitle + dh.atn(), the same name its install call uses.
            AutoUpdate.CleanUp(AppTitle);
            Thread.Sleep(2000);
        }
        FormHelper.Info_Close();
    }

    private void mnuDebugMode_Click(object sender, EventArgs e)
    {
        // The saved debug setting follows the new Checked state. Turning debug on clears the local
        // cache before logging starts; turning it off only stops debug logging.
        mnuDebugMode.Checked = !mnuDebugMode.Checked;
        Settings.Set(dh.aka(), mnuDebugMode.Checked, true);
        InfoBox();
        if (mnuDebugMode.Checked)
        {
            CacheLocal.Clear();
            Log.StartDebug();
        }
        else
        {
            Log.StopDebug();
        }
    }

    private void mnuDedicatedServerMode_Click(object sender, EventArgs e)
    {
        mnuDedicatedServerMode.Checked = !mnuDedicatedServerMode.Checked;
        UseDediFilter = mnuDedicatedServerMode.Checked;
        Settings.Set(dh.ajp(), UseDediFilter, true);
        InfoBox();
        // The caption is rebuilt from its base text each time, so toggling repeatedly never adds
        // the suffix twice. This matches the empty-server branch of btnStartGame_SetCaption.
        btnStartGame.Text = Lang.GetString(dh.ajy(), gInfo.Title);
        if (UseDediFilter && gInfo.DediCanBeStarted)
        {
            btnStartGame.Text += dh.ajz();
        }
        // The game context menu is rebuilt because the dedicated-server filter changes what it
        // offers.
        InitContextGame();
    }

    private void mnuCompression_Click(object sender, EventArgs e)
    {
        mnuCompression.Checked = !mnuCompression.Checked;
        UseCompression = mnuCompression.Checked;
        // The log line appends one of two fixed strings chosen by the new state. The setting is
        // then saved and the info box refreshed.
        Log.Append(dh.atf() + (UseCompression ? dh.aqm() : dh.aql()));
        Settings.Set(Const_Settings_UseCompression, UseCompression, true);
        InfoBox();
    }

    private void mnuVerifySync_Click(object sender, EventArgs e)
    {
        mnuVerifySync.Checked = !mnuVerifySync.Checked;
        VerifySync = mnuVerifySync.Checked;
        // Uses the same log pattern as compression. The new value is saved at once through the
        // true argument.
        Log.Append(dh.atg() + (VerifySync ? dh.aqm() : dh.aql()));
        Settings.Set(dh.akb(), VerifySync, true);
    }

    private void mnuHelp_Click(object sender, EventArgs e)
    {
        Sync.Utils.Helper.OpenHelp(dh.ath());
    }

    private void mnuAbout_Click(object sender, EventArgs e)
    {
        Log.Append(dh.ati());
        FormHelper.About_Show(string.Format(dh.atj().Trim(),
            AppCaption,                                                     // {0}
            Application.ProductVersion,                                     // {1}
            DateTime.Now.Year,                                              // {2}
            AppCompany,                                                     // {3}
            Thread.CurrentThread.CurrentUICulture.DisplayName,              // {4}
            Thread.CurrentThread.CurrentUICulture.Name,                     // {5}
            Environment.OSVersion.VersionString,                            // {6}
            DotNetVersion.GetDotNetVersion(),                               // {7}
            Application.StartupPath,                                        // {8}
            AppCreator,                                                     // {9}
            Sync.Utils.Helper.FormatDate(AppDate),                          // {10}
            new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator) ? Lang.GetString(dh.aqm()) : Lang.GetString(dh.aql()), // {11}
            Lang.About(),                                                   // {12}
            AppTitle,                                                       // {13}
            StartFolder),                                                   // {14}
            Lang.GetString(dh.amp())
        );
        Log.Append(dh.atk());
    }

    /// <summary>
    /// Static so it can be called without a form reference; it works through the frmSync instance.
    /// Callers set UseConnectionType first, and the three connection items' Checked states are then
    /// read back from UseFTP_Passive, UseFTP_Active and UseHTTP. ForceMasterServer can only check
    /// the main-server item here, never uncheck it.
    /// </summary>
    internal static void mnuConnectionType_UpdateGui()
    {
        frmSync.mnuConnectionFTP.Checked = UseFTP_Passive;
        frmSync.mnuConnectionFTPActive.Checked = UseFTP_Active;
        frmSync.mnuConnectionHTTP.Checked = UseHTTP;
        if (ForceMasterServer)
        {
            frmSync.mnuMainServer.Checked = true;
        }
        // NumThreads is recomputed and stored before the dependent menus are rebuilt, so
        // InitDownloadMenu and mnuNumThreads_UpdateIni read the new value.
        NumThreads = GetMaxThreads();
        // The three Set calls pass false and a single Save follows, so the values are written
        // together.
        Settings.Set(dh.akr(), NumThreads, false);
        Settings.Set(dh.ako(), UseHTTP, false);
        Settings.Set(dh.akp(), UseFTP_Active, false);
        Settings.Save();

        frmSync.InitDownloadMenu();
        frmSync.mnuNumThreads_UpdateIni();
        frmSync.InitProgressBars();
        frmSync.mnuCompression_UpdateUI();
        frmSync.InfoBox();
    }

    private void mnuConnectionFTP_Click(object sender, EventArgs e)
    {
        UseConnectionType = ConnectionType.FtpPassive;
        mnuConnectionType_UpdateGui();
    }

    private void mnuConnectionFTPActive_Click(object sender, EventArgs e)
    {
        UseConnectionType = ConnectionType.FtpActive;
        mnuConnectionType_UpdateGui();
    }

    private void mnuConnectionHTTP_Click(object sender, EventArgs e)
    {
        UseConnectionType = ConnectionType.Http;
        mnuConnectionType_UpdateGui();
    }

    /// <summary>
    /// Follows the same two-phase flow as mnuCheckBeta_Click. It differs only in the regular remote
    /// path, its own question text, and the AppTitle + dh.atn() name used for both installing and
    /// CleanUp.
    /// </summary>
    private void mnuCheckNewVersion_Click(object sender, EventArgs e)
    {
        Log.Append(dh.atl());
        FormHelper.Info_Show(Lang.GetString(dh.amo()), false);
        if (AutoUpdate.UpdateFiles(AutoUpdateRemotePath, false, AppTitle, false))
        {
            Log.Append(dh.ass());
            FormHelper.Info_SetMessage(dh.ast() + AutoUpdate.UpdateDetails);

            if (MsgBox.QuestionYesNo(Lang.GetString(dh.atm(), AutoUpdate.UpdateDetails), MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                FormHelper.Info_SetMessage(Lang.GetString(dh.asv()));
                Log.Append(dh.asw());
                if (AutoUpdate.UpdateFiles(AutoUpdateRemotePath, true, AppTitle + dh.atn(), false))
                {
                    CacheLocal.Clear();
                    Log.Append(dh.asx());
                    FormHelper.Info_SetMessage(Lang.GetString(dh.asv()));
                    FormHelper.Info_SetCloseButton(true);
                    Application.DoEvents();
                    FormHelper.Info_Close();
                    MsgBox.Info(Lang.GetString(dh.asy()));
                    Application.Exit();
                    PowerClass.AllowAll();
                    return;
                }
                Log.Append(dh.asz());
                FormHelper.Info_SetMessage(Lang.GetString(dh.ata()));
                FormHelper.Info_SetCloseButton(true);
                Thread.Sleep(5000);
            }
            else
            {
                Log.Append(dh.atb());
                FormHelper.Info_SetMessage(Lang.GetString(dh.atc()));
                FormHelper.Info_SetCloseButton(true);
                Thread.Sleep(1000);
            }
        }
        else
        {
            Log.Append(dh.ato());
            FormHelper.Info_SetMessage(Lang.GetString(dh.ate()));
            FormHelper.Info_SetCloseButton(true);
            AutoUpdate.CleanUp(AppTitle + dh.atn());
            Thread.Sleep(2000);
        }
        FormHelper.Info_Close();
    }

    private void lstSeries_EnabledChanged(object sender, EventArgs e)
    {
        lstSeries_ReadOnly(!lstSeries.Enabled);
    }

    /// <summary>
    /// Stores the read-only flag and moves the list text colour toward mid-brightness while it is
    /// read-only. If the styled colour's HSL brightness is below 0.5 it is lightened by 50,
    /// otherwise darkened by 50. For example, black text (brightness 0) is lightened and white text
    /// (brightness 1) is darkened. Clearing the flag restores the styled colour.
    /// </summary>
    private void lstSeries_ReadOnly(bool bReadOnly)
    {
        blstSeries_ReadOnly = bReadOnly;
        if (blstSeries_ReadOnly)
        {
            if (CurrentCustomer.Styling.TextboxForeColor.GetBrightness() < 0.5f)
            {
                lstSeries.ForeColor = Sync.Utils.Helper.LightenColor(CurrentCustomer.Styling.TextboxForeColor, 50);
            }
            else
            {
                lstSeries.ForeColor = Sync.Utils.Helper.DarkenColor(CurrentCustomer.Styling.TextboxForeColor, 50);
            }
        }
        else
        {
            lstSeries.ForeColor = CurrentCustomer.Styling.TextboxForeColor;
        }
        lstSeries.Update();
    }

    /// <summary>
    /// Uses the same dimming rule as lstSeries_ReadOnly, applied to the customer combo box and its
    /// own flag.
    /// </summary>
    private void cboCustomer_ReadOnly(bool bReadOnly)
    {
        Color color = CurrentCustomer.Styling.TextboxForeColor;
        bcboCustomer_ReadOnly = bReadOnly;
        if (bcboCustomer_ReadOnly)
        {
            if (color.GetBrightness() < 0.5f)
            {
                cboCustomer.ForeColor = Sync.Utils.Helper.LightenColor(color, 50);
            }
            else
            {
                cboCustomer.ForeColor = Sync.Utils.Helper.DarkenColor(color, 50);
            }
        }
        else
        {
            cboCustomer.ForeColor = color;
        }
        cboCustomer.Update();
    }

    private void cboCustomer_EnabledChanged(object sender, EventArgs e)
    {
        cboCustomer_ReadOnly(!cboCustomer.Enabled);
    }

    private void mnuClearCache_Click(object sender, EventArgs e)
    {
        Log.Append(dh.atp());
        // Button2 is the default, so pressing Enter answers No and leaves the cache intact.
        if (MsgBox.QuestionYesNo(Lang.GetString(dh.atq()), MessageBoxDefaultButton.Button2) == DialogResult.Yes)
        {
            Log.Append(dh.atr());
            CacheLocal.Clear();
            Sync.Utils.Helper.WriteLog(Lang.GetString(dh.ats()));
        }
        Log.Append(dh.att());
    }

    private void mnuForceChecksums_Click(object sender, EventArgs e)
    {
        ForceChecksums = !ForceChecksums;
        mnuForceChecksums.Checked = ForceChecksums;
        Settings.Set(dh.akt(), ForceChecksums, true);
    }

    private void mnuFTPActiveEditPortrange_Click(object sender, EventArgs e)
    {
        // Asks for the range in two prompts, each prefilled with the current value. Cancelling
        // either prompt returns before anything is saved, so a half-entered range never changes
        // FTP_MinPort or FTP_MaxPort.
        string temp_sActivePortRange = FTP_MinPort.ToString();
        while (true)
        { 
            if (InputBox.Show(AppCaption, Lang.GetString(dh.atu(), FTP_MinPort), ref temp_sActivePortRange) != DialogResult.OK)
            {
                Log.Append(dh.atv());
                Sync.Utils.Helper.WriteLog(Lang.GetString(dh.akl()));
                return;
            }
            // A CheckPort result of 0 counts as rejected input, and the prompt repeats until a
            // nonzero port is entered.
            if (CheckPort(temp_sActivePortRange) != 0)
            {
                break;
            }
        }
        string temp_sActivePortRange2 = FTP_MaxPort.ToString();
        while (true)
        { 
            if (InputBox.Show(AppCaption, Lang.GetString(dh.atw(), FTP_MaxPort), ref temp_sActivePortRange2) != DialogResult.OK)
            {
                Log.Append(dh.atv());
                Sync.Utils.Helper.WriteLog(Lang.GetString(dh.akl()));
                return;
            }
            // The second port must also differ from the first one, so the range can never have
            // zero width.
            if (CheckPort(temp_sActivePortRange2) != 0 && CheckPort(temp_sActivePortRange) != CheckPort(temp_sActivePortRange2))
            {
                break;
            }
        }
        // The two ports are stored in ascending order whichever was typed first. Entering 6000 and
        // then 5000 gives FTP_MinPort 5000 and FTP_MaxPort 6000.
        if (CheckPort(temp_sActivePortRange) < CheckPort(temp_sActivePortRange2))
        {
            FTP_MinPort = CheckPort(temp_sActivePortRange);
            FTP_MaxPort = CheckPort(temp_sActivePortRange2);
        }
        else
        {
            FTP_MinPort = CheckPort(temp_sActivePortRange2);
            FTP_MaxPort = CheckPort(temp_sActivePortRange);
        }
        Settings.Set(dh.akc(), FTP_MinPort, false);
        Settings.Set(dh.akd(), FTP_MaxPort, false);
        Settings.Save();
        // The menu text is rebuilt from the stored, ordered values rather than the raw input.
        mnuFTPActiveEditPortrange.Text = Lang.GetString(dh.amx(), FTP_MinPort, FTP_MaxPort);
    }

    private void mnuGerman_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aai());
    }

    private void mnuEnglish_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.atx());
    }

    private void mnuFrench_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aty());
    }

    private void mnuItaliano_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.atz());
    }

    private void mnuNetherlands_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aua());
    }

    private void mnuNorge_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aql());
    }

    private void mnuPortuguese_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aub());
    }

    private void mnuSpanish_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.auc());
    }

    private void mnuCustomLang_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.akn());
    }

    private void mnuPolska_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aud());
    }

    private void mnuSwedish_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aue());
    }

    private void mnuEstonia_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.auf());
    }

    private void mnuGalician_Click(object sender, EventArgs e)
    {
        mnuLang_UpdateGui(dh.aug());
    }

    /// <summary>
    /// Checks each language item when Lang.Language equals the same value that item's click handler
    /// passes to mnuLang_UpdateGui. Any exception while reading or comparing is swallowed, leaving
    /// the checks as they were.
    /// </summary>
    private void mnuLang_SetSelected()
    {
        try
        {
            mnuLangEN.Checked = Lang.Language == dh.atx();
            mnuLangDE.Checked = Lang.Language == dh.aai();
            mnuLangFR.Checked = Lang.Language == dh.aty();
            mnuLangNL.Checked = Lang.Language == dh.aua();
            mnuLangES.Checked = Lang.Language == dh.auc();
            mnuLangNO.Checked = Lang.Language == dh.aql();
            mnuLangPL.Checked = Lang.Language == dh.aud();
            mnuLangPT.Checked = Lang.Language == dh.aub();
            mnuLangIT.Checked = Lang.Language == dh.atz();
            mnuLangSE.Checked = Lang.Language == dh.aue();
            mnuLangEE.Checked = Lang.Language == dh.auf();
            mnuLangGL.Checked = Lang.Language == dh.aug();
            mnuLangCustom.Checked = Lang.Language == dh.akn();
        }
        catch
        {
        }
    }

    private void mnuOptions_DropDownOpened(object sender, EventArgs e)
    {
        // The top-level item uses the system text colour while its drop-down is open. The
        // DropDownClosed handler restores the customer's styled colour; the Selection and Info
        // menus follow the same pair.
        mnuOptions.ForeColor = SystemColors.ControlText;
    }

    private void mnuOptions_DropDownClosed(object sender, EventArgs e)
    {
        mnuOptions.ForeColor = CurrentCustomer.Styling.ForeColor;
    }

    private void mnuSelection_DropDownOpened(object sender, EventArgs e)
    {
        mnuSelection.ForeColor = SystemColors.ControlText;
    }

    private void mnuSelection_DropDownClosed(object sender, EventArgs e)
    {
        mnuSelection.ForeColor = CurrentCustomer.Styling.ForeColor;
    }

    private void mnuInfo_DropDownOpened(object sender, EventArgs e)
    {
        mnuInfo.ForeColor = SystemColors.ControlText;
    }

    private void mnuInfo_DropDownClosed(object sender, EventArgs e)
    {
        mnuInfo.ForeColor = CurrentCustomer.Styling.ForeColor;
    }

    private void lstSeries_KeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+A checks every series while any series is unchecked, and unchecks all only once
        // every series is checked. On an empty list 0 < 0 is false, so it calls
        // lstSeries_CheckAll(false), which does nothing.
        if (e.Control && e.KeyCode == Keys.A)
        {
            if (lstSeries.CheckedItems.Count < lstSeries.Items.Count)
            {
                lstSeries_CheckAll(true);
            }
            else
            {
                lstSeries_CheckAll(false);
            }
        }
    }

    public void lstSeries_CheckAll(bool check)
    {
        for (int i = 0; i < lstSeries.Items.Count; i++)
        {
            lstSeries.Items[i].Checked = check;
        }
    }

    private void mnuViewReadme_Click(object sender, EventArgs e)
    {
        List<ViewerInfo> list = CollectViewerData(false);
        if (list.Count > 0)
        {
            ShowViewer(list);
        }
    }

    private void mnuViewChangeLog_Click(object sender, EventArgs e)
    {
        List<ViewerInfo> list = CollectViewerData(true);
        if (list.Count > 0)
        {
            ShowViewer(list);
        }
    }

    private void lstSeries_MouseClick(object sender, MouseEventArgs e)
    {
        // Context state is reset on every click, so the context menu never acts on a series chosen
        // by an earlier click.
        ctxSeries = 0;
        mnuViewChangeLogContext.Enabled = false;
        mnuViewReadmeContext.Enabled = false;
        mnuSeriesDelete.Enabled = false;
        switch (e.Button)
        {
            case MouseButtons.Right:
                {
                    // A right click replaces the selection with the item under the cursor. The
                    // menu opens only over an item, so clicks on empty space show nothing.
                    lstSeries.SelectedIndices.Clear();
                    ListViewItem itemAt = lstSeries.GetItemAt(e.X, e.Y);
                    if (itemAt != null)
                    {
                        mnuSeriesDelete.Enabled = true;
                        itemAt.Selected = true;
                        // The item's Tag is parsed as a series id, with 0 as the fallback for
                        // unparsable text. The changelog and readme items stay disabled unless the
                        // id is positive and the series' mode for that view is not None.
                        ctxSeries = Sync.Utils.Helper.ParseInt(itemAt.Tag.ToString(), 0);
                        if (ctxSeries > 0)
                        {
                            mnuViewChangeLogContext.Enabled = CurrentCustomer.Series[ctxSeries].ChangeLogMode != SeriesInfo.ShowMode.None;
                            mnuViewReadmeContext.Enabled = CurrentCustomer.Series[ctxSeries].ReadmeMode != SeriesInfo.ShowMode.None;
                        }
                        contextSeries.Show(lstSeries, e.Location);
                    }
                    break;
                }
            case MouseButtons.Left:
                {
                    ListViewItem itemAt2 = lstSeries.GetItemAt(e.X, e.Y);
                    if (itemAt2 != null)
                    {
                        // A left click toggles the clicked item's selection rather than replacing
                        // the whole selection.
                        itemAt2.Selected = !itemAt2.Selected;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// A non-empty server name gives the join caption. An empty name restores the game-title
    /// caption, plus the dedicated-server suffix when the filter is on and the game allows it. The
    /// tooltip always mirrors the final text.
    /// </summary>
    private void btnStartGame_SetCaption(string servername)
    {
        if (servername.Length > 0)
        {
            btnStartGame.Text = Lang.GetString(dh.auh(), servername);
        }
        else
        {
            btnStartGame.Text = Lang.GetString(dh.ajy(), gInfo.Title);
            if (UseDediFilter && gInfo.DediCanBeStarted)
            {
                btnStartGame.Text += dh.ajz();
            }
        }
        Sync.Utils.Helper.SetToolTip(tt, btnStartGame, btnStartGame.Text);
    }

    private void mnuViewChangeLogContext_Click(object sender, EventArgs e)
    {
        // ctxSeries was set by the right click that opened the menu and is reset after use.
        ShowChangeLog(CurrentCustomer.GetSeriesInfoByID(ctxSeries));
        ctxSeries = 0;
    }

    private void mnuViewReadmeContext_Click(object sender, EventArgs e)
    {
        ShowReadme(CurrentCustomer.GetSeriesInfoByID(ctxSeries));
        ctxSeries = 0;
    }

    private void mnuSeriesDelete_Click(object sender, EventArgs e)
    {
        if (lstSeries.SelectedIndices.Count > 0)
        {
            // Only the first selected series is left checked before the delete runs, because all
            // others are unchecked first.
            lstSeries_CheckAll(false);
            lstSeries.Items[lstSeries.SelectedIndices[0]].Checked = true;
            // The run-state flags are reset so the delete starts as a fresh, unstopped run.
            IsAppOpen = true;
            IsUserStopped = false;
            IsErrorStopped = false;
            try
            {
                CustomerInfo customerInfo = GetSelectedCustomer();
                if (customerInfo != null)
                {
                    Syncer syncer = new Syncer(customerInfo);
                    syncer.DeleteSeries();
                    // The customer registry file is saved only after DeleteSeries returns; an
                    // exception skips the save and is logged, and progress is still reset.
                    CReg[customerInfo.CustomerId].SaveFile();
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user-facing log and the error box
                // show only its message.
                Log.Append(ex.ToString());
                Sync.Utils.Helper.WriteLog(ex.Message);
                MsgBox.Error(ex.Message);
            }
            finally
            {
                ResetProgress();
                // ctxSeries is cleared in the finally block, so a failed delete does not leave a
                // stale context series.
                ctxSeries = 0;
            }
        }
    }

    private void mnuContextGame_Click(object sender, EventArgs e)
    {
        ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;
        GameContextTag gameContextTag = (GameContextTag)toolStripMenuItem.Tag;
        // flag is the Checked state the click asks for. Items are checked in code below, and each
        // branch decides whether that request is kept.
        bool flag = !toolStripMenuItem.Checked;
        // For profile items the profile name is written only when an unchecked profile is chosen.
        // The loop then checks the clicked item alone, so clicking the current profile leaves it
        // checked and exactly that one item stays selected.
        if (gameContextTag.Type == dh.ala())
        {
            if (flag)
            {
                toolStripMenuItem.Checked = flag;
                CurrentCustomer.Ini.Write(dh.aky() + gInfo.Sim, dh.aui(), gameContextTag.Name);
            }
            foreach (ToolStripMenuItem item in mnuContextGameProfile.DropDownItems)
            {
                item.Checked = item == toolStripMenuItem;
            }
        }
        if (gameContextTag.Type == dh.alb())
        {
            // An option is toggled and written only when it is marked SaveToIni.
            toolStripMenuItem.Checked = !toolStripMenuItem.Checked;
            if (gInfo.Options[gameContextTag.Name].SaveToIni)
            {
                CurrentCustomer.Ini.Write(dh.aky() + gInfo.Sim, dh.alc() + gameContextTag.Name, toolStripMenuItem.Checked);
            }
            // For an exclusive option the loop checks the clicked item and unchecks every other
            // item. This keeps the clicked item checked even when the click toggled it off. Each
            // option marked SaveToIni is rewritten with its new state.
            if (gInfo.Options[gameContextTag.Name].IsExclusive)
            {
                foreach (ToolStripMenuItem item2 in mnuContextGameOption.DropDownItems)
                {
                    GameContextTag gameContextTag2 = (GameContextTag)item2.Tag;
                    item2.Checked = item2 == toolStripMenuItem;
                    if (gInfo.Options[gameContextTag2.Name].SaveToIni)
                    {
                        CurrentCustomer.Ini.Write(dh.aky() + gInfo.Sim, dh.alc() + gameContextTag2.Name, item2.Checked);
                    }
                }
            }
        }
        // Join items: unchecking a real server falls back to the first entry ("not join"), whose
        // name is stored under the same key as a checked server's.
        if (gameContextTag.Type == dh.alf())
        {
            // A server caption is used only when a server other than the tag matching dh.aoa() is
            // being checked. Any other click resets the caption to the game-title form.
            if (flag && !gameContextTag.ToString().Equals(dh.aoa()))
            {
                btnStartGame_SetCaption(toolStripMenuItem.Text);
            }
            else
            {
                btnStartGame_SetCaption(dh.zj());
            }
            if (!flag && !gameContextTag.ToString().Equals(dh.aoa()))
            {
                toolStripMenuItem = (ToolStripMenuItem)mnuContextGameJoin.DropDownItems[0];
                toolStripMenuItem.Checked = true;
                CurrentCustomer.Ini.Write(dh.aky() + gInfo.Sim, dh.auj(), ((GameContextTag)toolStripMenuItem.Tag).Name);
            }
            else if (flag)
            {
                toolStripMenuItem.Checked = flag;
                CurrentCustomer.Ini.Write(dh.aky() + gInfo.Sim, dh.auj(), gameContextTag.Name);
            }
            CurrentCustomer.Ini.Save();
            // Setting a server password is possible only when the clicked tag is not the one
            // matching dh.aoa().
            mnuContextGameSetServerPassword.Enabled = !gameContextTag.ToString().Equals(dh.aoa());
            // toolStripMenuItem may have been reassigned to the first join entry, and that entry
            // is the one kept checked while every other join item is cleared.
            foreach (ToolStripMenuItem item3 in mnuContextGameJoin.DropDownItems)
            {
                if (item3 != toolStripMenuItem && item3.Checked)
                {
                    item3.Checked = false;
                }
            }
        }
        // The ini is saved for every item type. Join clicks save a second time after the save
        // inside their own branch.
        CurrentCustomer.Ini.Save();
    }
}
