/*
 * Shows a list of ViewerInfo pages in an embedded browser, one at a time, chosen from a drop-down.
 * The caller fills ListURL before the form loads. Load copies it into the combo and selects the
 * first entry, and every selection change runs SetUrl. SetUrl locks the controls, shows a loading
 * page, navigates with a custom user agent and stores the viewed readme or index date in the
 * customer settings. DocumentCompleted unlocks the controls again. The arrow buttons step through
 * the selection with wrap-around, and Save writes the current document text to a file named after
 * the window title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;
using TalroVel.CustomControls;

namespace TalroVel.Sync
{
    public partial class frmViewer : Form
    {
        private IContainer components;
        private CustomButton btnClose;
        /// <summary>
        /// Script errors are suppressed here, and the browser's context menu, shortcuts and
        /// drag-and-drop are turned off in the designer.
        /// </summary>
        private WebBrowser webHTML;
        private StatusStrip statusStrip1;
        private SaveFileDialog dlgSaveAs;
        /// <summary>
        /// Shows "loading" plus the title while SetUrl runs, and webHTML_DocumentCompleted clears
        /// it when a real page finishes.
        /// </summary>
        private ToolStripStatusLabel label;
        private CustomButton btnFileSaveAs;
        private ComboBox cboUrl;
        private CustomButton btnDec;
        private CustomButton btnInc;
        private CustomButton btnReload;

        // Page frames for SetHTML and SetLoadingHTML, in the window's colours.
        private const string HtmlHeaderStart = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head>"
            + "<body style=\"background-color:#1C1C1C; color:#FFFFFF; font-family:'Segoe UI', sans-serif; font-size:9pt;\">";
        private const string HtmlHeaderEnd = "</body></html>";
        /// <summary>
        /// The loading frame reuses the normal header and adds a paragraph centred 40px from the
        /// top, which HtmlHeaderLoadingEnd closes before the shared footer.
        /// </summary>
        private const string HtmlHeaderLoadingStart = HtmlHeaderStart + "<p style=\"text-align:center; margin-top:40px;\">";
        private const string HtmlHeaderLoadingEnd = "</p>" + HtmlHeaderEnd;

        /// <summary>
        /// The caller must fill this between construction and Load, because the constructor clears
        /// it and Load reads it only once.
        /// </summary>
        public List<ViewerInfo> ListURL = new List<ViewerInfo>();

        public frmViewer()
        {
            InitializeComponent();
        
            // This caption only lasts until the first selection, when SetTitle replaces it with
            // the entry's text.
            Text = "TalroVel Pro 8";

            btnClose.Text = Vars.Lang.GetString("Close");
            btnFileSaveAs.Text = Vars.Lang.GetString("Save");
            // Stays disabled until the first DocumentCompleted calls EnableDisableControls(true).
            btnFileSaveAs.Enabled = false;

            Vars.CurrentCustomer.Styling.ApplyStyling(
                new List<CustomButton> { btnClose, btnFileSaveAs, btnDec, btnInc, btnReload}, 
                new List<Control> { cboUrl },
                new List<CustomButton>(), 
                new List<Control> { this, statusStrip1 },
                new List<CustomProgressBar>());

            ListURL.Clear();
        }

        /// <summary>
        /// The title is reused as the loading-page text, in the status label and as the suggested
        /// save file name. Because of this, cboUrl_SelectedValueChanged calls it before SetUrl.
        /// </summary>
        private void SetTitle(string sTitle)
        {
            this.Text = sTitle;
            this.Update();
        }

        private void SetHTML(string sMessage)
        {
            // Wraps the message in the fixed header and footer, removing each Constants.vbCrLf and
            // turning each remaining Constants.vbLf into a <br> break.
            webHTML.DocumentText = HtmlHeaderStart + sMessage.Replace(Constants.vbCrLf, "").Replace(Constants.vbLf, "<br>") + HtmlHeaderEnd;
            Update();
        }

        /// <summary>
        /// Setting DocumentText makes the browser load about:blank, so the DocumentCompleted this
        /// raises is filtered out and does not unlock the controls.
        /// </summary>
        private void SetLoadingHTML()
        {
            // Uses the current window title as the loading text.
            webHTML.DocumentText = HtmlHeaderLoadingStart + this.Text.Replace(Constants.vbCrLf, "").Replace(Constants.vbLf, "<br>") + HtmlHeaderLoadingEnd;
            Update();
        }

        private void SetUrl(ViewerInfo obj)
        {
            // The controls stay locked until webHTML_DocumentCompleted fires, so the user can't
            // switch pages during a load.
            EnableDisableControls(false);

            label.Text = "loading" + this.Text;
            SetLoadingHTML();

            // Lets the loading page and the label paint before Navigate is issued.
            Application.DoEvents();

            // The user agent is rebuilt before every navigation and sent as an extra request
            // header. The target frame and post data are passed as null.
            HttpAccess.BuildUserAgentString();
            webHTML.Navigate(obj.ViewerUri, null,  null, "USER-AGENT: " + HttpAccess.mUserAgent);


            // For readme and change log entries, the series date is written only when it is set (not
            // DATE_ZERO) and differs from the stored value, but Save runs every time regardless.
            if (obj.Type == ViewerInfo.ViewerInfoType.Readme)
            {
                // Series is indexed by obj.Id, and the settings section name is "Series" followed
                // by the id. With Id 3 the section is "Series3".
                if (Vars.CurrentCustomer.Series[obj.Id].ReadmeIndex != Vars.DATE_ZERO &&
            Vars.CurrentCustomer.Ini.ReadDateTime("Series" + obj.Id.ToString(), "LastReadmeLook") != Vars.CurrentCustomer.Series[obj.Id].ReadmeIndex)
                {
                    Vars.CurrentCustomer.Ini.Write("Series" + obj.Id.ToString(), "LastReadmeLook", Vars.CurrentCustomer.Series[obj.Id].ReadmeIndex);
                }
            }

            if (obj.Type == ViewerInfo.ViewerInfoType.Changelog)
            {
                if (Vars.CurrentCustomer.Series[obj.Id].LastIndexed != Vars.DATE_ZERO &&
                   Vars.CurrentCustomer.Ini.ReadDateTime("Series" + obj.Id.ToString(), "LastChangelogLook") != Vars.CurrentCustomer.Series[obj.Id].LastIndexed)
                {
                    Vars.CurrentCustomer.Ini.Write("Series" + obj.Id.ToString(), "LastChangelogLook", Vars.CurrentCustomer.Series[obj.Id].LastIndexed);
                }
            }

            // A single Save after both checks keeps the settings file up to date whichever branch
            // ran.
            Vars.CurrentCustomer.Ini.Save();

            Update();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // An empty document leaves nothing to write, so no dialog is shown.
            if (webHTML.DocumentText.Length == 0)
            {
                return;
            }

            // The name comes from the title that SetTitle set for the selected entry.
            var sFileName = Helper.CleanFileName(this.Text + ".html", Constants.vbCrLf);
            
            try
            {
                dlgSaveAs.FileName = sFileName;
                
                // IO and access errors are caught and shown, and a cancelled dialog writes nothing.
                if(dlgSaveAs.ShowDialog() == DialogResult.OK)
                {
                    // The name picked in the dialog replaces the suggested one built from the
                    // title.
                    sFileName = dlgSaveAs.FileName;

                    if(sFileName.Length > 0)
                    {
                        File.WriteAllText(sFileName, webHTML.DocumentText);
                    }
                }
            }
            catch(IOException ex)
            {
                MsgBox.Error(ex.Message);
            }
            catch(UnauthorizedAccessException ex)
            {
                MsgBox.Error(ex.Message);
            }
        }

        private void webHTML_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // This skips the completion raised by the loading page set through DocumentText.
            // Otherwise the controls would unlock before the real page arrives.
            if (e.Url != null && e.Url.ToString() == "about:blank")
            {
                return;
            }

            // This is the only place that unlocks the controls after SetUrl locks them, so a
            // navigation that never completes leaves them disabled.
            EnableDisableControls(true);

            label.Text = string.Empty;
        }

        private void frmViewer_Load(object sender, EventArgs e)
        {
            // Items already in the combo are removed first, so the combo lists only the ViewerInfo
            // entries in ListURL.
            cboUrl.Items.Clear();

            if (ListURL.Count > 0)
            {
                foreach (var oListItem in ListURL)
                {
                    // Each combo item shows the entry's ToString text and carries the ViewerInfo
                    // itself as Value, which cboUrl_SelectedValueChanged reads back.
                    cboUrl.Items.Add(new ComboBoxItem(oListItem.ToString(), oListItem));
                }

                // Setting the index fires SelectedValueChanged, which loads the first page.
                cboUrl.SelectedIndex = 0;
            }

            // With zero or one entry there is nothing to step through, so both arrows are hidden.
            if(cboUrl.Items.Count < 2)
            {
                btnInc.Visible = false;
                btnDec.Visible = false;
            }
        }

        private void cboUrl_SelectedValueChanged(object sender, EventArgs e)
        {
            // Every item added in Load is a ComboBoxItem wrapping a ViewerInfo, and this cast
            // relies on that.
            ViewerInfo oItem = (ViewerInfo)(cboUrl.SelectedItem as ComboBoxItem).Value;

            SetTitle(oItem.ToString());
            // SetUrl runs after SetTitle, so the loading page and status label show the new
            // entry's title rather than the previous one.
            SetUrl(oItem);

            // Announcements can't be saved, so the Save button is hidden for them.
            btnFileSaveAs.Visible = !(oItem.Type == ViewerInfo.ViewerInfoType.Announcement);
        }

        /// <summary>
        /// Wraps at both ends: with three entries, next from index 2 goes to 0 and previous from
        /// index 0 goes to 2. Each index change fires SelectedValueChanged, which loads that page.
        /// </summary>
        private void cboUrl_Switch(bool next)
        {
            if(next)
            {
                if(cboUrl.SelectedIndex + 1 < cboUrl.Items.Count)
                {
                    cboUrl.SelectedIndex = cboUrl.SelectedIndex + 1;
                    return;
                }

                // Past the last entry the selection wraps back to the first.
                cboUrl.SelectedIndex = 0;                
            }
            else
            {
                if (cboUrl.SelectedIndex - 1 >= 0)
                {
                    cboUrl.SelectedIndex = cboUrl.SelectedIndex - 1;
                    return;
                }

                // Before the first entry the selection wraps to the last one.
                cboUrl.SelectedIndex = cboUrl.Items.Count - 1;
            }
        }

        private void btnInc_Click(object sender, EventArgs e)
        {
            // This button is hidden by Load when the combo holds fewer than two entries.
            cboUrl_Switch(true);
        }

        private void btnDec_Click(object sender, EventArgs e)
        {
            cboUrl_Switch(false);
        }

        /// <summary>
        /// btnClose and btnReload are left out, so the user can still close the form or reload
        /// while a page is loading.
        /// </summary>
        private void EnableDisableControls(bool enable)
        {
            cboUrl.Enabled = enable;
            btnFileSaveAs.Enabled = enable;
            btnInc.Enabled = enable;
            btnDec.Enabled = enable;
        }

        private void BtnReload_Click(object sender, EventArgs e)
        {
            HttpAccess.BuildUserAgentString();
            // Rebuilds the user agent, then reloads whatever address the browser shows now; unlike
            // SetUrl it leaves the settings dates untouched.
            if (webHTML.Url == null)
            {
                return;
            }
            // Reload uses the browser's current address rather than the selected entry's
            // ViewerUri, so it reloads whatever page is showing now.
            string url = webHTML.Url.ToString();
            webHTML.Navigate(url, null, null, "USER-AGENT: " + HttpAccess.mUserAgent);
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not from the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; btnClose is the CancelButton, so Escape also closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new CustomButton();
            this.webHTML = new WebBrowser();
            this.statusStrip1 = new StatusStrip();
            this.label = new ToolStripStatusLabel();
            this.dlgSaveAs = new SaveFileDialog();
            this.btnFileSaveAs = new CustomButton();
            this.cboUrl = new ComboBox();
            this.btnDec = new CustomButton();
            this.btnInc = new CustomButton();
            this.btnReload = new CustomButton();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.CornerRadius = 10;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Font = new Font("Segoe UI", 9F);
            this.btnClose.ForeColor = Color.White;
            this.btnClose.GradientStyle = GradientStyles.Vertical;
            this.btnClose.HoverBorderColor = Color.Silver;
            this.btnClose.HoverColorA = Color.FromArgb(0, 186, 255);
            this.btnClose.HoverColorB = Color.Black;
            this.btnClose.Location = new Point(2, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalBorderColor = Color.DimGray;
            this.btnClose.NormalColorA = Color.Gray;
            this.btnClose.NormalColorB = Color.Black;
            this.btnClose.PressedBorderColor = Color.FromArgb(0, 186, 255);
            this.btnClose.PressedColorA = Color.Black;
            this.btnClose.PressedColorB = Color.FromArgb(0, 186, 255);
            this.btnClose.Size = new Size(110, 28);
            this.btnClose.SmoothingQuality = SmoothingQualities.HighSpeed;
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // webHTML
            // 
            this.webHTML.AllowWebBrowserDrop = false;
            this.webHTML.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.webHTML.IsWebBrowserContextMenuEnabled = false;
            this.webHTML.Location = new Point(0, 34);
            this.webHTML.MinimumSize = new Size(20, 20);
            this.webHTML.Name = "webHTML";
            this.webHTML.ScriptErrorsSuppressed = true;
            this.webHTML.Size = new Size(674, 308);
            this.webHTML.TabIndex = 2;
            this.webHTML.WebBrowserShortcutsEnabled = false;
            this.webHTML.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webHTML_DocumentCompleted);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = Color.FromArgb(28, 28, 28);
            this.statusStrip1.ImageScalingSize = new Size(20, 20);
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.label });
            this.statusStrip1.Location = new Point(0, 341);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(675, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // label
            // 
            this.label.ForeColor = Color.White;
            this.label.Name = "label";
            this.label.Size = new Size(0, 17);
            // 
            // dlgSaveAs
            // 
            this.dlgSaveAs.AddExtension = false;
            this.dlgSaveAs.Title = "Save as";
            // 
            // btnFileSaveAs
            // 
            this.btnFileSaveAs.CornerRadius = 10;
            this.btnFileSaveAs.Font = new Font("Segoe UI", 9F);
            this.btnFileSaveAs.ForeColor = Color.White;
            this.btnFileSaveAs.GradientStyle = GradientStyles.Vertical;
            this.btnFileSaveAs.HoverBorderColor = Color.Silver;
            this.btnFileSaveAs.HoverColorA = Color.FromArgb(0, 186, 255);
            this.btnFileSaveAs.HoverColorB = Color.Black;
            this.btnFileSaveAs.Location = new Point(115, 2);
            this.btnFileSaveAs.Name = "btnFileSaveAs";
            this.btnFileSaveAs.NormalBorderColor = Color.DimGray;
            this.btnFileSaveAs.NormalColorA = Color.Gray;
            this.btnFileSaveAs.NormalColorB = Color.Black;
            this.btnFileSaveAs.PressedBorderColor = Color.FromArgb(0, 186, 255);
            this.btnFileSaveAs.PressedColorA = Color.Black;
            this.btnFileSaveAs.PressedColorB = Color.FromArgb(0, 186, 255);
            this.btnFileSaveAs.Size = new Size(135, 28);
            this.btnFileSaveAs.SmoothingQuality = SmoothingQualities.HighSpeed;
            this.btnFileSaveAs.TabIndex = 1;
            this.btnFileSaveAs.Text = "Save as";
            this.btnFileSaveAs.Click += new EventHandler(this.btnSave_Click);
            // 
            // cboUrl
            // 
            this.cboUrl.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboUrl.Font = new Font("Segoe UI", 9F);
            this.cboUrl.FormattingEnabled = true;
            this.cboUrl.IntegralHeight = false;
            this.cboUrl.Location = new Point(254, 6);
            this.cboUrl.Name = "cboUrl";
            this.cboUrl.Size = new Size(258, 22);
            this.cboUrl.TabIndex = 2;
            this.cboUrl.SelectedValueChanged += new EventHandler(this.cboUrl_SelectedValueChanged);
            // 
            // btnDec
            // 
            this.btnDec.CornerRadius = 10;
            this.btnDec.Font = new Font("Segoe UI Symbol", 14F);
            this.btnDec.ForeColor = Color.White;
            this.btnDec.GradientStyle = GradientStyles.Vertical;
            this.btnDec.HoverBorderColor = Color.Silver;
            this.btnDec.HoverColorA = Color.FromArgb(0, 186, 255);
            this.btnDec.HoverColorB = Color.Black;
            this.btnDec.Location = new Point(547, 2);
            this.btnDec.Name = "btnDec";
            this.btnDec.NormalBorderColor = Color.DimGray;
            this.btnDec.NormalColorA = Color.Gray;
            this.btnDec.NormalColorB = Color.Black;
            this.btnDec.PressedBorderColor = Color.FromArgb(0, 186, 255);
            this.btnDec.PressedColorA = Color.Black;
            this.btnDec.PressedColorB = Color.FromArgb(0, 186, 255);
            this.btnDec.Size = new Size(28, 28);
            this.btnDec.SmoothingQuality = SmoothingQualities.HighSpeed;
            this.btnDec.TabIndex = 3;
            this.btnDec.Text = "<";
            this.btnDec.Click += new EventHandler(this.btnDec_Click);
            // 
            // btnInc
            // 
            this.btnInc.CornerRadius = 10;
            this.btnInc.Font = new Font("Segoe UI Symbol", 14F);
            this.btnInc.ForeColor = Color.White;
            this.btnInc.GradientStyle = GradientStyles.Vertical;
            this.btnInc.HoverBorderColor = Color.Silver;
            this.btnInc.HoverColorA = Color.FromArgb(0, 186, 255);
            this.btnInc.HoverColorB = Color.Black;
            this.btnInc.Location = new Point(578, 2);
            this.btnInc.Name = "btnInc";
            this.btnInc.NormalBorderColor = Color.DimGray;
            this.btnInc.NormalColorA = Color.Gray;
            this.btnInc.NormalColorB = Color.Black;
            this.btnInc.PressedBorderColor = Color.FromArgb(0, 186, 255);
            this.btnInc.PressedColorA = Color.Black;
            this.btnInc.PressedColorB = Color.FromArgb(0, 186, 255);
            this.btnInc.Size = new Size(28, 28);
            this.btnInc.SmoothingQuality = SmoothingQualities.HighSpeed;
            this.btnInc.TabIndex = 4;
            this.btnInc.Text = ">";
            this.btnInc.Click += new EventHandler(this.btnInc_Click);
            // 
            // btnReload
            // 
            this.btnReload.CornerRadius = 10;
            this.btnReload.Font = new Font("Segoe UI Symbol", 14F);
            this.btnReload.ForeColor = Color.White;
            this.btnReload.GradientStyle = GradientStyles.Vertical;
            this.btnReload.HoverBorderColor = Color.Silver;
            this.btnReload.HoverColorA = Color.FromArgb(0, 186, 255);
            this.btnReload.HoverColorB = Color.Black;
            this.btnReload.Location = new Point(516, 2);
            this.btnReload.Name = "btnReload";
            this.btnReload.NormalBorderColor = Color.DimGray;
            this.btnReload.NormalColorA = Color.Gray;
            this.btnReload.NormalColorB = Color.Black;
            this.btnReload.PressedBorderColor = Color.FromArgb(0, 186, 255);
            this.btnReload.PressedColorA = Color.Black;
            this.btnReload.PressedColorB = Color.FromArgb(0, 186, 255);
            this.btnReload.Size = new Size(28, 28);
            this.btnReload.SmoothingQuality = SmoothingQualities.HighSpeed;
            this.btnReload.TabIndex = 5;
            this.btnReload.Text = "↻";
            this.btnReload.TextAlign = ContentAlignment.TopCenter;
            this.btnReload.Click += new EventHandler(this.BtnReload_Click);
            // 
            // frmViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(28, 28, 28);
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(675, 363);
            this.Controls.Add(this.btnInc);
            this.Controls.Add(this.btnReload);
            this.Controls.Add(this.btnDec);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.webHTML);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.cboUrl);
            this.Controls.Add(this.btnFileSaveAs);
            this.DoubleBuffered = true;
            this.ForeColor = Color.White;
            this.Icon = Properties.Resources.TalroVelPro8;
            this.MinimumSize = new Size(540, 298);
            this.Name = "frmViewer";
            this.Text = "Viewer";
            this.Load += new EventHandler(this.frmViewer_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
