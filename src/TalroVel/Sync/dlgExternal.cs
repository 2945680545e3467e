/*
 * Edits one external-program entry: the caller sets ExternalInfo, the Load handler fills the two
 * lists and copies that entry into the controls, and OK checks the path and writes the fields back
 * before closing. The wait time is held by a slider and a text box. The slider updates the box as
 * it scrolls, and the box updates the slider when it is validated, within 0 to 10000. Cancel
 * closes without touching ExternalInfo, so the caller should only read it back after
 * DialogResult.OK.
 */
using TalroVel.Sync.External;
using TalroVel.Properties;
using TalroVel.Sync.Utils;
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;

namespace TalroVel.Sync
{
    public class dlgExternal : Form
    {
        private System.ComponentModel.IContainer components;
        private CustomControls.CustomButton btnOK;
        private CustomControls.CustomButton btnCancel;
        private TextBox txtName;
        private OpenFileDialog dlgFileOpen;
        private TextBox txtFullFilename;
        private CustomControls.CustomButton btnBrowse;
        private TextBox txtArguments;
        private ComboBox cboAutorun;
        private ComboBox cboWindowStyle;
        private Label lblName;
        private Label lblFullFilename;
        private Label lblArguments;
        private Label lblAutoRun;
        private Label lblWindowStyle;
        private TrackBar trkWaittime;
        private TextBox txtWaittime;
        private CustomControls.CustomLabel customLabel1;
        private Label lblWaittime;

        /// <summary>
        /// The entry being edited. The caller replaces it before showing the dialog, because the
        /// Load handler reads it. OK writes into this same instance.
        /// </summary>
        internal ExternalInfo ExternalInfo { get; set; } = new ExternalInfo();

        public dlgExternal()
        {
            InitializeComponent();

            // Styling runs after InitializeComponent, so it replaces the colors the designer set.
            Vars.CurrentCustomer.Styling.ApplyStyling(
                        new System.Collections.Generic.List<CustomControls.CustomButton>() { btnCancel, btnBrowse, btnOK },
                        new System.Collections.Generic.List<Control>() { txtName, txtFullFilename, txtArguments, cboAutorun, cboWindowStyle, txtWaittime },
                        new System.Collections.Generic.List<CustomControls.CustomButton>() { },
                        new System.Collections.Generic.List<Control>() { this, lblName, lblFullFilename, lblArguments, lblAutoRun, lblWindowStyle, lblWaittime, trkWaittime },
                        new System.Collections.Generic.List<CustomControls.CustomProgressBar>() { });

            // The footer label's gradient follows the current back color, starting 20 lighter and
            // ending on the back color itself.
            customLabel1.GradientStartColor = Vars.CurrentCustomer.Styling.LightenColor(Vars.CurrentCustomer.Styling.BackColor, 20);
            customLabel1.GradientEndColor = Vars.CurrentCustomer.Styling.BackColor;

            lblName.Text = Vars.Lang.GetString("ExternalDlgName");
            lblFullFilename.Text = Vars.Lang.GetString("ExternalDlgFilename");
            lblArguments.Text = Vars.Lang.GetString("ExternalDlgArguments");
            lblWaittime.Text = Vars.Lang.GetString("ExternalDlgWaittime");
            lblAutoRun.Text = Vars.Lang.GetString("ExternalDlgAutorun");
            lblWindowStyle.Text = Vars.Lang.GetString("ExternalDlgWindowStyle");

            btnOK.Text = Vars.Lang.GetString("Ok");
            btnCancel.Text = Vars.Lang.GetString("Cancel");
            btnBrowse.Text = Vars.Lang.GetString("External");

            this.Text = Vars.Lang.GetString("ExternalDlgTitle");
        }

