using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalroVel.CustomControls;
using TalroVel.Properties;

namespace TalroVel
{
    /// <summary>
    /// this is the main form for the application
    /// it is NOT designed to be resized or maximised by the user
    /// </summary>
    public partial class frmSyncMain : Form
    {
        /// <summary>
        /// Builds the layout; the four thin bars stack 4 px apart (353, 357, 361, 365), one per
        /// download thread.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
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
            mnuReadOnly = new ToolStripMenuItem();
            mnuReadOnlyAsk = new ToolStripMenuItem();
            mnuReadOnlyKeep = new ToolStripMenuItem();
            mnuReadOnlyOverwrite = new ToolStripMenuItem();
            mnuForceChecksums = new ToolStripMenuItem();
            mnuVerifySync = new ToolStripMenuItem();
            mnuDedicatedServerMode = new ToolStripMenuItem();
            mnuProtectedFilesInfo = new ToolStripMenuItem();
            mnuClearCache = new ToolStripMenuItem();
            mnuClearSavedSteam = new ToolStripMenuItem();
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
            lblReadOnlyMode = new Label();
            lblUseDediFilter = new Label();
            lblDebugMode = new Label();
            btnResize = new CustomButton();
            lblStaging = new Label();
            mnuFixHTTSProtocolVersion = new ToolStripMenuItem();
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
            progressTotal.Location = new Point(13, 321);
            progressTotal.Name = h.dh.awc();
            progressTotal.Size = new Size(509, 16);
            progressTotal.Style = ProgressBarStyle.Marquee;
            progressTotal.TabIndex = 2;
            progressTotal.Vertical = false;

            // lblTotal
            lblTotal.AutoEllipsis = true;
            lblTotal.BackColor = Color.Transparent;
            lblTotal.Font = new Font(h.dh.ahj(), 8.25F);
            lblTotal.ForeColor = Color.White;
            lblTotal.Location = new Point(13, 307);
            lblTotal.Name = h.dh.asa();
            lblTotal.Size = new Size(511, 13);
            lblTotal.TabIndex = 5;
            lblTotal.Text = h.dh.asa();

            // progressSingle1
            progressSingle1.BackColor = Color.FromArgb(50, 50, 50);
            progressSingle1.ForeColor = Color.FromArgb(0, 186, 255);
            progressSingle1.GradientBackColor = 20;
            progressSingle1.GradientForeColor = 30;
            progressSingle1.InnerPadding = 1;
            progressSingle1.Location = new Point(13, 353);
            progressSingle1.Margin = new Padding(0);
            progressSingle1.Name = h.dh.awd();
            progressSingle1.Size = new Size(509, 5);
            progressSingle1.Style = ProgressBarStyle.Continuous;
            progressSingle1.TabIndex = 14;
            progressSingle1.Vertical = false;

            // lblSingle
            lblSingle.AutoEllipsis = true;
            lblSingle.BackColor = Color.Transparent;
            lblSingle.Font = new Font(h.dh.ahj(), 8.25F);
            lblSingle.ForeColor = Color.White;
            lblSingle.Location = new Point(13, 340);
            lblSingle.Name = h.dh.arz();
            lblSingle.Size = new Size(509, 13);
            lblSingle.TabIndex = 15;
            lblSingle.Text = h.dh.aob();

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
            grpStatus.Font = new Font(h.dh.ahj(), 8.25F);
            grpStatus.ForeColor = Color.White;
            grpStatus.Location = new Point(13, 194);
            grpStatus.Name = h.dh.awe();
            grpStatus.Size = new Size(508, 97);
            grpStatus.TabIndex = 32;
            grpStatus.TabStop = false;
            grpStatus.Text = h.dh.awf();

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
            lstLog.MultiSelect = false;
            lstLog.Name = h.dh.asb();
            lstLog.ShowGroups = false;
            lstLog.ShowItemToolTips = true;
            lstLog.Size = new Size(509, 97);
            lstLog.TabIndex = 11;
            lstLog.Tag = h.dh.awg();
            lstLog.UseCompatibleStateImageBehavior = false;
            lstLog.View = View.Details;

            // colData
            colData.Width = 509;

            // lblSizeUnzip
            lblSizeUnzip.ForeColor = Color.White;
            lblSizeUnzip.Location = new Point(301, 52);
            lblSizeUnzip.Name = h.dh.awh();
            lblSizeUnzip.Size = new Size(121, 13);
            lblSizeUnzip.TabIndex = 49;
            lblSizeUnzip.Text = h.dh.alq();
            lblSizeUnzip.TextAlign = ContentAlignment.MiddleLeft;

            // lblFilesUnzip
            lblFilesUnzip.ForeColor = Color.White;
            lblFilesUnzip.Location = new Point(301, 33);
            lblFilesUnzip.Name = h.dh.awi();
            lblFilesUnzip.Size = new Size(70, 13);
            lblFilesUnzip.TabIndex = 48;
            lblFilesUnzip.Text = h.dh.alq();
            lblFilesUnzip.TextAlign = ContentAlignment.MiddleLeft;

            // label9
            label9.AutoSize = true;
            label9.ForeColor = Color.White;
            label9.Location = new Point(301, 14);
            label9.Name = h.dh.aoh();
            label9.Size = new Size(75, 13);
            label9.TabIndex = 47;
            label9.Text = h.dh.awj();

            // label6
            label6.AutoSize = true;
            label6.Font = new Font(h.dh.ahj(), 8.25F, FontStyle.Bold, GraphicsUnit.Point);
            label6.ForeColor = Color.White;
            label6.Location = new Point(208, 71);
            label6.Name = h.dh.aoe();
            label6.Size = new Size(70, 13);
            label6.TabIndex = 46;
            label6.Text = h.dh.awk();

            // lblTimeRemaining
            lblTimeRemaining.Font = new Font(h.dh.ahj(), 8.25F, FontStyle.Bold, GraphicsUnit.Point);
            lblTimeRemaining.ForeColor = Color.White;
            lblTimeRemaining.Location = new Point(301, 71);
            lblTimeRemaining.Name = h.dh.awl();
            lblTimeRemaining.Size = new Size(171, 13);
            lblTimeRemaining.TabIndex = 45;
            lblTimeRemaining.Text = h.dh.alq();
            lblTimeRemaining.TextAlign = ContentAlignment.MiddleLeft;

            // label3
            label3.AutoSize = true;
            label3.Font = new Font(h.dh.ahj(), 8.25F, FontStyle.Bold, GraphicsUnit.Point);
            label3.ForeColor = Color.White;
            label3.Location = new Point(8, 71);
            label3.Name = h.dh.aoc();
            label3.Size = new Size(102, 13);
            label3.TabIndex = 44;
            label3.Text = h.dh.awm();

            // lblTransSpeed
            lblTransSpeed.Font = new Font(h.dh.ahj(), 8.25F, FontStyle.Bold, GraphicsUnit.Point);
            lblTransSpeed.ForeColor = Color.White;
            lblTransSpeed.Location = new Point(116, 71);
            lblTransSpeed.Name = h.dh.awn();
            lblTransSpeed.Size = new Size(90, 13);
            lblTransSpeed.TabIndex = 43;
            lblTransSpeed.Text = h.dh.alq();
            lblTransSpeed.TextAlign = ContentAlignment.MiddleLeft;

