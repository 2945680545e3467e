/*
 * Shows a status message over a background image in a borderless, always-on-top window centred on
 * screen, and fills in the application version on Load. Callers can update the message and show or
 * hide the close button while the window stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalroVel.Sync.Utils;
using TalroVel.CustomControls;

namespace TalroVel.Sync
{
    public class frmInfo : Form
    {
        private IContainer components;
        private Label lblVersion;
        private PictureBox pictureBox1;
        private Label lblText;
        private CustomButton btnClose;

        /// <summary>
        /// InitializeComponent has to run first, because it creates lblText, which SetMessage
        /// writes to. Setting Text afterwards replaces the designer's "Info" caption.
        /// </summary>
        public frmInfo(string sMessage)
        {
            InitializeComponent();

            Text = "TalroVel Pro 8";
            SetMessage(sMessage);
        }

        public void SetMessage(string sMessage)
        {
            // Turns every Constants.vbCr into Constants.vbLf, then every vbLf into vbCr, so all
            // line breaks end up as single vbCr characters; a vbCr followed by vbLf becomes two
            // vbCr.
            lblText.Text = sMessage.Replace(Constants.vbCr, Constants.vbLf).Replace(Constants.vbLf, Constants.vbCr);
            // Update repaints the changed label right away, so the new message shows even if the
            // UI thread stays busy before it returns to the message loop.
            this.Update();
        }

        public void SetCloseButton(bool show)
        {
            // The designer starts the button hidden, so it stays hidden until a caller passes
            // true.
            btnClose.Visible = show;
            this.Update();
        }

        private void frmInfo_Load(object sender, EventArgs e)
        {
            // The version is read when the form loads, not when it is constructed.
            lblVersion.Text = "Version: " + Vars.AppVersion;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The click does not call Close itself; FormHelper.Info_Close does the closing.
            FormHelper.Info_Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblVersion = new Label();
            this.pictureBox1 = new PictureBox();
            this.lblText = new Label();
            this.btnClose = new CustomButton();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblVersion.BackColor = Color.Transparent;
            this.lblVersion.Font = new Font("Segoe UI", 8.25F);
            this.lblVersion.ForeColor = Color.Silver;
            this.lblVersion.Location = new Point(169, 159);
            this.lblVersion.Margin = new Padding(4, 0, 4, 0);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(131, 17);
            this.lblVersion.TabIndex = 101;
            this.lblVersion.Text = "Version";
            this.lblVersion.TextAlign = ContentAlignment.MiddleRight;
            this.lblVersion.UseWaitCursor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pictureBox1.Image = Properties.Resources.cc_by_nc_nd_88x31;
            this.pictureBox1.Location = new Point(303, 144);
            this.pictureBox1.Margin = new Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(117, 43);
            this.pictureBox1.TabIndex = 102;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.UseWaitCursor = true;
            // 
            // lblText
            // 
            this.lblText.AutoEllipsis = true;
            this.lblText.BackColor = Color.Transparent;
            this.lblText.Font = new Font("Segoe UI", 9F);
            this.lblText.ForeColor = Color.White;
            this.lblText.Location = new Point(17, 43);
            this.lblText.Margin = new Padding(4, 0, 4, 0);
            this.lblText.MaximumSize = new Size(387, 123);
            this.lblText.MinimumSize = new Size(387, 123);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(387, 123);
            this.lblText.TabIndex = 100;
            this.lblText.Text = "Message";
            this.lblText.UseWaitCursor = true;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = Color.Red;
            this.btnClose.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.ForeColor = Color.White;
            this.btnClose.GradientStyle = GradientStyles.Vertical;
            this.btnClose.HoverBorderColor = Color.Red;
            this.btnClose.HoverColorA = Color.FromArgb(238, 0, 0);
            this.btnClose.HoverColorB = Color.Red;
            this.btnClose.Location = new Point(400, 0);
            this.btnClose.Margin = new Padding(4);
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalBorderColor = Color.Red;
            this.btnClose.NormalColorA = Color.FromArgb(238, 0, 0);
            this.btnClose.NormalColorB = Color.Red;
            this.btnClose.PressedBorderColor = Color.Red;
            this.btnClose.PressedColorA = Color.FromArgb(238, 0, 0);
            this.btnClose.PressedColorB = Color.Red;
            this.btnClose.Size = new Size(28, 23);
            this.btnClose.SmoothingQuality = SmoothingQualities.AntiAlias;
            this.btnClose.TabIndex = 103;
            this.btnClose.Text = "X";
            this.btnClose.UseWaitCursor = true;
            this.btnClose.Visible = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmInfo
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(28, 28, 28);
            this.BackgroundImage = Properties.Resources.Autoupdate;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(427, 193);
            this.ControlBox = false;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = Properties.Resources.TalroVelPro8;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Info";
            this.TopMost = true;
            this.UseWaitCursor = true;
            this.Load += new EventHandler(this.frmInfo_Load);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