        /// <summary>
        /// Each failed check returns before DialogResult is set, so the modal dialog stays open and
        /// nothing in ExternalInfo is overwritten. The Enter key also comes here because btnOK is
        /// the AcceptButton.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Trimming first means a path made only of spaces counts as empty and gets the
            // empty-path message rather than the not-found one.
            if (txtFullFilename.Text.Trim().Length == 0)
            {
                MsgBox.Error(Vars.Lang.GetString("ExternalDlgEmptyError"));
                return;
            }

            // File.Exists is false for a folder as well as for a missing file, so a path that
            // names a directory is also rejected here.
            if (!File.Exists(txtFullFilename.Text.Trim()))
            {
                MsgBox.Error(Vars.Lang.GetString("ExternalDlgInvalidFilename"));
                return;
            }

            // The name, path and arguments are all stored trimmed, so surrounding spaces typed in
            // the boxes never reach ExternalInfo.
            this.ExternalInfo.Name = txtName.Text.Trim();
            this.ExternalInfo.FullFilename = txtFullFilename.Text.Trim();
            this.ExternalInfo.Arguments = txtArguments.Text.Trim();
            // The selected index is cast straight to the enum, so the order of the Autorun items
            // added in Load must follow the enum's numbering.
            this.ExternalInfo.AutoRun = (ExternalInfo.AutoRunType)cboAutorun.SelectedIndex;
            // The four window-style items added in Load follow ProcessWindowStyle's own order
            // (Normal 0, Hidden 1, Minimized 2, Maximized 3). Picking the third item, index 2,
            // therefore stores ProcessWindowStyle.Minimized.
            this.ExternalInfo.WindowStyle = (ProcessWindowStyle)cboWindowStyle.SelectedIndex;
            // The stored wait time comes from the slider, not the text box. Typed text only
            // reaches it once txtWaittime_Validating has copied it across.
            this.ExternalInfo.Waittime = trkWaittime.Value;
            // Entries saved from this dialog are always marked as not a startup utility.
            this.ExternalInfo.IsStartupUtil = false;

            // Setting DialogResult on a form shown with ShowDialog hides it and returns this value
            // to the caller.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The old path is saved before the picker runs, because the name check below compares
            // against the file that was in the box beforehand.
            string existingFilename = txtFullFilename.Text.Trim();

            // The picker opens on the current path's folder, or on Vars.BaseFolder when the box is
            // empty.
            dlgFileOpen.FileName = existingFilename;
            // When the box is empty there is no directory to take, so Vars.BaseFolder is used
            // instead.
            dlgFileOpen.InitialDirectory = existingFilename.Length > 0 ? Path.GetDirectoryName(existingFilename) : Vars.BaseFolder;
            dlgFileOpen.Multiselect = false;

            // Only an explicit Cancel leaves the boxes alone; any other result copies the picked
            // file into them.
            if (dlgFileOpen.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            txtFullFilename.Text = dlgFileOpen.FileName;

            // The name is refilled only if the user has not typed their own. For example, a name
            // of "tool" left from "C:\x\tool.exe", after browsing to "run.bat", becomes "run".
            if (txtName.Text.Length == 0 || txtName.Text == Path.GetFileNameWithoutExtension(existingFilename))
            {
                // The new name is taken from the path just picked, not from existingFilename.
                txtName.Text = Path.GetFileNameWithoutExtension(txtFullFilename.Text);
            }
        }