            // lblSizeRemaining
            lblSizeRemaining.ForeColor = Color.White;
            lblSizeRemaining.Location = new Point(429, 52);
            lblSizeRemaining.Name = h.dh.awo();
            lblSizeRemaining.Size = new Size(70, 13);
            lblSizeRemaining.TabIndex = 42;
            lblSizeRemaining.Text = h.dh.alq();
            lblSizeRemaining.TextAlign = ContentAlignment.MiddleLeft;

            // lblFilesRemaining
            lblFilesRemaining.ForeColor = Color.White;
            lblFilesRemaining.Location = new Point(429, 33);
            lblFilesRemaining.Name = h.dh.awp();
            lblFilesRemaining.Size = new Size(70, 13);
            lblFilesRemaining.TabIndex = 41;
            lblFilesRemaining.Text = h.dh.alq();
            lblFilesRemaining.TextAlign = ContentAlignment.MiddleLeft;

            // label10
            label10.AutoSize = true;
            label10.ForeColor = Color.White;
            label10.Location = new Point(429, 14);
            label10.Name = h.dh.aoi();
            label10.Size = new Size(29, 13);
            label10.TabIndex = 40;
            label10.Text = h.dh.awq();

            // lblSizeTransferred
            lblSizeTransferred.ForeColor = Color.White;
            lblSizeTransferred.Location = new Point(208, 52);
            lblSizeTransferred.Name = h.dh.awr();
            lblSizeTransferred.Size = new Size(70, 13);
            lblSizeTransferred.TabIndex = 39;
            lblSizeTransferred.Text = h.dh.alq();
            lblSizeTransferred.TextAlign = ContentAlignment.MiddleLeft;

            // label8
            label8.AutoSize = true;
            label8.ForeColor = Color.White;
            label8.Location = new Point(116, 14);
            label8.Name = h.dh.aog();
            label8.Size = new Size(43, 13);
            label8.TabIndex = 38;
            label8.Text = h.dh.aws();

            // lblFilesTransferred
            lblFilesTransferred.ForeColor = Color.White;
            lblFilesTransferred.Location = new Point(208, 33);
            lblFilesTransferred.Name = h.dh.awt();
            lblFilesTransferred.Size = new Size(70, 13);
            lblFilesTransferred.TabIndex = 37;
            lblFilesTransferred.Text = h.dh.alq();
            lblFilesTransferred.TextAlign = ContentAlignment.MiddleLeft;

            // label7
            label7.AutoSize = true;
            label7.ForeColor = Color.White;
            label7.Location = new Point(208, 14);
            label7.Name = h.dh.aof();
            label7.Size = new Size(62, 13);
            label7.TabIndex = 36;
            label7.Text = h.dh.awu();

            // label4
            label4.AutoSize = true;
            label4.ForeColor = Color.White;
            label4.Location = new Point(8, 52);
            label4.Name = h.dh.aod();
            label4.Size = new Size(40, 13);
            label4.TabIndex = 35;
            label4.Text = h.dh.awv();

            // lblTotalSize
            lblTotalSize.ForeColor = Color.White;
            lblTotalSize.Location = new Point(116, 52);
            lblTotalSize.Name = h.dh.aww();
            lblTotalSize.Size = new Size(70, 13);
            lblTotalSize.TabIndex = 34;
            lblTotalSize.Text = h.dh.alq();
            lblTotalSize.TextAlign = ContentAlignment.MiddleLeft;

            // lblTotalFiles
            lblTotalFiles.ForeColor = Color.White;
            lblTotalFiles.Location = new Point(116, 33);
            lblTotalFiles.Name = h.dh.awx();
            lblTotalFiles.Size = new Size(70, 13);
            lblTotalFiles.TabIndex = 33;
            lblTotalFiles.Text = h.dh.alq();
            lblTotalFiles.TextAlign = ContentAlignment.MiddleLeft;

            // label2
            label2.AutoSize = true;
            label2.ForeColor = Color.White;
            label2.Location = new Point(8, 33);
            label2.Name = h.dh.aob();
            label2.Size = new Size(83, 13);
            label2.TabIndex = 32;
            label2.Text = h.dh.awy();

            // progressSingle2
            progressSingle2.BackColor = Color.FromArgb(50, 50, 50);
            progressSingle2.ForeColor = Color.FromArgb(0, 186, 255);
            progressSingle2.GradientBackColor = 20;
            progressSingle2.GradientForeColor = 30;
            progressSingle2.InnerPadding = 1;
            progressSingle2.Location = new Point(13, 357);
            progressSingle2.Margin = new Padding(0);
            progressSingle2.Name = h.dh.awz();
            progressSingle2.Size = new Size(509, 5);
            progressSingle2.Style = ProgressBarStyle.Continuous;
            progressSingle2.TabIndex = 37;
            progressSingle2.Vertical = false;

            // progressSingle3
            progressSingle3.BackColor = Color.FromArgb(50, 50, 50);
            progressSingle3.ForeColor = Color.FromArgb(0, 186, 255);
            progressSingle3.GradientBackColor = 20;
            progressSingle3.GradientForeColor = 30;
            progressSingle3.InnerPadding = 1;
            progressSingle3.Location = new Point(13, 361);
            progressSingle3.Margin = new Padding(0);
            progressSingle3.Name = h.dh.axa();
            progressSingle3.Size = new Size(509, 5);
            progressSingle3.Style = ProgressBarStyle.Continuous;
            progressSingle3.TabIndex = 38;
            progressSingle3.Vertical = false;

            // progressSingle4
            progressSingle4.BackColor = Color.FromArgb(50, 50, 50);
            progressSingle4.ForeColor = Color.FromArgb(0, 186, 255);
            progressSingle4.GradientBackColor = 20;
            progressSingle4.GradientForeColor = 30;
            progressSingle4.InnerPadding = 1;
            progressSingle4.Location = new Point(13, 365);
            progressSingle4.Margin = new Padding(0);
            progressSingle4.Name = h.dh.axb();
            progressSingle4.Size = new Size(509, 5);
            progressSingle4.Style = ProgressBarStyle.Continuous;
            progressSingle4.TabIndex = 39;
            progressSingle4.Vertical = false;

            // menuStrip1
            menuStrip1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            menuStrip1.BackColor = Color.Transparent;
            menuStrip1.Dock = DockStyle.None;
            menuStrip1.ImageScalingSize = new Size(20, 20);
            menuStrip1.Items.AddRange(new ToolStripItem[] { mnuLang, mnuOptions, mnuSelection, mnuInfo });
            menuStrip1.Location = new Point(246, -1);
            menuStrip1.Name = h.dh.axc();
            menuStrip1.Padding = new Padding(4, 2, 0, 2);
            menuStrip1.RenderMode = ToolStripRenderMode.Professional;
            menuStrip1.Size = new Size(289, 24);
            menuStrip1.TabIndex = 43;
            menuStrip1.Text = h.dh.axd();

