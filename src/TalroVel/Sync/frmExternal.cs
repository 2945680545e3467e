/*
 * Lets the user edit the shared list of ExternalInfo entries held in
 * Vars.Externals.ExternalPrograms through a CheckedListBox and write it back on OK. Load copies
 * the entries into chkExternal. The add, edit, remove, move and check handlers then change only
 * the list box and the entry objects it holds. btnOK_Click rebuilds the shared list from the list
 * box order and calls Save. Each context-menu item checks for a selection and then reuses the
 * matching button's handler through PerformClick. After every reorder or insert, Sequence is
 * renumbered from the list position.
 */
using TalroVel.CustomControls;
using TalroVel.Sync.External;
using TalroVel.Sync.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Helper = TalroVel.Sync.Utils.Helper;

namespace TalroVel.Sync
{
    public class frmExternal : Form
    {
        public frmExternal()
        {
            InitializeComponent();
            // The four lists are passed in a fixed order to ApplyStyling, so a control's style
            // depends on which list it is in; the form and header share the last list.
            Vars.CurrentCustomer.Styling.ApplyStyling(
                new() { btnCancel, btnOK, btnAdd, btnEdit, btnUp, btnDown, btnInfo },
                new() { chkExternal },
                new() { btnRemove },
                new() { this, lblHeader });
            // The bottom band fades from the back colour lightened by 20 down to the back colour
            // itself, replacing the designer's white-to-dark gradient.
            customLabel1.GradientStartColor = Vars.CurrentCustomer.Styling.LightenColor(Vars.CurrentCustomer.Styling.BackColor, 20);
            customLabel1.GradientEndColor = Vars.CurrentCustomer.Styling.BackColor;
            // Language
            lblHeader.Text = Vars.Lang.GetString(h.dh.bgh());
            btnOK.Text = Vars.Lang.GetString(h.dh.beq());
            btnCancel.Text = Vars.Lang.GetString(h.dh.ber());
            btnExecute.Text = Vars.Lang.GetString(h.dh.bgi());
            mnuContextEdit.Text = Vars.Lang.GetString(h.dh.bgj());
            mnuContextDelete.Text = Vars.Lang.GetString(h.dh.bgk());
            mnuContextInfo.Text = Vars.Lang.GetString(h.dh.bgl());
            mnuContextUp.Text = Vars.Lang.GetString(h.dh.bgm());
            mnuContextDown.Text = Vars.Lang.GetString(h.dh.bgn());
            mnuContextExecute.Text = Vars.Lang.GetString(h.dh.bgi());
            mnuContextSelectAll.Text = Vars.Lang.GetString(h.dh.anr());
            mnuContextSelectNone.Text = Vars.Lang.GetString(h.dh.ans());
            mnuContextSelectInvert.Text = Vars.Lang.GetString(h.dh.ant());
            // All tooltips share the one ToolTip component tt, which is also reused for the list
            // box on hover.
            Helper.SetToolTip(tt, btnAdd, Vars.Lang.GetString(h.dh.bgo()));
            Helper.SetToolTip(tt, btnEdit, Vars.Lang.GetString(h.dh.bgj()));
            Helper.SetToolTip(tt, btnRemove, Vars.Lang.GetString(h.dh.bgk()));
            Helper.SetToolTip(tt, btnInfo, Vars.Lang.GetString(h.dh.bgl()));
            Helper.SetToolTip(tt, btnUp, Vars.Lang.GetString(h.dh.bgm()));
            Helper.SetToolTip(tt, btnDown, Vars.Lang.GetString(h.dh.bgn()));
            Text = Vars.Lang.GetString(h.dh.amf());
        }

        /// <summary>
        /// BeginUpdate/EndUpdate stop the list repainting once per added item.
        /// </summary>
        private void frmExternal_Load(object sender, EventArgs e)
        {
            chkExternal.BeginUpdate();
            chkExternal.Items.Clear();
            if (Vars.CurrentCustomer != null && Vars.Externals.ExternalPrograms.Count > 0)
            {
                foreach (ExternalInfo externalInfo in Vars.Externals.ExternalPrograms)
                {
                    // The list holds the same ExternalInfo objects as the shared list, so changes
                    // made later through the list box land on those objects directly.
                    _ = chkExternal.Items.Add(externalInfo);
                    // Add puts the item in unchecked, so its check box is set from Enabled right
                    // after, using the index of the item just appended; this raises ItemCheck,
                    // which writes the same value back.
                    chkExternal.SetItemChecked(chkExternal.Items.Count - 1, externalInfo.Enabled);
                }
            }
            chkExternal.EndUpdate();
        }