        /// <summary>
        /// The items are added before SelectedIndex is set, because an index is only valid once the
        /// list holds that many items.
        /// </summary>
        private void dlgExternal_Load(object sender, EventArgs e)
        {
            // These five entries take indexes 0 to 4, and that index is what btnOK_Click casts to
            // ExternalInfo.AutoRunType.
            foreach (string key in new string[] { "ExternalDlgAutorunNone", "ExternalDlgAutorunBeforeCopy", "ExternalDlgAutorunAfterCopy", "ExternalDlgAutorunBefore", "ExternalDlgAutorunAfter" })
            {
                cboAutorun.Items.Add(Vars.Lang.GetString(key));
            }

            // These four entries take indexes 0 to 3, matching the numbering of
            // ProcessWindowStyle.
            foreach (string key in new string[] { "ExternalDlgWindowStyleNormal", "ExternalDlgWindowStyleHidden", "ExternalDlgWindowStyleMinimized", "ExternalDlgWindowStyleMaximized" })
            {
                cboWindowStyle.Items.Add(Vars.Lang.GetString(key));
            }

            //  INIT 
            txtName.Text = ExternalInfo.Name;
            txtFullFilename.Text = ExternalInfo.FullFilename;
            txtArguments.Text = ExternalInfo.Arguments;
            // If AutoRun casts to a number outside 0 to 4, this assignment throws
            // ArgumentOutOfRangeException while the dialog loads. The same holds at the next line
            // for a window style outside 0 to 3.
            cboAutorun.SelectedIndex = (int)ExternalInfo.AutoRun;
            cboWindowStyle.SelectedIndex = (int)ExternalInfo.WindowStyle;
            // Assigning TrackBar.Value from code does not raise Scroll, so the text box has to be
            // filled here on its own.
            txtWaittime.Text = ExternalInfo.Waittime.ToString();
            // A Waittime outside the slider's 0 to 10000 range makes this setter throw
            // ArgumentOutOfRangeException.
            trkWaittime.Value = ExternalInfo.Waittime;
        }

        /// <summary>
        /// Updates in one direction only: typed text reaches the slider through
        /// txtWaittime_Validating.
        /// </summary>
        private void trkWaittime_Scroll(object sender, EventArgs e)
        {
            // Scroll is raised when the user moves the slider with the mouse or keyboard, so every
            // step, such as a SmallChange of 100, shows in the box right away.
            txtWaittime.Text = trkWaittime.Value.ToString();
        }

        /// <summary>
        /// Clamps to the slider's range, 0 to its Maximum of 10000, so assigning Value cannot go
        /// out of range. For example, "12000" becomes 10000 and "-5" becomes 0.
        /// </summary>
        private void txtWaittime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int value = Helper.ParseInt(txtWaittime.Text, 1000);
            if (value < 0) value = 0;
            if (value > 10000) value = 10000;

            // The box is rewritten only when clamping changed the shown text.
            if (txtWaittime.Text != value.ToString()) txtWaittime.Text = value.ToString();
            // This assignment raises no Scroll, so the handlers never call each other in a loop.
            // The handler never sets e.Cancel, so focus is always allowed to leave the box.
            trkWaittime.Value = value;
        }

