#region ' Imports '

#region ' Standard '

using System;
using System.Windows.Forms;
using System.Drawing;

#endregion

#region ' Custom '

using TalroVel.CustomControls;

#endregion

#endregion

namespace TalroVel.Sync {

	public partial class frmSyncMain : Form {

		#region ' Variables '

		#region ' Buttons '

		public CustomMenuButton btnExternal;
		public CustomMenuButton btnStartGame;

		#endregion

		#region ' Context Menus '

		public ContextMenuStrip contextExternal;
		public ContextMenuStrip contextGame;
		public ContextMenuStrip contextSeries;
		private System.ComponentModel.IContainer components;

		#endregion

		#region ' Labels '

		public Label lblDelete;
		public Label lblDebugMode;
		public Label lblNumThreads;
		public Label lblPreview;
		public Label lblServer;
		public Label lblUseCompression;
		public Label lblUseDediFilter;

		#endregion

		#region ' List and Array '

		public ListView lstSeries;

		#endregion

		#region ' ListViewItems and ListViews '

		public ListView lstLog;

		#endregion

		#region ' Labels '

		public Label lblSingle;
		public Label lblTotal;

		#endregion

		#region ' MenuStrip '

		public MenuStrip menuStrip1;

		#endregion

		#region ' Menus '

		public ToolStripMenuItem mnuAbout;
		public ToolStripMenuItem mnuAutoload;
		public ToolStripMenuItem mnuCheckNewVersion;
		public ToolStripMenuItem mnuCheckBeta;
		public ToolStripMenuItem mnuClearCache;
		public ToolStripMenuItem mnuCompression;
		public ToolStripMenuItem mnuConnectionFTP;
		public ToolStripMenuItem mnuConnectionFTPActive;
		public ToolStripMenuItem mnuConnectionHTTP;
		public ToolStripMenuItem mnuConnectionType;
		public ToolStripMenuItem mnuContextExternalGame;
		public ToolStripMenuItem mnuContextExternalSync;
		public ToolStripMenuItem mnuContextGameOption;
		public ToolStripMenuItem mnuContextGameJoin;
		public ToolStripMenuItem mnuContextGameProfile;
		public ToolStripMenuItem mnuContextGameSetServerPassword;
		public ToolStripMenuItem mnuContextScanUtilitiesOnStartup;
		public ToolStripMenuItem mnuDebugMode;
		public ToolStripMenuItem mnuDedicatedServerMode;
		public ToolStripMenuItem mnuDowngradeBeta;
		public ToolStripMenuItem mnuDownload1;
		public ToolStripMenuItem mnuDownload2;
		public ToolStripMenuItem mnuDownload3;
		public ToolStripMenuItem mnuDownload4;
		public ToolStripMenuItem mnuFTPActiveEditPortrange;
		public ToolStripMenuItem mnuForceChecksums;
		public ToolStripMenuItem mnuHelp;
		public ToolStripMenuItem mnuInfo;
		public ToolStripMenuItem mnuLang;
		public ToolStripMenuItem mnuLangCustom;
		public ToolStripMenuItem mnuLangDE;
		public ToolStripMenuItem mnuLangEE;
		public ToolStripMenuItem mnuLangEN;
		public ToolStripMenuItem mnuLangES;
		public ToolStripMenuItem mnuLangFR;
		public ToolStripMenuItem mnuLangGL;
		public ToolStripMenuItem mnuLangIT;
		public ToolStripMenuItem mnuLangNL;
		public ToolStripMenuItem mnuLangNO;
		public ToolStripMenuItem mnuLangPL;
		public ToolStripMenuItem mnuLangPT;
		public ToolStripMenuItem mnuLangSE;
		public ToolStripMenuItem mnuMainServer;
		public ToolStripMenuItem mnuNumThreads;
		public ToolStripMenuItem mnuPreview;
		public ToolStripMenuItem mnuProtectedFilesInfo;
		public ToolStripMenuItem mnuOptions;
		public ToolStripMenuItem mnuSelection;
		public ToolStripMenuItem mnuSelectAll;
		public ToolStripMenuItem mnuSelectInvert;
		public ToolStripMenuItem mnuSelectNone;
		public ToolStripMenuItem mnuSeriesDelete;
		public ToolStripMenuItem mnuSeriesFilter;
		public ToolStripMenuItem mnuSeriesFilterClear;
		public ToolStripMenuItem mnuVerifySync;
		public ToolStripMenuItem mnuViewChangeLogContext;
		public ToolStripMenuItem mnuViewReadmeContext;
		public ToolStripSeparator toolStripSeparator1;
		public ToolStripSeparator toolStripSeparator3;
		public ToolStripSeparator toolStripSeparator4;

		#endregion

		#region ' Progress Controls '

		public CustomProgressBar progressSingle1;
		public CustomProgressBar progressSingle2;
		public CustomProgressBar progressSingle3;
		public CustomProgressBar progressSingle4;
		public CustomProgressBar progressTotal;

		#endregion

		public ToolTip tt;

		#endregion

		#region ' Form Controls '

		public CustomButton btnAssignGameLocation;
		public CustomButton btnCancel;
		public CustomButton btnGetSeries;
		public CustomButton btnOK;
		public CustomButton btnResize;
		public CustomButton btnSaveLog;
		public CustomButton btnShowLog;
		public ColumnHeader colData;
		public ColumnHeader columnHeader1;
		public ComboBox cboCustomer;
		public FlowLayoutPanel flowLayoutPanel1;
		public GroupBox grpStatus;
		public Label label10;
		public Label label2;
		public Label label3;
		public Label label4;
		public Label label6;
		public Label label7;
		public Label label8;
		public Label label9;
		public Label lblFilesRemaining;
		public Label lblFilesTransferred;
		public Label lblFilesUnzip;
		public Label lblSizeRemaining;
		public Label lblSizeTransferred;
		public Label lblSizeUnzip;
		public Label lblTimeRemaining;
		public Label lblTotalFiles;
		public Label lblTotalSize;
		public Label lblTransSpeed;

		#endregion

		#region ' Designer '

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			progressTotal = new CustomProgressBar();
			lblTotal = new Label();
			progressSingle1 = new CustomProgressBar();
			lblSingle = new Label();
			grpStatus = new GroupBox();
			lstLog = new ListView();
			colData = new ColumnHeader();
			lblSizeUnzip = new Label();
			lblFilesUnzip = new Label();
			label9 = new Label();
			label6 = new Label();
			lblTimeRemaining = new Label();
			label3 = new Label();
			lblTransSpeed = new Label();
			lblSizeRemaining = new Label();
			lblFilesRemaining = new Label();
			label10 = new Label();
			lblSizeTransferred = new Label();
			label8 = new Label();
			lblFilesTransferred = new Label();
			label7 = new Label();
			label4 = new Label();
			lblTotalSize = new Label();
			lblTotalFiles = new Label();
			label2 = new Label();
			progressSingle2 = new CustomProgressBar();
			progressSingle3 = new CustomProgressBar();
			progressSingle4 = new CustomProgressBar();
			menuStrip1 = new MenuStrip();
			mnuLang = new ToolStripMenuItem();
			mnuLangDE = new ToolStripMenuItem();
			mnuLangEE = new ToolStripMenuItem();
			mnuLangEN = new ToolStripMenuItem();
			mnuLangES = new ToolStripMenuItem();
			mnuLangFR = new ToolStripMenuItem();
			mnuLangGL = new ToolStripMenuItem();
			mnuLangIT = new ToolStripMenuItem();
			mnuLangNL = new ToolStripMenuItem();
			mnuLangNO = new ToolStripMenuItem();
			mnuLangPL = new ToolStripMenuItem();
			mnuLangPT = new ToolStripMenuItem();
			mnuLangSE = new ToolStripMenuItem();
			mnuLangCustom = new ToolStripMenuItem();
			mnuOptions = new ToolStripMenuItem();
			mnuAutoload = new ToolStripMenuItem();
			mnuPreview = new ToolStripMenuItem();
			mnuMainServer = new ToolStripMenuItem();
			mnuConnectionType = new ToolStripMenuItem();
			mnuConnectionFTP = new ToolStripMenuItem();
			mnuConnectionFTPActive = new ToolStripMenuItem();
			mnuFTPActiveEditPortrange = new ToolStripMenuItem();
			mnuConnectionHTTP = new ToolStripMenuItem();
			mnuNumThreads = new ToolStripMenuItem();
			mnuDownload1 = new ToolStripMenuItem();
			mnuDownload2 = new ToolStripMenuItem();
			mnuDownload3 = new ToolStripMenuItem();
			mnuDownload4 = new ToolStripMenuItem();
			mnuCompression = new ToolStripMenuItem();
			mnuForceChecksums = new ToolStripMenuItem();
			mnuVerifySync = new ToolStripMenuItem();
			mnuDedicatedServerMode = new ToolStripMenuItem();
			mnuProtectedFilesInfo = new ToolStripMenuItem();
			mnuClearCache = new ToolStripMenuItem();
			toolStripSeparator3 = new ToolStripSeparator();
			mnuDebugMode = new ToolStripMenuItem();
			mnuSelection = new ToolStripMenuItem();
			mnuSelectAll = new ToolStripMenuItem();
			mnuSelectNone = new ToolStripMenuItem();
			mnuSelectInvert = new ToolStripMenuItem();
			toolStripSeparator4 = new ToolStripSeparator();
			mnuSeriesFilter = new ToolStripMenuItem();
			mnuSeriesFilterClear = new ToolStripMenuItem();
			mnuInfo = new ToolStripMenuItem();
			mnuCheckNewVersion = new ToolStripMenuItem();
			mnuDowngradeBeta = new ToolStripMenuItem();
			mnuCheckBeta = new ToolStripMenuItem();
			mnuAbout = new ToolStripMenuItem();
			mnuHelp = new ToolStripMenuItem();
			cboCustomer = new ComboBox();
			lstSeries = new ListView();
			columnHeader1 = new ColumnHeader();
			contextSeries = new ContextMenuStrip(components);
			mnuViewChangeLogContext = new ToolStripMenuItem();
			mnuViewReadmeContext = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			mnuSeriesDelete = new ToolStripMenuItem();
			tt = new ToolTip(components);
			btnAssignGameLocation = new CustomButton();
			btnShowLog = new CustomButton();
			btnSaveLog = new CustomButton();
			btnStartGame = new CustomMenuButton();
			contextGame = new ContextMenuStrip(components);
			mnuContextGameProfile = new ToolStripMenuItem();
			mnuContextGameOption = new ToolStripMenuItem();
			mnuContextGameJoin = new ToolStripMenuItem();
			mnuContextGameSetServerPassword = new ToolStripMenuItem();
			btnOK = new CustomButton();
			btnCancel = new CustomButton();
			btnGetSeries = new CustomButton();
			btnExternal = new CustomMenuButton();
			contextExternal = new ContextMenuStrip(components);
			mnuContextExternalGame = new ToolStripMenuItem();
			mnuContextExternalSync = new ToolStripMenuItem();
			mnuContextScanUtilitiesOnStartup = new ToolStripMenuItem();
			flowLayoutPanel1 = new FlowLayoutPanel();
			lblServer = new Label();
			lblDelete = new Label();
			lblPreview = new Label();
			lblNumThreads = new Label();
			lblUseCompression = new Label();
			lblUseDediFilter = new Label();
			lblDebugMode = new Label();
			btnResize = new CustomButton();
			grpStatus.SuspendLayout();
			menuStrip1.SuspendLayout();
			contextSeries.SuspendLayout();
			contextGame.SuspendLayout();
			contextExternal.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			SuspendLayout();

