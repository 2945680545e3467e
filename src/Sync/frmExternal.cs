/*
 * Lets the user edit the list of external program entries and writes it to the shared
 * Vars.Externals store when OK is pressed. On load, Vars.Externals.ExternalPrograms is copied into
 * a checked list box, with each entry's Enabled flag shown as its check state. The list box items
 * are the ExternalInfo objects themselves, so check changes, moves and edits act on those objects
 * directly. Adding an entry or moving one renumbers every item's Sequence from 1 in list order. OK
 * rebuilds the stored list in list order and saves it; Cancel closes without calling Save.
 */
#region Using directives
using System;
using System.Windows.Forms;
using System.Drawing;

using Sync.Utils;
using h = Encryption.Helper;
using Sync.External;
using CustomControls;
#endregion

namespace Sync
{
    /// <summary>
    /// The form's DialogResult tells the caller whether the list was saved (OK) or dropped
    /// (Cancel).
    /// </summary>
    public class frmExternal : Form
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each item is an ExternalInfo. The item order is the order that OK saves, and each check
        /// box mirrors that item's Enabled flag through chkExternal_ItemCheck.
        /// </summary>
        private System.Windows.Forms.CheckedListBox chkExternal;
        private CustomButton btnOK;
        private CustomButton btnCancel;
        private CustomButton btnAdd;
        private CustomButton btnEdit;
        private CustomButton btnInfo;
        private CustomButton btnRemove;
        private CustomButton btnUp;
        private CustomButton btnDown;
        private CustomButton btnExecute;
        /// <summary>
        /// One tooltip serves the round buttons and, on hover, the list box.
        /// </summary>
        private System.Windows.Forms.ToolTip tt;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.ContextMenuStrip mnuContext;
        private System.Windows.Forms.ToolStripMenuItem mnuContextEdit;
        private System.Windows.Forms.ToolStripMenuItem mnuContextDelete;
        private System.Windows.Forms.ToolStripMenuItem mnuContextInfo;
        private System.Windows.Forms.ToolStripMenuItem mnuContextSelectAll;
        private System.Windows.Forms.ToolStripMenuItem mnuContextSelectNone;
        private System.Windows.Forms.ToolStripMenuItem mnuContextSelectInvert;
        private System.Windows.Forms.ToolStripMenuItem mnuContextUp;
        private System.Windows.Forms.ToolStripMenuItem mnuContextDown;
        private System.Windows.Forms.ToolStripMenuItem mnuContextExecute;
        /// <summary>
        /// Gradient strip behind the bottom buttons. Its colours from the designer are replaced in
        /// the constructor by colours from the customer styling.
        /// </summary>
        private CustomControls.CustomLabel customLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        #region Constructor
        public frmExternal()
        {
            InitializeComponent();

            // Passes the controls to the customer styling in five groups. btnRemove goes in its
            // own button group, and the progress bar group is empty.
            Vars.CurrentCustomer.Styling.ApplyStyling(
                new System.Collections.Generic.List<CustomButton>()
                {
                    btnCancel,
                    btnOK,
                    btnAdd,
                    btnEdit,
                    btnUp,
                    btnDown,
                    btnInfo,
                },
                new System.Collections.Generic.List<CustomButton>()
                {
                    btnRemove
                },
                new System.Collections.Generic.List<Control>()
                {
                    chkExternal
                },
                new System.Collections.Generic.List<Control>()
                {
                    this,
                    lblHeader
                },
                new System.Collections.Generic.List<CustomProgressBar>() { }
            );

            // The gradient starts at the styling back colour lightened by 20 and ends at the plain
            // back colour, so the strip blends into the form.
            customLabel1.GradientStartColor = Vars.CurrentCustomer.Styling.LightenColor(Vars.CurrentCustomer.Styling.BackColor, 20);
            customLabel1.GradientEndColor = Vars.CurrentCustomer.Styling.BackColor;

            // apply the language texts
            lblHeader.Text = Vars.Lang.GetString(h.cz.쌇싳());
            // These run after InitializeComponent, so they replace the English texts set in the
            // designer.
            btnOK.Text = Vars.Lang.GetString(h.cz.슑슝());
            btnCancel.Text = Vars.Lang.GetString(h.cz.슑싀());
            btnExecute.Text = Vars.Lang.GetString(h.cz.쌇쌊());
            mnuContextEdit.Text = Vars.Lang.GetString(h.cz.쌇싁());
            mnuContextDelete.Text = Vars.Lang.GetString(h.cz.쌇싮());
            mnuContextInfo.Text = Vars.Lang.GetString(h.cz.쌇싷());
            mnuContextUp.Text = Vars.Lang.GetString(h.cz.쌇슏());
            mnuContextDown.Text = Vars.Lang.GetString(h.cz.쌇싹());
            mnuContextExecute.Text = Vars.Lang.GetString(h.cz.쌇쌊());
            mnuContextSelectAll.Text = Vars.Lang.GetString(h.cz.쌇슌());
            mnuContextSelectNone.Text = Vars.Lang.GetString(h.cz.쌇슗());
            mnuContextSelectInvert.Text = Vars.Lang.GetString(h.cz.쌇슛());

            // The tooltips for edit, remove, info, up and down use the same language lookups as
            // the matching context menu entries, so a button and its menu item show the same
            // wording.
            Helper.SetToolTip(tt, btnAdd, Vars.Lang.GetString(h.cz.쌇싨()));
            Helper.SetToolTip(tt, btnEdit, Vars.Lang.GetString(h.cz.쌇싁()));
            Helper.SetToolTip(tt, btnRemove, Vars.Lang.GetString(h.cz.쌇싮()));
            Helper.SetToolTip(tt, btnInfo, Vars.Lang.GetString(h.cz.쌇싷()));
            Helper.SetToolTip(tt, btnUp, Vars.Lang.GetString(h.cz.쌇슏()));
            Helper.SetToolTip(tt, btnDown, Vars.Lang.GetString(h.cz.쌇싹()));

            this.Text = Vars.Lang.GetString(h.cz.쌇슽());
        }
        #endregion