        /// <summary>
        /// The components container is disposed only when disposing is true, that is on an explicit
        /// Dispose. The base call then releases the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires the click, scroll, validating and load
        /// handlers. btnCancel also carries DialogResult.Cancel, so it closes the dialog by itself.
        /// </summary>
        private void InitializeComponent()
        {
            txtName = new TextBox();
            dlgFileOpen = new OpenFileDialog();
            txtFullFilename = new TextBox();
            txtArguments = new TextBox();
            cboAutorun = new ComboBox();
            cboWindowStyle = new ComboBox();
            lblName = new Label();
            lblFullFilename = new Label();
            lblArguments = new Label();
            lblAutoRun = new Label();
            lblWindowStyle = new Label();
            btnBrowse = new CustomControls.CustomButton();
            btnCancel = new CustomControls.CustomButton();
            btnOK = new CustomControls.CustomButton();
            trkWaittime = new TrackBar();
            txtWaittime = new TextBox();
            customLabel1 = new CustomControls.CustomLabel();
            lblWaittime = new Label();
            ((System.ComponentModel.ISupportInitialize)trkWaittime).BeginInit();
            this.SuspendLayout();

            // txtName
            txtName.BackColor = SystemColors.ControlLightLight;
            txtName.Font = new Font("", 9f);
            txtName.ForeColor = SystemColors.ControlText;
            txtName.Location = new Point(20, 31);
            txtName.Margin = new Padding(4, 4, 4, 4);
            txtName.Name = "";
            txtName.Size = new Size(443, 26);
            txtName.TabIndex = 2;

            // dlgFileOpen
            dlgFileOpen.AddExtension = false;
            dlgFileOpen.FileName = "";
            dlgFileOpen.Filter = "";
            dlgFileOpen.RestoreDirectory = true;

            // txtFullFilename
            txtFullFilename.BackColor = SystemColors.ControlLightLight;
            txtFullFilename.Font = new Font("", 9f);
            txtFullFilename.ForeColor = SystemColors.ControlText;
            txtFullFilename.Location = new Point(20, 85);
            txtFullFilename.Margin = new Padding(4, 4, 4, 4);
            txtFullFilename.Name = "";
            txtFullFilename.Size = new Size(301, 26);
            txtFullFilename.TabIndex = 3;

            // txtArguments
            txtArguments.BackColor = SystemColors.ControlLightLight;
            txtArguments.Font = new Font("", 9f);
            txtArguments.ForeColor = SystemColors.ControlText;
            txtArguments.Location = new Point(20, 139);
            txtArguments.Margin = new Padding(4, 4, 4, 4);
            txtArguments.Name = "";
            txtArguments.Size = new Size(443, 26);
            txtArguments.TabIndex = 5;

            // cboAutorun
            cboAutorun.BackColor = Color.Black;
            cboAutorun.Cursor = Cursors.Hand;
            cboAutorun.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAutorun.FlatStyle = FlatStyle.Flat;
            cboAutorun.Font = new Font("", 9f);
            cboAutorun.ForeColor = Color.White;
            cboAutorun.FormattingEnabled = true;
            cboAutorun.Location = new Point(21, 274);
            cboAutorun.Margin = new Padding(4, 4, 4, 4);
            cboAutorun.Name = "";
            cboAutorun.Size = new Size(275, 26);
            cboAutorun.TabIndex = 9;

            // cboWindowStyle
            cboWindowStyle.BackColor = Color.Black;
            cboWindowStyle.Cursor = Cursors.Hand;
            cboWindowStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cboWindowStyle.FlatStyle = FlatStyle.Flat;
            cboWindowStyle.Font = new Font("", 9f);
            cboWindowStyle.ForeColor = Color.White;
            cboWindowStyle.FormattingEnabled = true;
            cboWindowStyle.Location = new Point(304, 274);
            cboWindowStyle.Margin = new Padding(4, 4, 4, 4);
            cboWindowStyle.Name = "";
            cboWindowStyle.Size = new Size(159, 26);
            cboWindowStyle.TabIndex = 10;

            // lblName
            lblName.AutoSize = true;
            lblName.BackColor = Color.Transparent;
            lblName.Font = new Font("", 8.25f);
            lblName.ForeColor = Color.White;
            lblName.Location = new Point(16, 11);
            lblName.Margin = new Padding(4, 0, 4, 0);
            lblName.Name = "";
            lblName.Size = new Size(105, 17);
            lblName.TabIndex = 8;
            lblName.Text = "";

            // lblFullFilename
            lblFullFilename.AutoSize = true;
            lblFullFilename.BackColor = Color.Transparent;
            lblFullFilename.Font = new Font("", 8.25f);
            lblFullFilename.ForeColor = Color.White;
            lblFullFilename.Location = new Point(16, 65);
            lblFullFilename.Margin = new Padding(4, 0, 4, 0);
            lblFullFilename.Name = "";
            lblFullFilename.Size = new Size(75, 17);
            lblFullFilename.TabIndex = 9;
            lblFullFilename.Text = "";

            // lblArguments
            lblArguments.AutoSize = true;
            lblArguments.BackColor = Color.Transparent;
            lblArguments.Font = new Font("", 8.25f);
            lblArguments.ForeColor = Color.White;
            lblArguments.Location = new Point(16, 119);
            lblArguments.Margin = new Padding(4, 0, 4, 0);
            lblArguments.Name = "";
            lblArguments.Size = new Size(75, 17);
            lblArguments.TabIndex = 10;
            lblArguments.Text = "";

            // lblAutoRun
            lblAutoRun.AutoSize = true;
            lblAutoRun.BackColor = Color.Transparent;
            lblAutoRun.Font = new Font("", 8.25f);
            lblAutoRun.ForeColor = Color.White;
            lblAutoRun.Location = new Point(17, 255);
            lblAutoRun.Margin = new Padding(4, 0, 4, 0);
            lblAutoRun.Name = "";
            lblAutoRun.Size = new Size(90, 17);
            lblAutoRun.TabIndex = 11;
            lblAutoRun.Text = "";

            // lblWindowStyle
            lblWindowStyle.AutoSize = true;
            lblWindowStyle.BackColor = Color.Transparent;
            lblWindowStyle.Font = new Font("", 8.25f);
            lblWindowStyle.ForeColor = Color.White;
            lblWindowStyle.Location = new Point(300, 254);
            lblWindowStyle.Margin = new Padding(4, 0, 4, 0);
            lblWindowStyle.Name = "";
            lblWindowStyle.Size = new Size(90, 17);
            lblWindowStyle.TabIndex = 12;
            lblWindowStyle.Text = "";

            // btnBrowse
            btnBrowse.BackColor = SystemColors.ButtonFace;
            btnBrowse.Font = new Font("", 9f);
            btnBrowse.ForeColor = Color.White;
            btnBrowse.GradientStyle = CustomControls.GradientStyles.Vertical;
            btnBrowse.HoverBorderColor = Color.Black;
            btnBrowse.HoverColorA = Color.Cyan;
            btnBrowse.HoverColorB = Color.Black;
            btnBrowse.Location = new Point(331, 82);
            btnBrowse.Margin = new Padding(4, 4, 4, 4);
            btnBrowse.Name = "";
            btnBrowse.NormalBorderColor = Color.Black;
            btnBrowse.NormalColorA = Color.DimGray;
            btnBrowse.NormalColorB = Color.Black;
            btnBrowse.PressedBorderColor = Color.Cyan;
            btnBrowse.PressedColorA = Color.Black;
            btnBrowse.PressedColorB = Color.Cyan;
            btnBrowse.Size = new Size(133, 30);
            btnBrowse.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            btnBrowse.TabIndex = 4;
            btnBrowse.Text = "";
            btnBrowse.Click += new EventHandler(btnBrowse_Click);

            // btnCancel
            btnCancel.BackColor = SystemColors.ButtonFace;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Font = new Font("", 9f);
            btnCancel.ForeColor = Color.White;
            btnCancel.GradientStyle = CustomControls.GradientStyles.Vertical;
            btnCancel.HoverBorderColor = Color.Black;
            btnCancel.HoverColorA = Color.Cyan;
            btnCancel.HoverColorB = Color.Black;
            btnCancel.Location = new Point(141, 314);
            btnCancel.Margin = new Padding(4, 4, 4, 4);
            btnCancel.Name = "";
            btnCancel.NormalBorderColor = Color.Black;
            btnCancel.NormalColorA = Color.DimGray;
            btnCancel.NormalColorB = Color.Black;
            btnCancel.PressedBorderColor = Color.Cyan;
            btnCancel.PressedColorA = Color.Black;
            btnCancel.PressedColorB = Color.Cyan;
            btnCancel.Size = new Size(156, 34);
            btnCancel.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            btnCancel.TabIndex = 11;
            btnCancel.Text = "";
            btnCancel.Click += new EventHandler(btnCancel_Click);

            // btnOK
            btnOK.BackColor = SystemColors.ButtonFace;
            btnOK.Font = new Font("", 9f);
            btnOK.ForeColor = Color.White;
            btnOK.GradientStyle = CustomControls.GradientStyles.Vertical;
            btnOK.HoverBorderColor = Color.Black;
            btnOK.HoverColorA = Color.Cyan;
            btnOK.HoverColorB = Color.Black;
            btnOK.Location = new Point(308, 314);
            btnOK.Margin = new Padding(4, 4, 4, 4);
            btnOK.Name = "";
            btnOK.NormalBorderColor = Color.Black;
            btnOK.NormalColorA = Color.DimGray;
            btnOK.NormalColorB = Color.Black;
            btnOK.PressedBorderColor = Color.Cyan;
            btnOK.PressedColorA = Color.Black;
            btnOK.PressedColorB = Color.Cyan;
            btnOK.Size = new Size(156, 34);
            btnOK.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            btnOK.TabIndex = 12;
            btnOK.Text = "";
            btnOK.Click += new EventHandler(btnOK_Click);

            // trkWaittime
            trkWaittime.LargeChange = 1000;
            trkWaittime.Location = new Point(12, 194);
            trkWaittime.Margin = new Padding(3, 2, 3, 2);
            trkWaittime.Maximum = 10000;
            trkWaittime.Name = "";
            trkWaittime.Size = new Size(379, 56);
            trkWaittime.SmallChange = 100;
            trkWaittime.TabIndex = 7;
            trkWaittime.TickFrequency = 200;
            trkWaittime.Scroll += new EventHandler(trkWaittime_Scroll);

            // txtWaittime
            txtWaittime.Font = new Font("", 9f);
            txtWaittime.Location = new Point(397, 194);
            txtWaittime.Margin = new Padding(3, 2, 3, 2);
            txtWaittime.Name = "";
            txtWaittime.Size = new Size(67, 26);
            txtWaittime.TabIndex = 8;
            txtWaittime.Validating += new System.ComponentModel.CancelEventHandler(txtWaittime_Validating);

            // customLabel1
            customLabel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            customLabel1.GradientAngle = -90f;
            customLabel1.GradientDraw = true;
            customLabel1.GradientEndColor = Color.FromArgb(28, 28, 28);
            customLabel1.GradientStartColor = Color.White;
            customLabel1.Location = new Point(-7, 298);
            customLabel1.Name = "";
            customLabel1.ShadowColor = Color.White;
            customLabel1.ShadowDraw = true;
            customLabel1.ShadowXOffset = 0f;
            customLabel1.ShadowYOffset = 2f;
            customLabel1.Size = new Size(507, 69);
            customLabel1.TabIndex = 14;

            // lblWaittime
            lblWaittime.AutoSize = true;
            lblWaittime.BackColor = Color.Transparent;
            lblWaittime.Font = new Font("", 8.25f);
            lblWaittime.ForeColor = Color.White;
            lblWaittime.Location = new Point(19, 175);
            lblWaittime.Margin = new Padding(4, 0, 4, 0);
            lblWaittime.Name = "";
            lblWaittime.Size = new Size(62, 17);
            lblWaittime.TabIndex = 15;
            lblWaittime.Text = "";

            // dlgExternal
            this.AcceptButton = btnOK;
            this.AutoScaleDimensions = new SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(28, 28, 28);
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(483, 358);
            this.Controls.Add(lblWaittime);
            this.Controls.Add(trkWaittime);
            this.Controls.Add(txtWaittime);
            this.Controls.Add(lblWindowStyle);
            this.Controls.Add(lblAutoRun);
            this.Controls.Add(lblArguments);
            this.Controls.Add(lblFullFilename);
            this.Controls.Add(lblName);
            this.Controls.Add(cboWindowStyle);
            this.Controls.Add(cboAutorun);
            this.Controls.Add(txtArguments);
            this.Controls.Add(btnBrowse);
            this.Controls.Add(txtFullFilename);
            this.Controls.Add(txtName);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnOK);
            this.Controls.Add(customLabel1);
            this.ForeColor = SystemColors.WindowText;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new Padding(4, 4, 4, 4);
            this.Icon = Resources.TalroVelPro8;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "";
            this.Load += new EventHandler(dlgExternal_Load);
            ((System.ComponentModel.ISupportInitialize)trkWaittime).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