            // mnuLang
            mnuLang.BackgroundImageLayout = ImageLayout.None;
            mnuLang.DropDownItems.AddRange(new ToolStripItem[] { mnuLangDE, mnuLangEE, mnuLangEN, mnuLangES, mnuLangFR, mnuLangGL, mnuLangIT, mnuLangNL, mnuLangNO, mnuLangPL, mnuLangPT, mnuLangSE, mnuLangCustom });
            mnuLang.Image = Resources.de;
            mnuLang.ImageScaling = ToolStripItemImageScaling.None;
            mnuLang.Name = h.dh.axe();
            mnuLang.Padding = new Padding(2, 0, 2, 0);
            mnuLang.Size = new Size(24, 20);

            // mnuLangDE
            mnuLangDE.Image = Resources.de;
            mnuLangDE.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangDE.Name = h.dh.axf();
            mnuLangDE.Size = new Size(140, 22);
            mnuLangDE.Tag = h.dh.aai();
            mnuLangDE.Text = h.dh.axg();
            mnuLangDE.Click += mnuGerman_Click;

            // mnuLangEE
            mnuLangEE.Image = Resources.ee;
            mnuLangEE.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangEE.Name = h.dh.axh();
            mnuLangEE.Size = new Size(140, 22);
            mnuLangEE.Tag = h.dh.auf();
            mnuLangEE.Text = h.dh.axi();
            mnuLangEE.Click += mnuEstonia_Click;

            // mnuLangEN
            mnuLangEN.Image = Resources.en;
            mnuLangEN.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangEN.Name = h.dh.axj();
            mnuLangEN.Size = new Size(140, 22);
            mnuLangEN.Tag = h.dh.atx();
            mnuLangEN.Text = h.dh.axk();
            mnuLangEN.Click += mnuEnglish_Click;

            // mnuLangES
            mnuLangES.Image = Resources.es;
            mnuLangES.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangES.Name = h.dh.axl();
            mnuLangES.Size = new Size(140, 22);
            mnuLangES.Tag = h.dh.auc();
            mnuLangES.Text = h.dh.axm();
            mnuLangES.Click += mnuSpanish_Click;

            // mnuLangFR
            mnuLangFR.Image = Resources.fr;
            mnuLangFR.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangFR.Name = h.dh.axn();
            mnuLangFR.Size = new Size(140, 22);
            mnuLangFR.Tag = h.dh.aty();
            mnuLangFR.Text = h.dh.axo();
            mnuLangFR.Click += mnuFrench_Click;

            // mnuLangGL
            mnuLangGL.Image = Resources.gl;
            mnuLangGL.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangGL.Name = h.dh.axp();
            mnuLangGL.Size = new Size(140, 22);
            mnuLangGL.Tag = h.dh.aug();
            mnuLangGL.Text = h.dh.axq();
            mnuLangGL.Click += mnuGalician_Click;

            // mnuLangIT
            mnuLangIT.Image = Resources.it;
            mnuLangIT.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangIT.Name = h.dh.axr();
            mnuLangIT.Size = new Size(140, 22);
            mnuLangIT.Tag = h.dh.atz();
            mnuLangIT.Text = h.dh.axs();
            mnuLangIT.Click += mnuItaliano_Click;

            // mnuLangNL
            mnuLangNL.Image = Resources.nl;
            mnuLangNL.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangNL.Name = h.dh.axt();
            mnuLangNL.Size = new Size(140, 22);
            mnuLangNL.Tag = h.dh.aua();
            mnuLangNL.Text = h.dh.axu();
            mnuLangNL.Click += mnuNetherlands_Click;

            // mnuLangNO
            mnuLangNO.Image = Resources.no;
            mnuLangNO.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangNO.Name = h.dh.axv();
            mnuLangNO.Size = new Size(140, 22);
            mnuLangNO.Tag = h.dh.aql();
            mnuLangNO.Text = h.dh.axw();
            mnuLangNO.Click += mnuNorge_Click;

            // mnuLangPL
            mnuLangPL.Image = Resources.pl;
            mnuLangPL.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangPL.Name = h.dh.axx();
            mnuLangPL.Size = new Size(140, 22);
            mnuLangPL.Tag = h.dh.aud();
            mnuLangPL.Text = h.dh.axy();
            mnuLangPL.Click += mnuPolska_Click;

            // mnuLangPT
            mnuLangPT.Image = Resources.pt;
            mnuLangPT.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangPT.Name = h.dh.axz();
            mnuLangPT.Size = new Size(140, 22);
            mnuLangPT.Tag = h.dh.aub();
            mnuLangPT.Text = h.dh.aya();
            mnuLangPT.Click += mnuPortuguese_Click;

            // mnuLangSE
            mnuLangSE.Image = Resources.se;
            mnuLangSE.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangSE.Name = h.dh.ayb();
            mnuLangSE.Size = new Size(140, 22);
            mnuLangSE.Tag = h.dh.aue();
            mnuLangSE.Text = h.dh.ayc();
            mnuLangSE.Click += mnuSwedish_Click;

            // mnuLangCustom
            mnuLangCustom.Image = Resources.custom;
            mnuLangCustom.ImageScaling = ToolStripItemImageScaling.None;
            mnuLangCustom.Name = h.dh.ayd();
            mnuLangCustom.Size = new Size(140, 22);
            mnuLangCustom.Tag = h.dh.akn();
            mnuLangCustom.Text = h.dh.aye();
            mnuLangCustom.Click += mnuCustomLang_Click;

            // mnuOptions
            mnuOptions.DropDownItems.AddRange(new ToolStripItem[] { mnuAutoload, mnuPreview, mnuMainServer, mnuConnectionType, mnuNumThreads, mnuCompression, mnuReadOnly, mnuForceChecksums, mnuVerifySync, mnuDedicatedServerMode, mnuProtectedFilesInfo, mnuClearCache, mnuClearSavedSteam, toolStripSeparator3, mnuDebugMode, mnuFixHTTSProtocolVersion });
            mnuOptions.Font = new Font(h.dh.ahj(), 8.25F);
            mnuOptions.Name = h.dh.amh();
            mnuOptions.Padding = new Padding(2, 0, 2, 0);
            mnuOptions.Size = new Size(59, 20);
            mnuOptions.Text = h.dh.ayf();
            mnuOptions.DropDownClosed += mnuOptions_DropDownClosed;
            mnuOptions.DropDownOpened += mnuOptions_DropDownOpened;

            // mnuAutoload
            mnuAutoload.Name = h.dh.ami();
            mnuAutoload.Size = new Size(255, 22);
            mnuAutoload.Text = h.dh.ayg();
            mnuAutoload.Click += mnuAutoload_Click;

            // mnuPreview
            mnuPreview.Name = h.dh.amj();
            mnuPreview.Size = new Size(255, 22);
            mnuPreview.Text = h.dh.ayh();
            mnuPreview.Click += mnuPreview_Click;