        #region Event form - load

        /// <summary>
        /// Fills the list from the stored entries. If there is no current customer, or no entries
        /// are stored, the list stays empty.
        /// </summary>
        private void frmExternal_Load(object sender, System.EventArgs e)
        {
            // read all external programs
            chkExternal.BeginUpdate();
            chkExternal.Items.Clear();
            if (Vars.CurrentCustomer != null && Vars.Externals.ExternalPrograms.Count > 0)
            {
                // run thru the list of external programs stored and insert into the listbox and set the checked state
                foreach (ExternalInfo information in Vars.Externals.ExternalPrograms)
                {
                    chkExternal.Items.Add(information);
                    // SetItemChecked raises ItemCheck, and that handler writes the same Enabled
                    // value back to the entry.
                    chkExternal.SetItemChecked(chkExternal.Items.Count - 1, information.Enabled);
                }
            }
            chkExternal.EndUpdate();
        }

        #endregion

        #region Event form - OK/Cancel

        /// <summary>
        /// The saved order is the list box order. The list box items are added back to the store as
        /// they are.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // clear the stored external program list 
            Vars.Externals.ExternalPrograms.Clear();
            // add the current list to the storage list
            foreach (ExternalInfo information in chkExternal.Items)
            {
                Vars.Externals.ExternalPrograms.Add(information);
            }
            // store the external programs
            Vars.Externals.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region Event form - 'execute' button

