namespace Sync
{
    partial class frmSyncMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.progressTotal = new CustomControls.CustomProgressBar();
            this.lblTotal = new System.Windows.Forms.Label();
            this.progressSingle1 = new CustomControls.CustomProgressBar();
            this.lblSingle = new System.Windows.Forms.Label();
            this.grpStatus = new System.Windows.Forms.GroupBox();
            this.lstLog = new System.Windows.Forms.ListView();
            this.colData = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.lblSizeUnzip = new System.Windows.Forms.Label();
            this.lblFilesUnzip = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblTimeRemaining = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblTransSpeed = new System.Windows.Forms.Label();
            this.lblSizeRemaining = new System.Windows.Forms.Label();
            this.lblFilesRemaining = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblSizeTransferred = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblFilesTransferred = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblTotalSize = new System.Windows.Forms.Label();
            this.lblTotalFiles = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.progressSingle2 = new CustomControls.CustomProgressBar();
            this.progressSingle3 = new CustomControls.CustomProgressBar();
            this.progressSingle4 = new CustomControls.CustomProgressBar();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuLang = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangDE = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangEE = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangEN = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangES = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangFR = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangGL = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangIT = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangNL = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangNO = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangPL = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangPT = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangSE = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLangCustom = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAutoload = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMainServer = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConnectionType = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConnectionFTP = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConnectionFTPActive = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFTPActiveEditPortrange = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConnectionHTTP = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNumThreads = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDownload1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDownload2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDownload3 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDownload4 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCompression = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuForceChecksums = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVerifySync = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDedicatedServerMode = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuProtectedFilesInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuClearCache = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDebugMode = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSelectNone = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSelectInvert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSeriesFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSeriesFilterClear = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckNewVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDowngradeBeta = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckBeta = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.cboCustomer = new System.Windows.Forms.ComboBox();
            this.lstSeries = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.contextSeries = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuViewChangeLogContext = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewReadmeContext = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSeriesDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.btnShowLog = new CustomControls.CustomButton();
            this.btnSaveLog = new CustomControls.CustomButton();
            this.btnStartGame = new CustomControls.CustomMenuButton();
            this.contextGame = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuContextGameProfile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextGameOption = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextGameJoin = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextGameSetServerPassword = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOK = new CustomControls.CustomButton();
            this.btnCancel = new CustomControls.CustomButton();
            this.btnGetSeries = new CustomControls.CustomButton();
            this.btnExternal = new CustomControls.CustomMenuButton();
            this.contextExternal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuContextExternalGame = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextExternalSync = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextScanUtilitiesOnStartup = new System.Windows.Forms.ToolStripMenuItem();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblServer = new System.Windows.Forms.Label();
            this.lblDelete = new System.Windows.Forms.Label();
            this.lblPreview = new System.Windows.Forms.Label();
            this.lblNumThreads = new System.Windows.Forms.Label();
            this.lblUseCompression = new System.Windows.Forms.Label();
            this.lblUseDediFilter = new System.Windows.Forms.Label();
            this.lblDebugMode = new System.Windows.Forms.Label();
            this.btnResize = new CustomControls.CustomButton();
            this.grpStatus.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.contextSeries.SuspendLayout();
            this.contextGame.SuspendLayout();
            this.contextExternal.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressTotal
            // 
            this.progressTotal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.progressTotal.ForeColor = System.Drawing.Color.Goldenrod;
            this.progressTotal.GradientBackColor = ((ushort)(20));
            this.progressTotal.GradientForeColor = ((ushort)(30));
            this.progressTotal.InnerPadding = 1;
            this.progressTotal.Location = new System.Drawing.Point(17, 395);
            this.progressTotal.Margin = new System.Windows.Forms.Padding(4);
            this.progressTotal.Name = UiStrings.ProgressTotalName();
            this.progressTotal.Size = new System.Drawing.Size(679, 20);
            this.progressTotal.TabIndex = 2;
            this.progressTotal.Vertical = false;
            // 
            // lblTotal
            // 
            this.lblTotal.AutoEllipsis = true;
            this.lblTotal.BackColor = System.Drawing.Color.Transparent;
            this.lblTotal.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblTotal.ForeColor = System.Drawing.Color.White;
            this.lblTotal.Location = new System.Drawing.Point(17, 378);
            this.lblTotal.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotal.Name = UiStrings.LblTotalName();
            this.lblTotal.Size = new System.Drawing.Size(681, 16);
            this.lblTotal.TabIndex = 5;
            this.lblTotal.Text = UiStrings.LblTotalName();
            // 
            // progressSingle1
            // 
            this.progressSingle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.progressSingle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.progressSingle1.GradientBackColor = ((ushort)(20));
            this.progressSingle1.GradientForeColor = ((ushort)(30));
            this.progressSingle1.InnerPadding = 1;
            this.progressSingle1.Location = new System.Drawing.Point(17, 434);
            this.progressSingle1.Margin = new System.Windows.Forms.Padding(0);
            this.progressSingle1.Name = UiStrings.ProgressSingle1Name();
            this.progressSingle1.Size = new System.Drawing.Size(679, 6);
            this.progressSingle1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressSingle1.TabIndex = 14;
            this.progressSingle1.Vertical = false;
            // 
            // lblSingle
            // 
            this.lblSingle.AutoEllipsis = true;
            this.lblSingle.BackColor = System.Drawing.Color.Transparent;
            this.lblSingle.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblSingle.ForeColor = System.Drawing.Color.White;
            this.lblSingle.Location = new System.Drawing.Point(17, 418);
            this.lblSingle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSingle.Name = UiStrings.LblSingleName();
            this.lblSingle.Size = new System.Drawing.Size(679, 16);
            this.lblSingle.TabIndex = 15;
            this.lblSingle.Text = UiStrings.LblSingleText();
            // 
            // grpStatus
            // 
            this.grpStatus.BackColor = System.Drawing.Color.Transparent;
            this.grpStatus.Controls.Add(this.lstLog);
            this.grpStatus.Controls.Add(this.lblSizeUnzip);
            this.grpStatus.Controls.Add(this.lblFilesUnzip);
            this.grpStatus.Controls.Add(this.label9);
            this.grpStatus.Controls.Add(this.label6);
            this.grpStatus.Controls.Add(this.lblTimeRemaining);
            this.grpStatus.Controls.Add(this.label3);
            this.grpStatus.Controls.Add(this.lblTransSpeed);
            this.grpStatus.Controls.Add(this.lblSizeRemaining);
            this.grpStatus.Controls.Add(this.lblFilesRemaining);
            this.grpStatus.Controls.Add(this.label10);
            this.grpStatus.Controls.Add(this.lblSizeTransferred);
            this.grpStatus.Controls.Add(this.label8);
            this.grpStatus.Controls.Add(this.lblFilesTransferred);
            this.grpStatus.Controls.Add(this.label7);
            this.grpStatus.Controls.Add(this.label4);
            this.grpStatus.Controls.Add(this.lblTotalSize);
            this.grpStatus.Controls.Add(this.lblTotalFiles);
            this.grpStatus.Controls.Add(this.label2);
            this.grpStatus.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.grpStatus.ForeColor = System.Drawing.Color.White;
            this.grpStatus.Location = new System.Drawing.Point(17, 239);
            this.grpStatus.Margin = new System.Windows.Forms.Padding(4);
            this.grpStatus.Name = UiStrings.GrpStatusName();
            this.grpStatus.Padding = new System.Windows.Forms.Padding(4);
            this.grpStatus.Size = new System.Drawing.Size(677, 119);
            this.grpStatus.TabIndex = 32;
            this.grpStatus.TabStop = false;
            this.grpStatus.Text = UiStrings.GrpStatusText();
            // 
            // lstLog
            // 
            this.lstLog.AutoArrange = false;
            this.lstLog.BackColor = System.Drawing.Color.Black;
            this.lstLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colData});
            this.lstLog.ForeColor = System.Drawing.Color.White;
            this.lstLog.FullRowSelect = true;
            this.lstLog.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstLog.HideSelection = false;
            this.lstLog.Location = new System.Drawing.Point(-1, 1);
            this.lstLog.Margin = new System.Windows.Forms.Padding(4);
            this.lstLog.MultiSelect = false;
            this.lstLog.Name = UiStrings.LstLogName();
            this.lstLog.ShowGroups = false;
            this.lstLog.ShowItemToolTips = true;
            this.lstLog.Size = new System.Drawing.Size(679, 119);
            this.lstLog.TabIndex = 11;
            this.lstLog.Tag = UiStrings.LstLogTag();
            this.lstLog.UseCompatibleStateImageBehavior = false;
            this.lstLog.View = System.Windows.Forms.View.Details;
            // 
            // colData
            // 
            this.colData.Width = 509;
            // 
            // lblSizeUnzip
            // 
            this.lblSizeUnzip.ForeColor = System.Drawing.Color.White;
            this.lblSizeUnzip.Location = new System.Drawing.Point(401, 64);
            this.lblSizeUnzip.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSizeUnzip.Name = UiStrings.LblSizeUnzipName();
            this.lblSizeUnzip.Size = new System.Drawing.Size(161, 16);
            this.lblSizeUnzip.TabIndex = 49;
            this.lblSizeUnzip.Text = UiStrings.StatusPlaceholderText();
            this.lblSizeUnzip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFilesUnzip
            // 
            this.lblFilesUnzip.ForeColor = System.Drawing.Color.White;
            this.lblFilesUnzip.Location = new System.Drawing.Point(401, 41);
            this.lblFilesUnzip.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFilesUnzip.Name = UiStrings.LblFilesUnzipName();
            this.lblFilesUnzip.Size = new System.Drawing.Size(93, 16);
            this.lblFilesUnzip.TabIndex = 48;
            this.lblFilesUnzip.Text = UiStrings.StatusPlaceholderText();
            this.lblFilesUnzip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(401, 17);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = UiStrings.Label9Name();
            this.label9.Size = new System.Drawing.Size(98, 17);
            this.label9.TabIndex = 47;
            this.label9.Text = UiStrings.Label9Text();
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(277, 87);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = UiStrings.Label6Name();
            this.label6.Size = new System.Drawing.Size(85, 17);
            this.label6.TabIndex = 46;
            this.label6.Text = UiStrings.Label6Text();
            // 
            // lblTimeRemaining
            // 
            this.lblTimeRemaining.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTimeRemaining.ForeColor = System.Drawing.Color.White;
            this.lblTimeRemaining.Location = new System.Drawing.Point(401, 87);
            this.lblTimeRemaining.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTimeRemaining.Name = UiStrings.LblTimeRemainingName();
            this.lblTimeRemaining.Size = new System.Drawing.Size(228, 16);
            this.lblTimeRemaining.TabIndex = 45;
            this.lblTimeRemaining.Text = UiStrings.StatusPlaceholderText();
            this.lblTimeRemaining.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(11, 87);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = UiStrings.Label3Name();
            this.label3.Size = new System.Drawing.Size(124, 17);
            this.label3.TabIndex = 44;
            this.label3.Text = UiStrings.Label3Text();
            // 
            // lblTransSpeed
            // 
            this.lblTransSpeed.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTransSpeed.ForeColor = System.Drawing.Color.White;
            this.lblTransSpeed.Location = new System.Drawing.Point(155, 87);
            this.lblTransSpeed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTransSpeed.Name = UiStrings.LblTransSpeedName();
            this.lblTransSpeed.Size = new System.Drawing.Size(120, 16);
            this.lblTransSpeed.TabIndex = 43;
            this.lblTransSpeed.Text = UiStrings.StatusPlaceholderText();
            this.lblTransSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSizeRemaining
            // 
            this.lblSizeRemaining.ForeColor = System.Drawing.Color.White;
            this.lblSizeRemaining.Location = new System.Drawing.Point(572, 64);
            this.lblSizeRemaining.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSizeRemaining.Name = UiStrings.LblSizeRemainingName();
            this.lblSizeRemaining.Size = new System.Drawing.Size(93, 16);
            this.lblSizeRemaining.TabIndex = 42;
            this.lblSizeRemaining.Text = UiStrings.StatusPlaceholderText();
            this.lblSizeRemaining.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFilesRemaining
            // 
            this.lblFilesRemaining.ForeColor = System.Drawing.Color.White;
            this.lblFilesRemaining.Location = new System.Drawing.Point(572, 41);
            this.lblFilesRemaining.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFilesRemaining.Name = UiStrings.LblFilesRemainingName();
            this.lblFilesRemaining.Size = new System.Drawing.Size(93, 16);
            this.lblFilesRemaining.TabIndex = 41;
            this.lblFilesRemaining.Text = UiStrings.StatusPlaceholderText();
            this.lblFilesRemaining.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(572, 17);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = UiStrings.Label10Name();
            this.label10.Size = new System.Drawing.Size(35, 17);
            this.label10.TabIndex = 40;
            this.label10.Text = UiStrings.Label10Text();
            // 
            // lblSizeTransferred
            // 
            this.lblSizeTransferred.ForeColor = System.Drawing.Color.White;
            this.lblSizeTransferred.Location = new System.Drawing.Point(277, 64);
            this.lblSizeTransferred.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSizeTransferred.Name = UiStrings.LblSizeTransferredName();
            this.lblSizeTransferred.Size = new System.Drawing.Size(93, 16);
            this.lblSizeTransferred.TabIndex = 39;
            this.lblSizeTransferred.Text = UiStrings.StatusPlaceholderText();
            this.lblSizeTransferred.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.White;
            this.label8.Location = new System.Drawing.Point(155, 17);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = UiStrings.Label8Name();
            this.label8.Size = new System.Drawing.Size(54, 17);
            this.label8.TabIndex = 38;
            this.label8.Text = UiStrings.Label8Text();
            // 
            // lblFilesTransferred
            // 
            this.lblFilesTransferred.ForeColor = System.Drawing.Color.White;
            this.lblFilesTransferred.Location = new System.Drawing.Point(277, 41);
            this.lblFilesTransferred.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblFilesTransferred.Name = UiStrings.LblFilesTransferredName();
            this.lblFilesTransferred.Size = new System.Drawing.Size(93, 16);
            this.lblFilesTransferred.TabIndex = 37;
            this.lblFilesTransferred.Text = UiStrings.StatusPlaceholderText();
            this.lblFilesTransferred.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(277, 17);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = UiStrings.Label7Name();
            this.label7.Size = new System.Drawing.Size(77, 17);
            this.label7.TabIndex = 36;
            this.label7.Text = UiStrings.Label7Text();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(11, 64);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = UiStrings.Label4Name();
            this.label4.Size = new System.Drawing.Size(50, 17);
            this.label4.TabIndex = 35;
            this.label4.Text = UiStrings.Label4Text();
            // 
            // lblTotalSize
            // 
            this.lblTotalSize.ForeColor = System.Drawing.Color.White;
            this.lblTotalSize.Location = new System.Drawing.Point(155, 64);
            this.lblTotalSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotalSize.Name = UiStrings.LblTotalSizeName();
            this.lblTotalSize.Size = new System.Drawing.Size(93, 16);
            this.lblTotalSize.TabIndex = 34;
            this.lblTotalSize.Text = UiStrings.StatusPlaceholderText();
            this.lblTotalSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalFiles
            // 
            this.lblTotalFiles.ForeColor = System.Drawing.Color.White;
            this.lblTotalFiles.Location = new System.Drawing.Point(155, 41);
            this.lblTotalFiles.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotalFiles.Name = UiStrings.LblTotalFilesName();
            this.lblTotalFiles.Size = new System.Drawing.Size(93, 16);
            this.lblTotalFiles.TabIndex = 33;
            this.lblTotalFiles.Text = UiStrings.StatusPlaceholderText();
            this.lblTotalFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(11, 41);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = UiStrings.LblSingleText();
            this.label2.Size = new System.Drawing.Size(102, 17);
            this.label2.TabIndex = 32;
            this.label2.Text = UiStrings.Label2Text();
            // 
            // progressSingle2
            // 
            this.progressSingle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.progressSingle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.progressSingle2.GradientBackColor = ((ushort)(20));
            this.progressSingle2.GradientForeColor = ((ushort)(30));
            this.progressSingle2.InnerPadding = 1;
            this.progressSingle2.Location = new System.Drawing.Point(17, 439);
            this.progressSingle2.Margin = new System.Windows.Forms.Padding(0);
            this.progressSingle2.Name = UiStrings.ProgressSingle2Name();
            this.progressSingle2.Size = new System.Drawing.Size(679, 6);
            this.progressSingle2.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressSingle2.TabIndex = 37;
            this.progressSingle2.Vertical = false;
            // 
            // progressSingle3
            // 
            this.progressSingle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.progressSingle3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.progressSingle3.GradientBackColor = ((ushort)(20));
            this.progressSingle3.GradientForeColor = ((ushort)(30));
            this.progressSingle3.InnerPadding = 1;
            this.progressSingle3.Location = new System.Drawing.Point(17, 444);
            this.progressSingle3.Margin = new System.Windows.Forms.Padding(0);
            this.progressSingle3.Name = UiStrings.ProgressSingle3Name();
            this.progressSingle3.Size = new System.Drawing.Size(679, 6);
            this.progressSingle3.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressSingle3.TabIndex = 38;
            this.progressSingle3.Vertical = false;
            // 
            // progressSingle4
            // 
            this.progressSingle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.progressSingle4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.progressSingle4.GradientBackColor = ((ushort)(20));
            this.progressSingle4.GradientForeColor = ((ushort)(30));
            this.progressSingle4.InnerPadding = 1;
            this.progressSingle4.Location = new System.Drawing.Point(17, 449);
            this.progressSingle4.Margin = new System.Windows.Forms.Padding(0);
            this.progressSingle4.Name = UiStrings.ProgressSingle4Name();
            this.progressSingle4.Size = new System.Drawing.Size(679, 6);
            this.progressSingle4.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressSingle4.TabIndex = 39;
            this.progressSingle4.Vertical = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.menuStrip1.BackColor = System.Drawing.Color.Transparent;
            this.menuStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuLang,
            this.mnuOptions,
            this.mnuSelection,
            this.mnuInfo});
            this.menuStrip1.Location = new System.Drawing.Point(533, -1);
            this.menuStrip1.Name = UiStrings.MenuStrip1Name();
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.menuStrip1.Size = new System.Drawing.Size(183, 28);
            this.menuStrip1.TabIndex = 43;
            this.menuStrip1.Text = UiStrings.MenuStrip1Text();
            // 
            // mnuLang
            // 
            this.mnuLang.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.mnuLang.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuLangDE,
            this.mnuLangEE,
            this.mnuLangEN,
            this.mnuLangES,
            this.mnuLangFR,
            this.mnuLangGL,
            this.mnuLangIT,
            this.mnuLangNL,
            this.mnuLangNO,
            this.mnuLangPL,
            this.mnuLangPT,
            this.mnuLangSE,
            this.mnuLangCustom});
            this.mnuLang.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLang.Name = UiStrings.MnuLangName();
            this.mnuLang.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mnuLang.Size = new System.Drawing.Size(8, 24);
            // 
            // mnuLangDE
            // 
            this.mnuLangDE.Image = global::Sync.Properties.Resources.de;
            this.mnuLangDE.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangDE.Name = UiStrings.MnuLangDEName();
            this.mnuLangDE.Size = new System.Drawing.Size(176, 26);
            this.mnuLangDE.Text = UiStrings.MnuLangDEText();
            this.mnuLangDE.Click += new System.EventHandler(this.mnuGerman_Click);
            // 
            // mnuLangEE
            // 
            this.mnuLangEE.Image = global::Sync.Properties.Resources.ee;
            this.mnuLangEE.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangEE.Name = UiStrings.MnuLangEEName();
            this.mnuLangEE.Size = new System.Drawing.Size(176, 26);
            this.mnuLangEE.Text = UiStrings.MnuLangEEText();
            this.mnuLangEE.Click += new System.EventHandler(this.mnuEstonia_Click);
            // 
            // mnuLangEN
            // 
            this.mnuLangEN.Image = global::Sync.Properties.Resources.en;
            this.mnuLangEN.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangEN.Name = UiStrings.MnuLangENName();
            this.mnuLangEN.Size = new System.Drawing.Size(176, 26);
            this.mnuLangEN.Text = UiStrings.MnuLangENText();
            this.mnuLangEN.Click += new System.EventHandler(this.mnuEnglish_Click);
            // 
            // mnuLangES
            // 
            this.mnuLangES.Image = global::Sync.Properties.Resources.es;
            this.mnuLangES.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangES.Name = UiStrings.MnuLangESName();
            this.mnuLangES.Size = new System.Drawing.Size(176, 26);
            this.mnuLangES.Text = UiStrings.MnuLangESText();
            this.mnuLangES.Click += new System.EventHandler(this.mnuSpanish_Click);
            // 
            // mnuLangFR
            // 
            this.mnuLangFR.Image = global::Sync.Properties.Resources.fr;
            this.mnuLangFR.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangFR.Name = UiStrings.MnuLangFRName();
            this.mnuLangFR.Size = new System.Drawing.Size(176, 26);
            this.mnuLangFR.Text = UiStrings.MnuLangFRText();
            this.mnuLangFR.Click += new System.EventHandler(this.mnuFrench_Click);
            // 
            // mnuLangGL
            // 
            this.mnuLangGL.Image = global::Sync.Properties.Resources.gl;
            this.mnuLangGL.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangGL.Name = UiStrings.MnuLangGLName();
            this.mnuLangGL.Size = new System.Drawing.Size(176, 26);
            this.mnuLangGL.Text = UiStrings.MnuLangGLText();
            this.mnuLangGL.Click += new System.EventHandler(this.mnuGalician_Click);
            // 
            // mnuLangIT
            // 
            this.mnuLangIT.Image = global::Sync.Properties.Resources.it;
            this.mnuLangIT.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangIT.Name = UiStrings.MnuLangITName();
            this.mnuLangIT.Size = new System.Drawing.Size(176, 26);
            this.mnuLangIT.Text = UiStrings.MnuLangITText();
            this.mnuLangIT.Click += new System.EventHandler(this.mnuItaliano_Click);
            // 
            // mnuLangNL
            // 
            this.mnuLangNL.Image = global::Sync.Properties.Resources.nl;
            this.mnuLangNL.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangNL.Name = UiStrings.MnuLangNLName();
            this.mnuLangNL.Size = new System.Drawing.Size(176, 26);
            this.mnuLangNL.Text = UiStrings.MnuLangNLText();
            this.mnuLangNL.Click += new System.EventHandler(this.mnuNetherlands_Click);
            // 
            // mnuLangNO
            // 
            this.mnuLangNO.Image = global::Sync.Properties.Resources.no;
            this.mnuLangNO.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangNO.Name = UiStrings.MnuLangNOName();
            this.mnuLangNO.Size = new System.Drawing.Size(176, 26);
            this.mnuLangNO.Text = UiStrings.MnuLangNOText();
            this.mnuLangNO.Click += new System.EventHandler(this.mnuNorge_Click);
            // 
            // mnuLangPL
            // 
            this.mnuLangPL.Image = global::Sync.Properties.Resources.pl;
            this.mnuLangPL.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangPL.Name = UiStrings.MnuLangPLName();
            this.mnuLangPL.Size = new System.Drawing.Size(176, 26);
            this.mnuLangPL.Text = UiStrings.MnuLangPLText();
            this.mnuLangPL.Click += new System.EventHandler(this.mnuPolska_Click);
            // 
            // mnuLangPT
            // 
            this.mnuLangPT.Image = global::Sync.Properties.Resources.pt;
            this.mnuLangPT.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangPT.Name = UiStrings.MnuLangPTName();
            this.mnuLangPT.Size = new System.Drawing.Size(176, 26);
            this.mnuLangPT.Text = UiStrings.MnuLangPTText();
            this.mnuLangPT.Click += new System.EventHandler(this.mnuPortuguese_Click);
            // 
            // mnuLangSE
            // 
            this.mnuLangSE.Image = global::Sync.Properties.Resources.se;
            this.mnuLangSE.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangSE.Name = UiStrings.MnuLangSEName();
            this.mnuLangSE.Size = new System.Drawing.Size(176, 26);
            this.mnuLangSE.Text = UiStrings.MnuLangSEText();
            this.mnuLangSE.Click += new System.EventHandler(this.mnuSwedish_Click);
            // 
            // mnuLangCustom
            // 
            this.mnuLangCustom.Image = global::Sync.Properties.Resources.custom;
            this.mnuLangCustom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLangCustom.Name = UiStrings.MnuLangCustomName();
            this.mnuLangCustom.Size = new System.Drawing.Size(176, 26);
            this.mnuLangCustom.Text = UiStrings.MnuLangCustomText();
            this.mnuLangCustom.Click += new System.EventHandler(this.mnuCustomLang_Click);
            // 
            // mnuOptions
            // 
            this.mnuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAutoload,
            this.mnuPreview,
            this.mnuMainServer,
            this.mnuConnectionType,
            this.mnuNumThreads,
            this.mnuCompression,
            this.mnuForceChecksums,
            this.mnuVerifySync,
            this.mnuDedicatedServerMode,
            this.mnuProtectedFilesInfo,
            this.mnuClearCache,
            this.toolStripSeparator3,
            this.mnuDebugMode});
            this.mnuOptions.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.mnuOptions.ForeColor = System.Drawing.Color.White;
            this.mnuOptions.Name = UiStrings.MnuOptionsName();
            this.mnuOptions.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mnuOptions.Size = new System.Drawing.Size(72, 24);
            this.mnuOptions.Text = UiStrings.MnuOptionsText();
            this.mnuOptions.DropDownClosed += new System.EventHandler(this.mnuOptions_DropDownClosed);
            this.mnuOptions.DropDownOpened += new System.EventHandler(this.mnuOptions_DropDownOpened);
            // 
            // mnuAutoload
            // 
            this.mnuAutoload.Name = UiStrings.MnuAutoloadName();
            this.mnuAutoload.Size = new System.Drawing.Size(321, 26);
            this.mnuAutoload.Text = UiStrings.MnuAutoloadText();
            this.mnuAutoload.Click += new System.EventHandler(this.mnuAutoload_Click);
            // 
            // mnuPreview
            // 
            this.mnuPreview.Name = UiStrings.MnuPreviewName();
            this.mnuPreview.Size = new System.Drawing.Size(321, 26);
            this.mnuPreview.Text = UiStrings.MnuPreviewText();
            this.mnuPreview.Click += new System.EventHandler(this.mnuPreview_Click);
            // 
            // mnuMainServer
            // 
            this.mnuMainServer.Name = UiStrings.MnuMainServerName();
            this.mnuMainServer.Size = new System.Drawing.Size(321, 26);
            this.mnuMainServer.Text = UiStrings.MnuMainServerText();
            this.mnuMainServer.Click += new System.EventHandler(this.mnuMainServer_Click);
            // 
            // mnuConnectionType
            // 
            this.mnuConnectionType.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuConnectionFTP,
            this.mnuConnectionFTPActive,
            this.mnuConnectionHTTP});
            this.mnuConnectionType.Name = UiStrings.MnuConnectionTypeName();
            this.mnuConnectionType.Size = new System.Drawing.Size(321, 26);
            this.mnuConnectionType.Text = UiStrings.MnuConnectionTypeText();
            // 
            // mnuConnectionFTP
            // 
            this.mnuConnectionFTP.Name = UiStrings.MnuConnectionFTPName();
            this.mnuConnectionFTP.Size = new System.Drawing.Size(161, 26);
            this.mnuConnectionFTP.Text = UiStrings.MnuConnectionFTPText();
            this.mnuConnectionFTP.Click += new System.EventHandler(this.mnuConnectionFTP_Click);
            // 
            // mnuConnectionFTPActive
            // 
            this.mnuConnectionFTPActive.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFTPActiveEditPortrange});
            this.mnuConnectionFTPActive.Name = UiStrings.MnuConnectionFTPActiveName();
            this.mnuConnectionFTPActive.Size = new System.Drawing.Size(161, 26);
            this.mnuConnectionFTPActive.Text = UiStrings.MnuConnectionFTPActiveText();
            this.mnuConnectionFTPActive.Click += new System.EventHandler(this.mnuConnectionFTPActive_Click);
            // 
            // mnuFTPActiveEditPortrange
            // 
            this.mnuFTPActiveEditPortrange.Name = UiStrings.MnuFTPActiveEditPortrangeName();
            this.mnuFTPActiveEditPortrange.Size = new System.Drawing.Size(280, 26);
            this.mnuFTPActiveEditPortrange.Text = UiStrings.MnuFTPActiveEditPortrangeText();
            this.mnuFTPActiveEditPortrange.Click += new System.EventHandler(this.mnuFTPActiveEditPortrange_Click);
            // 
            // mnuConnectionHTTP
            // 
            this.mnuConnectionHTTP.Name = UiStrings.MnuConnectionHTTPName();
            this.mnuConnectionHTTP.Size = new System.Drawing.Size(161, 26);
            this.mnuConnectionHTTP.Text = UiStrings.MnuConnectionHTTPText();
            this.mnuConnectionHTTP.Click += new System.EventHandler(this.mnuConnectionHTTP_Click);
            // 
            // mnuNumThreads
            // 
            this.mnuNumThreads.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDownload1,
            this.mnuDownload2,
            this.mnuDownload3,
            this.mnuDownload4});
            this.mnuNumThreads.Name = UiStrings.MnuNumThreadsName();
            this.mnuNumThreads.Size = new System.Drawing.Size(321, 26);
            this.mnuNumThreads.Text = UiStrings.MnuNumThreadsText();
            // 
            // mnuDownload1
            // 
            this.mnuDownload1.Name = UiStrings.MnuDownload1Name();
            this.mnuDownload1.Size = new System.Drawing.Size(98, 26);
            this.mnuDownload1.Text = UiStrings.MnuDownload1Text();
            this.mnuDownload1.Click += new System.EventHandler(this.mnuDownload1_Click);
            // 
            // mnuDownload2
            // 
            this.mnuDownload2.Name = UiStrings.MnuDownload2Name();
            this.mnuDownload2.Size = new System.Drawing.Size(98, 26);
            this.mnuDownload2.Text = UiStrings.MnuDownload2Text();
            this.mnuDownload2.Click += new System.EventHandler(this.mnuDownload2_Click);
            // 
            // mnuDownload3
            // 
            this.mnuDownload3.Name = UiStrings.MnuDownload3Name();
            this.mnuDownload3.Size = new System.Drawing.Size(98, 26);
            this.mnuDownload3.Text = UiStrings.MnuDownload3Text();
            this.mnuDownload3.Click += new System.EventHandler(this.mnuDownload3_Click);
            // 
            // mnuDownload4
            // 
            this.mnuDownload4.Name = UiStrings.MnuDownload4Name();
            this.mnuDownload4.Size = new System.Drawing.Size(98, 26);
            this.mnuDownload4.Text = UiStrings.MnuDownload4Text();
            this.mnuDownload4.Click += new System.EventHandler(this.mnuDownload4_Click);
            // 
            // mnuCompression
            // 
            this.mnuCompression.Name = UiStrings.MnuCompressionName();
            this.mnuCompression.Size = new System.Drawing.Size(321, 26);
            this.mnuCompression.Text = UiStrings.MnuCompressionText();
            this.mnuCompression.Click += new System.EventHandler(this.mnuCompression_Click);
            // 
            // mnuForceChecksums
            // 
            this.mnuForceChecksums.Name = UiStrings.MnuForceChecksumsName();
            this.mnuForceChecksums.Size = new System.Drawing.Size(321, 26);
            this.mnuForceChecksums.Text = UiStrings.MnuForceChecksumsText();
            this.mnuForceChecksums.Click += new System.EventHandler(this.mnuForceChecksums_Click);
            // 
            // mnuVerifySync
            // 
            this.mnuVerifySync.Name = UiStrings.MnuVerifySyncName();
            this.mnuVerifySync.Size = new System.Drawing.Size(321, 26);
            this.mnuVerifySync.Text = UiStrings.MnuVerifySyncText();
            this.mnuVerifySync.Click += new System.EventHandler(this.mnuVerifySync_Click);
            // 
            // mnuDedicatedServerMode
            // 
            this.mnuDedicatedServerMode.Name = UiStrings.MnuDedicatedServerModeName();
            this.mnuDedicatedServerMode.Size = new System.Drawing.Size(321, 26);
            this.mnuDedicatedServerMode.Text = UiStrings.MnuDedicatedServerModeText();
            this.mnuDedicatedServerMode.Click += new System.EventHandler(this.mnuDedicatedServerMode_Click);
            // 
            // mnuProtectedFilesInfo
            // 
            this.mnuProtectedFilesInfo.Name = UiStrings.MnuProtectedFilesInfoName();
            this.mnuProtectedFilesInfo.Size = new System.Drawing.Size(321, 26);
            this.mnuProtectedFilesInfo.Text = UiStrings.MnuProtectedFilesInfoText();
            this.mnuProtectedFilesInfo.Visible = false;
            this.mnuProtectedFilesInfo.Click += new System.EventHandler(this.mnuProtectedFilesInfo_Click);
            // 
            // mnuClearCache
            // 
            this.mnuClearCache.Name = UiStrings.MnuClearCacheName();
            this.mnuClearCache.Size = new System.Drawing.Size(321, 26);
            this.mnuClearCache.Text = UiStrings.MnuClearCacheText();
            this.mnuClearCache.Click += new System.EventHandler(this.mnuClearCache_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = UiStrings.ToolStripSeparator3Name();
            this.toolStripSeparator3.Size = new System.Drawing.Size(318, 6);
            // 
            // mnuDebugMode
            // 
            this.mnuDebugMode.Name = UiStrings.MnuDebugModeName();
            this.mnuDebugMode.Size = new System.Drawing.Size(321, 26);
            this.mnuDebugMode.Text = UiStrings.MnuDebugModeText();
            this.mnuDebugMode.Click += new System.EventHandler(this.mnuDebugMode_Click);
            // 
            // mnuSelection
            // 
            this.mnuSelection.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSelectAll,
            this.mnuSelectNone,
            this.mnuSelectInvert,
            this.toolStripSeparator4,
            this.mnuSeriesFilter,
            this.mnuSeriesFilterClear});
            this.mnuSelection.ForeColor = System.Drawing.Color.White;
            this.mnuSelection.Name = UiStrings.MnuSelectionName();
            this.mnuSelection.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mnuSelection.Size = new System.Drawing.Size(72, 24);
            this.mnuSelection.Text = UiStrings.MnuSelectionText();
            // 
            // mnuSelectAll
            // 
            this.mnuSelectAll.Name = UiStrings.MnuSelectAllName();
            this.mnuSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.mnuSelectAll.Size = new System.Drawing.Size(242, 26);
            this.mnuSelectAll.Text = UiStrings.MnuSelectAllText();
            this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
            // 
            // mnuSelectNone
            // 
            this.mnuSelectNone.Name = UiStrings.MnuSelectNoneName();
            this.mnuSelectNone.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
            this.mnuSelectNone.Size = new System.Drawing.Size(242, 26);
            this.mnuSelectNone.Text = UiStrings.MnuSelectNoneText();
            this.mnuSelectNone.Click += new System.EventHandler(this.mnuSelectNone_Click);
            // 
            // mnuSelectInvert
            // 
            this.mnuSelectInvert.Name = UiStrings.MnuSelectInvertName();
            this.mnuSelectInvert.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control)));
            this.mnuSelectInvert.Size = new System.Drawing.Size(242, 26);
            this.mnuSelectInvert.Text = UiStrings.MnuSelectInvertText();
            this.mnuSelectInvert.Click += new System.EventHandler(this.mnuSelectInvert_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = UiStrings.ToolStripSeparator4Name();
            this.toolStripSeparator4.Size = new System.Drawing.Size(239, 6);
            // 
            // mnuSeriesFilter
            // 
            this.mnuSeriesFilter.Name = UiStrings.MnuSeriesFilterName();
            this.mnuSeriesFilter.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
            this.mnuSeriesFilter.Size = new System.Drawing.Size(242, 26);
            this.mnuSeriesFilter.Text = UiStrings.MnuSeriesFilterText();
            this.mnuSeriesFilter.Click += new System.EventHandler(this.mnuSeriesFilter_Click);
            // 
            // mnuSeriesFilterClear
            // 
            this.mnuSeriesFilterClear.Name = UiStrings.MnuSeriesFilterClearName();
            this.mnuSeriesFilterClear.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.mnuSeriesFilterClear.Size = new System.Drawing.Size(242, 26);
            this.mnuSeriesFilterClear.Text = UiStrings.MnuSeriesFilterClearText();
            this.mnuSeriesFilterClear.Click += new System.EventHandler(this.mnuSeriesFilterClear_Click);
            // 
            // mnuInfo
            // 
            this.mnuInfo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCheckNewVersion,
            this.mnuDowngradeBeta,
            this.mnuCheckBeta,
            this.mnuAbout,
            this.mnuHelp});
            this.mnuInfo.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.mnuInfo.ForeColor = System.Drawing.Color.White;
            this.mnuInfo.Name = UiStrings.MnuInfoName();
            this.mnuInfo.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.mnuInfo.Size = new System.Drawing.Size(23, 24);
            this.mnuInfo.Text = UiStrings.MnuInfoText();
            this.mnuInfo.DropDownClosed += new System.EventHandler(this.mnuInfo_DropDownClosed);
            this.mnuInfo.DropDownOpened += new System.EventHandler(this.mnuInfo_DropDownOpened);
            // 
            // mnuCheckNewVersion
            // 
            this.mnuCheckNewVersion.Name = UiStrings.MnuCheckNewVersionName();
            this.mnuCheckNewVersion.Size = new System.Drawing.Size(325, 26);
            this.mnuCheckNewVersion.Text = UiStrings.MnuCheckNewVersionText();
            this.mnuCheckNewVersion.Visible = false;
            this.mnuCheckNewVersion.Click += new System.EventHandler(this.mnuCheckNewVersion_Click);
            // 
            // mnuDowngradeBeta
            // 
            this.mnuDowngradeBeta.Name = UiStrings.MnuDowngradeBetaName();
            this.mnuDowngradeBeta.Size = new System.Drawing.Size(325, 26);
            this.mnuDowngradeBeta.Text = UiStrings.MnuDowngradeBetaText();
            this.mnuDowngradeBeta.Visible = false;
            this.mnuDowngradeBeta.Click += new System.EventHandler(this.mnuDowngradeBeta_Click);
            // 
            // mnuCheckBeta
            // 
            this.mnuCheckBeta.Name = UiStrings.MnuCheckBetaName();
            this.mnuCheckBeta.Size = new System.Drawing.Size(325, 26);
            this.mnuCheckBeta.Text = UiStrings.MnuCheckBetaText();
            this.mnuCheckBeta.Click += new System.EventHandler(this.mnuCheckBeta_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = UiStrings.MnuAboutName();
            this.mnuAbout.Size = new System.Drawing.Size(325, 26);
            this.mnuAbout.Text = UiStrings.MnuAboutText();
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Name = UiStrings.MnuHelpName();
            this.mnuHelp.Size = new System.Drawing.Size(325, 26);
            this.mnuHelp.Text = UiStrings.MnuHelpText();
            this.mnuHelp.Click += new System.EventHandler(this.mnuHelp_Click);
            // 
            // cboCustomer
            // 
            this.cboCustomer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(2)))), ((int)(((byte)(1)))));
            this.cboCustomer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCustomer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboCustomer.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.cboCustomer.ForeColor = System.Drawing.Color.White;
            this.cboCustomer.FormattingEnabled = true;
            this.cboCustomer.IntegralHeight = false;
            this.cboCustomer.Location = new System.Drawing.Point(149, 39);
            this.cboCustomer.Margin = new System.Windows.Forms.Padding(4);
            this.cboCustomer.Name = UiStrings.CboCustomerName();
            this.cboCustomer.Size = new System.Drawing.Size(311, 25);
            this.cboCustomer.TabIndex = 47;
            this.cboCustomer.SelectedIndexChanged += new System.EventHandler(this.cboCustomer_SelectedIndexChanged);
            this.cboCustomer.EnabledChanged += new System.EventHandler(this.cboCustomer_EnabledChanged);
            // 
            // lstSeries
            // 
            this.lstSeries.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.lstSeries.BackColor = System.Drawing.Color.Black;
            this.lstSeries.BackgroundImageTiled = true;
            this.lstSeries.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstSeries.CheckBoxes = true;
            this.lstSeries.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lstSeries.ContextMenuStrip = this.contextSeries;
            this.lstSeries.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lstSeries.FullRowSelect = true;
            this.lstSeries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstSeries.HideSelection = false;
            this.lstSeries.Location = new System.Drawing.Point(17, 68);
            this.lstSeries.Margin = new System.Windows.Forms.Padding(4);
            this.lstSeries.MultiSelect = false;
            this.lstSeries.Name = UiStrings.LstSeriesName();
            this.lstSeries.ShowItemToolTips = true;
            this.lstSeries.Size = new System.Drawing.Size(443, 124);
            this.lstSeries.TabIndex = 52;
            this.lstSeries.UseCompatibleStateImageBehavior = false;
            this.lstSeries.View = System.Windows.Forms.View.Details;
            this.lstSeries.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstSeries_ItemCheck);
            this.lstSeries.EnabledChanged += new System.EventHandler(this.lstSeries_EnabledChanged);
            this.lstSeries.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstSeries_KeyDown);
            this.lstSeries.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstSeries_MouseClick);
            this.lstSeries.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstSeries_MouseDown);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 310;
            // 
            // contextSeries
            // 
            this.contextSeries.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextSeries.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewChangeLogContext,
            this.mnuViewReadmeContext,
            this.toolStripSeparator1,
            this.mnuSeriesDelete});
            this.contextSeries.Name = UiStrings.ContextSeriesName();
            this.contextSeries.ShowImageMargin = false;
            this.contextSeries.Size = new System.Drawing.Size(141, 82);
            // 
            // mnuViewChangeLogContext
            // 
            this.mnuViewChangeLogContext.Enabled = false;
            this.mnuViewChangeLogContext.Name = UiStrings.MnuViewChangeLogContextName();
            this.mnuViewChangeLogContext.Size = new System.Drawing.Size(140, 24);
            this.mnuViewChangeLogContext.Text = UiStrings.MnuViewChangeLogContextText();
            this.mnuViewChangeLogContext.Click += new System.EventHandler(this.mnuViewChangeLogContext_Click);
            // 
            // mnuViewReadmeContext
            // 
            this.mnuViewReadmeContext.Enabled = false;
            this.mnuViewReadmeContext.Name = UiStrings.MnuViewReadmeContextName();
            this.mnuViewReadmeContext.Size = new System.Drawing.Size(140, 24);
            this.mnuViewReadmeContext.Text = UiStrings.MnuViewReadmeContextText();
            this.mnuViewReadmeContext.Click += new System.EventHandler(this.mnuViewReadmeContext_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = UiStrings.ToolStripSeparator1Name();
            this.toolStripSeparator1.Size = new System.Drawing.Size(137, 6);
            // 
            // mnuSeriesDelete
            // 
            this.mnuSeriesDelete.Enabled = false;
            this.mnuSeriesDelete.ForeColor = System.Drawing.Color.Red;
            this.mnuSeriesDelete.Name = UiStrings.MnuSeriesDeleteName();
            this.mnuSeriesDelete.Size = new System.Drawing.Size(140, 24);
            this.mnuSeriesDelete.Text = UiStrings.MnuSeriesDeleteText();
            this.mnuSeriesDelete.Click += new System.EventHandler(this.mnuSeriesDelete_Click);
            // 
            // btnShowLog
            // 
            this.btnShowLog.CornerRadius = 10;
            this.btnShowLog.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.btnShowLog.ForeColor = System.Drawing.Color.White;
            this.btnShowLog.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnShowLog.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnShowLog.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnShowLog.HoverColorB = System.Drawing.Color.Black;
            this.btnShowLog.Location = new System.Drawing.Point(21, 208);
            this.btnShowLog.Margin = new System.Windows.Forms.Padding(4);
            this.btnShowLog.Name = UiStrings.BtnShowLogName();
            this.btnShowLog.NormalBorderColor = System.Drawing.Color.Gray;
            this.btnShowLog.NormalColorA = System.Drawing.Color.DimGray;
            this.btnShowLog.NormalColorB = System.Drawing.Color.Black;
            this.btnShowLog.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnShowLog.PressedColorA = System.Drawing.Color.Black;
            this.btnShowLog.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnShowLog.Size = new System.Drawing.Size(149, 27);
            this.btnShowLog.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
            this.btnShowLog.TabIndex = 53;
            this.btnShowLog.Text = UiStrings.BtnShowLogText();
            this.btnShowLog.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // btnSaveLog
            // 
            this.btnSaveLog.CornerRadius = 10;
            this.btnSaveLog.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.btnSaveLog.ForeColor = System.Drawing.Color.White;
            this.btnSaveLog.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnSaveLog.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnSaveLog.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnSaveLog.HoverColorB = System.Drawing.Color.Black;
            this.btnSaveLog.Location = new System.Drawing.Point(544, 208);
            this.btnSaveLog.Margin = new System.Windows.Forms.Padding(4);
            this.btnSaveLog.Name = UiStrings.BtnSaveLogName();
            this.btnSaveLog.NormalBorderColor = System.Drawing.Color.Gray;
            this.btnSaveLog.NormalColorA = System.Drawing.Color.DimGray;
            this.btnSaveLog.NormalColorB = System.Drawing.Color.Black;
            this.btnSaveLog.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnSaveLog.PressedColorA = System.Drawing.Color.Black;
            this.btnSaveLog.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnSaveLog.Size = new System.Drawing.Size(151, 27);
            this.btnSaveLog.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
            this.btnSaveLog.TabIndex = 6;
            this.btnSaveLog.Text = UiStrings.BtnSaveLogText();
            this.btnSaveLog.Click += new System.EventHandler(this.btnSaveLog_Click);
            // 
            // btnStartGame
            // 
            this.btnStartGame.CornerRadius = 10;
            this.btnStartGame.Enabled = false;
            this.btnStartGame.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.btnStartGame.ForeColor = System.Drawing.Color.White;
            this.btnStartGame.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnStartGame.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnStartGame.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnStartGame.HoverColorB = System.Drawing.Color.Black;
            this.btnStartGame.Location = new System.Drawing.Point(16, 481);
            this.btnStartGame.Margin = new System.Windows.Forms.Padding(4);
            this.btnStartGame.Name = UiStrings.BtnStartGameName();
            this.btnStartGame.NormalBorderColor = System.Drawing.Color.DimGray;
            this.btnStartGame.NormalColorA = System.Drawing.Color.DimGray;
            this.btnStartGame.NormalColorB = System.Drawing.Color.Black;
            this.btnStartGame.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnStartGame.PressedColorA = System.Drawing.Color.Black;
            this.btnStartGame.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnStartGame.Size = new System.Drawing.Size(264, 28);
            this.btnStartGame.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
            this.btnStartGame.TabIndex = 3;
            this.btnStartGame.Text = UiStrings.BtnStartGameText();
            this.btnStartGame.Click += new System.EventHandler(this.btnStartGame_Click);
            // 
            // contextGame
            // 
            this.contextGame.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextGame.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuContextGameProfile,
            this.mnuContextGameOption,
            this.mnuContextGameJoin,
            this.mnuContextGameSetServerPassword});
            this.contextGame.Name = UiStrings.ContextGameName();
            this.contextGame.ShowImageMargin = false;
            this.contextGame.Size = new System.Drawing.Size(140, 100);
            // 
            // mnuContextGameProfile
            // 
            this.mnuContextGameProfile.Name = UiStrings.MnuContextGameProfileName();
            this.mnuContextGameProfile.Size = new System.Drawing.Size(139, 24);
            this.mnuContextGameProfile.Text = UiStrings.MnuContextGameProfileText();
            this.mnuContextGameProfile.Visible = false;
            // 
            // mnuContextGameOption
            // 
            this.mnuContextGameOption.Name = UiStrings.MnuContextGameOptionName();
            this.mnuContextGameOption.Size = new System.Drawing.Size(139, 24);
            this.mnuContextGameOption.Text = UiStrings.MnuContextGameOptionText();
            this.mnuContextGameOption.Visible = false;
            // 
            // mnuContextGameJoin
            // 
            this.mnuContextGameJoin.Name = UiStrings.MnuContextGameJoinName();
            this.mnuContextGameJoin.Size = new System.Drawing.Size(139, 24);
            this.mnuContextGameJoin.Text = UiStrings.MnuContextGameJoinText();
            this.mnuContextGameJoin.Visible = false;
            // 
            // mnuContextGameSetServerPassword
            // 
            this.mnuContextGameSetServerPassword.Name = UiStrings.MnuContextGameSetServerPasswordName();
            this.mnuContextGameSetServerPassword.Size = new System.Drawing.Size(139, 24);
            this.mnuContextGameSetServerPassword.Text = UiStrings.MnuContextGameSetServerPasswordText();
            this.mnuContextGameSetServerPassword.Visible = false;
            this.mnuContextGameSetServerPassword.Click += new System.EventHandler(this.mnuContextGameSetServerPassword_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOK.CornerRadius = 10;
            this.btnOK.Enabled = false;
            this.btnOK.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnOK.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnOK.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnOK.HoverColorB = System.Drawing.Color.Black;
            this.btnOK.Location = new System.Drawing.Point(424, 481);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = UiStrings.BtnOKName();
            this.btnOK.NormalBorderColor = System.Drawing.Color.DimGray;
            this.btnOK.NormalColorA = System.Drawing.Color.DimGray;
            this.btnOK.NormalColorB = System.Drawing.Color.Black;
            this.btnOK.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnOK.PressedColorA = System.Drawing.Color.Black;
            this.btnOK.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnOK.Size = new System.Drawing.Size(132, 28);
            this.btnOK.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = UiStrings.BtnOKText();
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.CornerRadius = 10;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnCancel.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnCancel.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnCancel.HoverColorB = System.Drawing.Color.Black;
            this.btnCancel.Location = new System.Drawing.Point(563, 481);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = UiStrings.BtnCancelName();
            this.btnCancel.NormalBorderColor = System.Drawing.Color.DimGray;
            this.btnCancel.NormalColorA = System.Drawing.Color.DimGray;
            this.btnCancel.NormalColorB = System.Drawing.Color.Black;
            this.btnCancel.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnCancel.PressedColorA = System.Drawing.Color.Black;
            this.btnCancel.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnCancel.Size = new System.Drawing.Size(132, 28);
            this.btnCancel.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = UiStrings.BtnCancelText();
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnGetSeries
            // 
            this.btnGetSeries.CornerRadius = 10;
            this.btnGetSeries.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 9F);
            this.btnGetSeries.ForeColor = System.Drawing.Color.White;
            this.btnGetSeries.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnGetSeries.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnGetSeries.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnGetSeries.HoverColorB = System.Drawing.Color.Black;
            this.btnGetSeries.Location = new System.Drawing.Point(43, 39);
            this.btnGetSeries.Margin = new System.Windows.Forms.Padding(4);
            this.btnGetSeries.Name = UiStrings.BtnGetSeriesName();
            this.btnGetSeries.NormalBorderColor = System.Drawing.Color.Gray;
            this.btnGetSeries.NormalColorA = System.Drawing.Color.DimGray;
            this.btnGetSeries.NormalColorB = System.Drawing.Color.Black;
            this.btnGetSeries.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnGetSeries.PressedColorA = System.Drawing.Color.Black;
            this.btnGetSeries.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnGetSeries.Size = new System.Drawing.Size(108, 26);
            this.btnGetSeries.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            this.btnGetSeries.TabIndex = 2;
            this.btnGetSeries.Tag = UiStrings.BtnGetSeriesTag();
            this.btnGetSeries.Text = UiStrings.BtnGetSeriesText();
            this.btnGetSeries.Click += new System.EventHandler(this.btnGetSeries_Click);
            // 
            // btnExternal
            // 
            this.btnExternal.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnExternal.CornerRadius = 10;
            this.btnExternal.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.btnExternal.ForeColor = System.Drawing.Color.White;
            this.btnExternal.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnExternal.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnExternal.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnExternal.HoverColorB = System.Drawing.Color.Black;
            this.btnExternal.Location = new System.Drawing.Point(288, 481);
            this.btnExternal.Margin = new System.Windows.Forms.Padding(4);
            this.btnExternal.Menu = this.contextExternal;
            this.btnExternal.Name = UiStrings.BtnExternalName();
            this.btnExternal.NormalBorderColor = System.Drawing.Color.DimGray;
            this.btnExternal.NormalColorA = System.Drawing.Color.DimGray;
            this.btnExternal.NormalColorB = System.Drawing.Color.Black;
            this.btnExternal.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnExternal.PressedColorA = System.Drawing.Color.Black;
            this.btnExternal.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnExternal.Size = new System.Drawing.Size(129, 28);
            this.btnExternal.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
            this.btnExternal.TabIndex = 54;
            this.btnExternal.Text = UiStrings.BtnExternalText();
            this.btnExternal.Click += new System.EventHandler(this.btnExternal_Click);
            // 
            // contextExternal
            // 
            this.contextExternal.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextExternal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuContextExternalGame,
            this.mnuContextExternalSync,
            this.mnuContextScanUtilitiesOnStartup});
            this.contextExternal.Name = UiStrings.ContextExternalName();
            this.contextExternal.ShowCheckMargin = true;
            this.contextExternal.ShowImageMargin = false;
            this.contextExternal.Size = new System.Drawing.Size(376, 76);
            // 
            // mnuContextExternalGame
            // 
            this.mnuContextExternalGame.Name = UiStrings.MnuContextExternalGameName();
            this.mnuContextExternalGame.Size = new System.Drawing.Size(375, 24);
            this.mnuContextExternalGame.Text = UiStrings.MnuContextExternalGameText();
            this.mnuContextExternalGame.Click += new System.EventHandler(this.mnuContextExternalGame_Click);
            // 
            // mnuContextExternalSync
            // 
            this.mnuContextExternalSync.Name = UiStrings.MnuContextExternalSyncName();
            this.mnuContextExternalSync.Size = new System.Drawing.Size(375, 24);
            this.mnuContextExternalSync.Text = UiStrings.MnuContextExternalSyncText();
            this.mnuContextExternalSync.Click += new System.EventHandler(this.mnuContextExternalSync_Click);
            // 
            // mnuContextScanUtilitiesOnStartup
            // 
            this.mnuContextScanUtilitiesOnStartup.Name = UiStrings.MnuContextScanUtilitiesOnStartupName();
            this.mnuContextScanUtilitiesOnStartup.Size = new System.Drawing.Size(375, 24);
            this.mnuContextScanUtilitiesOnStartup.Text = UiStrings.MnuContextScanUtilitiesOnStartupText();
            this.mnuContextScanUtilitiesOnStartup.Click += new System.EventHandler(this.mnuContextScanUtilitiesOnStartup_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.lblServer);
            this.flowLayoutPanel1.Controls.Add(this.lblDelete);
            this.flowLayoutPanel1.Controls.Add(this.lblPreview);
            this.flowLayoutPanel1.Controls.Add(this.lblNumThreads);
            this.flowLayoutPanel1.Controls.Add(this.lblUseCompression);
            this.flowLayoutPanel1.Controls.Add(this.lblUseDediFilter);
            this.flowLayoutPanel1.Controls.Add(this.lblDebugMode);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(485, 41);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.Name = UiStrings.FlowLayoutPanel1Name();
            this.flowLayoutPanel1.Size = new System.Drawing.Size(217, 155);
            this.flowLayoutPanel1.TabIndex = 55;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // lblServer
            // 
            this.lblServer.AutoEllipsis = true;
            this.lblServer.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblServer.ForeColor = System.Drawing.Color.White;
            this.lblServer.Location = new System.Drawing.Point(4, 0);
            this.lblServer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblServer.Name = UiStrings.LblServerName();
            this.lblServer.Size = new System.Drawing.Size(209, 21);
            this.lblServer.TabIndex = 8;
            this.lblServer.Text = UiStrings.LblServerText();
            // 
            // lblDelete
            // 
            this.lblDelete.AutoEllipsis = true;
            this.lblDelete.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblDelete.ForeColor = System.Drawing.Color.White;
            this.lblDelete.Location = new System.Drawing.Point(4, 21);
            this.lblDelete.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDelete.Name = UiStrings.LblDeleteName();
            this.lblDelete.Size = new System.Drawing.Size(209, 21);
            this.lblDelete.TabIndex = 9;
            this.lblDelete.Text = UiStrings.LblDeleteText();
            // 
            // lblPreview
            // 
            this.lblPreview.AutoEllipsis = true;
            this.lblPreview.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblPreview.ForeColor = System.Drawing.Color.White;
            this.lblPreview.Location = new System.Drawing.Point(4, 42);
            this.lblPreview.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPreview.Name = UiStrings.LblPreviewName();
            this.lblPreview.Size = new System.Drawing.Size(209, 21);
            this.lblPreview.TabIndex = 10;
            this.lblPreview.Text = UiStrings.LblPreviewText();
            // 
            // lblNumThreads
            // 
            this.lblNumThreads.AutoEllipsis = true;
            this.lblNumThreads.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblNumThreads.ForeColor = System.Drawing.Color.White;
            this.lblNumThreads.Location = new System.Drawing.Point(4, 63);
            this.lblNumThreads.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNumThreads.Name = UiStrings.LblNumThreadsName();
            this.lblNumThreads.Size = new System.Drawing.Size(209, 21);
            this.lblNumThreads.TabIndex = 11;
            this.lblNumThreads.Text = UiStrings.LblNumThreadsText();
            // 
            // lblUseCompression
            // 
            this.lblUseCompression.AutoEllipsis = true;
            this.lblUseCompression.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblUseCompression.ForeColor = System.Drawing.Color.White;
            this.lblUseCompression.Location = new System.Drawing.Point(4, 84);
            this.lblUseCompression.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUseCompression.Name = UiStrings.LblUseCompressionName();
            this.lblUseCompression.Size = new System.Drawing.Size(209, 21);
            this.lblUseCompression.TabIndex = 12;
            this.lblUseCompression.Text = UiStrings.LblUseCompressionText();
            // 
            // lblUseDediFilter
            // 
            this.lblUseDediFilter.AutoEllipsis = true;
            this.lblUseDediFilter.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblUseDediFilter.ForeColor = System.Drawing.Color.White;
            this.lblUseDediFilter.Location = new System.Drawing.Point(4, 105);
            this.lblUseDediFilter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUseDediFilter.Name = UiStrings.LblUseDediFilterName();
            this.lblUseDediFilter.Size = new System.Drawing.Size(209, 21);
            this.lblUseDediFilter.TabIndex = 14;
            this.lblUseDediFilter.Text = UiStrings.LblUseDediFilterText();
            // 
            // lblDebugMode
            // 
            this.lblDebugMode.AutoEllipsis = true;
            this.lblDebugMode.Font = new System.Drawing.Font(UiStrings.DefaultFontName(), 8.25F);
            this.lblDebugMode.ForeColor = System.Drawing.Color.Red;
            this.lblDebugMode.Location = new System.Drawing.Point(4, 126);
            this.lblDebugMode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDebugMode.Name = UiStrings.LblDebugModeName();
            this.lblDebugMode.Size = new System.Drawing.Size(209, 21);
            this.lblDebugMode.TabIndex = 13;
            this.lblDebugMode.Text = UiStrings.LblDebugModeText();
            // 
            // btnResize
            // 
            this.btnResize.CornerRadius = 10;
            this.btnResize.Font = new System.Drawing.Font(UiStrings.ResizeFontName(), 9.5F);
            this.btnResize.ForeColor = System.Drawing.Color.White;
            this.btnResize.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnResize.HoverBorderColor = System.Drawing.Color.Silver;
            this.btnResize.HoverColorA = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnResize.HoverColorB = System.Drawing.Color.Black;
            this.btnResize.Location = new System.Drawing.Point(17, 39);
            this.btnResize.Margin = new System.Windows.Forms.Padding(4);
            this.btnResize.Name = UiStrings.BtnResizeName();
            this.btnResize.NormalBorderColor = System.Drawing.Color.Gray;
            this.btnResize.NormalColorA = System.Drawing.Color.DimGray;
            this.btnResize.NormalColorB = System.Drawing.Color.Black;
            this.btnResize.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnResize.PressedColorA = System.Drawing.Color.Black;
            this.btnResize.PressedColorB = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(186)))), ((int)(((byte)(255)))));
            this.btnResize.Size = new System.Drawing.Size(27, 26);
            this.btnResize.SmoothingQuality = CustomControls.SmoothingQualities.None;
            this.btnResize.TabIndex = 56;
            this.btnResize.Tag = UiStrings.BtnResizeTag();
            this.btnResize.Text = UiStrings.BtnResizeText();
            this.btnResize.Click += new System.EventHandler(this.btnResize_Click);
            // 
            // frmSyncMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.BackgroundImage = global::Sync.Properties.Resources.SyncProSkin;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(713, 517);
            this.Controls.Add(this.lstSeries);
            this.Controls.Add(this.btnResize);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.btnShowLog);
            this.Controls.Add(this.btnSaveLog);
            this.Controls.Add(this.cboCustomer);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.progressSingle4);
            this.Controls.Add(this.progressSingle3);
            this.Controls.Add(this.progressSingle2);
            this.Controls.Add(this.lblSingle);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.progressTotal);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnGetSeries);
            this.Controls.Add(this.progressSingle1);
            this.Controls.Add(this.grpStatus);
            this.Controls.Add(this.btnStartGame);
            this.Controls.Add(this.btnExternal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = global::Sync.Properties.Resources.TalroVelPro8;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = UiStrings.FormName();
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSyncMain_FormClosing);
            this.Load += new System.EventHandler(this.frmSyncMain_Load);
            this.Shown += new System.EventHandler(this.frmSyncMain_Shown);
            this.grpStatus.ResumeLayout(false);
            this.grpStatus.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextSeries.ResumeLayout(false);
            this.contextGame.ResumeLayout(false);
            this.contextExternal.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