            // mnuMainServer
            mnuMainServer.Name = h.dh.amk();
            mnuMainServer.Size = new Size(255, 22);
            mnuMainServer.Text = h.dh.ayi();
            mnuMainServer.Click += mnuMainServer_Click;

            // mnuConnectionType
            mnuConnectionType.DropDownItems.AddRange(new ToolStripItem[] { mnuConnectionFTP, mnuConnectionFTPActive, mnuConnectionHTTP });
            mnuConnectionType.Name = h.dh.amt();
            mnuConnectionType.Size = new Size(255, 22);
            mnuConnectionType.Text = h.dh.ayj();

            // mnuConnectionFTP
            mnuConnectionFTP.Name = h.dh.amu();
            mnuConnectionFTP.Size = new Size(131, 22);
            mnuConnectionFTP.Text = h.dh.ayk();
            mnuConnectionFTP.Click += mnuConnectionFTP_Click;

            // mnuConnectionFTPActive
            mnuConnectionFTPActive.DropDownItems.AddRange(new ToolStripItem[] { mnuFTPActiveEditPortrange });
            mnuConnectionFTPActive.Name = h.dh.ayl();
            mnuConnectionFTPActive.Size = new Size(131, 22);
            mnuConnectionFTPActive.Text = h.dh.aym();
            mnuConnectionFTPActive.Click += mnuConnectionFTPActive_Click;

            // mnuFTPActiveEditPortrange
            mnuFTPActiveEditPortrange.Name = h.dh.amx();
            mnuFTPActiveEditPortrange.Size = new Size(222, 22);
            mnuFTPActiveEditPortrange.Text = h.dh.ayn();
            mnuFTPActiveEditPortrange.Click += mnuFTPActiveEditPortrange_Click;

            // mnuConnectionHTTP
            mnuConnectionHTTP.Name = h.dh.amy();
            mnuConnectionHTTP.Size = new Size(131, 22);
            mnuConnectionHTTP.Text = h.dh.ayo();
            mnuConnectionHTTP.Click += mnuConnectionHTTP_Click;

            // mnuNumThreads
            mnuNumThreads.DropDownItems.AddRange(new ToolStripItem[] { mnuDownload1, mnuDownload2, mnuDownload3, mnuDownload4 });
            mnuNumThreads.Name = h.dh.aml();
            mnuNumThreads.Size = new Size(255, 22);
            mnuNumThreads.Text = h.dh.ayp();

            // mnuDownload1
            mnuDownload1.Name = h.dh.ayq();
            mnuDownload1.Size = new Size(80, 22);
            mnuDownload1.Text = h.dh.ahf();
            mnuDownload1.Click += mnuDownload1_Click;

            // mnuDownload2
            mnuDownload2.Name = h.dh.ayr();
            mnuDownload2.Size = new Size(80, 22);
            mnuDownload2.Text = h.dh.ays();
            mnuDownload2.Click += mnuDownload2_Click;

            // mnuDownload3
            mnuDownload3.Name = h.dh.ayt();
            mnuDownload3.Size = new Size(80, 22);
            mnuDownload3.Text = h.dh.ayu();
            mnuDownload3.Click += mnuDownload3_Click;

            // mnuDownload4
            mnuDownload4.Name = h.dh.ayv();
            mnuDownload4.Size = new Size(80, 22);
            mnuDownload4.Text = h.dh.ayw();
            mnuDownload4.Click += mnuDownload4_Click;

            // mnuCompression
            mnuCompression.Name = h.dh.anb();
            mnuCompression.Size = new Size(255, 22);
            mnuCompression.Text = h.dh.ayx();
            mnuCompression.Click += mnuCompression_Click;

            // mnuReadOnly
            mnuReadOnly.DropDownItems.AddRange(new ToolStripItem[] { mnuReadOnlyAsk, mnuReadOnlyKeep, mnuReadOnlyOverwrite });
            mnuReadOnly.Name = h.dh.ang();
            mnuReadOnly.Size = new Size(255, 22);
            mnuReadOnly.Text = h.dh.ayy();

            // mnuReadOnlyAsk
            mnuReadOnlyAsk.Checked = true;
            mnuReadOnlyAsk.CheckState = CheckState.Checked;
            mnuReadOnlyAsk.Name = h.dh.anh();
            mnuReadOnlyAsk.Size = new Size(143, 22);
            mnuReadOnlyAsk.Text = h.dh.ayz();
            mnuReadOnlyAsk.Click += mnuReadOnlyAsk_Click;

            // mnuReadOnlyKeep
            mnuReadOnlyKeep.Name = h.dh.ani();
            mnuReadOnlyKeep.Size = new Size(143, 22);
            mnuReadOnlyKeep.Text = h.dh.aza();
            mnuReadOnlyKeep.Click += mnuReadOnlyKeep_Click;

            // mnuReadOnlyOverwrite
            mnuReadOnlyOverwrite.Name = h.dh.anj();
            mnuReadOnlyOverwrite.Size = new Size(143, 22);
            mnuReadOnlyOverwrite.Text = h.dh.azb();
            mnuReadOnlyOverwrite.Click += mnuReadOnlyOverwrite_Click;

            // mnuForceChecksums
            mnuForceChecksums.Name = h.dh.anf();
            mnuForceChecksums.Size = new Size(255, 22);
            mnuForceChecksums.Text = h.dh.azc();
            mnuForceChecksums.Click += mnuForceChecksums_Click;

            // mnuVerifySync
            mnuVerifySync.Name = h.dh.ana();
            mnuVerifySync.Size = new Size(255, 22);
            mnuVerifySync.Text = h.dh.azd();
            mnuVerifySync.Click += mnuVerifySync_Click;

            // mnuDedicatedServerMode
            mnuDedicatedServerMode.Name = h.dh.amz();
            mnuDedicatedServerMode.Size = new Size(255, 22);
            mnuDedicatedServerMode.Text = h.dh.aze();
            mnuDedicatedServerMode.Click += mnuDedicatedServerMode_Click;

            // mnuProtectedFilesInfo
            mnuProtectedFilesInfo.Name = h.dh.azf();
            mnuProtectedFilesInfo.Size = new Size(255, 22);
            mnuProtectedFilesInfo.Text = h.dh.azg();
            mnuProtectedFilesInfo.Visible = false;
            mnuProtectedFilesInfo.Click += mnuProtectedFilesInfo_Click;

            // mnuClearCache
            mnuClearCache.Name = h.dh.anc();
            mnuClearCache.Size = new Size(255, 22);
            mnuClearCache.Text = h.dh.azh();
            mnuClearCache.Click += mnuClearCache_Click;

            // mnuClearSavedSteam
            mnuClearSavedSteam.Name = h.dh.ane();
            mnuClearSavedSteam.Size = new Size(255, 22);
            mnuClearSavedSteam.Text = h.dh.azi();
            mnuClearSavedSteam.Click += mnuClearSavedSteam_Click;

            // toolStripSeparator3
            toolStripSeparator3.Name = h.dh.azj();
            toolStripSeparator3.Size = new Size(252, 6);

