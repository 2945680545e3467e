/*
 * The main window of the sync tool. The constructor runs startup in order: it logs the folders,
 * works out the timezone, picks the ini file and customer, reads the ini and fetches the series
 * list, which it must succeed at, and then fills the controls. The Shown handler applies the
 * customer's styling, may show an announcement and, in autoload, silent or auto-sync mode, runs a
 * sync straight away. Load records the list's size limits. Most state is shared through the static
 * Vars class rather than held on the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalroVel.Sync;
using TalroVel.Sync.Files;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Net;
using System.Drawing;
using TalroVel.Sync.Utils;
using System.Linq;
using System.Windows.Forms.VisualStyles;
using TalroVel.Handler;
using TalroVel.CustomControls;

namespace TalroVel;
public partial class frmSyncMain : Form
{
    private bool bInitListSeries;
    private bool blstSeries_ReadOnly;
    private bool bcboCustomer_ReadOnly;
    private int ctxSeries;
    /// <summary>
    /// Taken in Load right after InitForm, so it holds the list size the form starts with.
    /// </summary>
    private Size lstSeriesMinSize;
    /// <summary>
    /// Computed in Load from the layout: the largest size the series list may take without reaching
    /// the start-game button.
    /// </summary>
    private Size lstSeriesMaxSize;
    private double _AvgSpeed;
    private System.ComponentModel.IContainer components;
    internal CustomButton btnCancel;
    internal CustomButton btnOK;
    internal CustomButton btnGetSeries;
    internal CustomButton btnShowLog;
    internal CustomMenuButton btnExternal;
    internal CustomButton btnSaveLog;
    internal CustomMenuButton btnStartGame;
    internal ComboBox cboCustomer;
    internal ListView lstSeries;
    internal ListView lstLog;
    private ColumnHeader colData;
    internal GroupBox grpStatus;
    internal Label lblSizeUnzip;
    internal Label lblFilesUnzip;
    internal Label label9;
    internal Label lblTotal;
    internal Label lblSingle;
    internal Label label6;
    internal Label lblTimeRemaining;
    internal Label label3;
    internal Label lblTransSpeed;
    internal Label lblSizeRemaining;
    internal Label lblFilesRemaining;
    internal Label label10;
    internal Label lblSizeTransferred;
    internal Label label8;
    internal Label lblFilesTransferred;
    internal Label label7;
    internal Label label4;
    internal Label lblTotalSize;
    internal Label lblTotalFiles;
    internal Label label2;
    internal CustomProgressBar progressSingle1;
    internal CustomProgressBar progressTotal;
    internal CustomProgressBar progressSingle2;
    internal CustomProgressBar progressSingle3;
    internal CustomProgressBar progressSingle4;
    private MenuStrip menuStrip1;
    private ToolTip tt;
    internal ToolStripMenuItem mnuOptions;
    private ToolStripMenuItem mnuAutoload;
    internal ToolStripMenuItem mnuPreview;
    private ToolStripMenuItem mnuMainServer;
    private ToolStripMenuItem mnuNumThreads;
    internal ToolStripMenuItem mnuDownload1;
    internal ToolStripMenuItem mnuDownload2;
    internal ToolStripMenuItem mnuDownload3;
    internal ToolStripMenuItem mnuDownload4;
    private ToolStripMenuItem mnuLang;
    private ToolStripMenuItem mnuLangDE;
    private ToolStripMenuItem mnuLangEN;
    internal ToolStripMenuItem mnuInfo;
    private ToolStripMenuItem mnuAbout;
    private ToolStripMenuItem mnuHelp;
    private ToolStripMenuItem mnuCheckBeta;
    private ToolStripMenuItem mnuDebugMode;
    private ToolStripMenuItem mnuLangCustom;
    private ToolStripMenuItem mnuConnectionType;
    private ToolStripMenuItem mnuConnectionFTP;
    private ToolStripMenuItem mnuConnectionHTTP;
    private ToolStripMenuItem mnuCheckNewVersion;
    private ToolStripMenuItem mnuLangPT;
    private ToolStripMenuItem mnuLangNL;
    private ToolStripMenuItem mnuLangFR;
    private ToolStripMenuItem mnuLangIT;
    private ToolStripMenuItem mnuLangNO;
    private ToolStripMenuItem mnuLangES;
    private ToolStripMenuItem mnuCompression;
    private ToolStripMenuItem mnuClearCache;
    private ToolStripMenuItem mnuLangEE;
    private ToolStripMenuItem mnuLangGL;
    private ToolStripMenuItem mnuLangPL;
    private ToolStripMenuItem mnuLangSE;
    private ToolStripMenuItem mnuForceChecksums;
    private ToolStripMenuItem mnuDedicatedServerMode;
    private ToolStripMenuItem mnuVerifySync;
    private ToolStripMenuItem mnuConnectionFTPActive;
    private ToolStripMenuItem mnuFTPActiveEditPortrange;
    private ContextMenuStrip contextSeries;
    private ToolStripMenuItem mnuViewChangeLogContext;
    private ToolStripMenuItem mnuViewReadmeContext;
    private ColumnHeader columnHeader1;
    private ToolStripMenuItem mnuSeriesDelete;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripSeparator toolStripSeparator3;
    private ContextMenuStrip contextGame;
    private ToolStripMenuItem mnuContextGameProfile;
    private ToolStripMenuItem mnuContextGameOption;
    private ToolStripMenuItem mnuContextGameJoin;
    private ToolStripMenuItem mnuContextGameSetServerPassword;
    private ToolStripMenuItem mnuSelectAll;
    private ToolStripMenuItem mnuSelectNone;
    private ToolStripMenuItem mnuSelectInvert;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripMenuItem mnuSeriesFilter;
    private ToolStripMenuItem mnuSeriesFilterClear;
    internal ToolStripMenuItem mnuSelection;
    private FlowLayoutPanel flowLayoutPanel1;
    internal Label lblUseDediFilter;
    internal Label lblDebugMode;
    internal Label lblUseCompression;
    internal Label lblNumThreads;
    internal Label lblPreview;
    internal Label lblDelete;
    internal Label lblServer;
    internal CustomButton btnResize;
    private ToolStripMenuItem mnuProtectedFilesInfo;
    private ToolStripMenuItem mnuDowngradeBeta;
    private ContextMenuStrip contextExternal;
    private ToolStripMenuItem mnuContextExternalGame;
    private ToolStripMenuItem mnuContextExternalSync;
    private ToolStripMenuItem mnuContextScanUtilitiesOnStartup;
    internal CustomButton btnAssignGameLocation;
    private ToolStripMenuItem mnuClearSavedSteam;
    private ToolStripMenuItem mnuReadOnly;
    private ToolStripMenuItem mnuReadOnlyAsk;
    private ToolStripMenuItem mnuReadOnlyKeep;
    private ToolStripMenuItem mnuReadOnlyOverwrite;
    internal Label lblReadOnlyMode;
    private Label lblStaging;
    private ToolStripMenuItem mnuFixHTTSProtocolVersion;
    private string sLastSeriesFilter = "";
    private readonly FifoBuffer<double> _FiFoSpeed = new FifoBuffer<double>(10);

    public frmSyncMain()
    {
        Vars.Log.Append(CommandsHelper.SubStart);
        // The form registers itself in Vars and sets IsStartup before InitializeComponent and the
        // helper calls below run; nothing in this file sets IsStartup back to false.
        Vars.frmSync = this;
        Vars.IsStartup = true;
        Vars.Log.Append("Setting up Main Form");
        InitializeComponent();
        FormHelper.Info_SetMessage(Vars.Lang.GetString(CommandsHelper.Loading));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.AppCaption, Vars.AppCaption));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.GamesText, Vars.gInfo.Title));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.SyncText));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.StartFolder, Vars.StartFolder));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.BaseFolder, Vars.gInfo.BaseFolder));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.ProgramDir, Vars.gInfo.InstallFolder));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.CustomSkinDir, Vars.gInfo.CustomSkinsDir));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.TalroVelDocDir, Vars.gInfo.DocumentsDir));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.SavedGamesDir, Vars.gInfo.SavedGamesDir));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.UserDataDir, Vars.gInfo.UserDataDir));

        // Hours is the whole-hour part of the offset, so +05:30 gives 5. The value is logged
        // before the DST correction, so the log shows the full current offset.
        TimeSpan zone1 = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
        Vars.dTimezone = zone1.Hours;
        bool bDST = DateTime.Now.IsDaylightSavingTime();

        // Negative offsets already carry their sign, so only non-negative ones get "+": -5 logs
        // "GMT-5", 0 logs "GMT+0".
        Vars.Log.Append("timezone: " + (Vars.dTimezone >= 0 ? "GMT+" : "GMT") + Vars.dTimezone + " with DST: " +
                        bDST);
        // Removes the daylight-saving hour so dTimezone holds the standard offset; for example, a
        // summer offset of +2 with DST becomes 1.
        if (bDST)
        {
            Vars.dTimezone -= 1;
        }

        Vars.Log.Append("client time is checked against server-time");
        Vars.PassString = Vars.Lang.GetStringIf(CommandsHelper.PassString, true,
            "\n\n", CommandsHelper.MenuTools);
        Vars.SteamString = Vars.Lang.GetStringIf(CommandsHelper.SteamString, true,
            "\n\n", CommandsHelper.MenuTools);

        Vars.UseDediFilter = Settings.Get(CommandsHelper.UseSeriesFilter);
        // The ini is chosen in this order: the ini already in Vars.IniFile if it is set and
        // exists, else the default ini when an auto-sync series was given, else the saved setting.
        // A set but missing ini falls through and is overwritten by one of the later choices.
        if (Vars.IniFile.Length > 0 && IOHelper.FileExists(Vars.IniFile))
        {
            Vars.Log.Append("set com_arg ini: " + Vars.IniFile);
        }
        else if (Vars.AutoSyncSeries.Length > 0)
        {
            Vars.IniFile = Vars.DefaultIniFile;
        }
        else
        {
            Vars.IniFile = Settings.Get(CommandsHelper.iRiniFile);
            Vars.Log.Append("set com_arg iRi: " + Vars.IniFile);
        }

        // An empty saved setting falls back to the default file. A saved league is a bare ini name
        // in the program's folder, where the league inis are read.
        if (Vars.IniFile.Length == 0) Vars.IniFile = Vars.DefaultIniFile;
        // The name is tried both as given and relative to the program folder. When both fail, the
        // first known customer is used; with no customers at all the form reports the missing ini
        // and closes.
        if (!IOHelper.FileExists(Vars.IniFile) && !IOHelper.FileExists(System.IO.Path.Combine(Application.StartupPath, Vars.IniFile)))
        {
            if (Vars.listCustomers.Count > 0)
            {
                Vars.CurrentCustomer = Helper.GetFirstCustomer();
            }
            else
            {
                Vars.Log.Append("could not load any of the ini-files, " + Vars.IniFile + " does not exist.");
                MsgBox.Error(Vars.Lang.GetString(CommandsHelper.MissingIni, Vars.IniFile));
                Vars.Log.Append(CommandsHelper.SubEnd);
                this.Close();
                Application.Exit();
                // Returning here skips the rest of the setup, so nothing below runs without a
                // customer.
                return;
            }
        }
        else
        {
            Vars.CurrentCustomer = Helper.GetCustomerInfoByIniFile(Vars.IniFile);
        }

        // Reads the resolved customer's own ini, which may differ from Vars.IniFile when the
        // first-customer fallback was taken. DoEvents lets the splash message repaint before the
        // series list is downloaded.
        ReadIni(Vars.CurrentCustomer.Ini);
        Application.DoEvents();

        FormHelper.Info_SetMessage(Vars.Lang.GetString(CommandsHelper.DownloadingSeriesList));

        // A failed series-list fetch ends the application before any control is filled.
        if (!FetchSerieslist(true, true, false))
        {
            Application.Exit();
            Close();
            Vars.Log.Append(CommandsHelper.SubEnd);
            return;
        }

        FormHelper.Info_SetMessage(Vars.Lang.GetString(CommandsHelper.Loading));
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.Loading));

        btnStartGame.Visible = Vars.gInfo.CanBeStarted;

        // When only the dedicated server can be started, the series filter is forced on and saved,
        // so the choice persists beyond this run.
        if (!Vars.gInfo.CanBeStarted && Vars.gInfo.DediCanBeStarted)
        {
            Vars.UseDediFilter = true;
            Settings.Set(CommandsHelper.UseSeriesFilter, true, true);
        }

        btnStartGame.Text = Vars.Lang.GetString(CommandsHelper.LetsDrive, Vars.gInfo.Title);
        // The filter suffix is added only when the filter is on and a dedicated server can be
        // started.
        if (Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted)
            btnStartGame.Text += CommandsHelper.DediFilter;

        btnSaveLog.Enabled = false;
        mnuDebugMode.Checked = Settings.Get(CommandsHelper.DebugMode);
        mnuVerifySync.Checked = Settings.Get(CommandsHelper.VerifySyncKey);
        Vars.FTP_MinPort = Settings.Get(CommandsHelper.FptMinPort);
        Vars.FTP_MaxPort = Settings.Get(CommandsHelper.FtpMaxPort);

        // The caption reads like "AppCaption - Title - LeagueName".
        Text = Vars.AppCaption + " - " + Vars.gInfo.Title + " - " + Vars.CurrentCustomer.LeagueName;
        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.DownloadingSeriesList));

        // Both boxes are filled before SetCustomer, which searches the customer combo's items and
        // so needs them present.
        FillSeriesBox(true);
        FillCustomerBox();
        SetCustomer(Vars.CurrentCustomer);

        lblSingle.Text = "";
        ResetProgress();
        Application.DoEvents();
        Vars.Log.Append(CommandsHelper.SubEnd);
    }

    /// <summary>
    /// Runs after the window first appears. In an auto run it does the whole sync here on the UI
    /// thread and exits when the sync ends without a stop.
    /// </summary>
    private void frmSyncMain_Shown(object sender, EventArgs e)
    {
        Vars.Log.Append(CommandsHelper.SubStart);

        Application.DoEvents();
        if (Vars.CurrentCustomer != null)
            Vars.CurrentCustomer.Styling.Apply();

        if (Vars.CurrentCustomer.Announcements)
        {
            List<ViewerInfo> announcement = new List<ViewerInfo>
            {
                new ViewerInfo(0, "", HttpUrlBuilder.GetAnnouncementUri(), ViewerInfo.ViewerInfoType.Announcement)
            };
            ShowViewer(announcement);
        }

        Helper.WriteLog(Vars.Lang.GetString(CommandsHelper.SyncReport));
        // In autoload mode without a series to sync, this block only resets progress and
        // re-enables the buttons.
        if (Vars.IsAutoload || Vars.Silent || Vars.AutoSync)
        {
            lblTotal.Text = Vars.Lang.GetString(CommandsHelper.DownloadingSeriesList);
            DisableButtons();
            Vars.IsRunning = true;
            if (Vars.AutoSyncSeries.Length > 0 || Vars.AutoSync)
            {
                // Turns the combo's read-only state off and back on only when it was on, so the
                // state ends as it began.
                var hasReadOnlyFilter = this.bcboCustomer_ReadOnly;
                if(hasReadOnlyFilter) cboCustomer_ReadOnly(false);
                if (hasReadOnlyFilter) cboCustomer_ReadOnly(true);
                // An auto run with nothing selected cannot proceed, so it reports the series
                // string and exits.
                if (FormHelper.Sync_GetSelectedSeries().Count == 0)
                {
                    MsgBox.Error(Vars.Lang.GetString(CommandsHelper.SeriesCouldNotBeParsed, Vars.AutoSyncSeries));
                    Application.Exit();
                    Close();
                    Vars.Log.Append(CommandsHelper.SubEnd);
                    return;
                }
                
                btnCancel.Focus();
                btnOK.Text = Vars.Lang.GetString(CommandsHelper.Check);
                var sync = new Syncer(Vars.CurrentCustomer);
                sync.SyncSeries();

                // The customer's registry entry is saved after the sync, then the auto-sync
                // password and series are cleared so they apply to this one run only.
                Vars.CReg[Vars.CurrentCustomer.CustomerId].SaveFile();
                Vars.AutoSyncPassword = "";
                Vars.AutoSyncSeries = "";
                btnOK.Text = Vars.Lang.GetString(CommandsHelper.Done);
                SaveLog();
                // The program exits only when the sync ended without a user or error stop.
                // Otherwise it falls through, re-enables the form and shows the reason; if both
                // flags are set, the error text wins because it is written last.
                if (Vars.IsUserStopped == false && Vars.IsErrorStopped == false)
                {
                    Vars.Log.Append(CommandsHelper.SubEnd);
                    Application.Exit();
                    return;
                }
            }

            ResetProgress();
            Vars.IsRunning = false;
            EnableButtons();
            
            if (Vars.IsUserStopped) lblTotal.Text = Vars.Lang.GetString(CommandsHelper.StoppedByUser);
            if (Vars.IsErrorStopped) lblTotal.Text = Vars.Lang.GetString(CommandsHelper.StoppedByError);
        }

        Application.DoEvents();
        Vars.Log.Append(CommandsHelper.SubEnd);
    }

    /// <summary>
    /// Returns the combo's selected item as a CustomerInfo, or null when nothing is selected.
    /// </summary>
    private CustomerInfo GetSelectedCustomer()
    {
        CustomerInfo tCustomer = (CustomerInfo)cboCustomer.SelectedItem;
        if (tCustomer == null)
            tCustomer = null;
        return tCustomer;
    }

    private void SetCustomerByIni(string inifile)
    {
        SetCustomer(Helper.GetCustomerInfoByIniFile(inifile));
    }

    /// <summary>
    /// Sets the current customer and moves the combo to it. Null clears the selection. Otherwise
    /// the customer must be one of the combo's items by reference: num counts the items before the
    /// match, and with no match it ends at Items.Count, which SelectedIndex does not accept.
    /// </summary>
    private void SetCustomer(CustomerInfo customer)
    {
        Vars.CurrentCustomer = customer;
        if (customer == null)
        {
            this.cboCustomer.SelectedIndex = -1;
            return;
        }

        // Returns early when the customer is already selected, skipping the search.
        if ((object)(CustomerInfo)this.cboCustomer.SelectedItem == (object)Vars.CurrentCustomer)
            return;
        int num = 0;
        foreach (CustomerInfo customerInfo in this.cboCustomer.Items)
        {
            if ((object)customerInfo == (object)Vars.CurrentCustomer)
                break;
            ++num;
        }

        this.cboCustomer.SelectedIndex = num;
    }

    private void frmSyncMain_Load(object sender, EventArgs e)
    {
        FormHelper.Info_Close();
        InitForm();
        lstSeriesMinSize = lstSeries.Size;

        // The list may grow down to 17 pixels above the start-game button and across the client
        // area, keeping the same margin on both sides. For example, a client width of 800 with the
        // list at left 12 gives width 776, and a button top of 500 with the list top at 60 gives
        // height 423.
        int nHeight = btnStartGame.Top - lstSeries.Top - 17;
        int nWidth = ClientSize.Width - lstSeries.Left * 2;
        lstSeriesMaxSize = new Size(nWidth, nHeight);

        // Flushes everything logged during construction and loading.
        Vars.Log.Flush();
    }
}
