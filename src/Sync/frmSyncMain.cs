/*
 * Runs the sync tool's main window through startup and auto-run. The constructor chooses an ini
 * file, resolves the current customer from it, reads that customer's settings and fetches the
 * series list, and closes the application if either step fails. WinForms then raises Load, which
 * closes the info message, sets the menus from stored settings and records the series list's size
 * limits. Shown follows, filling the series box, applying the customer's styling, optionally
 * opening an announcement viewer and, in autoload, silent or auto-sync mode, running a Syncer
 * before deciding whether to exit. Nearly all shared state lives in the static Vars object, which
 * these methods read and update in this order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sync.Customer;
using Sync.External;
using Sync.Files;
using Sync.Games;
using Sync.Net;
using Sync.Utils;
using Sync.Xml;
using static h.cz;

namespace Sync
{
    public partial class frmSyncMain : Form
    {
        private FifoBuffer<double> _FiFoSpeed = new FifoBuffer<double>(10);
        private string sLastSeriesFilter = s();
        private bool bInitListSeries;
        private bool blstSeries_ReadOnly;
        private bool bcboCustomer_ReadOnly;
        private int ctxSeries;
        /// <summary>
        /// Captured in frmSyncMain_Load from the designer size of lstSeries, together with
        /// lstSeriesMaxSize below.
        /// </summary>
        private Size lstSeriesMinSize;
        private Size lstSeriesMaxSize;
        private double _AvgSpeed;

        private IContainer components;
        internal CustomControls.CustomButton btnCancel;
        internal CustomControls.CustomButton btnOK;
        internal CustomControls.CustomButton btnGetSeries;
        internal CustomControls.CustomButton btnShowLog;
        internal CustomControls.CustomMenuButton btnExternal;
        internal CustomControls.CustomButton btnSaveLog;
        internal CustomControls.CustomMenuButton btnStartGame;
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
        internal CustomControls.CustomProgressBar progressSingle1;
        internal CustomControls.CustomProgressBar progressTotal;
        internal CustomControls.CustomProgressBar progressSingle2;
        internal CustomControls.CustomProgressBar progressSingle3;
        internal CustomControls.CustomProgressBar progressSingle4;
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
        internal CustomControls.CustomButton btnResize;
        private ToolStripMenuItem mnuProtectedFilesInfo;
        private ToolStripMenuItem mnuDowngradeBeta;
        private ContextMenuStrip contextExternal;
        private ToolStripMenuItem mnuContextExternalGame;
        private ToolStripMenuItem mnuContextExternalSync;
        private ToolStripMenuItem mnuContextScanUtilitiesOnStartup;


        #region CTOR

        /// <summary>
        /// Runs startup in a fixed order: ini selection, customer lookup, ReadIni, series fetch,
        /// and only then filling the customer box. Each failure path calls Close and
        /// Application.Exit and then returns, so no later step runs on a half-initialized form.
        /// </summary>
        public frmSyncMain()
        {
            Vars.Log.Append(s());

            // Vars.frmSync is set and IsStartup is raised before InitializeComponent; InitForm
            // sets IsStartup back to false at its end.
            Vars.frmSync = this;
            Vars.IsStartup = true;
            Vars.Log.Append(s());
            InitializeComponent();
            Application.DoEvents();
            FormHelper.Info_SetMessage(Vars.Lang.GetString(s()));

            //Timezone
            var iTimezone = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
            // Only the whole-hour part of the UTC offset is kept, so an offset of +5:30 is stored
            // as 5 and one of -3:30 as -3.
            Vars.dTimezone = iTimezone.Hours;
            var dst = DateTime.Now.IsDaylightSavingTime();
            // A plus sign is written before a non-negative number; a negative number carries its
            // own minus sign.
            Vars.Log.Append(s() + (Vars.dTimezone >= 0 ? "+" : "") + Vars.dTimezone.ToString() + s() + dst.ToString());
            // The logged value is the raw offset, and the daylight-saving hour is removed only
            // afterwards. For example, a +2 offset during summer time is logged as +2 and stored
            // as 1.
            if (dst) Vars.dTimezone--;


            //Init Vars And Args
            Vars.Log.Append(s());
            
            Vars.PassString = Vars.Lang.GetStringIf(s(), true, s(), s());
            Vars.SteamString = Vars.Lang.GetStringIf(s(), true, s(), s());
            Vars.UseDediFilter = Settings.Get(s());

            // The ini path is chosen in a cascade. An existing ini file that was already set is
            // kept. Otherwise, a non-empty Auto_Series selects the default ini. Otherwise, the
            // path stored in Settings is used. A path that is set but missing, with no
            // Auto_Series, is replaced by the stored one.
            if (Vars.IniFile.Length > 0 && IOHelper.FileExists(Vars.IniFile))
            {
                Vars.Log.Append(s() + Vars.IniFile);
            }
            else if (Vars.Auto_Series.Length > 0)
            {
                Vars.IniFile = Vars.DefaultIniFile;
            }
            else
            {
                Vars.IniFile = Settings.Get(s());
                Vars.Log.Append(s() + Vars.IniFile);
            }
            // Whatever branch ran above, an empty result falls back to DefaultIniFile, so the path
            // is never empty from here on.
            if (Vars.IniFile.Length == 0)
            {
                Vars.IniFile = Vars.DefaultIniFile;
            }


            //Init Ini
            //if Ini not exists -> use first custonmer
            if (!IOHelper.FileExists(Vars.IniFile))
            {
                if (Vars.listCustomers.Count > 0)
                {
                    Vars.CurrentCustomer = Helper.GetFirstCustomer();
                }
                else
                {
                    Vars.Log.Append(s() + Vars.IniFile + s());
                    MsgBox.Error(Vars.Lang.GetString(s(), Vars.IniFile));
                    Vars.Log.Append(s());
                    Close();
                    Application.Exit();
                    return;
                }
            }
            else
            {
                Vars.CurrentCustomer = Helper.GetCustomerInfoByIniFile(Vars.IniFile);
            }

            // Vars.CurrentCustomer is dereferenced here without a check, so the lookup above has
            // to have produced a customer.
            ReadIni(Vars.CurrentCustomer.Ini);


            //fetch Serieslist;
            Application.DoEvents();
            FormHelper.Info_SetMessage(Vars.Lang.GetString(s()));
            // A false return from the series fetch ends startup: the application exits and the
            // rest of the constructor is skipped.
            if (!fetch_Serieslist(true, false))
            {
                Application.Exit();
                Close();
                Vars.Log.Append(s());
                return;
            }


            //allready Init:
            FormHelper.Info_SetMessage(Vars.Lang.GetString(s()));
            // FillCustomerBox has to run before setCustomer, because setCustomer finds the combo
            // entry by searching the box's items.
            FillCustomerBox();
            setCustomer(Vars.CurrentCustomer);


            //InitForm:
            Application.DoEvents();
            btnStartGame.Visible = Vars.gInfo.CanBeStarted;
            // When the game itself cannot be started but its dedicated server can, the dedicated
            // filter is switched on and written back to Settings.
            if (!Vars.gInfo.CanBeStarted && Vars.gInfo.DediCanBeStarted)
            {
                Vars.UseDediFilter = true;
                Settings.Set(s(), true, true);
            }
            btnStartGame.Text = Vars.Lang.GetString(s(), Vars.gInfo.Title);
            // The extra suffix is added to the start button only when the dedicated filter is on
            // and the dedicated server is startable.
            if (Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted)
            {
                btnStartGame.Text += s();
            }
            btnSaveLog.Enabled = false;
            mnuDebugMode.Checked = Settings.Get(s());
            mnuVerifySync.Checked = Settings.Get(s());
            Vars.FTP_MinPort = Settings.Get(s());
            Vars.FTP_MaxPort = Settings.Get(s());


            //Show Message
            FormHelper.Info_SetMessage(Vars.Lang.GetString(s()));
            Helper.WriteLog(string.Format(s(), Vars.CurrentCustomer.IniName));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.AppCaption));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.StartFolder));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.gInfo.Title));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.gInfo.BaseFolder));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.gInfo.InstallFolder));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.gInfo.CustomSkinsDir));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.gInfo.DocumentsDir));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.gInfo.SavedGamesDir));
            Helper.WriteLog(Vars.Lang.GetString(s(), Vars.gInfo.UserDataDir));

            //Reset
            this.Text = Vars.AppCaption + s() + Vars.gInfo.Title + s() + Vars.CurrentCustomer.LeagueName;

            lblSingle.Text = s();
            ResetProgress();


            //allready DONE
            Application.DoEvents();
            Vars.Log.Append(s());
        }


        /// <summary>
        /// Runs after the constructor and Load have finished, so the series box is filled only once
        /// the form is on screen.
        /// </summary>
        private void frmSyncMain_Shown(object sender, EventArgs e)
        {

            Vars.Log.Append(s());
            Application.DoEvents();
            FillSeriesBox();
            if (Vars.CurrentCustomer != null) Vars.CurrentCustomer.Styling.Apply();

            if (Vars.CurrentCustomer.Announcements)
            {
                var viewers = new List<ViewerInfo>();
                viewers.Add(new ViewerInfo(0, s(), HttpUrlBuilder.GetAnnouncementUrl(), ViewerInfo.ViewerInfoType.Announcement));
                ShowViewer(viewers);
            }

            // In any automatic mode the buttons are disabled and IsRunning is set for the whole
            // run. They are always reset and re-enabled afterwards, even when no series sync takes
            // place.
            if (Vars.IsAutoload || Vars.Silent || Vars.AutoSync)
            {
                lblTotal.Text = Vars.Lang.GetString(s());
                DisableButtons();
                Vars.IsRunning = true;

                if (Vars.Auto_Series.Length > 0 || Vars.AutoSync)
                {
                    bool bReadOnly = bcboCustomer_ReadOnly;
                    if (bReadOnly) cboCustomer_ReadOnly(false);

                    if (bReadOnly) cboCustomer_ReadOnly(true);

                    // When nothing is selected in the series list, the automatic run cannot
                    // proceed, so an error naming Auto_Series is shown and the application exits.
                    if (lstSeries_Selected().Count == 0)
                    {
                        MsgBox.Error(Vars.Lang.GetString(s(), Vars.Auto_Series));
                        Application.Exit();
                        Close();
                        Vars.Log.Append(s());
                        return;
                    }

                    btnCancel.Focus();
                    btnOK.Text = Vars.Lang.GetString(s());
                    // SyncSeries is called directly, so the lines after it run only once the call
                    // returns.
                    var syncer = new Syncer(Vars.CurrentCustomer);
                    syncer.SyncSeries();

                    // The auto password and series are cleared after the run, so a later manual
                    // action does not reuse them.
                    Vars.Auto_Password = s();
                    Vars.Auto_Series = s();
                    btnOK.Text = Vars.Lang.GetString(s());
                    SaveLog();

                    // The application exits only after a run that neither the user nor an error
                    // stopped. Otherwise the window stays open and shows the stop reason in
                    // lblTotal.
                    if (!Vars.IsUserStopped)
                    {
                        if (!Vars.IsErrorStopped)
                        {
                            Vars.Log.Append(s());
                            Application.Exit();
                        }
                    }
                }

                ResetProgress();
                Vars.IsRunning = false;
                EnableButtons();
                if (Vars.IsUserStopped) lblTotal.Text = Vars.Lang.GetString(s());
                // This assignment comes after the user-stopped one, so when both flags are set the
                // error text is the one shown.
                if (Vars.IsErrorStopped) lblTotal.Text = Vars.Lang.GetString(s());
            }

            Application.DoEvents();
            Vars.Log.Append(s());
        }


        #endregion

        #region Customer
        /// <summary>
        /// Returns the selected combo item cast to CustomerInfo, or null when nothing is selected.
        /// The cast throws if the item is some other type.
        /// </summary>
        private CustomerInfo getSelectedCustomer()
        {
            var customer = (CustomerInfo)cboCustomer.SelectedItem;
            if (customer != null)
            {
                return customer;
            }
            else
            {
                return null;
            }
        }

        private void setCustomerByIni(string inifile)
        {
            var customer = Helper.GetCustomerInfoByIniFile(inifile);
            setCustomer(customer);
        }

        /// <summary>
        /// Stores the customer globally and then selects it in the combo box. A null customer
        /// clears the selection by setting the index to -1.
        /// </summary>
        private void setCustomer(CustomerInfo customer)
        {
            Vars.CurrentCustomer = customer;

            if (customer == null)
            {
                cboCustomer.SelectedIndex = -1;
            }
            else
            {
                // When the combo box already shows this exact instance, the index is not
                // reassigned.
                if (cboCustomer.SelectedItem != null && (object)cboCustomer.SelectedItem == (object)Vars.CurrentCustomer)
                {
                    return;
                }

                // The entry is found by reference, not by value, so only the very instance held in
                // cboCustomer.Items matches. For example, if the customer is the third item, idx
                // stops at 2.
                int idx = 0;
                foreach (CustomerInfo _customer in cboCustomer.Items)
                {
                    if ((object)_customer == (object)Vars.CurrentCustomer)
                    {
                        break;
                    }

                    idx++;
                }

                cboCustomer.SelectedIndex = idx;
            }
        }
        #endregion

        #region Form
        /// <summary>
        /// Closes the startup info message, then initializes the menus, and then records the two
        /// sizes between which lstSeries can be resized.
        /// </summary>
        private void frmSyncMain_Load(object sender, EventArgs e)
        {
            FormHelper.Info_Close();
            InitForm();
            lstSeriesMinSize = lstSeries.Size;

            // The maximum height reaches from the list's top to 17 pixels above the start button.
            // The maximum width keeps the list's left margin on both sides: a client width of 800
            // with the list at left 12 gives 776.
            var iHeight = btnStartGame.Top - lstSeries.Top - 17;
            var iWidth = ClientSize.Width - (lstSeries.Left * 2);
            lstSeriesMaxSize = new Size(iWidth, iHeight);

            Vars.Log.Flush();
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Copies the stored settings and Vars flags onto the menu items and sets up the progress
        /// bars, the download submenu and both context menus. It clears IsStartup at the end.
        /// </summary>
        private void InitForm()
        {
            // The log's only column fills the list except for 20 pixels.
            lstLog.Columns[0].Width = lstLog.Width - 20;

            //Language
            mnuLangCustom.Enabled = Vars.Lang.LanguageExists(s());
            mnuLang_SetSelected();

            //Set Checkboxstates
            mnuAutoload.Checked = Vars.IsAutoload;
            mnuPreview.Checked = Vars.IsPreview;

            //Set Connection
            Vars.UseHTTP = Settings.Get(s());
            // Exactly one connection item ends up checked. HTTP takes precedence; otherwise
            // FTP_Active decides between the active and passive FTP items.
            mnuConnectionFTP.Checked = !Vars.UseHTTP && !Vars.FTP_Active;
            mnuConnectionFTPActive.Checked = !Vars.UseHTTP && Vars.FTP_Active;
            mnuConnectionHTTP.Checked = Vars.UseHTTP;

            //Threads
            Vars.NumThreads = Math.Min(Settings.Get(s()), Vars.UseHTTP ? Vars.HttpMaxThreads : Vars.FtpMaxThreads);

            //Init Progressbars
            InitProgressBars();


            //Init Submenu Download
            InitDownloadMenu();


            //Settings
            Vars.ForceChecksums = Settings.Get(s());

            mnuMainServer.Checked = Vars.ForceMasterServer;
            mnuDebugMode.Checked = Vars.Log.IsDebugging;
            mnuCompression.Checked = Vars.UseCompression;
            mnuForceChecksums.Checked = Vars.ForceChecksums;
            mnuDedicatedServerMode.Checked = Vars.UseDediFilter;


            //Externals Sync / Game
            InitContextExternal();

            //Game Contextmenu
            InitContextGame();

            Vars.IsStartup = false;
            Application.DoEvents();
        }

        /// <summary>
        /// The external menu items are enabled only when programs of that kind are known. Each
        /// item's checked state comes from the customer's ini, and a missing key counts as checked.
        /// </summary>
        private void InitContextExternal()
        {

            //External Menü

            mnuContextExternalGame.Enabled = Vars.Externals.HasGamePrograms();
            mnuContextExternalSync.Enabled = Vars.Externals.HasSyncPrograms();
            mnuContextScanUtilitiesOnStartup.Checked = Settings.Get(s(), true);

            if (Vars.CurrentCustomer.Ini.KeyExists(s(), "External_Game"))
            {
                mnuContextExternalGame.Checked = Vars.CurrentCustomer.Ini.ReadBool(s(), "External_Game");
            }
            else
            {
                mnuContextExternalGame.Checked = true;
            }

            if (Vars.CurrentCustomer.Ini.KeyExists(s(), "External_Sync"))
            {
                mnuContextExternalSync.Checked = Vars.CurrentCustomer.Ini.ReadBool(s(), "External_Sync");
            }
            else
            {
                mnuContextExternalSync.Checked = true;
            }
        }

        #endregion


    }
}