            // mnuDebugMode
            mnuDebugMode.Name = h.dh.ams();
            mnuDebugMode.Size = new Size(255, 22);
            mnuDebugMode.Text = h.dh.azk();
            mnuDebugMode.Click += mnuDebugMode_Click;

            // mnuSelection
            mnuSelection.DropDownItems.AddRange(new ToolStripItem[] { mnuSelectAll, mnuSelectNone, mnuSelectInvert, toolStripSeparator4, mnuSeriesFilter, mnuSeriesFilterClear });
            mnuSelection.Name = h.dh.amg();
            mnuSelection.Padding = new Padding(2, 0, 2, 0);
            mnuSelection.Size = new Size(60, 20);
            mnuSelection.Text = h.dh.azl();
            mnuSelection.DropDownClosed += mnuSelection_DropDownClosed;
            mnuSelection.DropDownOpened += mnuSelection_DropDownOpened;

            // mnuSelectAll
            mnuSelectAll.Name = h.dh.anr();
            mnuSelectAll.ShortcutKeys = Keys.Control | Keys.A;
            mnuSelectAll.Size = new Size(193, 22);
            mnuSelectAll.Text = h.dh.azm();
            mnuSelectAll.Click += mnuSelectAll_Click;

            // mnuSelectNone
            mnuSelectNone.Name = h.dh.ans();
            mnuSelectNone.ShortcutKeys = Keys.Control | Keys.N;
            mnuSelectNone.Size = new Size(193, 22);
            mnuSelectNone.Text = h.dh.azn();
            mnuSelectNone.Click += mnuSelectNone_Click;

            // mnuSelectInvert
            mnuSelectInvert.Name = h.dh.ant();
            mnuSelectInvert.ShortcutKeys = Keys.Control | Keys.I;
            mnuSelectInvert.Size = new Size(193, 22);
            mnuSelectInvert.Text = h.dh.azo();
            mnuSelectInvert.Click += mnuSelectInvert_Click;

            // toolStripSeparator4
            toolStripSeparator4.Name = h.dh.azp();
            toolStripSeparator4.Size = new Size(190, 6);

            // mnuSeriesFilter
            mnuSeriesFilter.Name = h.dh.anu();
            mnuSeriesFilter.ShortcutKeys = Keys.Control | Keys.F;
            mnuSeriesFilter.Size = new Size(193, 22);
            mnuSeriesFilter.Text = h.dh.azq();
            mnuSeriesFilter.Click += mnuSeriesFilter_Click;

            // mnuSeriesFilterClear
            mnuSeriesFilterClear.Name = h.dh.anv();
            mnuSeriesFilterClear.ShortcutKeys = Keys.Control | Keys.C;
            mnuSeriesFilterClear.Size = new Size(193, 22);
            mnuSeriesFilterClear.Text = h.dh.azr();
            mnuSeriesFilterClear.Click += mnuSeriesFilterClear_Click;

            // mnuInfo
            mnuInfo.DropDownItems.AddRange(new ToolStripItem[] { mnuCheckNewVersion, mnuDowngradeBeta, mnuCheckBeta, mnuAbout, mnuHelp });
            mnuInfo.Font = new Font(h.dh.ahj(), 8.25F);
            mnuInfo.Name = h.dh.azs();
            mnuInfo.Padding = new Padding(2, 0, 2, 0);
            mnuInfo.Size = new Size(20, 20);
            mnuInfo.Text = h.dh.azt();
            mnuInfo.DropDownClosed += mnuInfo_DropDownClosed;
            mnuInfo.DropDownOpened += mnuInfo_DropDownOpened;

            // mnuCheckNewVersion
            mnuCheckNewVersion.Name = h.dh.amo();
            mnuCheckNewVersion.Size = new Size(265, 22);
            mnuCheckNewVersion.Text = h.dh.azu();
            mnuCheckNewVersion.Visible = false;
            mnuCheckNewVersion.Click += mnuCheckNewVersion_Click;

            // mnuDowngradeBeta
            mnuDowngradeBeta.Name = h.dh.amn();
            mnuDowngradeBeta.Size = new Size(265, 22);
            mnuDowngradeBeta.Text = h.dh.azv();
            mnuDowngradeBeta.Visible = false;
            mnuDowngradeBeta.Click += mnuDowngradeBeta_Click;

            // mnuCheckBeta
            mnuCheckBeta.Name = h.dh.amm();
            mnuCheckBeta.Size = new Size(265, 22);
            mnuCheckBeta.Text = h.dh.azw();
            mnuCheckBeta.Click += mnuCheckBeta_Click;

            // mnuAbout
            mnuAbout.Name = h.dh.amp();
            mnuAbout.Size = new Size(265, 22);
            mnuAbout.Text = h.dh.azx();
            mnuAbout.Click += mnuAbout_Click;

            // mnuHelp
            mnuHelp.Name = h.dh.amr();
            mnuHelp.Size = new Size(265, 22);
            mnuHelp.Text = h.dh.azy();
            mnuHelp.Click += mnuHelp_Click;

            // cboCustomer
            cboCustomer.BackColor = Color.FromArgb(0, 2, 1);
            cboCustomer.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCustomer.FlatStyle = FlatStyle.Flat;
            cboCustomer.Font = new Font(h.dh.ahj(), 8.25F);
            cboCustomer.ForeColor = Color.White;
            cboCustomer.FormattingEnabled = true;
            cboCustomer.IntegralHeight = false;
            cboCustomer.Location = new Point(112, 32);
            cboCustomer.Name = h.dh.azz();
            cboCustomer.Size = new Size(234, 21);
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
            lstSeries.Font = new Font(h.dh.ahj(), 8.25F);
            lstSeries.FullRowSelect = true;
            lstSeries.HeaderStyle = ColumnHeaderStyle.None;
            lstSeries.HideSelection = false;
            lstSeries.Location = new Point(13, 55);
            lstSeries.MultiSelect = false;
            lstSeries.Name = h.dh.baa();
            lstSeries.ShowItemToolTips = true;
            lstSeries.Size = new Size(333, 101);
            lstSeries.TabIndex = 52;
            lstSeries.UseCompatibleStateImageBehavior = false;
            lstSeries.View = View.Details;
            lstSeries.ItemCheck += lstSeries_ItemCheck;
            lstSeries.ItemChecked += lstSeries_ItemChecked;
            lstSeries.EnabledChanged += lstSeries_EnabledChanged;
            lstSeries.KeyDown += lstSeries_KeyDown;
            lstSeries.MouseClick += lstSeries_MouseClick;
            lstSeries.MouseDown += lstSeries_MouseDown;

            // columnHeader1
            columnHeader1.Width = 310;

            // contextSeries
            contextSeries.ImageScalingSize = new Size(20, 20);
            contextSeries.Items.AddRange(new ToolStripItem[] { mnuViewChangeLogContext, mnuViewReadmeContext, toolStripSeparator1, mnuSeriesDelete });
            contextSeries.Name = h.dh.bab();
            contextSeries.ShowImageMargin = false;
            contextSeries.Size = new Size(119, 76);

