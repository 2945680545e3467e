/*
 * Shows a message in a scrollable read-only style box with one centered close button. The
 * constructor applies styling, sets the title and passes the text through SetMessage, which can
 * also be called again later to replace the text. The resize handler keeps the button centered
 * horizontally.
 */
using TalroVel.Properties;
using TalroVel.Sync.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalroVel.Sync
{
    public class frmAbout : Form
    {
        private System.ComponentModel.IContainer components;
        private CustomControls.CustomButton btnClose;
        private TextBox txtAbout;

        public frmAbout(string sMessage, string sTitle)
        {
            InitializeComponent();

            // Centers the button from the form's outer width. A 147-wide button sits at Width/2 -
            // 73.
            btnClose.Left = this.Width / 2 - btnClose.Width / 2;

            Vars.CurrentCustomer.Styling.ApplyStyling(
                new System.Collections.Generic.List<CustomControls.CustomButton>() { btnClose },
                new System.Collections.Generic.List<Control>() { txtAbout },
                new System.Collections.Generic.List<CustomControls.CustomButton>() { },
                new System.Collections.Generic.List<Control>() { this },
                new System.Collections.Generic.List<CustomControls.CustomProgressBar>() { });

            this.Text = sTitle;
            this.SetMessage(sMessage);
        }

        public void SetMessage(string sMessage)
        {
            // First turns every CRLF into LF, then every LF into CRLF. Mixed input such as
            // "a\nb\r\nc" therefore ends up all CRLF without doubled returns, which a multiline
            // TextBox needs to break lines.
            txtAbout.Text = sMessage.Replace("\r\n", "\n").Replace("\n", "\r\n");

            // Repaints at once, so text set while the form is already shown appears immediately.
            this.Update();
        }


        #region Event Handlers

        private void frmAbout_Resize(object sender, EventArgs e)
        {
            btnClose.Left = this.Width / 2 - btnClose.Width / 2;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnClose = new CustomControls.CustomButton();
            txtAbout = new TextBox();
            this.SuspendLayout();

            // btnClose
            btnClose.Anchor = AnchorStyles.Bottom;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Font = new Font("", 9f);
            btnClose.ForeColor = Color.White;
            btnClose.GradientStyle = CustomControls.GradientStyles.Vertical;
            btnClose.HoverBorderColor = Color.Black;
            btnClose.HoverColorA = Color.Cyan;
            btnClose.HoverColorB = Color.Black;
            btnClose.Location = new Point(197, 347);
            btnClose.Margin = new Padding(3, 2, 3, 2);
            btnClose.Name = "";
            btnClose.NormalBorderColor = Color.Black;
            btnClose.NormalColorA = Color.DimGray;
            btnClose.NormalColorB = Color.Black;
            btnClose.PressedBorderColor = Color.Cyan;
            btnClose.PressedColorA = Color.Black;
            btnClose.PressedColorB = Color.Cyan;
            btnClose.Size = new Size(147, 34);
            btnClose.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            btnClose.TabIndex = 1;
            btnClose.Text = "";
            btnClose.Click += new EventHandler(btnClose_Click);

            // txtAbout
            txtAbout.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtAbout.BackColor = Color.Black;
            txtAbout.BorderStyle = BorderStyle.None;
            txtAbout.Font = new Font("", 9f);
            txtAbout.ForeColor = Color.White;
            txtAbout.Location = new Point(12, 12);
            txtAbout.Margin = new Padding(3, 2, 3, 2);
            txtAbout.Multiline = true;
            txtAbout.ReadOnly = true;
            txtAbout.Name = "";
            txtAbout.ScrollBars = ScrollBars.Both;
            txtAbout.Size = new Size(519, 326);
            txtAbout.TabIndex = 2;
            txtAbout.Text = "";

            // frmAbout
            this.AutoScaleDimensions = new SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(28, 28, 28);
            this.CancelButton = btnClose;
            this.ClientSize = new Size(541, 390);
            this.Controls.Add(txtAbout);
            this.Controls.Add(btnClose);
            this.Margin = new Padding(3, 2, 3, 2);
            this.Icon = Resources.TalroVelPro8;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
            this.TopMost = true;
            this.Resize += new EventHandler(frmAbout_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
