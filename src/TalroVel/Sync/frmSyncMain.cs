/*
 * Main sync window, which picks the customer INI at startup, loads the series list and prepares
 * the UI before the window appears. The constructor resolves the INI file, sets
 * Vars.CurrentCustomer, reads its INI and fetches the series list; if no INI can be resolved or
 * the fetch fails, it exits the application. Load then sets up menus and context menus from saved
 * settings and shared Vars state. Shown fills the series box, may show announcements and, for
 * autoload, silent or auto-sync runs, starts a Syncer at once. Most state lives in the static Vars
 * class rather than on the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using TalroVel.CustomControls;
using TalroVel.Sync.Utils;
using TalroVel.Sync.Files;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Net;


namespace TalroVel.Sync;

public partial class frmSyncMain : Form
{
	private bool bInitListSeries;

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

	private bool blstSeries_ReadOnly;

	private ColumnHeader colData;

	private string sLastSeriesFilter = "";

	private bool bcboCustomer_ReadOnly;

	private int ctxSeries;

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

	/// <summary>
	/// Holds the last 10 transfer-speed samples, the basis for a smoothed speed rather than a
	/// single jumpy reading.
	/// </summary>
	private FifoBuffer<double> _FiFoSpeed = new FifoBuffer<double>(10);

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

	private double _AvgSpeed;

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

	/// <summary>
	/// Captured in Load from the designer size of lstSeries; together with lstSeriesMaxSize it
	/// gives the two sizes the list can be switched between.
	/// </summary>
	private System.Drawing.Size lstSeriesMinSize;

	/// <summary>
	/// Computed once in Load from the positions of btnStartGame and lstSeries, so it does not
	/// follow later changes to the form size.
	/// </summary>
	private System.Drawing.Size lstSeriesMaxSize;

	private ToolStripMenuItem mnuDowngradeBeta;

	private ContextMenuStrip contextExternal;

	private ToolStripMenuItem mnuContextExternalGame;

	private ToolStripMenuItem mnuContextExternalSync;

	private ToolStripMenuItem mnuContextScanUtilitiesOnStartup;

	internal CustomButton btnAssignGameLocation;

	private IContainer components;

	public frmSyncMain()
	{
		// Vars.frmSync is set before InitializeComponent and the rest of startup, so any code
		// reached from here that uses Vars.frmSync already finds this instance.
		Vars.Log.Append("frmMain() - Start");
		Vars.frmSync = this;
		Vars.IsStartup = true;
		Vars.Log.Append("Initializing Form...");
		InitializeComponent();
		Application.DoEvents();
		FormHelper.Info_SetMessage(Vars.Lang.GetString("State_Loading", Array.Empty<object>()));
		// Only the whole hours of the UTC offset are kept, so an offset of +5:30 gives 5.
		TimeSpan timeSpan = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
		Vars.dTimezone = timeSpan.Hours;
		bool flag = DateTime.Now.IsDaylightSavingTime();
		Vars.Log.Append("Timezone difference: " + ((Vars.dTimezone >= 0.0) ? "+" : "") + Vars.dTimezone + " - Daylight Saving Time: " + flag);
		// During daylight saving time one hour is taken off. For example, an offset of +2 under
		// DST becomes dTimezone 1, which leaves the standard-time offset.
		if (flag)
		{
			Vars.dTimezone -= 1.0;
		}
		Vars.Log.Append("Loading language file...");
		Vars.PassString = Vars.Lang.GetStringIf("String_Password", true, "String_Password", "PWD");
		Vars.SteamString = Vars.Lang.GetStringIf("String_Steam", true, "String_Password", "PWD");
		Vars.UseDediFilter = Settings.Get(Settings.Option.File_DediFilter);
		// The INI is chosen in this order: an existing Vars.IniFile, then the default INI when an
		// auto series was requested, then the customer INI saved in settings. Any empty result
		// falls back to the default INI.
		if (Vars.IniFile.Length > 0 && IOHelper.FileExists(Vars.IniFile))
		{
			Vars.Log.Append("INI exists: " + Vars.IniFile);
		}
		else if (Vars.Auto_Series.Length > 0)
		{
			Vars.IniFile = Vars.DefaultIniFile;
		}
		else
		{
			Vars.IniFile = Settings.Get(Settings.Option.File_SelectedCustomerIni);
			Vars.Log.Append("Selected INI file: " + Vars.IniFile);
		}
		if (Vars.IniFile.Length == 0)
		{
			Vars.IniFile = Vars.DefaultIniFile;
		}
		// A missing INI is not fatal while customers are known, because the first customer is used
		// instead. With no customers there is nothing to sync, so the form closes and the
		// application exits.
		if (!IOHelper.FileExists(Vars.IniFile))
		{
			if (Vars.listCustomers.Count > 0)
			{
				Vars.CurrentCustomer = Helper.GetFirstCustomer();
			}
			else
			{
				Vars.Log.Append("INI not existing: " + Vars.IniFile + ", exiting!");
				MsgBox.Error(Vars.Lang.GetString("Err_Ini_NotFOund", new object[1] { Vars.IniFile }));
				Vars.Log.Append("frmMain() - End");
				Close();
				Application.Exit();
				return;
			}
		}
		else
		{
			Vars.CurrentCustomer = Helper.GetCustomerInfoByIniFile(Vars.IniFile);
		}
		// Reads the INI of whichever customer was resolved above, so CurrentCustomer must be
		// non-null at this point.
		ReadIni(Vars.CurrentCustomer.Ini);
		Application.DoEvents();
		FormHelper.Info_SetMessage(Vars.Lang.GetString("State_Loading_TransferList", Array.Empty<object>()));
		// If the series list cannot be fetched, startup stops here and the application exits.
		if (!fetch_Serieslist())
		{
			Application.Exit();
			Close();
			Vars.Log.Append("frmMain() - End");
			return;
		}
		FormHelper.Info_SetMessage(Vars.Lang.GetString("State_Loading", Array.Empty<object>()));
		FillCustomerBox();
		setCustomer(Vars.CurrentCustomer);
		Application.DoEvents();
		btnStartGame.Visible = Vars.gInfo.CanBeStarted;
		// When the game itself cannot be started but its dedicated server can, the dedicated
		// filter is forced on and saved, so later runs start in that mode.
		if (!Vars.gInfo.CanBeStarted && Vars.gInfo.DediCanBeStarted)
		{
			Vars.UseDediFilter = true;
			Settings.Set(Settings.Option.File_DediFilter, val: true);
		}
		btnStartGame.Text = Vars.Lang.GetString("String_StartGame", Vars.gInfo.Title);
		// The suffix is added only when both the filter is on and a dedicated server can be
		// started, so the button text matches what the button will launch.
		if (Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted)
		{
			btnStartGame.Text += Strings.DedicatedServerStarterSuffix;
		}
		btnSaveLog.Enabled = false;
		mnuDebugMode.Checked = Settings.Get(Settings.Option.File_DebugMode);
		mnuVerifySync.Checked = Settings.Get(Settings.Option.File_VerifySync);
		Vars.FTP_MinPort = Settings.Get(Settings.Option.File_ActiveFTP_MinPort);
		Vars.FTP_MaxPort = Settings.Get(Settings.Option.File_ActiveFTP_MaxPort);
		FormHelper.Info_SetMessage(Vars.Lang.GetString("State_Ready", Array.Empty<object>()));
		Helper.WriteLog(string.Format(Strings.State_Server_Selected, Vars.CurrentCustomer.IniName));
		Helper.WriteLog(Vars.Lang.GetString("State_AppVersion", Vars.AppCaption));
		Helper.WriteLog(Vars.Lang.GetString("State_StartFolder", Vars.StartFolder));
		Helper.WriteLog(Vars.Lang.GetString("State_Game", Vars.gInfo.Title));
		Helper.WriteLog(Vars.Lang.GetString("State_Folder_Install", Vars.gInfo.BaseFolder));
		Helper.WriteLog(Vars.Lang.GetString("State_Folder_Exe", Vars.gInfo.InstallFolder));
		Helper.WriteLog(Vars.Lang.GetString("State_Folder_Skin", Vars.gInfo.CustomSkinsDir));
		Helper.WriteLog(Vars.Lang.GetString("State_Folder_Docs", Vars.gInfo.DocumentsDir));
		Helper.WriteLog(Vars.Lang.GetString("State_Folder_Saved", Vars.gInfo.SavedGamesDir));
		Helper.WriteLog(Vars.Lang.GetString("State_Folder_UserData", Vars.gInfo.UserDataDir));
		Text = Vars.AppCaption + " - " + Vars.gInfo.Title + " - " + Vars.CurrentCustomer.LeagueName;
		lblSingle.Text = "";
		ResetProgress();
		Application.DoEvents();
		Vars.Log.Append("frmMain() - End");
	}

	private void frmSyncMain_Shown(object sender, EventArgs e)
	{
		Vars.Log.Append("frmMain_Shown() - Start");
		Application.DoEvents();
		FillSeriesBox();
		if (Vars.CurrentCustomer != null)
		{
			Vars.CurrentCustomer.Styling.Apply();
		}

		if (Vars.CurrentCustomer.Announcements)
		{
			var viewers = new List<ViewerInfo>
			{
				new ViewerInfo(0, "", HttpUrlBuilder.GetAnnouncementUri(), ViewerInfo.ViewerInfoType.Announcement)
			};
			ShowViewer(viewers);
		}

		// Any of autoload, silent or auto-sync puts the form into running state and disables the
		// buttons until the block below ends.
		if (Vars.IsAutoload || Vars.Silent || Vars.AutoSync)
		{
			lblTotal.Text = Vars.Lang.GetString("State_Loading_TransferList");
			DisableButtons();
			Vars.IsRunning = true;
			if (Vars.Auto_Series.Length > 0 || Vars.AutoSync)
			{
				bool flag = bcboCustomer_ReadOnly;
				if (flag)
				{
					cboCustomer_ReadOnly(val: false);
				}
				if (flag)
				{
					cboCustomer_ReadOnly(val: true);
				}
				// If no series is selected for an automatic run, an error is shown and the
				// application exits without syncing.
				if (lstSeries_Selected().Count == 0)
				{
					MsgBox.Error(Vars.Lang.GetString("Err_Auto_No_Series_Found", Vars.Auto_Series));
					Application.Exit();
					Close();
					Vars.Log.Append("frmMain_Shown() - End");
					return;
				}
				btnCancel.Focus();
				btnOK.Text = Vars.Lang.GetString("Button_Cancel");
				Syncer syncer = new Syncer(Vars.CurrentCustomer);
				syncer.SyncSeries();
				// The auto series and password are cleared after the run, so a later manual sync
				// does not reuse them.
				Vars.Auto_Password = "";
				Vars.Auto_Series = "";
				btnOK.Text = Vars.Lang.GetString("Button_SyncStart");
				SaveLog();
				// The application exits only after a clean run. After a user or error stop it
				// stays open and the status text below tells which stop happened.
				if (!Vars.IsUserStopped && !Vars.IsErrorStopped)
				{
					Vars.Log.Append("frmMain_Shown() - End");
					Application.Exit();
				}
			}
			ResetProgress();
			Vars.IsRunning = false;
			EnableButtons();
			if (Vars.IsUserStopped)
			{
				lblTotal.Text = Vars.Lang.GetString("Info_Syncer_UserStopped");
			}
			if (Vars.IsErrorStopped)
			{
				lblTotal.Text = Vars.Lang.GetString("Info_ErrorStopped");
			}
		}
		Application.DoEvents();
		Vars.Log.Append("frmMain_Shown() - End");
	}

	private CustomerInfo getSelectedCustomer()
	{
		// Returns null both when nothing is selected and when the selected item is not a
		// CustomerInfo.
		if (cboCustomer.SelectedItem is CustomerInfo result)
		{
			return result;
		}
		return null;
	}

	private void setCustomerByIni(string inifile)
	{
		setCustomer(Helper.GetCustomerInfoByIniFile(inifile));
	}

	private void setCustomer(CustomerInfo customer)
	{
		Vars.CurrentCustomer = customer;
		// A null customer clears the combo selection, which keeps Vars.CurrentCustomer and the
		// combo box consistent.
		if (customer == null)
		{
			cboCustomer.SelectedIndex = -1;
			return;
		}
		// Returns early when the combo already shows this exact instance, which avoids changing
		// SelectedIndex and firing its change events for nothing.
		if (cboCustomer.SelectedItem is CustomerInfo customerInfo && (object)customerInfo == Vars.CurrentCustomer)
		{
			return;
		}
		int selectedIndex = 0;
		// Matches by reference, not by value, and counts items until the match. For items [A, B,
		// C] and current customer B, the result is index 1.
		foreach (object item in cboCustomer.Items)
		{
			if ((object)(CustomerInfo)item == Vars.CurrentCustomer)
			{
				break;
			}
			selectedIndex++;
		}
		cboCustomer.SelectedIndex = selectedIndex;
	}

	private void frmSyncMain_Load(object sender, EventArgs e)
	{
		// The startup info message shown during construction is closed before the form finishes
		// loading.
		FormHelper.Info_Close();
		InitForm();
		lstSeriesMinSize = lstSeries.Size;
		// The largest list height ends 17 pixels above the start button, and its width leaves the
		// list's left margin on both sides. With a client width of 800 and a left of 12, the width
		// is 776.
		int height = btnStartGame.Top - lstSeries.Top - 17;
		int width = (this.ClientSize.Width - (lstSeries.Left * 2));
		lstSeriesMaxSize = new System.Drawing.Size(width, height);
		Vars.Log.Flush();
	}

	private void InitForm()
	{
		// The single log column is made 20 pixels narrower than the list.
		lstLog.Columns[0].Width = lstLog.Width - 20;
		mnuLangCustom.Enabled = Vars.Lang.LanguageExists("custom");

		mnuLang_SetSelected();
		mnuAutoload.Checked = Vars.IsAutoload;
		mnuPreview.Checked = Vars.IsPreview;
		Vars.UseHTTP = Settings.Get(Settings.Option.File_UseHTTP);
		// The three connection items are kept mutually exclusive: passive FTP, active FTP and
		// HTTP. Only one is checked for any combination of UseHTTP and FTP_Active.
		mnuConnectionFTP.Checked = (!Vars.UseHTTP && !Vars.FTP_Active);
		mnuConnectionFTPActive.Checked = (!Vars.UseHTTP && Vars.FTP_Active);
		mnuConnectionHTTP.Checked = Vars.UseHTTP;
		// The saved thread count is capped at the maximum for the current protocol. For example, a
		// saved 8 with an HTTP maximum of 4 gives 4 threads.
		Vars.NumThreads = Math.Min(Vars.UseHTTP ? Vars.HttpMaxThreads : Vars.FtpMaxThreads, Settings.Get(Settings.Option.File_Threads));
		// Runs after NumThreads is set, since the progress bars and download menu are prepared
		// from the current settings.
		InitProgressBars();
		InitDownloadMenu();
		Vars.ForceChecksums = Settings.Get(Settings.Option.File_ForceChecksums);
		mnuMainServer.Checked = Vars.ForceMasterServer;
		mnuDebugMode.Checked = Vars.Log.IsDebugging;
		mnuCompression.Checked = Vars.UseCompression;
		mnuForceChecksums.Checked = Vars.ForceChecksums;
		mnuDedicatedServerMode.Checked = Vars.UseDediFilter;
		InitContextExternal();
		InitContextGame();
		// Ends the startup phase that the constructor began by setting IsStartup to true.
		Vars.IsStartup = false;
		Application.DoEvents();
	}

	private void InitContextExternal()
	{
		// Each external-program entry is enabled only when programs of that kind exist.
		mnuContextExternalGame.Enabled = Vars.Externals.HasGamePrograms();
		mnuContextExternalSync.Enabled = Vars.Externals.HasSyncPrograms();
		mnuContextScanUtilitiesOnStartup.Checked = Settings.Get(Settings.Option.MenuUtilsScanOnLoad, val: true);
		// The checked state comes from the customer INI's External section and defaults to checked
		// when the key is missing.
		if (Vars.CurrentCustomer.Ini.KeyExists("External", "IsGame"))
		{
			mnuContextExternalGame.Checked = Vars.CurrentCustomer.Ini.ReadBool("External", "IsGame");
		}
		else
		{
			mnuContextExternalGame.Checked = true;
		}
		if (Vars.CurrentCustomer.Ini.KeyExists("External", "IsSync"))
		{
			mnuContextExternalSync.Checked = Vars.CurrentCustomer.Ini.ReadBool("External", "IsSync");
		}
		else
		{
			mnuContextExternalSync.Checked = true;
		}
	}
}