            // mnuViewChangeLogContext
            mnuViewChangeLogContext.Enabled = false;
            mnuViewChangeLogContext.Name = h.dh.bac();
            mnuViewChangeLogContext.Size = new Size(118, 22);
            mnuViewChangeLogContext.Text = h.dh.bad();
            mnuViewChangeLogContext.Click += mnuViewChangeLogContext_Click;

            // mnuViewReadmeContext
            mnuViewReadmeContext.Enabled = false;
            mnuViewReadmeContext.Name = h.dh.bae();
            mnuViewReadmeContext.Size = new Size(118, 22);
            mnuViewReadmeContext.Text = h.dh.baf();
            mnuViewReadmeContext.Click += mnuViewReadmeContext_Click;

            // toolStripSeparator1
            toolStripSeparator1.Name = h.dh.bag();
            toolStripSeparator1.Size = new Size(115, 6);

            // mnuSeriesDelete
            mnuSeriesDelete.Enabled = false;
            mnuSeriesDelete.ForeColor = Color.Red;
            mnuSeriesDelete.Name = h.dh.anq();
            mnuSeriesDelete.Size = new Size(118, 22);
            mnuSeriesDelete.Text = h.dh.bah();
            mnuSeriesDelete.Click += mnuSeriesDelete_Click;

            // btnAssignGameLocation
            btnAssignGameLocation.CornerRadius = 10;
            btnAssignGameLocation.Font = new Font(h.dh.ahj(), 9F, FontStyle.Bold, GraphicsUnit.Point);
            btnAssignGameLocation.ForeColor = Color.White;
            btnAssignGameLocation.GradientStyle = GradientStyles.Vertical;
            btnAssignGameLocation.HoverBorderColor = Color.Silver;
            btnAssignGameLocation.HoverColorA = Color.FromArgb(0, 186, 255);
            btnAssignGameLocation.HoverColorB = Color.Black;
            btnAssignGameLocation.Location = new Point(216, -1);
            btnAssignGameLocation.Name = h.dh.bai();
            btnAssignGameLocation.NormalBorderColor = Color.Gray;
            btnAssignGameLocation.NormalColorA = Color.DimGray;
            btnAssignGameLocation.NormalColorB = Color.Black;
            btnAssignGameLocation.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnAssignGameLocation.PressedColorA = Color.Black;
            btnAssignGameLocation.PressedColorB = Color.FromArgb(0, 186, 255);
            btnAssignGameLocation.Size = new Size(20, 21);
            btnAssignGameLocation.SmoothingQuality = SmoothingQualities.None;
            btnAssignGameLocation.TabIndex = 57;
            btnAssignGameLocation.Tag = h.dh.zj();
            btnAssignGameLocation.Text = h.dh.baj();
            tt.SetToolTip(btnAssignGameLocation, h.dh.bak());
            btnAssignGameLocation.Visible = false;

            // btnShowLog
            btnShowLog.CornerRadius = 10;
            btnShowLog.Font = new Font(h.dh.ahj(), 8.25F);
            btnShowLog.ForeColor = Color.White;
            btnShowLog.GradientStyle = GradientStyles.Vertical;
            btnShowLog.HoverBorderColor = Color.Silver;
            btnShowLog.HoverColorA = Color.FromArgb(0, 186, 255);
            btnShowLog.HoverColorB = Color.Black;
            btnShowLog.Location = new Point(16, 169);
            btnShowLog.Name = h.dh.bal();
            btnShowLog.NormalBorderColor = Color.Gray;
            btnShowLog.NormalColorA = Color.DimGray;
            btnShowLog.NormalColorB = Color.Black;
            btnShowLog.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnShowLog.PressedColorA = Color.Black;
            btnShowLog.PressedColorB = Color.FromArgb(0, 186, 255);
            btnShowLog.Size = new Size(112, 22);
            btnShowLog.SmoothingQuality = SmoothingQualities.HighSpeed;
            btnShowLog.TabIndex = 53;
            btnShowLog.Text = h.dh.bam();
            btnShowLog.Click += btnShowLog_Click;

            // btnSaveLog
            btnSaveLog.CornerRadius = 10;
            btnSaveLog.Font = new Font(h.dh.ahj(), 8.25F);
            btnSaveLog.ForeColor = Color.White;
            btnSaveLog.GradientStyle = GradientStyles.Vertical;
            btnSaveLog.HoverBorderColor = Color.Silver;
            btnSaveLog.HoverColorA = Color.FromArgb(0, 186, 255);
            btnSaveLog.HoverColorB = Color.Black;
            btnSaveLog.Location = new Point(408, 169);
            btnSaveLog.Name = h.dh.amb();
            btnSaveLog.NormalBorderColor = Color.Gray;
            btnSaveLog.NormalColorA = Color.DimGray;
            btnSaveLog.NormalColorB = Color.Black;
            btnSaveLog.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnSaveLog.PressedColorA = Color.Black;
            btnSaveLog.PressedColorB = Color.FromArgb(0, 186, 255);
            btnSaveLog.Size = new Size(113, 22);
            btnSaveLog.SmoothingQuality = SmoothingQualities.HighSpeed;
            btnSaveLog.TabIndex = 6;
            btnSaveLog.Text = h.dh.ban();
            btnSaveLog.Click += btnSaveLog_Click;

            // btnStartGame
            btnStartGame.CornerRadius = 10;
            btnStartGame.Enabled = false;
            btnStartGame.Font = new Font(h.dh.ahj(), 8.25F);
            btnStartGame.ForeColor = Color.White;
            btnStartGame.GradientStyle = GradientStyles.Vertical;
            btnStartGame.HoverBorderColor = Color.Silver;
            btnStartGame.HoverColorA = Color.FromArgb(0, 186, 255);
            btnStartGame.HoverColorB = Color.Black;
            btnStartGame.Location = new Point(12, 391);
            btnStartGame.Name = h.dh.ajy();
            btnStartGame.NormalBorderColor = Color.DimGray;
            btnStartGame.NormalColorA = Color.DimGray;
            btnStartGame.NormalColorB = Color.Black;
            btnStartGame.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnStartGame.PressedColorA = Color.Black;
            btnStartGame.PressedColorB = Color.FromArgb(0, 186, 255);
            btnStartGame.Size = new Size(198, 23);
            btnStartGame.SmoothingQuality = SmoothingQualities.HighSpeed;
            btnStartGame.TabIndex = 3;
            btnStartGame.Text = h.dh.bao();
            btnStartGame.Click += btnStartGame_Click;

            // contextGame
            contextGame.ImageScalingSize = new Size(20, 20);
            contextGame.Items.AddRange(new ToolStripItem[] { mnuContextGameProfile, mnuContextGameOption, mnuContextGameJoin, mnuContextGameSetServerPassword });
            contextGame.Name = h.dh.bap();
            contextGame.ShowImageMargin = false;
            contextGame.Size = new Size(119, 92);

            // mnuContextGameProfile
            mnuContextGameProfile.Name = h.dh.anw();
            mnuContextGameProfile.Size = new Size(118, 22);
            mnuContextGameProfile.Text = h.dh.baq();
            mnuContextGameProfile.Visible = false;