        /// <summary>
        /// Runs the selected entry at once, whether or not its box is checked. With no selection it
        /// does nothing.
        /// </summary>
        private void btnExecute_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            ExternalInfo information = (ExternalInfo)chkExternal.SelectedItem;
            information.Run();
        }
        #endregion

        #region Events form - 'add' button
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            OpenDlg();
        }
        #endregion

        #region Events form - 'edit' button
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // The index is passed on so OpenDlg can put the edited entry back at the same
            // position.
            OpenDlg((ExternalInfo)chkExternal.SelectedItem, chkExternal.SelectedIndex);
        }
        #endregion

        #region Events form - 'remove' button
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // Asks for confirmation first. Cancel leaves the list unchanged.
            if( MsgBox.QuestionOKCancel(
                    Vars.Lang.GetString(h.cz.쌇슍()),
                    MessageBoxDefaultButton.Button1
                )
                == DialogResult.Cancel
            )
            {
                return;
            }
            chkExternal.Items.Remove(chkExternal.SelectedItem);
        }
        #endregion 

        #region Events form - 'information' button
        private void btnInfo_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            ExternalInfo information = (ExternalInfo)chkExternal.SelectedItem;
            // The status text starts as one localized value and is replaced by another when the
            // entry is enabled.
            string text = Vars.Lang.GetString(h.cz.쌇싏());
            if (information.Enabled)
            {
                text = Vars.Lang.GetString(h.cz.쌇싐());
            }
            // Each detail line is built from the same format string, with a localized label and a
            // value. The text is trimmed before it is shown.
            string format = h.cz.쌇싢();
            string header = h.cz.싲();

            header += string.Format(format, Vars.Lang.GetString(h.cz.쌇싰()), text);
            header += string.Format(format, Vars.Lang.GetString(h.cz.쌇싻()), information.Sequence);
            header += string.Format(format, Vars.Lang.GetString(h.cz.쌇슥()), information.Name);
            header += string.Format(format, Vars.Lang.GetString(h.cz.쌇싪()), information.FullFilename);
            if (information.Waittime > 0)
            {
                // The wait time is divided by 1000 and rounded to two decimals, then a suffix is
                // added. For example, 1234 gives 1.23.
                header += string.Format(format, Vars.Lang.GetString(h.cz.쌇슿()), (Math.Round((decimal)information.Waittime / 1000, 2) + h.cz.쌇슓()));
            }
            else
            {
                header += string.Format(format, Vars.Lang.GetString(h.cz.쌇슿()), Vars.Lang.GetString(h.cz.쌇싏()));
            }
            // The arguments line is left out when the arguments are empty.
            if (information.Arguments.Length > 0)
            {
                header += string.Format(format, Vars.Lang.GetString(h.cz.쌇싶()), information.Arguments);
            }
            // The AutoRun and WindowStyle values are turned into lowercase strings and used as
            // language keys to look up their display text.
            header += string.Format(format, Vars.Lang.GetString(h.cz.쌇심()), Vars.Lang.GetString(information.AutoRun.ToString().ToLowerInvariant()));
            header += string.Format(format, Vars.Lang.GetString(h.cz.쌇싊()), Vars.Lang.GetString(information.WindowStyle.ToString().ToLowerInvariant()));

            MsgBox.Info(header.Trim());
        }
        #endregion 

        #region Events form - 'up' button
        private void btnUp_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // The top item cannot move up.
            if (chkExternal.SelectedIndex == 0)
            {
                return;
            }

            int index = chkExternal.SelectedIndex;

            ExternalInfo information = (ExternalInfo)chkExternal.SelectedItem;
            
            // The item is removed and inserted again. Insert adds it unchecked, so its check state
            // is set again afterwards from Enabled.
            chkExternal.Items.RemoveAt(index); 

            // For example, with index 3 selected, the item is reinserted at index 2 and gets
            // Sequence 3. UpdateItemSequence then renumbers every item.
            index--;
            information.Sequence = (index + 1);

            chkExternal.Items.Insert(index, information);
            chkExternal.SetItemChecked(index, information.Enabled);
            // Selecting the item again keeps it selected, so repeated clicks keep moving the same
            // entry.
            chkExternal.SelectedIndex = index;

            UpdateItemSequence();
        }
        #endregion

        #region Events form - 'down' button
        private void btnDown_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            // The last item cannot move down. For example, with three items, index 0 moves to
            // index 1 and gets Sequence 2.
            if (chkExternal.SelectedIndex == (chkExternal.Items.Count - 1))
            {
                return;
            }

            int index = chkExternal.SelectedIndex;

            ExternalInfo information = (ExternalInfo)chkExternal.SelectedItem;

            chkExternal.Items.RemoveAt(index);

            index++;
            information.Sequence = (index + 1);

            chkExternal.Items.Insert(index, information);
            chkExternal.SetItemChecked(index, information.Enabled);
            chkExternal.SelectedIndex = index;

            UpdateItemSequence();
        }

        #endregion

        #region Events form - check list box event

        /// <summary>
        /// ItemCheck fires before the check state changes, so NewValue gives the new state. It also
        /// fires for SetItemChecked calls made in code, so Enabled follows every check change. An
        /// indeterminate state counts as not enabled.
        /// </summary>
        private void chkExternal_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ExternalInfo information = (ExternalInfo)chkExternal.Items[e.Index];
            information.Enabled = (e.NewValue == CheckState.Checked);
        }
        #endregion

        #region Process form - set sequence
        /// <summary>
        /// Numbers the entries from 1 in list order. For example, three items get 1, 2 and 3,
        /// whatever their previous values.
        /// </summary>
        private void UpdateItemSequence()
        {
            int idx = 0;
            foreach (ExternalInfo information in chkExternal.Items)
            {
                information.Sequence = ++idx;
            }
            chkExternal.Update();
        }
        #endregion

        #region Process form - open dialog
        /// <summary>
        /// A null externalInfo means add. listIndex is used only when editing.
        /// </summary>
        private void OpenDlg(ExternalInfo externalInfo = null, int listIndex = 0)
        {
            bool edit = false;
            // List redraw is held from before the dialog opens. The finally block always calls
            // EndUpdate, including when the duplicate check returns early.
            chkExternal.BeginUpdate();
            dlgExternal dlg = new dlgExternal();
            if (externalInfo != null)
            {
                edit = true;
                dlg.ExternalInfo = externalInfo;
            }
            try
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (edit)
                    {
                        // replace the edited entry
                        chkExternal.Items[listIndex] = dlg.ExternalInfo;
                    }
                    else
                    {
                        // ask before adding an entry that already exists
                        foreach (object item in chkExternal.Items)
                        {
                            // Compare checks the new entry against each existing one. Answering No
                            // stops the add. Answering Yes goes on checking, so every matching
                            // entry asks again.
                            if (((ExternalInfo)item).Compare(dlg.ExternalInfo)
                                && DialogResult.No == MsgBox.QuestionYesNo(
                                    Vars.Lang.GetString(h.cz.쌇싼()),
                                    MessageBoxDefaultButton.Button1
                                )
                            )
                            {
                                return;
                            }
                        }
                        // The new entry goes just below the current selection. With no selection,
                        // SelectedIndex is -1, so it is inserted at index 0.
                        chkExternal.Items.Insert(chkExternal.SelectedIndex + 1, dlg.ExternalInfo);
                        // Inserting below the selected item does not move the selected item, so
                        // SelectedIndex + 1 still points to the new entry.
                        chkExternal.SetItemChecked(chkExternal.SelectedIndex + 1, dlg.ExternalInfo.Enabled);
                    }
                    UpdateItemSequence();
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the list update are logged with their message and are
                // not thrown further.
                Vars.Log.Append(h.cz.쌇싙(), ex.Message);
            }
            finally
            {
                chkExternal.EndUpdate();
                Application.DoEvents();
                try
                {
                    // Errors from closing or disposing the dialog are ignored.
                    dlg.Close();
                    dlg.Dispose();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Events form - form help
        private void frmExternal_Resize(object sender, System.EventArgs e)
        {
            // Sets the header label to half the form height each time the form is resized.
            lblHeader.Height = (this.Height / 2);
        }
        private void frmExternal_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens the help topic for this form when the help button or F1 is used.
            Helper.OpenHelp(h.cz.쌇싯());
        }
        #endregion 

        #region Events form - context menu
        /// <summary>
        /// Each context menu handler checks for a selection and then calls PerformClick on the
        /// matching button, so the menu and the buttons share the same code.
        /// </summary>
        private void mnuContextEdit_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnEdit.PerformClick();
        }

        private void mnuContextDelete_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnRemove.PerformClick();
        }

        private void mnuContextInfo_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnInfo.PerformClick();
        }

        private void mnuContextUp_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnUp.PerformClick();
        }

        private void mnuContextDown_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnDown.PerformClick();
        }

        private void mnuContextExecute_Click(object sender, System.EventArgs e)
        {
            if (chkExternal.SelectedIndex == -1)
            {
                return;
            }
            btnExecute.PerformClick();
        }
        #endregion 

        #region Events form - when selected item changed
        /// <summary>
        /// Up and down need at least two items. At the top or bottom of the list they stay enabled,
        /// and their click handlers' guards return without moving anything.
        /// </summary>
        private void chkExternal_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool b = (chkExternal.SelectedIndex != -1);
            btnEdit.Enabled = b;
            btnRemove.Enabled = b;
            btnInfo.Enabled = b;
            btnUp.Enabled = (b && chkExternal.Items.Count > 1);
            btnDown.Enabled = (b && chkExternal.Items.Count > 1);
            btnExecute.Enabled = b;

            mnuContextEdit.Enabled = b;
            mnuContextDelete.Enabled = b;
            mnuContextInfo.Enabled = b;
            mnuContextExecute.Enabled = b;
            mnuContextUp.Enabled = (b && chkExternal.Items.Count > 1);
            mnuContextDown.Enabled = (b && chkExternal.Items.Count > 1);
        }
        #endregion 

        #region Events form - when hovering over
        /// <summary>
        /// The tooltip shows the full filename of the selected item, not the item under the mouse.
        /// </summary>
        private void chkExternal_MouseHover(object sender, System.EventArgs e)
        {
            int idx = chkExternal.SelectedIndex;
            if (idx != -1)
            {
                ExternalInfo information = (ExternalInfo)chkExternal.Items[idx];
                Helper.SetToolTip(tt, chkExternal, information.FullFilename);
            }
            else
            {
                // With no selection, the tooltip is reset to the same value that btnInfo_Click
                // uses as its starting text.
                Helper.SetToolTip(tt, chkExternal, h.cz.싲());
            }
        }
        #endregion 

        #region Events context menu - select
        private void mnuContextSelectAll_Click(object sender, System.EventArgs e)
        {
            mnuContextSelect_Process(h.cz.쌇싺());
        }

        private void mnuContextSelectNone_Click(object sender, System.EventArgs e)
        {
            mnuContextSelect_Process(h.cz.쌇슔());
        }

        private void mnuContextSelectInvert_Click(object sender, System.EventArgs e)
        {
            mnuContextSelect_Process(h.cz.쌇슱());
        }

        /// <summary>
        /// The process string is matched against the same values the three menu handlers pass. A
        /// string that matches none of them leaves every check unchanged. This changes check boxes,
        /// not the selection, and each change raises ItemCheck, which updates Enabled.
        /// </summary>
        private void mnuContextSelect_Process(string process)
        {
            for (int idx = 0; idx < chkExternal.Items.Count; idx++)
            {
                if (process == h.cz.쌇싺())
                {
                    chkExternal.SetItemChecked(idx, true);
                }
                else if (process == h.cz.쌇슔())
                {
                    chkExternal.SetItemChecked(idx, false);
                }
                else if (process == h.cz.쌇슱())
                {
                    chkExternal.SetItemChecked(idx, !chkExternal.GetItemChecked(idx));
                }
            }
        }
        #endregion

        #region App form - init

        #region --- constructor/destructor
        /// <summary>
        /// components holds the context menu and the tooltip, because both were created with it in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Code - Windows Forms Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternal));
            this.chkExternal = new System.Windows.Forms.CheckedListBox();
            this.mnuContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuContextEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuContextSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextSelectNone = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextSelectInvert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuContextUp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuContextDown = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuContextExecute = new System.Windows.Forms.ToolStripMenuItem();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.btnEdit = new CustomControls.CustomButton();
            this.btnExecute = new CustomControls.CustomButton();
            this.btnDown = new CustomControls.CustomButton();
            this.btnUp = new CustomControls.CustomButton();
            this.btnRemove = new CustomControls.CustomButton();
            this.btnInfo = new CustomControls.CustomButton();
            this.btnAdd = new CustomControls.CustomButton();
            this.btnCancel = new CustomControls.CustomButton();
            this.btnOK = new CustomControls.CustomButton();
            this.lblHeader = new System.Windows.Forms.Label();
            this.customLabel1 = new CustomControls.CustomLabel();
            this.mnuContext.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkExternal
            // 
            this.chkExternal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkExternal.BackColor = System.Drawing.Color.Black;
            this.chkExternal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.chkExternal.ContextMenuStrip = this.mnuContext;
            this.chkExternal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.chkExternal.ForeColor = System.Drawing.Color.White;
            this.chkExternal.IntegralHeight = false;
            this.chkExternal.Location = new System.Drawing.Point(67, 44);
            this.chkExternal.Margin = new System.Windows.Forms.Padding(4);
            this.chkExternal.Name = "chkExternal";
            this.chkExternal.Size = new System.Drawing.Size(538, 288);
            this.chkExternal.TabIndex = 0;
            this.chkExternal.ThreeDCheckBoxes = true;
            this.chkExternal.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkExternal_ItemCheck);
            this.chkExternal.SelectedIndexChanged += new System.EventHandler(this.chkExternal_SelectedIndexChanged);
            this.chkExternal.MouseHover += new System.EventHandler(this.chkExternal_MouseHover);
            // 
            // mnuContext
            // 
            this.mnuContext.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mnuContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuContextEdit,
            this.mnuContextDelete,
            this.mnuContextInfo,
            this.toolStripSeparator3,
            this.mnuContextSelectAll,
            this.mnuContextSelectNone,
            this.mnuContextSelectInvert,
            this.toolStripSeparator1,
            this.mnuContextUp,
            this.mnuContextDown,
            this.toolStripSeparator2,
            this.mnuContextExecute});
            this.mnuContext.Name = "mnuContext";
            this.mnuContext.ShowImageMargin = false;
            this.mnuContext.Size = new System.Drawing.Size(165, 238);
            // 
            // mnuContextEdit
            // 
            this.mnuContextEdit.Enabled = false;
            this.mnuContextEdit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mnuContextEdit.Name = "mnuContextEdit";
            this.mnuContextEdit.Size = new System.Drawing.Size(164, 24);
            this.mnuContextEdit.Text = "Edit";
            this.mnuContextEdit.Click += new System.EventHandler(this.mnuContextEdit_Click);
            // 
            // mnuContextDelete
            // 
            this.mnuContextDelete.Enabled = false;
            this.mnuContextDelete.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mnuContextDelete.Name = "mnuContextDelete";
            this.mnuContextDelete.Size = new System.Drawing.Size(164, 24);
            this.mnuContextDelete.Text = "Delete";
            this.mnuContextDelete.Click += new System.EventHandler(this.mnuContextDelete_Click);
            // 
            // mnuContextInfo
            // 
            this.mnuContextInfo.Enabled = false;
            this.mnuContextInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mnuContextInfo.Name = "mnuContextInfo";
            this.mnuContextInfo.Size = new System.Drawing.Size(164, 24);
            this.mnuContextInfo.Text = "Info";
            this.mnuContextInfo.Click += new System.EventHandler(this.mnuContextInfo_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(161, 6);
            // 
            // mnuContextSelectAll
            // 
            this.mnuContextSelectAll.Name = "mnuContextSelectAll";
            this.mnuContextSelectAll.Size = new System.Drawing.Size(164, 24);
            this.mnuContextSelectAll.Text = "Select all";
            this.mnuContextSelectAll.Click += new System.EventHandler(this.mnuContextSelectAll_Click);
            // 
            // mnuContextSelectNone
            // 
            this.mnuContextSelectNone.Name = "mnuContextSelectNone";
            this.mnuContextSelectNone.Size = new System.Drawing.Size(164, 24);
            this.mnuContextSelectNone.Text = "Select none";
            this.mnuContextSelectNone.Click += new System.EventHandler(this.mnuContextSelectNone_Click);
            // 
            // mnuContextSelectInvert
            // 
            this.mnuContextSelectInvert.Name = "mnuContextSelectInvert";
            this.mnuContextSelectInvert.Size = new System.Drawing.Size(164, 24);
            this.mnuContextSelectInvert.Text = "Select invert";
            this.mnuContextSelectInvert.Click += new System.EventHandler(this.mnuContextSelectInvert_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(161, 6);
            // 
            // mnuContextUp
            // 
            this.mnuContextUp.Enabled = false;
            this.mnuContextUp.Name = "mnuContextUp";
            this.mnuContextUp.Size = new System.Drawing.Size(164, 24);
            this.mnuContextUp.Text = "Up";
            this.mnuContextUp.Click += new System.EventHandler(this.mnuContextUp_Click);
            // 
            // mnuContextDown
            // 
            this.mnuContextDown.Enabled = false;
            this.mnuContextDown.Name = "mnuContextDown";
            this.mnuContextDown.Size = new System.Drawing.Size(164, 24);
            this.mnuContextDown.Text = "Down";
            this.mnuContextDown.Click += new System.EventHandler(this.mnuContextDown_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(161, 6);
            // 
            // mnuContextExecute
            // 
            this.mnuContextExecute.Enabled = false;
            this.mnuContextExecute.Name = "mnuContextExecute";
            this.mnuContextExecute.Size = new System.Drawing.Size(164, 24);
            this.mnuContextExecute.Text = "Execute";
            this.mnuContextExecute.Click += new System.EventHandler(this.mnuContextExecute_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.CornerRadius = 30;
            this.btnEdit.Enabled = false;
            this.btnEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnEdit.ForeColor = System.Drawing.Color.White;
            this.btnEdit.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnEdit.HoverBorderColor = System.Drawing.Color.Black;
            this.btnEdit.HoverColorA = System.Drawing.Color.Cyan;
            this.btnEdit.HoverColorB = System.Drawing.Color.Black;
            this.btnEdit.Location = new System.Drawing.Point(16, 89);
            this.btnEdit.Margin = new System.Windows.Forms.Padding(4);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.NormalBorderColor = System.Drawing.Color.Black;
            this.btnEdit.NormalColorA = System.Drawing.Color.DimGray;
            this.btnEdit.NormalColorB = System.Drawing.Color.Black;
            this.btnEdit.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnEdit.PressedColorA = System.Drawing.Color.Black;
            this.btnEdit.PressedColorB = System.Drawing.Color.Cyan;
            this.btnEdit.RoundCorners = CustomControls.Corners.All;
            this.btnEdit.Size = new System.Drawing.Size(36, 36);
            this.btnEdit.SmoothingQuality = CustomControls.SmoothingQualities.HighQuality;
            this.btnEdit.TabIndex = 11;
            this.btnEdit.Text = "☰";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnExecute
            // 
            this.btnExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExecute.Enabled = false;
            this.btnExecute.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btnExecute.ForeColor = System.Drawing.Color.White;
            this.btnExecute.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnExecute.HoverBorderColor = System.Drawing.Color.Black;
            this.btnExecute.HoverColorA = System.Drawing.Color.Cyan;
            this.btnExecute.HoverColorB = System.Drawing.Color.Black;
            this.btnExecute.Location = new System.Drawing.Point(20, 340);
            this.btnExecute.Margin = new System.Windows.Forms.Padding(4);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.NormalBorderColor = System.Drawing.Color.Black;
            this.btnExecute.NormalColorA = System.Drawing.Color.DimGray;
            this.btnExecute.NormalColorB = System.Drawing.Color.Black;
            this.btnExecute.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnExecute.PressedColorA = System.Drawing.Color.Black;
            this.btnExecute.PressedColorB = System.Drawing.Color.Cyan;
            this.btnExecute.Size = new System.Drawing.Size(148, 34);
            this.btnExecute.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            this.btnExecute.TabIndex = 9;
            this.btnExecute.Text = "Execute";
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // btnDown
            // 
            this.btnDown.CornerRadius = 30;
            this.btnDown.Enabled = false;
            this.btnDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnDown.ForeColor = System.Drawing.Color.White;
            this.btnDown.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnDown.HoverBorderColor = System.Drawing.Color.Black;
            this.btnDown.HoverColorA = System.Drawing.Color.Cyan;
            this.btnDown.HoverColorB = System.Drawing.Color.Black;
            this.btnDown.Location = new System.Drawing.Point(16, 263);
            this.btnDown.Margin = new System.Windows.Forms.Padding(4);
            this.btnDown.Name = "btnDown";
            this.btnDown.NormalBorderColor = System.Drawing.Color.Black;
            this.btnDown.NormalColorA = System.Drawing.Color.DimGray;
            this.btnDown.NormalColorB = System.Drawing.Color.Black;
            this.btnDown.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnDown.PressedColorA = System.Drawing.Color.Black;
            this.btnDown.PressedColorB = System.Drawing.Color.Cyan;
            this.btnDown.RoundCorners = CustomControls.Corners.All;
            this.btnDown.Size = new System.Drawing.Size(36, 36);
            this.btnDown.SmoothingQuality = CustomControls.SmoothingQualities.HighQuality;
            this.btnDown.TabIndex = 7;
            this.btnDown.Text = "🡇";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.CornerRadius = 30;
            this.btnUp.Enabled = false;
            this.btnUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnUp.ForeColor = System.Drawing.Color.White;
            this.btnUp.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnUp.HoverBorderColor = System.Drawing.Color.Black;
            this.btnUp.HoverColorA = System.Drawing.Color.Cyan;
            this.btnUp.HoverColorB = System.Drawing.Color.Black;
            this.btnUp.Location = new System.Drawing.Point(16, 220);
            this.btnUp.Margin = new System.Windows.Forms.Padding(4);
            this.btnUp.Name = "btnUp";
            this.btnUp.NormalBorderColor = System.Drawing.Color.Black;
            this.btnUp.NormalColorA = System.Drawing.Color.DimGray;
            this.btnUp.NormalColorB = System.Drawing.Color.Black;
            this.btnUp.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnUp.PressedColorA = System.Drawing.Color.Black;
            this.btnUp.PressedColorB = System.Drawing.Color.Cyan;
            this.btnUp.RoundCorners = CustomControls.Corners.All;
            this.btnUp.Size = new System.Drawing.Size(36, 36);
            this.btnUp.SmoothingQuality = CustomControls.SmoothingQualities.HighQuality;
            this.btnUp.TabIndex = 6;
            this.btnUp.Text = "🡅";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.CornerRadius = 30;
            this.btnRemove.Enabled = false;
            this.btnRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
            this.btnRemove.ForeColor = System.Drawing.Color.Red;
            this.btnRemove.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnRemove.HoverBorderColor = System.Drawing.Color.Black;
            this.btnRemove.HoverColorA = System.Drawing.Color.Cyan;
            this.btnRemove.HoverColorB = System.Drawing.Color.Black;
            this.btnRemove.Location = new System.Drawing.Point(16, 132);
            this.btnRemove.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.NormalBorderColor = System.Drawing.Color.Black;
            this.btnRemove.NormalColorA = System.Drawing.Color.DimGray;
            this.btnRemove.NormalColorB = System.Drawing.Color.Black;
            this.btnRemove.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnRemove.PressedColorA = System.Drawing.Color.Black;
            this.btnRemove.PressedColorB = System.Drawing.Color.Cyan;
            this.btnRemove.RoundCorners = CustomControls.Corners.All;
            this.btnRemove.Size = new System.Drawing.Size(36, 36);
            this.btnRemove.SmoothingQuality = CustomControls.SmoothingQualities.HighQuality;
            this.btnRemove.TabIndex = 5;
            this.btnRemove.Text = "✕";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnInfo
            // 
            this.btnInfo.CornerRadius = 30;
            this.btnInfo.Enabled = false;
            this.btnInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.btnInfo.ForeColor = System.Drawing.Color.White;
            this.btnInfo.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnInfo.HoverBorderColor = System.Drawing.Color.Black;
            this.btnInfo.HoverColorA = System.Drawing.Color.Cyan;
            this.btnInfo.HoverColorB = System.Drawing.Color.Black;
            this.btnInfo.Location = new System.Drawing.Point(16, 176);
            this.btnInfo.Margin = new System.Windows.Forms.Padding(4);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.NormalBorderColor = System.Drawing.Color.Black;
            this.btnInfo.NormalColorA = System.Drawing.Color.DimGray;
            this.btnInfo.NormalColorB = System.Drawing.Color.Black;
            this.btnInfo.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnInfo.PressedColorA = System.Drawing.Color.Black;
            this.btnInfo.PressedColorB = System.Drawing.Color.Cyan;
            this.btnInfo.RoundCorners = CustomControls.Corners.All;
            this.btnInfo.Size = new System.Drawing.Size(36, 36);
            this.btnInfo.SmoothingQuality = CustomControls.SmoothingQualities.HighQuality;
            this.btnInfo.TabIndex = 4;
            this.btnInfo.Text = "ⓘ";
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.CornerRadius = 30;
            this.btnAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.btnAdd.ForeColor = System.Drawing.Color.White;
            this.btnAdd.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnAdd.HoverBorderColor = System.Drawing.Color.Black;
            this.btnAdd.HoverColorA = System.Drawing.Color.Cyan;
            this.btnAdd.HoverColorB = System.Drawing.Color.Black;
            this.btnAdd.Location = new System.Drawing.Point(16, 44);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(4);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.NormalBorderColor = System.Drawing.Color.Black;
            this.btnAdd.NormalColorA = System.Drawing.Color.DimGray;
            this.btnAdd.NormalColorB = System.Drawing.Color.Black;
            this.btnAdd.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnAdd.PressedColorA = System.Drawing.Color.Black;
            this.btnAdd.PressedColorB = System.Drawing.Color.Cyan;
            this.btnAdd.RoundCorners = CustomControls.Corners.All;
            this.btnAdd.Size = new System.Drawing.Size(36, 36);
            this.btnAdd.SmoothingQuality = CustomControls.SmoothingQualities.HighQuality;
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "+";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnCancel.HoverBorderColor = System.Drawing.Color.Black;
            this.btnCancel.HoverColorA = System.Drawing.Color.Cyan;
            this.btnCancel.HoverColorB = System.Drawing.Color.Black;
            this.btnCancel.Location = new System.Drawing.Point(304, 340);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalBorderColor = System.Drawing.Color.Black;
            this.btnCancel.NormalColorA = System.Drawing.Color.DimGray;
            this.btnCancel.NormalColorB = System.Drawing.Color.Black;
            this.btnCancel.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnCancel.PressedColorA = System.Drawing.Color.Black;
            this.btnCancel.PressedColorB = System.Drawing.Color.Cyan;
            this.btnCancel.Size = new System.Drawing.Size(147, 34);
            this.btnCancel.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.GradientStyle = CustomControls.GradientStyles.Vertical;
            this.btnOK.HoverBorderColor = System.Drawing.Color.Black;
            this.btnOK.HoverColorA = System.Drawing.Color.Cyan;
            this.btnOK.HoverColorB = System.Drawing.Color.Black;
            this.btnOK.Location = new System.Drawing.Point(459, 340);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.NormalBorderColor = System.Drawing.Color.Black;
            this.btnOK.NormalColorA = System.Drawing.Color.DimGray;
            this.btnOK.NormalColorB = System.Drawing.Color.Black;
            this.btnOK.PressedBorderColor = System.Drawing.Color.Cyan;
            this.btnOK.PressedColorA = System.Drawing.Color.Black;
            this.btnOK.PressedColorB = System.Drawing.Color.Cyan;
            this.btnOK.Size = new System.Drawing.Size(147, 34);
            this.btnOK.SmoothingQuality = CustomControls.SmoothingQualities.AntiAlias;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblHeader.Location = new System.Drawing.Point(16, 14);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(510, 18);
            this.lblHeader.TabIndex = 12;
            this.lblHeader.Text = "Can start external programs before, after or both while performing synchronization" +
    ".";
            // 
            // customLabel1
            // 
            this.customLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customLabel1.GradientAngle = -90F;
            this.customLabel1.GradientDraw = true;
            this.customLabel1.GradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.customLabel1.GradientStartColor = System.Drawing.Color.White;
            this.customLabel1.Location = new System.Drawing.Point(-1, 330);
            this.customLabel1.Name = "customLabel1";
            this.customLabel1.ShadowColor = System.Drawing.Color.White;
            this.customLabel1.ShadowDraw = true;
            this.customLabel1.ShadowXOffset = 0F;
            this.customLabel1.ShadowYOffset = 2F;
            this.customLabel1.Size = new System.Drawing.Size(624, 50);
            this.customLabel1.TabIndex = 13;
            // 
            // frmExternal
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(624, 382);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkExternal);
            this.Controls.Add(this.customLabel1);
            this.ForeColor = System.Drawing.Color.White;
            this.HelpButton = true;
            this.Icon = global::Sync.Properties.Resources.TalroVelPro8;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(639, 419);
            this.Name = "frmExternal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "External programs";
            this.Load += new System.EventHandler(this.frmExternal_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.frmExternal_HelpRequested);
            this.Resize += new System.EventHandler(this.frmExternal_Resize);
            this.mnuContext.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion 
        #endregion
    }
}