			// progressTotal
			progressTotal.BackColor = Color.FromArgb(50, 50, 50);
			progressTotal.ForeColor = Color.FromArgb(0, 186, 255);
			progressTotal.GradientBackColor = 20;
			progressTotal.GradientForeColor = 30;
			progressTotal.InnerPadding = 1;
			progressTotal.Location = new Point(17, 395);
			progressTotal.Margin = new Padding(4);
			progressTotal.Name = StringTable.ProgressTotalName();
			progressTotal.Size = new Size(679, 20);
			progressTotal.TabIndex = 2;
			progressTotal.Vertical = false;

			// lblTotal
			lblTotal.AutoEllipsis = true;
			lblTotal.BackColor = Color.Transparent;
			lblTotal.Font = new Font(StringTable.FontName(), 8.25f);
			lblTotal.ForeColor = Color.White;
			lblTotal.Location = new Point(17, 378);
			lblTotal.Margin = new Padding(4, 0, 4, 0);
			lblTotal.Name = StringTable.LblTotalName();
			lblTotal.Size = new Size(681, 16);
			lblTotal.TabIndex = 5;
			lblTotal.Text = StringTable.LblTotalName();

			// progressSingle1
			progressSingle1.BackColor = Color.FromArgb(50, 50, 50);
			progressSingle1.ForeColor = Color.FromArgb(0, 186, 255);
			progressSingle1.GradientBackColor = 20;
			progressSingle1.GradientForeColor = 30;
			progressSingle1.InnerPadding = 1;
			progressSingle1.Location = new Point(17, 434);
			progressSingle1.Margin = new Padding(0);
			progressSingle1.Name = StringTable.ProgressSingle1Name();
			progressSingle1.Size = new Size(679, 6);
			progressSingle1.Style = ProgressBarStyle.Continuous;
			progressSingle1.TabIndex = 14;
			progressSingle1.Vertical = false;

			// lblSingle
			lblSingle.AutoEllipsis = true;
			lblSingle.BackColor = Color.Transparent;
			lblSingle.Font = new Font(StringTable.FontName(), 8.25f);
			lblSingle.ForeColor = Color.White;
			lblSingle.Location = new Point(17, 418);
			lblSingle.Margin = new Padding(4, 0, 4, 0);
			lblSingle.Name = StringTable.LblSingleName();
			lblSingle.Size = new Size(679, 16);
			lblSingle.TabIndex = 15;
			lblSingle.Text = StringTable.LblSingleText();

			// grpStatus
			grpStatus.BackColor = Color.Transparent;
			grpStatus.Controls.Add(lstLog);
			grpStatus.Controls.Add(lblSizeUnzip);
			grpStatus.Controls.Add(lblFilesUnzip);
			grpStatus.Controls.Add(label9);
			grpStatus.Controls.Add(label6);
			grpStatus.Controls.Add(lblTimeRemaining);
			grpStatus.Controls.Add(label3);
			grpStatus.Controls.Add(lblTransSpeed);
			grpStatus.Controls.Add(lblSizeRemaining);
			grpStatus.Controls.Add(lblFilesRemaining);
			grpStatus.Controls.Add(label10);
			grpStatus.Controls.Add(lblSizeTransferred);
			grpStatus.Controls.Add(label8);
			grpStatus.Controls.Add(lblFilesTransferred);
			grpStatus.Controls.Add(label7);
			grpStatus.Controls.Add(label4);
			grpStatus.Controls.Add(lblTotalSize);
			grpStatus.Controls.Add(lblTotalFiles);
			grpStatus.Controls.Add(label2);
			grpStatus.Font = new Font(StringTable.FontName(), 8.25f);
			grpStatus.ForeColor = Color.White;
			grpStatus.Location = new Point(17, 239);
			grpStatus.Margin = new Padding(4);
			grpStatus.Name = StringTable.GrpStatusName();
			grpStatus.Padding = new Padding(4);
			grpStatus.Size = new Size(677, 119);
			grpStatus.TabIndex = 32;
			grpStatus.TabStop = false;
			grpStatus.Text = StringTable.GrpStatusText();

			// lstLog
			lstLog.AutoArrange = false;
			lstLog.BackColor = Color.Black;
			lstLog.BorderStyle = BorderStyle.None;
			lstLog.Columns.AddRange(new ColumnHeader[] { colData });
			lstLog.ForeColor = Color.White;
			lstLog.FullRowSelect = true;
			lstLog.HeaderStyle = ColumnHeaderStyle.None;
			lstLog.HideSelection = false;
			lstLog.Location = new Point(-1, 1);
			lstLog.Margin = new Padding(4);
			lstLog.MultiSelect = false;
			lstLog.Name = StringTable.LstLogName();
			lstLog.ShowGroups = false;
			lstLog.ShowItemToolTips = true;
			lstLog.Size = new Size(679, 119);
			lstLog.TabIndex = 11;
			lstLog.Tag = StringTable.LstLogTag();
			lstLog.UseCompatibleStateImageBehavior = false;
			lstLog.View = View.Details;

			// colData
			colData.Width = 509;

			// lblSizeUnzip
			lblSizeUnzip.ForeColor = Color.White;
			lblSizeUnzip.Location = new Point(401, 64);
			lblSizeUnzip.Margin = new Padding(4, 0, 4, 0);
			lblSizeUnzip.Name = StringTable.LblSizeUnzipName();
			lblSizeUnzip.Size = new Size(161, 16);
			lblSizeUnzip.TabIndex = 49;
			lblSizeUnzip.Text = StringTable.StatusValueText();
			lblSizeUnzip.TextAlign = ContentAlignment.MiddleLeft;

			// lblFilesUnzip
			lblFilesUnzip.ForeColor = Color.White;
			lblFilesUnzip.Location = new Point(401, 41);
			lblFilesUnzip.Margin = new Padding(4, 0, 4, 0);
			lblFilesUnzip.Name = StringTable.LblFilesUnzipName();
			lblFilesUnzip.Size = new Size(93, 16);
			lblFilesUnzip.TabIndex = 48;
			lblFilesUnzip.Text = StringTable.StatusValueText();
			lblFilesUnzip.TextAlign = ContentAlignment.MiddleLeft;

			// label9
			label9.AutoSize = true;
			label9.ForeColor = Color.White;
			label9.Location = new Point(401, 17);
			label9.Margin = new Padding(4, 0, 4, 0);
			label9.Name = StringTable.Label9Name();
			label9.Size = new Size(98, 17);
			label9.TabIndex = 47;
			label9.Text = StringTable.Label9Text();