            // mnuContextGameOption
            mnuContextGameOption.Name = h.dh.any();
            mnuContextGameOption.Size = new Size(118, 22);
            mnuContextGameOption.Text = h.dh.bas();
            mnuContextGameOption.Visible = false;

            // mnuContextGameJoin
            mnuContextGameJoin.Name = h.dh.anx();
            mnuContextGameJoin.Size = new Size(118, 22);
            mnuContextGameJoin.Text = h.dh.bat();
            mnuContextGameJoin.Visible = false;

            // mnuContextGameSetServerPassword
            mnuContextGameSetServerPassword.Name = h.dh.anz();
            mnuContextGameSetServerPassword.Size = new Size(118, 22);
            mnuContextGameSetServerPassword.Text = h.dh.bau();
            mnuContextGameSetServerPassword.Visible = false;
            mnuContextGameSetServerPassword.Click += mnuContextGameSetServerPassword_Click;

            // btnOK
            btnOK.BackgroundImageLayout = ImageLayout.None;
            btnOK.CornerRadius = 10;
            btnOK.Enabled = false;
            btnOK.Font = new Font(h.dh.ahj(), 8.25F, FontStyle.Bold, GraphicsUnit.Point);
            btnOK.ForeColor = Color.White;
            btnOK.GradientStyle = GradientStyles.Vertical;
            btnOK.HoverBorderColor = Color.Silver;
            btnOK.HoverColorA = Color.FromArgb(0, 186, 255);
            btnOK.HoverColorB = Color.Black;
            btnOK.Location = new Point(318, 391);
            btnOK.Name = h.dh.akk();
            btnOK.NormalBorderColor = Color.DimGray;
            btnOK.NormalColorA = Color.DimGray;
            btnOK.NormalColorB = Color.Black;
            btnOK.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnOK.PressedColorA = Color.Black;
            btnOK.PressedColorB = Color.FromArgb(0, 186, 255);
            btnOK.Size = new Size(99, 23);
            btnOK.SmoothingQuality = SmoothingQualities.HighSpeed;
            btnOK.TabIndex = 1;
            btnOK.Text = h.dh.bav();
            btnOK.Click += btnOK_Click;

            // btnCancel
            btnCancel.CornerRadius = 10;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Font = new Font(h.dh.ahj(), 8.25F);
            btnCancel.ForeColor = Color.White;
            btnCancel.GradientStyle = GradientStyles.Vertical;
            btnCancel.HoverBorderColor = Color.Silver;
            btnCancel.HoverColorA = Color.FromArgb(0, 186, 255);
            btnCancel.HoverColorB = Color.Black;
            btnCancel.Location = new Point(422, 391);
            btnCancel.Name = h.dh.alu();
            btnCancel.NormalBorderColor = Color.DimGray;
            btnCancel.NormalColorA = Color.DimGray;
            btnCancel.NormalColorB = Color.Black;
            btnCancel.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnCancel.PressedColorA = Color.Black;
            btnCancel.PressedColorB = Color.FromArgb(0, 186, 255);
            btnCancel.Size = new Size(99, 23);
            btnCancel.SmoothingQuality = SmoothingQualities.HighSpeed;
            btnCancel.TabIndex = 0;
            btnCancel.Text = h.dh.baw();
            btnCancel.Click += btnCancel_Click;

            // btnGetSeries
            btnGetSeries.CornerRadius = 10;
            btnGetSeries.Font = new Font(h.dh.ahj(), 9F);
            btnGetSeries.ForeColor = Color.White;
            btnGetSeries.GradientStyle = GradientStyles.Vertical;
            btnGetSeries.HoverBorderColor = Color.Silver;
            btnGetSeries.HoverColorA = Color.FromArgb(0, 186, 255);
            btnGetSeries.HoverColorB = Color.Black;
            btnGetSeries.Location = new Point(32, 32);
            btnGetSeries.Name = h.dh.alv();
            btnGetSeries.NormalBorderColor = Color.Gray;
            btnGetSeries.NormalColorA = Color.DimGray;
            btnGetSeries.NormalColorB = Color.Black;
            btnGetSeries.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnGetSeries.PressedColorA = Color.Black;
            btnGetSeries.PressedColorB = Color.FromArgb(0, 186, 255);
            btnGetSeries.Size = new Size(81, 21);
            btnGetSeries.SmoothingQuality = SmoothingQualities.AntiAlias;
            btnGetSeries.TabIndex = 2;
            btnGetSeries.Tag = h.dh.bax();
            btnGetSeries.Text = h.dh.bay();
            btnGetSeries.Click += btnGetSeries_Click;

            // btnExternal
            btnExternal.BackgroundImageLayout = ImageLayout.None;
            btnExternal.CornerRadius = 10;
            btnExternal.Font = new Font(h.dh.ahj(), 8.25F);
            btnExternal.ForeColor = Color.White;
            btnExternal.GradientStyle = GradientStyles.Vertical;
            btnExternal.HoverBorderColor = Color.Silver;
            btnExternal.HoverColorA = Color.FromArgb(0, 186, 255);
            btnExternal.HoverColorB = Color.Black;
            btnExternal.Location = new Point(216, 391);
            btnExternal.Menu = contextExternal;
            btnExternal.Name = h.dh.ame();
            btnExternal.NormalBorderColor = Color.DimGray;
            btnExternal.NormalColorA = Color.DimGray;
            btnExternal.NormalColorB = Color.Black;
            btnExternal.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnExternal.PressedColorA = Color.Black;
            btnExternal.PressedColorB = Color.FromArgb(0, 186, 255);
            btnExternal.Size = new Size(97, 23);
            btnExternal.SmoothingQuality = SmoothingQualities.HighSpeed;
            btnExternal.TabIndex = 54;
            btnExternal.Text = h.dh.baz();
            btnExternal.Click += btnExternal_Click;

            // contextExternal
            contextExternal.ImageScalingSize = new Size(20, 20);
            contextExternal.Items.AddRange(new ToolStripItem[] { mnuContextExternalGame, mnuContextExternalSync, mnuContextScanUtilitiesOnStartup });
            contextExternal.Name = h.dh.bba();
            contextExternal.ShowCheckMargin = true;
            contextExternal.ShowImageMargin = false;
            contextExternal.Size = new Size(313, 70);

            // mnuContextExternalGame
            mnuContextExternalGame.Name = h.dh.anl();
            mnuContextExternalGame.Size = new Size(312, 22);
            mnuContextExternalGame.Text = h.dh.bbb();
            mnuContextExternalGame.Click += mnuContextExternalGame_Click;

            // mnuContextExternalSync
            mnuContextExternalSync.Name = h.dh.anm();
            mnuContextExternalSync.Size = new Size(312, 22);
            mnuContextExternalSync.Text = h.dh.bbc();
            mnuContextExternalSync.Click += mnuContextExternalSync_Click;

            // mnuContextScanUtilitiesOnStartup
            mnuContextScanUtilitiesOnStartup.Name = h.dh.ann();
            mnuContextScanUtilitiesOnStartup.Size = new Size(312, 22);
            mnuContextScanUtilitiesOnStartup.Text = h.dh.bbd();
            mnuContextScanUtilitiesOnStartup.Click += mnuContextScanUtilitiesOnStartup_Click;