        /// <summary>
        /// Clearing and refilling the shared list in list box order keeps the saved order the same
        /// as the order on screen, including moves, inserts and removals.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Save Externals
            Vars.Externals.ExternalPrograms.Clear();
            foreach (ExternalInfo externalInfo in chkExternal.Items)
            {
                Vars.Externals.ExternalPrograms.Add(externalInfo);
            }
            Vars.Externals.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The list holds the shared entries, so edits are dropped by reading them again.
            Vars.Externals.Read();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnExecute_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; this guard, repeated in every per-item
            // handler, keeps the cast of SelectedItem from running on null.
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            ExternalInfo externalInfo = (ExternalInfo)chkExternal.SelectedItem;
            externalInfo.Run();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            OpenDlg();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Edit entry
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // Passing the index lets OpenDlg put the edited entry back into the same slot.
            OpenDlg((ExternalInfo)chkExternal.SelectedItem, chkExternal.SelectedIndex);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // Removal only happens after the user confirms; Cancel leaves the list unchanged.
            if (MsgBox.QuestionOKCancel(Vars.Lang.GetString(h.dh.bgp())) == DialogResult.Cancel)
            {
                return;
            }
            chkExternal.Items.Remove(chkExternal.SelectedItem);
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            ExternalInfo externalInfo = (ExternalInfo)chkExternal.SelectedItem;
            string enabled = Vars.Lang.GetString(h.dh.aql());
            if (externalInfo.Enabled)
            {
                enabled = Vars.Lang.GetString(h.dh.aqm());
            }