			// label6
			label6.AutoSize = true;
			label6.Font = new Font(StringTable.FontName(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			label6.ForeColor = Color.White;
			label6.Location = new Point(277, 87);
			label6.Margin = new Padding(4, 0, 4, 0);
			label6.Name = StringTable.Label6Name();
			label6.Size = new Size(85, 17);
			label6.TabIndex = 46;
			label6.Text = StringTable.Label6Text();

			// lblTimeRemaining
			lblTimeRemaining.Font = new Font(StringTable.FontName(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblTimeRemaining.ForeColor = Color.White;
			lblTimeRemaining.Location = new Point(401, 87);
			lblTimeRemaining.Margin = new Padding(4, 0, 4, 0);
			lblTimeRemaining.Name = StringTable.LblTimeRemainingName();
			lblTimeRemaining.Size = new Size(228, 16);
			lblTimeRemaining.TabIndex = 45;
			lblTimeRemaining.Text = StringTable.StatusValueText();
			lblTimeRemaining.TextAlign = ContentAlignment.MiddleLeft;

			// label3
			label3.AutoSize = true;
			label3.Font = new Font(StringTable.FontName(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			label3.ForeColor = Color.White;
			label3.Location = new Point(11, 87);
			label3.Margin = new Padding(4, 0, 4, 0);
			label3.Name = StringTable.Label3Name();
			label3.Size = new Size(124, 17);
			label3.TabIndex = 44;
			label3.Text = StringTable.Label3Text();

			// lblTransSpeed
			lblTransSpeed.Font = new Font(StringTable.FontName(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblTransSpeed.ForeColor = Color.White;
			lblTransSpeed.Location = new Point(155, 87);
			lblTransSpeed.Margin = new Padding(4, 0, 4, 0);
			lblTransSpeed.Name = StringTable.LblTransSpeedName();
			lblTransSpeed.Size = new Size(120, 16);
			lblTransSpeed.TabIndex = 43;
			lblTransSpeed.Text = StringTable.StatusValueText();
			lblTransSpeed.TextAlign = ContentAlignment.MiddleLeft;

			// lblSizeRemaining
			lblSizeRemaining.ForeColor = Color.White;
			lblSizeRemaining.Location = new Point(572, 64);
			lblSizeRemaining.Margin = new Padding(4, 0, 4, 0);
			lblSizeRemaining.Name = StringTable.LblSizeRemainingName();
			lblSizeRemaining.Size = new Size(93, 16);
			lblSizeRemaining.TabIndex = 42;
			lblSizeRemaining.Text = StringTable.StatusValueText();
			lblSizeRemaining.TextAlign = ContentAlignment.MiddleLeft;

			// lblFilesRemaining
			lblFilesRemaining.ForeColor = Color.White;
			lblFilesRemaining.Location = new Point(572, 41);
			lblFilesRemaining.Margin = new Padding(4, 0, 4, 0);
			lblFilesRemaining.Name = StringTable.LblFilesRemainingName();
			lblFilesRemaining.Size = new Size(93, 16);
			lblFilesRemaining.TabIndex = 41;
			lblFilesRemaining.Text = StringTable.StatusValueText();
			lblFilesRemaining.TextAlign = ContentAlignment.MiddleLeft;

			// label10
			label10.AutoSize = true;
			label10.ForeColor = Color.White;
			label10.Location = new Point(572, 17);
			label10.Margin = new Padding(4, 0, 4, 0);
			label10.Name = StringTable.Label10Name();
			label10.Size = new Size(35, 17);
			label10.TabIndex = 40;
			label10.Text = StringTable.Label10Text();

			// lblSizeTransferred
			lblSizeTransferred.ForeColor = Color.White;
			lblSizeTransferred.Location = new Point(277, 64);
			lblSizeTransferred.Margin = new Padding(4, 0, 4, 0);
			lblSizeTransferred.Name = StringTable.LblSizeTransferredName();
			lblSizeTransferred.Size = new Size(93, 16);
			lblSizeTransferred.TabIndex = 39;
			lblSizeTransferred.Text = StringTable.StatusValueText();
			lblSizeTransferred.TextAlign = ContentAlignment.MiddleLeft;

			// label8
			label8.AutoSize = true;
			label8.ForeColor = Color.White;
			label8.Location = new Point(155, 17);
			label8.Margin = new Padding(4, 0, 4, 0);
			label8.Name = StringTable.Label8Name();
			label8.Size = new Size(54, 17);
			label8.TabIndex = 38;
			label8.Text = StringTable.Label8Text();

			// lblFilesTransferred
			lblFilesTransferred.ForeColor = Color.White;
			lblFilesTransferred.Location = new Point(277, 41);
			lblFilesTransferred.Margin = new Padding(4, 0, 4, 0);
			lblFilesTransferred.Name = StringTable.LblFilesTransferredName();
			lblFilesTransferred.Size = new Size(93, 16);
			lblFilesTransferred.TabIndex = 37;
			lblFilesTransferred.Text = StringTable.StatusValueText();
			lblFilesTransferred.TextAlign = ContentAlignment.MiddleLeft;

			// label7
			label7.AutoSize = true;
			label7.ForeColor = Color.White;
			label7.Location = new Point(277, 17);
			label7.Margin = new Padding(4, 0, 4, 0);
			label7.Name = StringTable.Label7Name();
			label7.Size = new Size(77, 17);
			label7.TabIndex = 36;
			label7.Text = StringTable.Label7Text();

			// label4
			label4.AutoSize = true;
			label4.ForeColor = Color.White;
			label4.Location = new Point(11, 64);
			label4.Margin = new Padding(4, 0, 4, 0);
			label4.Name = StringTable.Label4Name();
			label4.Size = new Size(50, 17);
			label4.TabIndex = 35;
			label4.Text = StringTable.Label4Text();

			// lblTotalSize
			lblTotalSize.ForeColor = Color.White;
			lblTotalSize.Location = new Point(155, 64);
			lblTotalSize.Margin = new Padding(4, 0, 4, 0);
			lblTotalSize.Name = StringTable.LblTotalSizeName();
			lblTotalSize.Size = new Size(93, 16);
			lblTotalSize.TabIndex = 34;
			lblTotalSize.Text = StringTable.StatusValueText();
			lblTotalSize.TextAlign = ContentAlignment.MiddleLeft;

			// lblTotalFiles
			lblTotalFiles.ForeColor = Color.White;
			lblTotalFiles.Location = new Point(155, 41);
			lblTotalFiles.Margin = new Padding(4, 0, 4, 0);
			lblTotalFiles.Name = StringTable.LblTotalFilesName();
			lblTotalFiles.Size = new Size(93, 16);
			lblTotalFiles.TabIndex = 33;
			lblTotalFiles.Text = StringTable.StatusValueText();
			lblTotalFiles.TextAlign = ContentAlignment.MiddleLeft;

			// label2
			label2.AutoSize = true;
			label2.ForeColor = Color.White;
			label2.Location = new Point(11, 41);
			label2.Margin = new Padding(4, 0, 4, 0);
			label2.Name = StringTable.LblSingleText();
			label2.Size = new Size(102, 17);
			label2.TabIndex = 32;
			label2.Text = StringTable.Label2Text();

			// progressSingle2
			progressSingle2.BackColor = Color.FromArgb(50, 50, 50);
			progressSingle2.ForeColor = Color.FromArgb(0, 186, 255);
			progressSingle2.GradientBackColor = 20;
			progressSingle2.GradientForeColor = 30;
			progressSingle2.InnerPadding = 1;
			progressSingle2.Location = new Point(17, 439);
			progressSingle2.Margin = new Padding(0);
			progressSingle2.Name = StringTable.ProgressSingle2Name();
			progressSingle2.Size = new Size(679, 6);
			progressSingle2.Style = ProgressBarStyle.Continuous;
			progressSingle2.TabIndex = 37;
			progressSingle2.Vertical = false;

			// progressSingle3
			progressSingle3.BackColor = Color.FromArgb(50, 50, 50);
			progressSingle3.ForeColor = Color.FromArgb(0, 186, 255);
			progressSingle3.GradientBackColor = 20;
			progressSingle3.GradientForeColor = 30;
			progressSingle3.InnerPadding = 1;
			progressSingle3.Location = new Point(17, 444);
			progressSingle3.Margin = new Padding(0);
			progressSingle3.Name = StringTable.ProgressSingle3Name();
			progressSingle3.Size = new Size(679, 6);
			progressSingle3.Style = ProgressBarStyle.Continuous;
			progressSingle3.TabIndex = 38;
			progressSingle3.Vertical = false;

			// progressSingle4
			progressSingle4.BackColor = Color.FromArgb(50, 50, 50);
			progressSingle4.ForeColor = Color.FromArgb(0, 186, 255);
			progressSingle4.GradientBackColor = 20;
			progressSingle4.GradientForeColor = 30;
			progressSingle4.InnerPadding = 1;
			progressSingle4.Location = new Point(17, 449);
			progressSingle4.Margin = new Padding(0);
			progressSingle4.Name = StringTable.ProgressSingle4Name();
			progressSingle4.Size = new Size(679, 6);
			progressSingle4.Style = ProgressBarStyle.Continuous;
			progressSingle4.TabIndex = 39;
			progressSingle4.Vertical = false;

			// menuStrip1
			menuStrip1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			menuStrip1.BackColor = Color.Transparent;
			menuStrip1.Dock = DockStyle.None;
			menuStrip1.ImageScalingSize = new Size(20, 20);
			menuStrip1.Items.AddRange(new ToolStripItem[] { mnuLang, mnuOptions, mnuSelection, mnuInfo });
			menuStrip1.Location = new Point(367, -1);
			menuStrip1.Name = StringTable.MenuStrip1Name();
			menuStrip1.RenderMode = ToolStripRenderMode.Professional;
			menuStrip1.Size = new Size(349, 28);
			menuStrip1.TabIndex = 43;
			menuStrip1.Text = StringTable.MenuStrip1Text();

			// mnuLang
			mnuLang.BackgroundImageLayout = ImageLayout.None;
			mnuLang.DropDownItems.AddRange(new ToolStripItem[] { mnuLangDE, mnuLangEE, mnuLangEN, mnuLangES, mnuLangFR, mnuLangGL, mnuLangIT, mnuLangNL, mnuLangNO, mnuLangPL, mnuLangPT, mnuLangSE, mnuLangCustom });
			mnuLang.Image = Properties.Resources.de;
			mnuLang.ImageScaling = ToolStripItemImageScaling.None;
			mnuLang.Name = StringTable.MnuLangName();
			mnuLang.Padding = new Padding(2, 0, 2, 0);
			mnuLang.Size = new Size(24, 24);

			// mnuLangDE
			mnuLangDE.Image = Properties.Resources.de;
			mnuLangDE.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangDE.Name = StringTable.MnuLangDEName();
			mnuLangDE.Size = new Size(224, 26);
			mnuLangDE.Tag = StringTable.MnuLangDETag();
			mnuLangDE.Text = StringTable.MnuLangDEText();
			mnuLangDE.Click += mnuGerman_Click;

			// mnuLangEE
			mnuLangEE.Image = Properties.Resources.ee;
			mnuLangEE.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangEE.Name = StringTable.MnuLangEEName();
			mnuLangEE.Size = new Size(224, 26);
			mnuLangEE.Tag = StringTable.MnuLangEETag();
			mnuLangEE.Text = StringTable.MnuLangEEText();
			mnuLangEE.Click += mnuEstonia_Click;

			// mnuLangEN
			mnuLangEN.Image = Properties.Resources.en;
			mnuLangEN.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangEN.Name = StringTable.MnuLangENName();
			mnuLangEN.Size = new Size(224, 26);
			mnuLangEN.Tag = StringTable.MnuLangENTag();
			mnuLangEN.Text = StringTable.MnuLangENText();
			mnuLangEN.Click += mnuEnglish_Click;

			// mnuLangES
			mnuLangES.Image = Properties.Resources.es;
			mnuLangES.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangES.Name = StringTable.MnuLangESName();
			mnuLangES.Size = new Size(224, 26);
			mnuLangES.Tag = StringTable.MnuLangESTag();
			mnuLangES.Text = StringTable.MnuLangESText();
			mnuLangES.Click += mnuSpanish_Click;

			// mnuLangFR
			mnuLangFR.Image = Properties.Resources.fr;
			mnuLangFR.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangFR.Name = StringTable.MnuLangFRName();
			mnuLangFR.Size = new Size(224, 26);
			mnuLangFR.Tag = StringTable.MnuLangFRTag();
			mnuLangFR.Text = StringTable.MnuLangFRText();
			mnuLangFR.Click += mnuFrench_Click;

			// mnuLangGL
			mnuLangGL.Image = Properties.Resources.gl;
			mnuLangGL.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangGL.Name = StringTable.MnuLangGLName();
			mnuLangGL.Size = new Size(224, 26);
			mnuLangGL.Tag = StringTable.MnuLangGLTag();
			mnuLangGL.Text = StringTable.MnuLangGLText();
			mnuLangGL.Click += mnuGalician_Click;

			// mnuLangIT
			mnuLangIT.Image = Properties.Resources.it;
			mnuLangIT.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangIT.Name = StringTable.MnuLangITName();
			mnuLangIT.Size = new Size(224, 26);
			mnuLangIT.Tag = StringTable.MnuLangITTag();
			mnuLangIT.Text = StringTable.MnuLangITText();
			mnuLangIT.Click += mnuItaliano_Click;

			// mnuLangNL
			mnuLangNL.Image = Properties.Resources.nl;
			mnuLangNL.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangNL.Name = StringTable.MnuLangNLName();
			mnuLangNL.Size = new Size(224, 26);
			mnuLangNL.Tag = StringTable.MnuLangNLTag();
			mnuLangNL.Text = StringTable.MnuLangNLText();
			mnuLangNL.Click += mnuNetherlands_Click;

			// mnuLangNO
			mnuLangNO.Image = Properties.Resources.no;
			mnuLangNO.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangNO.Name = StringTable.MnuLangNOName();
			mnuLangNO.Size = new Size(224, 26);
			mnuLangNO.Tag = StringTable.MnuLangNOTag();
			mnuLangNO.Text = StringTable.MnuLangNOText();
			mnuLangNO.Click += mnuNorge_Click;

			// mnuLangPL
			mnuLangPL.Image = Properties.Resources.pl;
			mnuLangPL.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangPL.Name = StringTable.MnuLangPLName();
			mnuLangPL.Size = new Size(224, 26);
			mnuLangPL.Tag = StringTable.MnuLangPLTag();
			mnuLangPL.Text = StringTable.MnuLangPLText();
			mnuLangPL.Click += mnuPolska_Click;

			// mnuLangPT
			mnuLangPT.Image = Properties.Resources.pt;
			mnuLangPT.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangPT.Name = StringTable.MnuLangPTName();
			mnuLangPT.Size = new Size(224, 26);
			mnuLangPT.Tag = StringTable.MnuLangPTTag();
			mnuLangPT.Text = StringTable.MnuLangPTText();
			mnuLangPT.Click += mnuPortuguese_Click;

			// mnuLangSE
			mnuLangSE.Image = Properties.Resources.se;
			mnuLangSE.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangSE.Name = StringTable.MnuLangSEName();
			mnuLangSE.Size = new Size(224, 26);
			mnuLangSE.Tag = StringTable.MnuLangSETag();
			mnuLangSE.Text = StringTable.MnuLangSEText();
			mnuLangSE.Click += mnuSwedish_Click;

			// mnuLangCustom
			mnuLangCustom.Image = Properties.Resources.custom;
			mnuLangCustom.ImageScaling = ToolStripItemImageScaling.None;
			mnuLangCustom.Name = StringTable.MnuLangCustomName();
			mnuLangCustom.Size = new Size(224, 26);
			mnuLangCustom.Tag = StringTable.MnuLangCustomTag();
			mnuLangCustom.Text = StringTable.MnuLangCustomText();
			mnuLangCustom.Click += mnuCustomLang_Click;

			// mnuOptions
			mnuOptions.DropDownItems.AddRange(new ToolStripItem[] { mnuAutoload, mnuPreview, mnuMainServer, mnuConnectionType, mnuNumThreads, mnuCompression, mnuForceChecksums, mnuVerifySync, mnuDedicatedServerMode, mnuProtectedFilesInfo, mnuClearCache, toolStripSeparator3, mnuDebugMode });
			mnuOptions.Font = new Font(StringTable.FontName(), 8.25f);
			mnuOptions.ForeColor = Color.White;
			mnuOptions.Name = StringTable.MnuOptionsName();
			mnuOptions.Padding = new Padding(2, 0, 2, 0);
			mnuOptions.Size = new Size(72, 24);
			mnuOptions.Text = StringTable.MnuOptionsText();
			mnuOptions.DropDownClosed += mnuOptions_DropDownClosed;
			mnuOptions.DropDownOpened += mnuOptions_DropDownOpened;

			// mnuAutoload
			mnuAutoload.Name = StringTable.MnuAutoloadName();
			mnuAutoload.Size = new Size(321, 26);
			mnuAutoload.Text = StringTable.MnuAutoloadText();
			mnuAutoload.Click += mnuAutoload_Click;

			// mnuPreview
			mnuPreview.Name = StringTable.MnuPreviewName();
			mnuPreview.Size = new Size(321, 26);
			mnuPreview.Text = StringTable.MnuPreviewText();
			mnuPreview.Click += mnuPreview_Click;

			// mnuMainServer
			mnuMainServer.Name = StringTable.MnuMainServerName();
			mnuMainServer.Size = new Size(321, 26);
			mnuMainServer.Text = StringTable.MnuMainServerText();
			mnuMainServer.Click += mnuMainServer_Click;

			// mnuConnectionType
			mnuConnectionType.DropDownItems.AddRange(new ToolStripItem[] { mnuConnectionFTP, mnuConnectionFTPActive, mnuConnectionHTTP });
			mnuConnectionType.Name = StringTable.MnuConnectionTypeName();
			mnuConnectionType.Size = new Size(321, 26);
			mnuConnectionType.Text = StringTable.MnuConnectionTypeText();

			// mnuConnectionFTP
			mnuConnectionFTP.Name = StringTable.MnuConnectionFTPName();
			mnuConnectionFTP.Size = new Size(161, 26);
			mnuConnectionFTP.Text = StringTable.MnuConnectionFTPText();
			mnuConnectionFTP.Click += mnuConnectionFTP_Click;

			// mnuConnectionFTPActive
			mnuConnectionFTPActive.DropDownItems.AddRange(new ToolStripItem[] { mnuFTPActiveEditPortrange });
			mnuConnectionFTPActive.Name = StringTable.MnuConnectionFTPActiveName();
			mnuConnectionFTPActive.Size = new Size(161, 26);
			mnuConnectionFTPActive.Text = StringTable.MnuConnectionFTPActiveText();
			mnuConnectionFTPActive.Click += mnuConnectionFTPActive_Click;

			// mnuFTPActiveEditPortrange
			mnuFTPActiveEditPortrange.Name = StringTable.MnuFTPActiveEditPortrangeName();
			mnuFTPActiveEditPortrange.Size = new Size(280, 26);
			mnuFTPActiveEditPortrange.Text = StringTable.MnuFTPActiveEditPortrangeText();
			mnuFTPActiveEditPortrange.Click += mnuFTPActiveEditPortrange_Click;

			// mnuConnectionHTTP
			mnuConnectionHTTP.Name = StringTable.MnuConnectionHTTPName();
			mnuConnectionHTTP.Size = new Size(161, 26);
			mnuConnectionHTTP.Text = StringTable.MnuConnectionHTTPText();
			mnuConnectionHTTP.Click += mnuConnectionHTTP_Click;

			// mnuNumThreads
			mnuNumThreads.DropDownItems.AddRange(new ToolStripItem[] { mnuDownload1, mnuDownload2, mnuDownload3, mnuDownload4 });
			mnuNumThreads.Name = StringTable.MnuNumThreadsName();
			mnuNumThreads.Size = new Size(321, 26);
			mnuNumThreads.Text = StringTable.MnuNumThreadsText();

			// mnuDownload1
			mnuDownload1.Name = StringTable.MnuDownload1Name();
			mnuDownload1.Size = new Size(98, 26);
			mnuDownload1.Text = StringTable.MnuDownload1Text();
			mnuDownload1.Click += mnuDownload1_Click;

			// mnuDownload2
			mnuDownload2.Name = StringTable.MnuDownload2Name();
			mnuDownload2.Size = new Size(98, 26);
			mnuDownload2.Text = StringTable.MnuDownload2Text();
			mnuDownload2.Click += mnuDownload2_Click;

			// mnuDownload3
			mnuDownload3.Name = StringTable.MnuDownload3Name();
			mnuDownload3.Size = new Size(98, 26);
			mnuDownload3.Text = StringTable.MnuDownload3Text();
			mnuDownload3.Click += mnuDownload3_Click;

			// mnuDownload4
			mnuDownload4.Name = StringTable.MnuDownload4Name();
			mnuDownload4.Size = new Size(98, 26);
			mnuDownload4.Text = StringTable.MnuDownload4Text();
			mnuDownload4.Click += mnuDownload4_Click;

			// mnuCompression
			mnuCompression.Name = StringTable.MnuCompressionName();
			mnuCompression.Size = new Size(321, 26);
			mnuCompression.Text = StringTable.MnuCompressionText();
			mnuCompression.Click += mnuCompression_Click;

			// mnuForceChecksums
			mnuForceChecksums.Name = StringTable.MnuForceChecksumsName();
			mnuForceChecksums.Size = new Size(321, 26);
			mnuForceChecksums.Text = StringTable.MnuForceChecksumsText();
			mnuForceChecksums.Click += mnuForceChecksums_Click;

			// mnuVerifySync
			mnuVerifySync.Name = StringTable.MnuVerifySyncName();
			mnuVerifySync.Size = new Size(321, 26);
			mnuVerifySync.Text = StringTable.MnuVerifySyncText();
			mnuVerifySync.Click += mnuVerifySync_Click;

			// mnuDedicatedServerMode
			mnuDedicatedServerMode.Name = StringTable.MnuDedicatedServerModeName();
			mnuDedicatedServerMode.Size = new Size(321, 26);
			mnuDedicatedServerMode.Text = StringTable.MnuDedicatedServerModeText();
			mnuDedicatedServerMode.Click += mnuDedicatedServerMode_Click;

			// mnuProtectedFilesInfo
			mnuProtectedFilesInfo.Name = StringTable.MnuProtectedFilesInfoName();
			mnuProtectedFilesInfo.Size = new Size(321, 26);
			mnuProtectedFilesInfo.Text = StringTable.MnuProtectedFilesInfoText();
			mnuProtectedFilesInfo.Visible = false;
			mnuProtectedFilesInfo.Click += mnuProtectedFilesInfo_Click;

			// mnuClearCache
			mnuClearCache.Name = StringTable.MnuClearCacheName();
			mnuClearCache.Size = new Size(321, 26);
			mnuClearCache.Text = StringTable.MnuClearCacheText();
			mnuClearCache.Click += mnuClearCache_Click;

			// toolStripSeparator3
			toolStripSeparator3.Name = StringTable.ToolStripSeparator3Name();
			toolStripSeparator3.Size = new Size(318, 6);

			// mnuDebugMode
			mnuDebugMode.Name = StringTable.MnuDebugModeName();
			mnuDebugMode.Size = new Size(321, 26);
			mnuDebugMode.Text = StringTable.MnuDebugModeText();
			mnuDebugMode.Click += mnuDebugMode_Click;

			// mnuSelection
			mnuSelection.DropDownItems.AddRange(new ToolStripItem[] { mnuSelectAll, mnuSelectNone, mnuSelectInvert, toolStripSeparator4, mnuSeriesFilter, mnuSeriesFilterClear });
			mnuSelection.ForeColor = Color.White;
			mnuSelection.Name = StringTable.MnuSelectionName();
			mnuSelection.Padding = new Padding(2, 0, 2, 0);
			mnuSelection.Size = new Size(72, 24);
			mnuSelection.Text = StringTable.MnuSelectionText();

			// mnuSelectAll
			mnuSelectAll.Name = StringTable.MnuSelectAllName();
			mnuSelectAll.ShortcutKeys = Keys.A | Keys.Control;
			mnuSelectAll.Size = new Size(242, 26);
			mnuSelectAll.Text = StringTable.MnuSelectAllText();
			mnuSelectAll.Click += mnuSelectAll_Click;

			// mnuSelectNone
			mnuSelectNone.Name = StringTable.MnuSelectNoneName();
			mnuSelectNone.ShortcutKeys = Keys.N | Keys.Control;
			mnuSelectNone.Size = new Size(242, 26);
			mnuSelectNone.Text = StringTable.MnuSelectNoneText();
			mnuSelectNone.Click += mnuSelectNone_Click;

			// mnuSelectInvert
			mnuSelectInvert.Name = StringTable.MnuSelectInvertName();
			mnuSelectInvert.ShortcutKeys = Keys.I | Keys.Control;
			mnuSelectInvert.Size = new Size(242, 26);
			mnuSelectInvert.Text = StringTable.MnuSelectInvertText();
			mnuSelectInvert.Click += mnuSelectInvert_Click;

			// toolStripSeparator4
			toolStripSeparator4.Name = StringTable.ToolStripSeparator4Name();
			toolStripSeparator4.Size = new Size(239, 6);

			// mnuSeriesFilter
			mnuSeriesFilter.Name = StringTable.MnuSeriesFilterName();
			mnuSeriesFilter.ShortcutKeys = Keys.F | Keys.Control;
			mnuSeriesFilter.Size = new Size(242, 26);
			mnuSeriesFilter.Text = StringTable.MnuSeriesFilterText();
			mnuSeriesFilter.Click += mnuSeriesFilter_Click;

			// mnuSeriesFilterClear
			mnuSeriesFilterClear.Name = StringTable.MnuSeriesFilterClearName();
			mnuSeriesFilterClear.ShortcutKeys = Keys.C | Keys.Control;
			mnuSeriesFilterClear.Size = new Size(242, 26);
			mnuSeriesFilterClear.Text = StringTable.MnuSeriesFilterClearText();
			mnuSeriesFilterClear.Click += mnuSeriesFilterClear_Click;

			// mnuInfo
			mnuInfo.DropDownItems.AddRange(new ToolStripItem[] { mnuCheckNewVersion, mnuDowngradeBeta, mnuCheckBeta, mnuAbout, mnuHelp });
			mnuInfo.Font = new Font(StringTable.FontName(), 8.25f);
			mnuInfo.ForeColor = Color.White;
			mnuInfo.Name = StringTable.MnuInfoName();
			mnuInfo.Padding = new Padding(2, 0, 2, 0);
			mnuInfo.Size = new Size(23, 24);
			mnuInfo.Text = StringTable.MnuInfoText();
			mnuInfo.DropDownClosed += mnuInfo_DropDownClosed;
			mnuInfo.DropDownOpened += mnuInfo_DropDownOpened;

			// mnuCheckNewVersion
			mnuCheckNewVersion.Name = StringTable.MnuCheckNewVersionName();
			mnuCheckNewVersion.Size = new Size(325, 26);
			mnuCheckNewVersion.Text = StringTable.MnuCheckNewVersionText();
			mnuCheckNewVersion.Visible = false;
			mnuCheckNewVersion.Click += mnuCheckNewVersion_Click;

			// mnuDowngradeBeta
			mnuDowngradeBeta.Name = StringTable.MnuDowngradeBetaName();
			mnuDowngradeBeta.Size = new Size(325, 26);
			mnuDowngradeBeta.Text = StringTable.MnuDowngradeBetaText();
			mnuDowngradeBeta.Visible = false;
			mnuDowngradeBeta.Click += mnuDowngradeBeta_Click;

			// mnuCheckBeta
			mnuCheckBeta.Name = StringTable.MnuCheckBetaName();
			mnuCheckBeta.Size = new Size(325, 26);
			mnuCheckBeta.Text = StringTable.MnuCheckBetaText();
			mnuCheckBeta.Click += mnuCheckBeta_Click;

			// mnuAbout
			mnuAbout.Name = StringTable.MnuAboutName();
			mnuAbout.Size = new Size(325, 26);
			mnuAbout.Text = StringTable.MnuAboutText();
			mnuAbout.Click += mnuAbout_Click;

			// mnuHelp
			mnuHelp.Name = StringTable.MnuHelpName();
			mnuHelp.Size = new Size(325, 26);
			mnuHelp.Text = StringTable.MnuHelpText();
			mnuHelp.Click += mnuHelp_Click;

			// cboCustomer
			cboCustomer.BackColor = Color.FromArgb(0, 2, 1);
			cboCustomer.DropDownStyle = ComboBoxStyle.DropDownList;
			cboCustomer.FlatStyle = FlatStyle.Flat;
			cboCustomer.Font = new Font(StringTable.FontName(), 8.25f);
			cboCustomer.ForeColor = Color.White;
			cboCustomer.FormattingEnabled = true;
			cboCustomer.IntegralHeight = false;
			cboCustomer.Location = new Point(149, 39);
			cboCustomer.Margin = new Padding(4);
			cboCustomer.Name = StringTable.CboCustomerName();
			cboCustomer.Size = new Size(311, 25);
			cboCustomer.TabIndex = 47;
			cboCustomer.SelectedIndexChanged += cboCustomer_SelectedIndexChanged;
			cboCustomer.EnabledChanged += cboCustomer_EnabledChanged;

			// lstSeries
			lstSeries.Alignment = ListViewAlignment.Left;
			lstSeries.BackColor = Color.Black;
			lstSeries.BackgroundImageTiled = true;
			lstSeries.BorderStyle = BorderStyle.FixedSingle;
			lstSeries.CheckBoxes = true;
			lstSeries.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
			lstSeries.ContextMenuStrip = contextSeries;
			lstSeries.Font = new Font(StringTable.FontName(), 8.25f);
			lstSeries.FullRowSelect = true;
			lstSeries.HeaderStyle = ColumnHeaderStyle.None;
			lstSeries.HideSelection = false;
			lstSeries.Location = new Point(17, 68);
			lstSeries.Margin = new Padding(4);
			lstSeries.MultiSelect = false;
			lstSeries.Name = StringTable.LstSeriesName();
			lstSeries.ShowItemToolTips = true;
			lstSeries.Size = new Size(443, 124);
			lstSeries.TabIndex = 52;
			lstSeries.UseCompatibleStateImageBehavior = false;
			lstSeries.View = View.Details;
			lstSeries.ItemCheck += lstSeries_ItemCheck;
			lstSeries.EnabledChanged += lstSeries_EnabledChanged;
			lstSeries.KeyDown += lstSeries_KeyDown;
			lstSeries.MouseClick += lstSeries_MouseClick;
			lstSeries.MouseDown += lstSeries_MouseDown;

			// columnHeader1
			columnHeader1.Width = 310;

			// contextSeries
			contextSeries.ImageScalingSize = new Size(20, 20);
			contextSeries.Items.AddRange(new ToolStripItem[] { mnuViewChangeLogContext, mnuViewReadmeContext, toolStripSeparator1, mnuSeriesDelete });
			contextSeries.Name = StringTable.ContextSeriesName();
			contextSeries.ShowImageMargin = false;
			contextSeries.Size = new Size(141, 82);

			// mnuViewChangeLogContext
			mnuViewChangeLogContext.Enabled = false;
			mnuViewChangeLogContext.Name = StringTable.MnuViewChangeLogContextName();
			mnuViewChangeLogContext.Size = new Size(140, 24);
			mnuViewChangeLogContext.Text = StringTable.MnuViewChangeLogContextText();
			mnuViewChangeLogContext.Click += mnuViewChangeLogContext_Click;

			// mnuViewReadmeContext
			mnuViewReadmeContext.Enabled = false;
			mnuViewReadmeContext.Name = StringTable.MnuViewReadmeContextName();
			mnuViewReadmeContext.Size = new Size(140, 24);
			mnuViewReadmeContext.Text = StringTable.MnuViewReadmeContextText();
			mnuViewReadmeContext.Click += mnuViewReadmeContext_Click;

			// toolStripSeparator1
			toolStripSeparator1.Name = StringTable.ToolStripSeparator1Name();
			toolStripSeparator1.Size = new Size(137, 6);

			// mnuSeriesDelete
			mnuSeriesDelete.Enabled = false;
			mnuSeriesDelete.ForeColor = Color.Red;
			mnuSeriesDelete.Name = StringTable.MnuSeriesDeleteName();
			mnuSeriesDelete.Size = new Size(140, 24);
			mnuSeriesDelete.Text = StringTable.MnuSeriesDeleteText();
			mnuSeriesDelete.Click += mnuSeriesDelete_Click;

			// btnAssignGameLocation
			btnAssignGameLocation.CornerRadius = 10;
			btnAssignGameLocation.Font = new Font(StringTable.FontName(), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			btnAssignGameLocation.ForeColor = Color.White;
			btnAssignGameLocation.GradientStyle = GradientStyles.Vertical;
			btnAssignGameLocation.HoverBorderColor = Color.Silver;
			btnAssignGameLocation.HoverColorA = Color.FromArgb(0, 186, 255);
			btnAssignGameLocation.HoverColorB = Color.Black;
			btnAssignGameLocation.Location = new Point(288, -1);
			btnAssignGameLocation.Margin = new Padding(4);
			btnAssignGameLocation.Name = StringTable.BtnAssignGameLocationName();
			btnAssignGameLocation.NormalBorderColor = Color.Gray;
			btnAssignGameLocation.NormalColorA = Color.DimGray;
			btnAssignGameLocation.NormalColorB = Color.Black;
			btnAssignGameLocation.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnAssignGameLocation.PressedColorA = Color.Black;
			btnAssignGameLocation.PressedColorB = Color.FromArgb(0, 186, 255);
			btnAssignGameLocation.Size = new Size(27, 26);
			btnAssignGameLocation.SmoothingQuality = SmoothingQualities.None;
			btnAssignGameLocation.TabIndex = 57;
			btnAssignGameLocation.Tag = StringTable.ButtonTag();
			btnAssignGameLocation.Text = StringTable.BtnAssignGameLocationText();
			tt.SetToolTip(btnAssignGameLocation, StringTable.BtnAssignGameLocationToolTip());
			btnAssignGameLocation.Visible = false;

			// btnShowLog
			btnShowLog.CornerRadius = 10;
			btnShowLog.Font = new Font(StringTable.FontName(), 8.25f);
			btnShowLog.ForeColor = Color.White;
			btnShowLog.GradientStyle = GradientStyles.Vertical;
			btnShowLog.HoverBorderColor = Color.Silver;
			btnShowLog.HoverColorA = Color.FromArgb(0, 186, 255);
			btnShowLog.HoverColorB = Color.Black;
			btnShowLog.Location = new Point(21, 208);
			btnShowLog.Margin = new Padding(4);
			btnShowLog.Name = StringTable.BtnShowLogName();
			btnShowLog.NormalBorderColor = Color.Gray;
			btnShowLog.NormalColorA = Color.DimGray;
			btnShowLog.NormalColorB = Color.Black;
			btnShowLog.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnShowLog.PressedColorA = Color.Black;
			btnShowLog.PressedColorB = Color.FromArgb(0, 186, 255);
			btnShowLog.Size = new Size(149, 27);
			btnShowLog.SmoothingQuality = SmoothingQualities.HighSpeed;
			btnShowLog.TabIndex = 53;
			btnShowLog.Text = StringTable.BtnShowLogText();
			btnShowLog.Click += btnShowLog_Click;

			// btnSaveLog
			btnSaveLog.CornerRadius = 10;
			btnSaveLog.Font = new Font(StringTable.FontName(), 8.25f);
			btnSaveLog.ForeColor = Color.White;
			btnSaveLog.GradientStyle = GradientStyles.Vertical;
			btnSaveLog.HoverBorderColor = Color.Silver;
			btnSaveLog.HoverColorA = Color.FromArgb(0, 186, 255);
			btnSaveLog.HoverColorB = Color.Black;
			btnSaveLog.Location = new Point(544, 208);
			btnSaveLog.Margin = new Padding(4);
			btnSaveLog.Name = StringTable.BtnSaveLogName();
			btnSaveLog.NormalBorderColor = Color.Gray;
			btnSaveLog.NormalColorA = Color.DimGray;
			btnSaveLog.NormalColorB = Color.Black;
			btnSaveLog.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnSaveLog.PressedColorA = Color.Black;
			btnSaveLog.PressedColorB = Color.FromArgb(0, 186, 255);
			btnSaveLog.Size = new Size(151, 27);
			btnSaveLog.SmoothingQuality = SmoothingQualities.HighSpeed;
			btnSaveLog.TabIndex = 6;
			btnSaveLog.Text = StringTable.BtnSaveLogText();
			btnSaveLog.Click += btnSaveLog_Click;

			// btnStartGame
			btnStartGame.CornerRadius = 10;
			btnStartGame.Enabled = false;
			btnStartGame.Font = new Font(StringTable.FontName(), 8.25f);
			btnStartGame.ForeColor = Color.White;
			btnStartGame.GradientStyle = GradientStyles.Vertical;
			btnStartGame.HoverBorderColor = Color.Silver;
			btnStartGame.HoverColorA = Color.FromArgb(0, 186, 255);
			btnStartGame.HoverColorB = Color.Black;
			btnStartGame.Location = new Point(16, 481);
			btnStartGame.Margin = new Padding(4);
			btnStartGame.Name = StringTable.BtnStartGameName();
			btnStartGame.NormalBorderColor = Color.DimGray;
			btnStartGame.NormalColorA = Color.DimGray;
			btnStartGame.NormalColorB = Color.Black;
			btnStartGame.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnStartGame.PressedColorA = Color.Black;
			btnStartGame.PressedColorB = Color.FromArgb(0, 186, 255);
			btnStartGame.Size = new Size(264, 28);
			btnStartGame.SmoothingQuality = SmoothingQualities.HighSpeed;
			btnStartGame.TabIndex = 3;
			btnStartGame.Text = StringTable.BtnStartGameText();
			btnStartGame.Click += btnStartGame_Click;

			// contextGame
			contextGame.ImageScalingSize = new Size(20, 20);
			contextGame.Items.AddRange(new ToolStripItem[] { mnuContextGameProfile, mnuContextGameOption, mnuContextGameJoin, mnuContextGameSetServerPassword });
			contextGame.Name = StringTable.ContextGameName();
			contextGame.ShowImageMargin = false;
			contextGame.Size = new Size(140, 100);

			// mnuContextGameProfile
			mnuContextGameProfile.Name = StringTable.MnuContextGameProfileName();
			mnuContextGameProfile.Size = new Size(139, 24);
			mnuContextGameProfile.Text = StringTable.MnuContextGameProfileText();
			mnuContextGameProfile.Visible = false;

			// mnuContextGameOption
			mnuContextGameOption.Name = StringTable.MnuContextGameOptionName();
			mnuContextGameOption.Size = new Size(139, 24);
			mnuContextGameOption.Text = StringTable.MnuContextGameOptionText();
			mnuContextGameOption.Visible = false;

			// mnuContextGameJoin
			mnuContextGameJoin.Name = StringTable.MnuContextGameJoinName();
			mnuContextGameJoin.Size = new Size(139, 24);
			mnuContextGameJoin.Text = StringTable.MnuContextGameJoinText();
			mnuContextGameJoin.Visible = false;

			// mnuContextGameSetServerPassword
			mnuContextGameSetServerPassword.Name = StringTable.MnuContextGameSetServerPasswordName();
			mnuContextGameSetServerPassword.Size = new Size(139, 24);
			mnuContextGameSetServerPassword.Text = StringTable.MnuContextGameSetServerPasswordText();
			mnuContextGameSetServerPassword.Visible = false;
			mnuContextGameSetServerPassword.Click += mnuContextGameSetServerPassword_Click;

			// btnOK
			btnOK.BackgroundImageLayout = ImageLayout.None;
			btnOK.CornerRadius = 10;
			btnOK.Enabled = false;
			btnOK.Font = new Font(StringTable.FontName(), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			btnOK.ForeColor = Color.White;
			btnOK.GradientStyle = GradientStyles.Vertical;
			btnOK.HoverBorderColor = Color.Silver;
			btnOK.HoverColorA = Color.FromArgb(0, 186, 255);
			btnOK.HoverColorB = Color.Black;
			btnOK.Location = new Point(424, 481);
			btnOK.Margin = new Padding(4);
			btnOK.Name = StringTable.BtnOKName();
			btnOK.NormalBorderColor = Color.DimGray;
			btnOK.NormalColorA = Color.DimGray;
			btnOK.NormalColorB = Color.Black;
			btnOK.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnOK.PressedColorA = Color.Black;
			btnOK.PressedColorB = Color.FromArgb(0, 186, 255);
			btnOK.Size = new Size(132, 28);
			btnOK.SmoothingQuality = SmoothingQualities.HighSpeed;
			btnOK.TabIndex = 1;
			btnOK.Text = StringTable.BtnOKText();
			btnOK.Click += btnOK_Click;

			// btnCancel
			btnCancel.CornerRadius = 10;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Font = new Font(StringTable.FontName(), 8.25f);
			btnCancel.ForeColor = Color.White;
			btnCancel.GradientStyle = GradientStyles.Vertical;
			btnCancel.HoverBorderColor = Color.Silver;
			btnCancel.HoverColorA = Color.FromArgb(0, 186, 255);
			btnCancel.HoverColorB = Color.Black;
			btnCancel.Location = new Point(563, 481);
			btnCancel.Margin = new Padding(4);
			btnCancel.Name = StringTable.BtnCancelName();
			btnCancel.NormalBorderColor = Color.DimGray;
			btnCancel.NormalColorA = Color.DimGray;
			btnCancel.NormalColorB = Color.Black;
			btnCancel.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnCancel.PressedColorA = Color.Black;
			btnCancel.PressedColorB = Color.FromArgb(0, 186, 255);
			btnCancel.Size = new Size(132, 28);
			btnCancel.SmoothingQuality = SmoothingQualities.HighSpeed;
			btnCancel.TabIndex = 0;
			btnCancel.Text = StringTable.BtnCancelText();
			btnCancel.Click += btnCancel_Click;

			// btnGetSeries
			btnGetSeries.CornerRadius = 10;
			btnGetSeries.Font = new Font(StringTable.FontName(), 9f);
			btnGetSeries.ForeColor = Color.White;
			btnGetSeries.GradientStyle = GradientStyles.Vertical;
			btnGetSeries.HoverBorderColor = Color.Silver;
			btnGetSeries.HoverColorA = Color.FromArgb(0, 186, 255);
			btnGetSeries.HoverColorB = Color.Black;
			btnGetSeries.Location = new Point(43, 39);
			btnGetSeries.Margin = new Padding(4);
			btnGetSeries.Name = StringTable.BtnGetSeriesName();
			btnGetSeries.NormalBorderColor = Color.Gray;
			btnGetSeries.NormalColorA = Color.DimGray;
			btnGetSeries.NormalColorB = Color.Black;
			btnGetSeries.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnGetSeries.PressedColorA = Color.Black;
			btnGetSeries.PressedColorB = Color.FromArgb(0, 186, 255);
			btnGetSeries.Size = new Size(108, 26);
			btnGetSeries.SmoothingQuality = SmoothingQualities.AntiAlias;
			btnGetSeries.TabIndex = 2;
			btnGetSeries.Tag = StringTable.BtnGetSeriesTag();
			btnGetSeries.Text = StringTable.BtnGetSeriesText();
			btnGetSeries.Click += btnGetSeries_Click;

			// btnExternal
			btnExternal.BackgroundImageLayout = ImageLayout.None;
			btnExternal.CornerRadius = 10;
			btnExternal.Font = new Font(StringTable.FontName(), 8.25f);
			btnExternal.ForeColor = Color.White;
			btnExternal.GradientStyle = GradientStyles.Vertical;
			btnExternal.HoverBorderColor = Color.Silver;
			btnExternal.HoverColorA = Color.FromArgb(0, 186, 255);
			btnExternal.HoverColorB = Color.Black;
			btnExternal.Location = new Point(288, 481);
			btnExternal.Margin = new Padding(4);
			btnExternal.Menu = contextExternal;
			btnExternal.Name = StringTable.BtnExternalName();
			btnExternal.NormalBorderColor = Color.DimGray;
			btnExternal.NormalColorA = Color.DimGray;
			btnExternal.NormalColorB = Color.Black;
			btnExternal.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnExternal.PressedColorA = Color.Black;
			btnExternal.PressedColorB = Color.FromArgb(0, 186, 255);
			btnExternal.Size = new Size(129, 28);
			btnExternal.SmoothingQuality = SmoothingQualities.HighSpeed;
			btnExternal.TabIndex = 54;
			btnExternal.Text = StringTable.BtnExternalText();
			btnExternal.Click += btnExternal_Click;

			// contextExternal
			contextExternal.ImageScalingSize = new Size(20, 20);
			contextExternal.Items.AddRange(new ToolStripItem[] { mnuContextExternalGame, mnuContextExternalSync, mnuContextScanUtilitiesOnStartup });
			contextExternal.Name = StringTable.ContextExternalName();
			contextExternal.ShowCheckMargin = true;
			contextExternal.ShowImageMargin = false;
			contextExternal.Size = new Size(376, 76);

			// mnuContextExternalGame
			mnuContextExternalGame.Name = StringTable.MnuContextExternalGameName();
			mnuContextExternalGame.Size = new Size(375, 24);
			mnuContextExternalGame.Text = StringTable.MnuContextExternalGameText();
			mnuContextExternalGame.Click += mnuContextExternalGame_Click;

			// mnuContextExternalSync
			mnuContextExternalSync.Name = StringTable.MnuContextExternalSyncName();
			mnuContextExternalSync.Size = new Size(375, 24);
			mnuContextExternalSync.Text = StringTable.MnuContextExternalSyncText();
			mnuContextExternalSync.Click += mnuContextExternalSync_Click;

			// mnuContextScanUtilitiesOnStartup
			mnuContextScanUtilitiesOnStartup.Name = StringTable.MnuContextScanUtilitiesOnStartupName();
			mnuContextScanUtilitiesOnStartup.Size = new Size(375, 24);
			mnuContextScanUtilitiesOnStartup.Text = StringTable.MnuContextScanUtilitiesOnStartupText();
			mnuContextScanUtilitiesOnStartup.Click += mnuContextScanUtilitiesOnStartup_Click;

			// flowLayoutPanel1
			flowLayoutPanel1.BackColor = Color.Transparent;
			flowLayoutPanel1.Controls.Add(lblServer);
			flowLayoutPanel1.Controls.Add(lblDelete);
			flowLayoutPanel1.Controls.Add(lblPreview);
			flowLayoutPanel1.Controls.Add(lblNumThreads);
			flowLayoutPanel1.Controls.Add(lblUseCompression);
			flowLayoutPanel1.Controls.Add(lblUseDediFilter);
			flowLayoutPanel1.Controls.Add(lblDebugMode);
			flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
			flowLayoutPanel1.Location = new Point(485, 41);
			flowLayoutPanel1.Margin = new Padding(4);
			flowLayoutPanel1.Name = StringTable.FlowLayoutPanel1Name();
			flowLayoutPanel1.Size = new Size(217, 155);
			flowLayoutPanel1.TabIndex = 55;
			flowLayoutPanel1.WrapContents = false;

			// lblServer
			lblServer.AutoEllipsis = true;
			lblServer.Font = new Font(StringTable.FontName(), 8.25f);
			lblServer.ForeColor = Color.White;
			lblServer.Location = new Point(4, 0);
			lblServer.Margin = new Padding(4, 0, 4, 0);
			lblServer.Name = StringTable.LblServerName();
			lblServer.Size = new Size(209, 21);
			lblServer.TabIndex = 8;
			lblServer.Text = StringTable.LblServerText();

			// lblDelete
			lblDelete.AutoEllipsis = true;
			lblDelete.Font = new Font(StringTable.FontName(), 8.25f);
			lblDelete.ForeColor = Color.White;
			lblDelete.Location = new Point(4, 21);
			lblDelete.Margin = new Padding(4, 0, 4, 0);
			lblDelete.Name = StringTable.LblDeleteName();
			lblDelete.Size = new Size(209, 21);
			lblDelete.TabIndex = 9;
			lblDelete.Text = StringTable.LblDeleteText();

			// lblPreview
			lblPreview.AutoEllipsis = true;
			lblPreview.Font = new Font(StringTable.FontName(), 8.25f);
			lblPreview.ForeColor = Color.White;
			lblPreview.Location = new Point(4, 42);
			lblPreview.Margin = new Padding(4, 0, 4, 0);
			lblPreview.Name = StringTable.LblPreviewName();
			lblPreview.Size = new Size(209, 21);
			lblPreview.TabIndex = 10;
			lblPreview.Text = StringTable.LblPreviewText();

			// lblNumThreads
			lblNumThreads.AutoEllipsis = true;
			lblNumThreads.Font = new Font(StringTable.FontName(), 8.25f);
			lblNumThreads.ForeColor = Color.White;
			lblNumThreads.Location = new Point(4, 63);
			lblNumThreads.Margin = new Padding(4, 0, 4, 0);
			lblNumThreads.Name = StringTable.LblNumThreadsName();
			lblNumThreads.Size = new Size(209, 21);
			lblNumThreads.TabIndex = 11;
			lblNumThreads.Text = StringTable.LblNumThreadsText();

			// lblUseCompression
			lblUseCompression.AutoEllipsis = true;
			lblUseCompression.Font = new Font(StringTable.FontName(), 8.25f);
			lblUseCompression.ForeColor = Color.White;
			lblUseCompression.Location = new Point(4, 84);
			lblUseCompression.Margin = new Padding(4, 0, 4, 0);
			lblUseCompression.Name = StringTable.LblUseCompressionName();
			lblUseCompression.Size = new Size(209, 21);
			lblUseCompression.TabIndex = 12;
			lblUseCompression.Text = StringTable.LblUseCompressionText();

			// lblUseDediFilter
			lblUseDediFilter.AutoEllipsis = true;
			lblUseDediFilter.Font = new Font(StringTable.FontName(), 8.25f);
			lblUseDediFilter.ForeColor = Color.White;
			lblUseDediFilter.Location = new Point(4, 105);
			lblUseDediFilter.Margin = new Padding(4, 0, 4, 0);
			lblUseDediFilter.Name = StringTable.LblUseDediFilterName();
			lblUseDediFilter.Size = new Size(209, 21);
			lblUseDediFilter.TabIndex = 14;
			lblUseDediFilter.Text = StringTable.LblUseDediFilterText();

			// lblDebugMode
			lblDebugMode.AutoEllipsis = true;
			lblDebugMode.Font = new Font(StringTable.FontName(), 8.25f);
			lblDebugMode.ForeColor = Color.Red;
			lblDebugMode.Location = new Point(4, 126);
			lblDebugMode.Margin = new Padding(4, 0, 4, 0);
			lblDebugMode.Name = StringTable.LblDebugModeName();
			lblDebugMode.Size = new Size(209, 21);
			lblDebugMode.TabIndex = 13;
			lblDebugMode.Text = StringTable.LblDebugModeText();

			// btnResize
			btnResize.CornerRadius = 10;
			btnResize.Font = new Font(StringTable.ResizeButtonFontName(), 9.5f);
			btnResize.ForeColor = Color.White;
			btnResize.GradientStyle = GradientStyles.Vertical;
			btnResize.HoverBorderColor = Color.Silver;
			btnResize.HoverColorA = Color.FromArgb(0, 186, 255);
			btnResize.HoverColorB = Color.Black;
			btnResize.Location = new Point(17, 39);
			btnResize.Margin = new Padding(4);
			btnResize.Name = StringTable.BtnResizeName();
			btnResize.NormalBorderColor = Color.Gray;
			btnResize.NormalColorA = Color.DimGray;
			btnResize.NormalColorB = Color.Black;
			btnResize.PressedBorderColor = Color.FromArgb(0, 186, 255);
			btnResize.PressedColorA = Color.Black;
			btnResize.PressedColorB = Color.FromArgb(0, 186, 255);
			btnResize.Size = new Size(27, 26);
			btnResize.SmoothingQuality = SmoothingQualities.None;
			btnResize.TabIndex = 56;
			btnResize.Tag = StringTable.ButtonTag();
			btnResize.Text = StringTable.BtnResizeText();
			btnResize.Click += btnResize_Click;

			// frmSyncMain
			AutoScaleDimensions = new SizeF(8f, 16f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.ControlDarkDark;
			BackgroundImage = Properties.Resources.SyncProSkin;
			BackgroundImageLayout = ImageLayout.Zoom;
			CancelButton = btnCancel;
			ClientSize = new Size(713, 517);
			Controls.Add(btnAssignGameLocation);
			Controls.Add(lstSeries);
			Controls.Add(btnResize);
			Controls.Add(flowLayoutPanel1);
			Controls.Add(btnShowLog);
			Controls.Add(btnSaveLog);
			Controls.Add(cboCustomer);
			Controls.Add(menuStrip1);
			Controls.Add(progressSingle4);
			Controls.Add(progressSingle3);
			Controls.Add(progressSingle2);
			Controls.Add(lblSingle);
			Controls.Add(lblTotal);
			Controls.Add(progressTotal);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			Controls.Add(btnGetSeries);
			Controls.Add(progressSingle1);
			Controls.Add(grpStatus);
			Controls.Add(btnStartGame);
			Controls.Add(btnExternal);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = Properties.Resources.TalroVelPro8;
			KeyPreview = true;
			MainMenuStrip = menuStrip1;
			Margin = new Padding(4);
			MaximizeBox = false;
			Name = StringTable.FormName();
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.CenterScreen;
			FormClosing += frmSyncMain_FormClosing;
			Load += frmSyncMain_Load;
			Shown += frmSyncMain_Shown;
			grpStatus.ResumeLayout(false);
			grpStatus.PerformLayout();
			menuStrip1.ResumeLayout(false);
			menuStrip1.PerformLayout();
			contextSeries.ResumeLayout(false);
			contextGame.ResumeLayout(false);
			contextExternal.ResumeLayout(false);
			flowLayoutPanel1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