            // flowLayoutPanel1
            flowLayoutPanel1.AutoScroll = true;
            flowLayoutPanel1.BackColor = Color.Transparent;
            flowLayoutPanel1.Controls.Add(lblServer);
            flowLayoutPanel1.Controls.Add(lblDelete);
            flowLayoutPanel1.Controls.Add(lblPreview);
            flowLayoutPanel1.Controls.Add(lblNumThreads);
            flowLayoutPanel1.Controls.Add(lblUseCompression);
            flowLayoutPanel1.Controls.Add(lblReadOnlyMode);
            flowLayoutPanel1.Controls.Add(lblUseDediFilter);
            flowLayoutPanel1.Controls.Add(lblDebugMode);
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Location = new Point(364, 33);
            flowLayoutPanel1.Name = h.dh.bbe();
            flowLayoutPanel1.Size = new Size(163, 126);
            flowLayoutPanel1.TabIndex = 55;

            // lblServer
            lblServer.AutoEllipsis = true;
            lblServer.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblServer.ForeColor = Color.White;
            lblServer.Location = new Point(3, 0);
            lblServer.Name = h.dh.aqj();
            lblServer.Size = new Size(157, 15);
            lblServer.TabIndex = 8;
            lblServer.Text = h.dh.bbg();

            // lblDelete
            lblDelete.AutoEllipsis = true;
            lblDelete.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblDelete.ForeColor = Color.White;
            lblDelete.Location = new Point(3, 15);
            lblDelete.Name = h.dh.aqk();
            lblDelete.Size = new Size(157, 15);
            lblDelete.TabIndex = 9;
            lblDelete.Text = h.dh.bbh();

            // lblPreview
            lblPreview.AutoEllipsis = true;
            lblPreview.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblPreview.ForeColor = Color.White;
            lblPreview.Location = new Point(3, 30);
            lblPreview.Name = h.dh.aqn();
            lblPreview.Size = new Size(157, 15);
            lblPreview.TabIndex = 10;
            lblPreview.Text = h.dh.bbi();

            // lblNumThreads
            lblNumThreads.AutoEllipsis = true;
            lblNumThreads.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblNumThreads.ForeColor = Color.White;
            lblNumThreads.Location = new Point(3, 45);
            lblNumThreads.Name = h.dh.aqo();
            lblNumThreads.Size = new Size(157, 15);
            lblNumThreads.TabIndex = 11;
            lblNumThreads.Text = h.dh.bbj();

            // lblUseCompression
            lblUseCompression.AutoEllipsis = true;
            lblUseCompression.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblUseCompression.ForeColor = Color.White;
            lblUseCompression.Location = new Point(3, 60);
            lblUseCompression.Name = h.dh.aqp();
            lblUseCompression.Size = new Size(157, 15);
            lblUseCompression.TabIndex = 12;
            lblUseCompression.Text = h.dh.bbk();

            // lblReadOnlyMode
            lblReadOnlyMode.AutoEllipsis = true;
            lblReadOnlyMode.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblReadOnlyMode.ForeColor = Color.White;
            lblReadOnlyMode.Location = new Point(3, 75);
            lblReadOnlyMode.Name = h.dh.bbl();
            lblReadOnlyMode.Size = new Size(157, 15);
            lblReadOnlyMode.TabIndex = 16;
            lblReadOnlyMode.Text = h.dh.bbm();

            // lblUseDediFilter
            lblUseDediFilter.AutoEllipsis = true;
            lblUseDediFilter.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblUseDediFilter.ForeColor = Color.White;
            lblUseDediFilter.Location = new Point(3, 90);
            lblUseDediFilter.Name = h.dh.bbn();
            lblUseDediFilter.Size = new Size(157, 15);
            lblUseDediFilter.TabIndex = 14;
            lblUseDediFilter.Text = h.dh.bbo();

            // lblDebugMode
            lblDebugMode.AutoEllipsis = true;
            lblDebugMode.Font = new Font(h.dh.bbf(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblDebugMode.ForeColor = Color.Tomato;
            lblDebugMode.Location = new Point(3, 105);
            lblDebugMode.Name = h.dh.bbp();
            lblDebugMode.Size = new Size(157, 15);
            lblDebugMode.TabIndex = 13;
            lblDebugMode.Text = h.dh.bbq();

            // btnResize
            btnResize.CornerRadius = 10;
            btnResize.Font = new Font(h.dh.bbr(), 9.5F);
            btnResize.ForeColor = Color.White;
            btnResize.GradientStyle = GradientStyles.Vertical;
            btnResize.HoverBorderColor = Color.Silver;
            btnResize.HoverColorA = Color.FromArgb(0, 186, 255);
            btnResize.HoverColorB = Color.Black;
            btnResize.Location = new Point(13, 32);
            btnResize.Name = h.dh.bbs();
            btnResize.NormalBorderColor = Color.Gray;
            btnResize.NormalColorA = Color.DimGray;
            btnResize.NormalColorB = Color.Black;
            btnResize.PressedBorderColor = Color.FromArgb(0, 186, 255);
            btnResize.PressedColorA = Color.Black;
            btnResize.PressedColorB = Color.FromArgb(0, 186, 255);
            btnResize.Size = new Size(20, 21);
            btnResize.SmoothingQuality = SmoothingQualities.None;
            btnResize.TabIndex = 56;
            btnResize.Tag = h.dh.zj();
            btnResize.Text = h.dh.aur();
            btnResize.Click += btnResize_Click;

            // lblStaging
            lblStaging.BackColor = Color.Yellow;
            lblStaging.BorderStyle = BorderStyle.Fixed3D;
            lblStaging.Font = new Font(h.dh.bbt(), 7.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblStaging.ForeColor = Color.Black;
            lblStaging.Location = new Point(128, 148);
            lblStaging.Name = h.dh.bbu();
            lblStaging.Size = new Size(281, 49);
            lblStaging.TabIndex = 58;
            lblStaging.Text = h.dh.bbv();
            lblStaging.TextAlign = ContentAlignment.MiddleCenter;
            lblStaging.Visible = false;

            // mnuFixHTTSProtocolVersion
            mnuFixHTTSProtocolVersion.Name = h.dh.bbw();
            mnuFixHTTSProtocolVersion.Size = new Size(255, 22);
            mnuFixHTTSProtocolVersion.Text = h.dh.bbx();
            mnuFixHTTSProtocolVersion.Click += mnuFixHTTSProtocolVersion_Click;

            // frmSyncMain
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlDarkDark;
            BackgroundImage = Resources.SyncProSkin;
            BackgroundImageLayout = ImageLayout.Zoom;
            CancelButton = btnCancel;
            ClientSize = new Size(535, 420);
            Controls.Add(lblStaging);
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
            Icon = Resources.TalroVelPro8;
            KeyPreview = true;
            MainMenuStrip = menuStrip1;
            MaximizeBox = false;
            Name = h.dh.bby();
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
    }
}