            // pipeNewLine is used as a two-argument format string, so each line of the message is
            // a label from Vars.Lang followed by a value.
            string pipeNewLine = h.dh.bgq();
            string msg = h.dh.zj();
            msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgr()), enabled);
            msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgs()), externalInfo.Sequence);
            msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgt()), externalInfo.Name);
            msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgu()), externalInfo.FullFilename);
            if (externalInfo.Waittime > 0)
            {
                // The decimal cast makes the division exact before rounding to two places, so a
                // Waittime of 1234 shows as 1.23 rather than an integer quotient of 1.
                msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgv()), (Math.Round((decimal)externalInfo.Waittime / 1000, 2) + h.dh.bgw()));
            }
            else
            {
                // A Waittime of zero or less shows the same text as a disabled entry instead of a
                // number.
                msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgv()), Vars.Lang.GetString(h.dh.aql()));
            }
            // The arguments line is left out entirely when Arguments is empty.
            if (externalInfo.Arguments.Length > 0)
            {
                msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgx()), externalInfo.Arguments);
            }
            // AutoRun and WindowStyle are turned into lower-case strings and used as keys into
            // Vars.Lang, so each of their values needs a matching language entry.
            msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgy()), Vars.Lang.GetString(externalInfo.AutoRun.ToString().ToLowerInvariant()));
            msg += string.Format(pipeNewLine, Vars.Lang.GetString(h.dh.bgz()), Vars.Lang.GetString(externalInfo.WindowStyle.ToString().ToLowerInvariant()));
            // Trim strips whitespace left at the start or end by the starting text and the last
            // formatted line.
            MsgBox.Info(msg.Trim());
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // The first entry cannot move up.
            if (chkExternal.SelectedIndex == 0)
            {
                return;
            }
            int i = chkExternal.SelectedIndex;
            ExternalInfo e1 = (ExternalInfo)chkExternal.SelectedItem;
            // The entry is removed and put back one slot higher. For A, B, C with C selected at
            // index 2, i becomes 1 and the list becomes A, C, B.
            chkExternal.Items.RemoveAt(i);
            i--;
            e1.Sequence = i + 1;
            // Insert adds the item unchecked, so the next line restores its box from Enabled.
            chkExternal.Items.Insert(i, e1);
            chkExternal.SetItemChecked(i, e1.Enabled);
            // Reselecting keeps the moved entry selected, so repeated clicks keep moving the same
            // entry.
            chkExternal.SelectedIndex = i;
            // Renumbering also fixes the entry it swapped with, whose Sequence the lines above do
            // not touch.
            UpdateItemSequence();
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // The last entry cannot move down.
            if (chkExternal.SelectedIndex == chkExternal.Items.Count - 1)
            {
                return;
            }
            // Same steps as btnUp_Click in the other direction. For A, B, C with A selected, i
            // becomes 1 and the list becomes B, A, C.
            int i = chkExternal.SelectedIndex;
            ExternalInfo e1 = (ExternalInfo)chkExternal.SelectedItem;
            chkExternal.Items.RemoveAt(i);
            i++;
            e1.Sequence = i + 1;
            chkExternal.Items.Insert(i, e1);
            chkExternal.SetItemChecked(i, e1.Enabled);
            chkExternal.SelectedIndex = i;
            UpdateItemSequence();
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so NewValue is read rather than the
        /// box's current state; this keeps Enabled in step with every check change, including those
        /// made in code.
        /// </summary>
        private void chkExternal_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ((ExternalInfo)chkExternal.Items[e.Index]).Enabled = e.NewValue == CheckState.Checked;
        }

        /// <summary>
        /// Numbers the entries 1, 2, 3 and so on in list order, so Sequence always matches the
        /// position shown.
        /// </summary>
        private void UpdateItemSequence()
        {
            int current = 0;
            foreach (ExternalInfo item in chkExternal.Items)
            {
                item.Sequence = ++current;
            }
            // Update forces an immediate repaint of the list.
            chkExternal.Update();
        }

        /// <summary>
        /// With no entry given, the dialog adds a new one. With an entry, it edits that one and the
        /// result replaces the item at listIndex.
        /// </summary>
        private void OpenDlg(ExternalInfo? externalInfo = null, int listIndex = 0)
        {
            bool edit = false;
            // BeginUpdate happens before the try, and the finally always pairs it with EndUpdate,
            // even on the early return from the duplicate prompt.
            chkExternal.BeginUpdate();
            dlgExternal dlg = new();
            if (externalInfo != null)
            {
                edit = true;
                dlg.ExternalInfo = externalInfo;
            }
            try
            {
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    if (edit == true)
                    {
                        chkExternal.Items[listIndex] = dlg.ExternalInfo;
                    }
                    else
                    {
                        // Every existing entry that Compare matches raises its own prompt, and
                        // answering No to any of them drops the new entry.
                        foreach (ExternalInfo item in chkExternal.Items)
                        {
                            if (item.Compare(dlg.ExternalInfo))
                            {
                                if (DialogResult.No == MsgBox.QuestionYesNo(Vars.Lang.GetString(h.dh.bha()), MessageBoxDefaultButton.Button1))
                                {
                                    return;
                                }
                            }
                        }
                        // The new entry goes right after the selection; with nothing selected
                        // SelectedIndex is -1, so it goes to the top at index 0.
                        chkExternal.Items.Insert(chkExternal.SelectedIndex + 1, dlg.ExternalInfo);
                        // The selection does not move when inserting after it, so SelectedIndex +
                        // 1 still points at the new item when its check box is set.
                        chkExternal.SetItemChecked(chkExternal.SelectedIndex + 1, dlg.ExternalInfo.Enabled);
                    }
                    UpdateItemSequence();
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or list updates are logged with only their message and
                // are not rethrown, so the form stays open.
                Vars.Log.AppendError(h.dh.bhb(), ex.Message);
            }
            finally
            {
                chkExternal.EndUpdate();
                // Pending window messages are processed before the dialog is closed and disposed;
                // errors from Close or Dispose are ignored.
                Application.DoEvents();
                try
                {
                    dlg.Close();
                    dlg.Dispose();
                }
                catch { }
            }
        }

        private void frmExternal_Resize(object sender, EventArgs e)
        {
            // The header is kept at half the form's height whenever the form is resized.
            lblHeader.Height = Height / 2;
        }

        private void frmExternal_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Helper.OpenHelp(h.dh.bhc());
        }

        private void mnuContextEdit_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // The button handler repeats the selection check, so this guard only skips the
            // PerformClick call.
            btnEdit.PerformClick();
        }

        private void mnuContextDelete_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnRemove.PerformClick();
        }

        private void mnuContextInfo_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnInfo.PerformClick();
        }

        private void mnuContextUp_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnUp.PerformClick();
        }

        private void mnuContextDown_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnDown.PerformClick();
        }

        private void mnuContextExecute_Click(object sender, EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnExecute.PerformClick();
        }

        /// <summary>
        /// The buttons and menu items start disabled from the designer; this handler turns them on
        /// when an entry is selected. Up and down also need at least two entries.
        /// </summary>
        private void chkExternal_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool isSelected = !(chkExternal.SelectedIndex == -1);
            btnEdit.Enabled = isSelected;
            btnRemove.Enabled = isSelected;
            btnInfo.Enabled = isSelected;
            btnUp.Enabled = isSelected && chkExternal.Items.Count > 1;
            btnDown.Enabled = isSelected && chkExternal.Items.Count > 1;
            btnExecute.Enabled = isSelected;
            mnuContextEdit.Enabled = isSelected;
            mnuContextDelete.Enabled = isSelected;
            mnuContextInfo.Enabled = isSelected;
            mnuContextExecute.Enabled = isSelected;
            mnuContextUp.Enabled = isSelected && chkExternal.Items.Count > 1;
            mnuContextDown.Enabled = isSelected && chkExternal.Items.Count > 1;
        }

        private void chkExternal_MouseHover(object sender, EventArgs e)
        {
            // The tooltip shows the selected entry's file, not the one under the mouse; with no
            // selection it gets the same text that btnInfo_Click starts its message from.
            int index = chkExternal.SelectedIndex;
            if (index == -1)
            {
                Helper.SetToolTip(tt, chkExternal, h.dh.zj());
            }
            else
            {
                ExternalInfo externalInfo = (ExternalInfo)chkExternal.Items[index];
                Helper.SetToolTip(tt, chkExternal, externalInfo.FullFilename);
            }
        }

        private void mnuContextSelectAll_Click(object sender, EventArgs e)
        {
            // All three select handlers pass a key into mnuContextSelect_Process, and that method
            // compares against the same values.
            mnuContextSelect_Process(h.dh.bhd());
        }

        private void mnuContextSelectNone_Click(object sender, EventArgs e)
        {
            mnuContextSelect_Process(h.dh.alg());
        }

        private void mnuContextSelectInvert_Click(object sender, EventArgs e)
        {
            mnuContextSelect_Process(h.dh.bhe());
        }

        /// <summary>
        /// Each SetItemChecked raises ItemCheck, so this changes Enabled on every entry. A process
        /// value that matches none of the three keys leaves all boxes unchanged.
        /// </summary>
        private void mnuContextSelect_Process(string process)
        {
            for (int i = 0; i < chkExternal.Items.Count; i++)
            {
                if (process == h.dh.bhd())
                {
                    chkExternal.SetItemChecked(i, true);
                }
                else if (process == h.dh.alg())
                {
                    chkExternal.SetItemChecked(i, false);
                }
                else if (process == h.dh.bhe())
                {
                    chkExternal.SetItemChecked(i, !chkExternal.GetItemChecked(i));
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip and the context menu, so disposing it releases them with
            // the form.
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
            components = new Container();
            ComponentResourceManager resources = new(typeof(frmExternal));
            chkExternal = new CheckedListBox();
            mnuContext = new ContextMenuStrip(components);
            mnuContextEdit = new ToolStripMenuItem();
            mnuContextDelete = new ToolStripMenuItem();
            mnuContextInfo = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            mnuContextSelectAll = new ToolStripMenuItem();
            mnuContextSelectNone = new ToolStripMenuItem();
            mnuContextSelectInvert = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            mnuContextUp = new ToolStripMenuItem();
            mnuContextDown = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            mnuContextExecute = new ToolStripMenuItem();
            tt = new ToolTip(components);
            btnEdit = new CustomButton();
            btnExecute = new CustomButton();
            btnDown = new CustomButton();
            btnUp = new CustomButton();
            btnRemove = new CustomButton();
            btnInfo = new CustomButton();
            btnAdd = new CustomButton();
            btnCancel = new CustomButton();
            btnOK = new CustomButton();
            lblHeader = new Label();
            customLabel1 = new CustomLabel();
            mnuContext.SuspendLayout();
            SuspendLayout();
            // 
            // chkExternal
            // 
            chkExternal.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            chkExternal.BackColor = Color.Black;
            chkExternal.BorderStyle = BorderStyle.FixedSingle;
            chkExternal.ContextMenuStrip = mnuContext;
            chkExternal.Font = new Font(h.dh.ahj(), 9F);
            chkExternal.ForeColor = Color.White;
            chkExternal.IntegralHeight = false;
            chkExternal.Location = new Point(67, 44);
            chkExternal.Margin = new Padding(4);
            chkExternal.Name = h.dh.bhf();
            chkExternal.Size = new Size(538, 288);
            chkExternal.TabIndex = 0;
            chkExternal.ThreeDCheckBoxes = true;
            chkExternal.ItemCheck += chkExternal_ItemCheck;
            chkExternal.SelectedIndexChanged += chkExternal_SelectedIndexChanged;
            chkExternal.MouseHover += chkExternal_MouseHover;
            // 
            // mnuContext
            // 
            mnuContext.ImageScalingSize = new Size(20, 20);
            mnuContext.Items.AddRange(new ToolStripItem[] { mnuContextEdit, mnuContextDelete, mnuContextInfo, toolStripSeparator3, mnuContextSelectAll, mnuContextSelectNone, mnuContextSelectInvert, toolStripSeparator1, mnuContextUp, mnuContextDown, toolStripSeparator2, mnuContextExecute });
            mnuContext.Name = h.dh.bhg();
            mnuContext.ShowImageMargin = false;
            mnuContext.Size = new Size(165, 238);
            // 
            // mnuContextEdit
            // 
            mnuContextEdit.Enabled = false;
            mnuContextEdit.ForeColor = SystemColors.ControlText;
            mnuContextEdit.Name = h.dh.bhh();
            mnuContextEdit.Size = new Size(164, 24);
            mnuContextEdit.Text = h.dh.bhi();
            mnuContextEdit.Click += mnuContextEdit_Click;
            // 
            // mnuContextDelete
            // 
            mnuContextDelete.Enabled = false;
            mnuContextDelete.ForeColor = SystemColors.ControlText;
            mnuContextDelete.Name = h.dh.bhj();
            mnuContextDelete.Size = new Size(164, 24);
            mnuContextDelete.Text = h.dh.bhk();
            mnuContextDelete.Click += mnuContextDelete_Click;
            // 
            // mnuContextInfo
            // 
            mnuContextInfo.Enabled = false;
            mnuContextInfo.ForeColor = SystemColors.ControlText;
            mnuContextInfo.Name = h.dh.bhl();
            mnuContextInfo.Size = new Size(164, 24);
            mnuContextInfo.Text = h.dh.bhm();
            mnuContextInfo.Click += mnuContextInfo_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = h.dh.azj();
            toolStripSeparator3.Size = new Size(161, 6);
            // 
            // mnuContextSelectAll
            // 
            mnuContextSelectAll.Name = h.dh.bhn();
            mnuContextSelectAll.Size = new Size(164, 24);
            mnuContextSelectAll.Text = h.dh.bho();
            mnuContextSelectAll.Click += mnuContextSelectAll_Click;
            // 
            // mnuContextSelectNone
            // 
            mnuContextSelectNone.Name = h.dh.bhp();
            mnuContextSelectNone.Size = new Size(164, 24);
            mnuContextSelectNone.Text = h.dh.azn();
            mnuContextSelectNone.Click += mnuContextSelectNone_Click;
            // 
            // mnuContextSelectInvert
            // 
            mnuContextSelectInvert.Name = h.dh.bhq();
            mnuContextSelectInvert.Size = new Size(164, 24);
            mnuContextSelectInvert.Text = h.dh.bhr();
            mnuContextSelectInvert.Click += mnuContextSelectInvert_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = h.dh.bag();
            toolStripSeparator1.Size = new Size(161, 6);
            // 
            // mnuContextUp
            // 
            mnuContextUp.Enabled = false;
            mnuContextUp.Name = h.dh.bhs();
            mnuContextUp.Size = new Size(164, 24);
            mnuContextUp.Text = h.dh.bht();
            mnuContextUp.Click += mnuContextUp_Click;
            // 
            // mnuContextDown
            // 
            mnuContextDown.Enabled = false;
            mnuContextDown.Name = h.dh.bhu();
            mnuContextDown.Size = new Size(164, 24);
            mnuContextDown.Text = h.dh.bhv();
            mnuContextDown.Click += mnuContextDown_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = h.dh.bhw();
            toolStripSeparator2.Size = new Size(161, 6);
            // 
            // mnuContextExecute
            // 
            mnuContextExecute.Enabled = false;
            mnuContextExecute.Name = h.dh.bhx();
            mnuContextExecute.Size = new Size(164, 24);
            mnuContextExecute.Text = h.dh.bhy();
            mnuContextExecute.Click += mnuContextExecute_Click;
            // 
            // btnEdit
            // 
            btnEdit.CornerRadius = 30;
            btnEdit.Enabled = false;
            btnEdit.Font = new Font(h.dh.bbr(), 12F);
            btnEdit.ForeColor = Color.White;
            btnEdit.GradientStyle = GradientStyles.Vertical;
            btnEdit.HoverBorderColor = Color.Black;
            btnEdit.HoverColorA = Color.Cyan;
            btnEdit.HoverColorB = Color.Black;
            btnEdit.Location = new Point(16, 89);
            btnEdit.Margin = new Padding(4);
            btnEdit.Name = h.dh.bhz();
            btnEdit.NormalBorderColor = Color.Black;
            btnEdit.NormalColorA = Color.DimGray;
            btnEdit.NormalColorB = Color.Black;
            btnEdit.PressedBorderColor = Color.Cyan;
            btnEdit.PressedColorA = Color.Black;
            btnEdit.PressedColorB = Color.Cyan;
            btnEdit.RoundCorners = Corners.All;
            btnEdit.Size = new Size(36, 36);
            btnEdit.SmoothingQuality = SmoothingQualities.HighQuality;
            btnEdit.TabIndex = 11;
            btnEdit.Text = h.dh.bia();
            btnEdit.Click += btnEdit_Click;
            // 
            // btnExecute
            // 
            btnExecute.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnExecute.Enabled = false;
            btnExecute.Font = new Font(h.dh.ahj(), 9F);
            btnExecute.ForeColor = Color.White;
            btnExecute.GradientStyle = GradientStyles.Vertical;
            btnExecute.HoverBorderColor = Color.Black;
            btnExecute.HoverColorA = Color.Cyan;
            btnExecute.HoverColorB = Color.Black;
            btnExecute.Location = new Point(20, 340);
            btnExecute.Margin = new Padding(4);
            btnExecute.Name = h.dh.bib();
            btnExecute.NormalBorderColor = Color.Black;
            btnExecute.NormalColorA = Color.DimGray;
            btnExecute.NormalColorB = Color.Black;
            btnExecute.PressedBorderColor = Color.Cyan;
            btnExecute.PressedColorA = Color.Black;
            btnExecute.PressedColorB = Color.Cyan;
            btnExecute.Size = new Size(148, 34);
            btnExecute.SmoothingQuality = SmoothingQualities.AntiAlias;
            btnExecute.TabIndex = 9;
            btnExecute.Text = h.dh.bhy();
            btnExecute.Click += btnExecute_Click;
            // 
            // btnDown
            // 
            btnDown.CornerRadius = 30;
            btnDown.Enabled = false;
            btnDown.Font = new Font(h.dh.bic(), 9F, FontStyle.Regular, GraphicsUnit.Point, 2);
            btnDown.ForeColor = Color.White;
            btnDown.GradientStyle = GradientStyles.Vertical;
            btnDown.HoverBorderColor = Color.Black;
            btnDown.HoverColorA = Color.Cyan;
            btnDown.HoverColorB = Color.Black;
            btnDown.Location = new Point(16, 263);
            btnDown.Margin = new Padding(4);
            btnDown.Name = h.dh.bid();
            btnDown.NormalBorderColor = Color.Black;
            btnDown.NormalColorA = Color.DimGray;
            btnDown.NormalColorB = Color.Black;
            btnDown.PressedBorderColor = Color.Cyan;
            btnDown.PressedColorA = Color.Black;
            btnDown.PressedColorB = Color.Cyan;
            btnDown.RoundCorners = Corners.All;
            btnDown.Size = new Size(36, 36);
            btnDown.SmoothingQuality = SmoothingQualities.HighQuality;
            btnDown.TabIndex = 7;
            btnDown.Text = h.dh.bie();
            btnDown.Click += btnDown_Click;
            // 
            // btnUp
            // 
            btnUp.CornerRadius = 30;
            btnUp.Enabled = false;
            btnUp.Font = new Font(h.dh.bic(), 9F, FontStyle.Regular, GraphicsUnit.Point, 2);
            btnUp.ForeColor = Color.White;
            btnUp.GradientStyle = GradientStyles.Vertical;
            btnUp.HoverBorderColor = Color.Black;
            btnUp.HoverColorA = Color.Cyan;
            btnUp.HoverColorB = Color.Black;
            btnUp.Location = new Point(16, 220);
            btnUp.Margin = new Padding(4);
            btnUp.Name = h.dh.bif();
            btnUp.NormalBorderColor = Color.Black;
            btnUp.NormalColorA = Color.DimGray;
            btnUp.NormalColorB = Color.Black;
            btnUp.PressedBorderColor = Color.Cyan;
            btnUp.PressedColorA = Color.Black;
            btnUp.PressedColorB = Color.Cyan;
            btnUp.RoundCorners = Corners.All;
            btnUp.Size = new Size(36, 36);
            btnUp.SmoothingQuality = SmoothingQualities.HighQuality;
            btnUp.TabIndex = 6;
            btnUp.Text = h.dh.big();
            btnUp.Click += btnUp_Click;
            // 
            // btnRemove
            // 
            btnRemove.CornerRadius = 30;
            btnRemove.Enabled = false;
            btnRemove.Font = new Font(h.dh.bbr(), 13F);
            btnRemove.ForeColor = Color.Red;
            btnRemove.GradientStyle = GradientStyles.Vertical;
            btnRemove.HoverBorderColor = Color.Black;
            btnRemove.HoverColorA = Color.Cyan;
            btnRemove.HoverColorB = Color.Black;
            btnRemove.Location = new Point(16, 132);
            btnRemove.Margin = new Padding(4);
            btnRemove.Name = h.dh.bih();
            btnRemove.NormalBorderColor = Color.Black;
            btnRemove.NormalColorA = Color.DimGray;
            btnRemove.NormalColorB = Color.Black;
            btnRemove.PressedBorderColor = Color.Cyan;
            btnRemove.PressedColorA = Color.Black;
            btnRemove.PressedColorB = Color.Cyan;
            btnRemove.RoundCorners = Corners.All;
            btnRemove.Size = new Size(36, 36);
            btnRemove.SmoothingQuality = SmoothingQualities.HighQuality;
            btnRemove.TabIndex = 5;
            btnRemove.Text = h.dh.bii();
            btnRemove.Click += btnRemove_Click;
            // 
            // btnInfo
            // 
            btnInfo.CornerRadius = 30;
            btnInfo.Enabled = false;
            btnInfo.Font = new Font(h.dh.ahj(), 12F, FontStyle.Bold);
            btnInfo.ForeColor = Color.White;
            btnInfo.GradientStyle = GradientStyles.Vertical;
            btnInfo.HoverBorderColor = Color.Black;
            btnInfo.HoverColorA = Color.Cyan;
            btnInfo.HoverColorB = Color.Black;
            btnInfo.Location = new Point(16, 176);
            btnInfo.Margin = new Padding(4);
            btnInfo.Name = h.dh.bij();
            btnInfo.NormalBorderColor = Color.Black;
            btnInfo.NormalColorA = Color.DimGray;
            btnInfo.NormalColorB = Color.Black;
            btnInfo.PressedBorderColor = Color.Cyan;
            btnInfo.PressedColorA = Color.Black;
            btnInfo.PressedColorB = Color.Cyan;
            btnInfo.RoundCorners = Corners.All;
            btnInfo.Size = new Size(36, 36);
            btnInfo.SmoothingQuality = SmoothingQualities.HighQuality;
            btnInfo.TabIndex = 4;
            btnInfo.Text = h.dh.bik();
            btnInfo.Click += btnInfo_Click;
            // 
            // btnAdd
            // 
            btnAdd.CornerRadius = 30;
            btnAdd.Font = new Font(h.dh.bbr(), 12F);
            btnAdd.ForeColor = Color.White;
            btnAdd.GradientStyle = GradientStyles.Vertical;
            btnAdd.HoverBorderColor = Color.Black;
            btnAdd.HoverColorA = Color.Cyan;
            btnAdd.HoverColorB = Color.Black;
            btnAdd.Location = new Point(16, 44);
            btnAdd.Margin = new Padding(4);
            btnAdd.Name = h.dh.bil();
            btnAdd.NormalBorderColor = Color.Black;
            btnAdd.NormalColorA = Color.DimGray;
            btnAdd.NormalColorB = Color.Black;
            btnAdd.PressedBorderColor = Color.Cyan;
            btnAdd.PressedColorA = Color.Black;
            btnAdd.PressedColorB = Color.Cyan;
            btnAdd.RoundCorners = Corners.All;
            btnAdd.Size = new Size(36, 36);
            btnAdd.SmoothingQuality = SmoothingQualities.HighQuality;
            btnAdd.TabIndex = 3;
            btnAdd.Text = h.dh.bim();
            btnAdd.Click += btnAdd_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.ForeColor = Color.White;
            btnCancel.GradientStyle = GradientStyles.Vertical;
            btnCancel.HoverBorderColor = Color.Black;
            btnCancel.HoverColorA = Color.Cyan;
            btnCancel.HoverColorB = Color.Black;
            btnCancel.Location = new Point(304, 340);
            btnCancel.Margin = new Padding(4);
            btnCancel.Name = h.dh.alu();
            btnCancel.NormalBorderColor = Color.Black;
            btnCancel.NormalColorA = Color.DimGray;
            btnCancel.NormalColorB = Color.Black;
            btnCancel.PressedBorderColor = Color.Cyan;
            btnCancel.PressedColorA = Color.Black;
            btnCancel.PressedColorB = Color.Cyan;
            btnCancel.Size = new Size(147, 34);
            btnCancel.SmoothingQuality = SmoothingQualities.AntiAlias;
            btnCancel.TabIndex = 2;
            btnCancel.Text = h.dh.bfy();
            btnCancel.Click += btnCancel_Click;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.ForeColor = Color.White;
            btnOK.GradientStyle = GradientStyles.Vertical;
            btnOK.HoverBorderColor = Color.Black;
            btnOK.HoverColorA = Color.Cyan;
            btnOK.HoverColorB = Color.Black;
            btnOK.Location = new Point(459, 340);
            btnOK.Margin = new Padding(4);
            btnOK.Name = h.dh.akk();
            btnOK.NormalBorderColor = Color.Black;
            btnOK.NormalColorA = Color.DimGray;
            btnOK.NormalColorB = Color.Black;
            btnOK.PressedBorderColor = Color.Cyan;
            btnOK.PressedColorA = Color.Black;
            btnOK.PressedColorB = Color.Cyan;
            btnOK.Size = new Size(147, 34);
            btnOK.SmoothingQuality = SmoothingQualities.AntiAlias;
            btnOK.TabIndex = 1;
            btnOK.Text = h.dh.bfz();
            btnOK.Click += btnOK_Click;
            // 
            // lblHeader
            // 
            lblHeader.AutoSize = true;
            lblHeader.Font = new Font(h.dh.ahj(), 9F);
            lblHeader.Location = new Point(16, 14);
            lblHeader.Name = h.dh.bin();
            lblHeader.Size = new Size(510, 18);
            lblHeader.TabIndex = 12;
            lblHeader.Text = h.dh.bio();
            // 
            // customLabel1
            // 
            customLabel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            customLabel1.GradientAngle = -90F;
            customLabel1.GradientDraw = true;
            customLabel1.GradientEndColor = Color.FromArgb(28, 28, 28);
            customLabel1.GradientStartColor = Color.White;
            customLabel1.Location = new Point(-1, 330);
            customLabel1.Name = h.dh.bgc();
            customLabel1.ShadowColor = Color.White;
            customLabel1.ShadowDraw = true;
            customLabel1.ShadowXOffset = 0F;
            customLabel1.ShadowYOffset = 2F;
            customLabel1.Size = new Size(624, 50);
            customLabel1.TabIndex = 13;
            // 
            // frmExternal
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(64, 64, 64);
            CancelButton = btnCancel;
            ClientSize = new Size(624, 382);
            Controls.Add(lblHeader);
            Controls.Add(btnEdit);
            Controls.Add(btnExecute);
            Controls.Add(btnDown);
            Controls.Add(btnUp);
            Controls.Add(btnRemove);
            Controls.Add(btnInfo);
            Controls.Add(btnAdd);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(chkExternal);
            Controls.Add(customLabel1);
            ForeColor = Color.White;
            HelpButton = true;
            Icon = Properties.Resources.TalroVelPro8;
            Margin = new Padding(4);
            MinimumSize = new Size(639, 419);
            Name = h.dh.bip();
            StartPosition = FormStartPosition.CenterParent;
            Text = h.dh.biq();
            Load += frmExternal_Load;
            HelpRequested += frmExternal_HelpRequested;
            Resize += frmExternal_Resize;
            mnuContext.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Windows Form Designer generated code

        /// <summary>
        /// Holds ExternalInfo objects, and its order is the order that btnOK_Click saves.
        /// </summary>
        private CheckedListBox chkExternal;
        private CustomButton btnOK;
        private CustomButton btnCancel;
        private CustomButton btnAdd;
        private CustomButton btnEdit;
        private CustomButton btnInfo;
        private CustomButton btnRemove;
        private CustomButton btnUp;
        private CustomButton btnDown;
        private CustomButton btnExecute;
        private IContainer components;
        /// <summary>
        /// Shared by the buttons' tooltips and the list box's hover tooltip.
        /// </summary>
        private ToolTip tt;
        private Label lblHeader;
        private ContextMenuStrip mnuContext;
        private ToolStripMenuItem mnuContextEdit;
        private ToolStripMenuItem mnuContextDelete;
        private ToolStripMenuItem mnuContextInfo;
        private ToolStripMenuItem mnuContextSelectAll;
        private ToolStripMenuItem mnuContextSelectNone;
        private ToolStripMenuItem mnuContextSelectInvert;
        private ToolStripMenuItem mnuContextUp;
        private ToolStripMenuItem mnuContextDown;
        private ToolStripMenuItem mnuContextExecute;
        private CustomLabel customLabel1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Separators only split the context menu into groups and have no handlers.
        /// </summary>
        private ToolStripSeparator toolStripSeparator3;
    }
}
