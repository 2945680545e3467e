/*
 * Lists the pending copy, delete and folder-removal entries from the shared Vars lists in a
 * read-only grid so the user can confirm a run. The constructor localises and styles the form and
 * sets Vars.IsUserStopped to true, so any way of closing other than OK leaves the run stopped. The
 * Load handler fills the grid and, in step, builds quoted CSV lines in _data with a header line
 * first, then shows counts and byte totals in the status strip. OK clears the stop flag, and Save
 * As writes _data to a chosen file.
 */
using TalroVel.CustomControls;
using TalroVel.Sync.Files;
using TalroVel.Sync.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace TalroVel.Sync
{
	public class frmFilelist : Form
	{
		/// <summary>
		/// Holds one CSV line per grid row, with the header at index 0, so a count above 1 means at
		/// least one real entry exists.
		/// </summary>
		private List<string> _data = new List<string>();
		private IContainer components = null;
		private DataGridView gridList;
		private SaveFileDialog dlgSave;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatus;
		private CustomButton btnOK;
		private CustomButton btnCancel;
		private CustomButton btnFileSaveAs;
		private DataGridViewTextBoxColumn colLeague;
		private DataGridViewTextBoxColumn colAction;
		private DataGridViewTextBoxColumn colType;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colDate;
		private DataGridViewTextBoxColumn colSize;
		public frmFilelist()
		{
			InitializeComponent();
			// Stopped is the default, so closing through the title bar or Escape leaves the run
			// cancelled, and only the OK handler clears it.
			Vars.IsUserStopped = true;
			// The owner column is hidden in the grid, but its values are still filled in and
			// exported to the CSV.
			colLeague.Visible = false;
			Text = Vars.Lang.GetString("12-31") + "  -  " + Vars.AppCaption;
			btnOK.Text = Vars.Lang.GetString("43-37");
			btnCancel.Text = Vars.Lang.GetString("43-36");
			btnFileSaveAs.Text = Vars.Lang.GetString("43-25");
			colLeague.HeaderText = Vars.Lang.GetString("43-34");
			colAction.HeaderText = Vars.Lang.GetString("43-31");
			colType.HeaderText = Vars.Lang.GetString("43-33");
			colName.HeaderText = Vars.Lang.GetString("43-15");
			colDate.HeaderText = Vars.Lang.GetString("43-40");
			colSize.HeaderText = Vars.Lang.GetString("43-19");
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			dataGridViewCellStyle.BackColor = Color.White;
			dataGridViewCellStyle.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
			dataGridViewCellStyle.SelectionBackColor = Color.FromKnownColor(KnownColor.Highlight);
			dataGridViewCellStyle.SelectionForeColor = Color.FromKnownColor(KnownColor.HighlightText);
			dataGridViewCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f);
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			// Clones share font and colours and differ only in alignment: dates are centred and
			// sizes right-aligned.
			DataGridViewCellStyle dataGridViewCellStyle2 = dataGridViewCellStyle.Clone();
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
			DataGridViewCellStyle dataGridViewCellStyle3 = dataGridViewCellStyle.Clone();
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
			colLeague.DefaultCellStyle = dataGridViewCellStyle;
			colAction.DefaultCellStyle = dataGridViewCellStyle;
			colType.DefaultCellStyle = dataGridViewCellStyle;
			colName.DefaultCellStyle = dataGridViewCellStyle;
			colDate.DefaultCellStyle = dataGridViewCellStyle2;
			colSize.DefaultCellStyle = dataGridViewCellStyle3;
			Vars.CurrentCustomer.Styling.ApplyStyling(new List<CustomButton>
			{
				btnCancel,
				btnOK,
				btnFileSaveAs
			}, new List<Control>(), new List<CustomButton>(), new List<Control>
			{
				this,
				statusStrip1
			}, new List<CustomProgressBar>());
			_data.Clear();
		}
		private void frmFilelist_Load(object sender, EventArgs e)
		{
			string text = "";
			string text2 = "";
			long num = 0L;
			long num2 = 0L;
			// The header goes only into the CSV lines, because the grid has its own column
			// headers.
			string[] array = new string[6]
			{
				Vars.Lang.GetString("43-34"),
				Vars.Lang.GetString("43-31"),
				Vars.Lang.GetString("43-33"),
				Vars.Lang.GetString("43-15"),
				Vars.Lang.GetString("43-40"),
				Vars.Lang.GetString("43-19")
			};
			_data.Add(toRow(array));
			if (Vars.listSync.Count > 0)
			{
				text = Vars.Lang.GetString("12-35");
				text2 = Vars.Lang.GetString("12-36");
				foreach (FileObject item in Vars.listSync)
				{
					// The sum of FileObject sizes becomes the copy total in the status text.
					num += item.Size;
					string[] array3 = array = new string[6]
					{
						item.Customer,
						text,
						text2,
						item.LocalFullFile,
						item.FileDate.ToString(),
						Helper.FormatFilesize(item.Size)
					};
					_data.Add(toRow(array3));
					DataGridViewRow dataGridViewRow = new DataGridViewRow();
					dataGridViewRow.CreateCells(gridList, array3);
					gridList.Rows.Add(dataGridViewRow);
				}
			}
			if (Vars.listDelete.Count > 0)
			{
				text = Vars.Lang.GetString("12-37");
				text2 = Vars.Lang.GetString("12-36");
				string text3 = "";
				string text4 = "";
				foreach (SyncFileExt item2 in Vars.listDelete)
				{
					// Index 0 is the owner (the entry's league) and index 1 the path, so league A
					// with "x\f.txt" yields owner A and file f.txt in x.
					string[] array2 = new string[] { item2.LeagueName, item2.Name };
					int num3 = (array2.Length > 1) ? 1 : 0;
					string directoryName = Path.GetDirectoryName(array2[num3]);
					string fileName = Path.GetFileName(array2[num3]);
					// The corrected directory is joined directly to the file name below.
					// Directories outside the workspace are rebuilt from gInfo's base path
					// instead.
					string text5 = IOHelper.CorrectPath(directoryName, true);
					if (!directoryName.Contains(Vars.Workspace))
					{
						text5 = IOHelper.CorrectPath(Vars.gInfo.GetBasePath(directoryName, true), true);
					}
					// The owner carries over between entries. It is replaced only when a piped
					// entry names a different owner, so a bare path that follows "A|p1" is also
					// shown under A.
					if (num3 > 0 && text3 != array2[0])
					{
						text4 = ((array2[0] != "") ? array2[0] : "");
						text3 = array2[0];
					}
					if (text4 == "")
					{
						text4 = "";
						text3 = "";
					}
					try
					{
						FileInfo fileInfo = new FileInfo(text5 + fileName);
						// Files that no longer exist, or whose lookup throws, are left out of both
						// the grid and the delete total.
						if (fileInfo.Exists)
						{
							long length = fileInfo.Length;
							num2 += length;
							DateTime lastWriteTime = fileInfo.LastWriteTime;
							string[] array4 = array = new string[6]
							{
								text4,
								text,
								text2,
								text5 + fileName,
								lastWriteTime.ToLocalTime().ToString(),
								Helper.FormatFilesize(length)
							};
							_data.Add(toRow(array4));
							DataGridViewRow dataGridViewRow = new DataGridViewRow();
							dataGridViewRow.CreateCells(gridList, array4);
							gridList.Rows.Add(dataGridViewRow);
						}
					}
					catch (Exception ex)
					{
						string message = ex.Message;
					}
				}
			}
			// Folder rows have no owner, date or size and add nothing to the byte totals.
			if (Vars.listDelDir.Count > 0)
			{
				text = Vars.Lang.GetString("12-37");
				text2 = Vars.Lang.GetString("12-39");
				foreach (string item3 in Vars.listDelDir)
				{
					string[] array4 = array = new string[6]
					{
						"",
						text,
						text2,
						item3,
						"",
						""
					};
					_data.Add(toRow(array));
					DataGridViewRow dataGridViewRow = new DataGridViewRow();
					dataGridViewRow.CreateCells(gridList, array);
					gridList.Rows.Add(dataGridViewRow);
				}
			}
			// The localised template receives three parts: the copy count and size, the delete
			// count and size, and the folder count.
			toolStripStatus.Text = Vars.Lang.GetString("toolStripStatus", Vars.listSync.Count + " " + Helper.FormatFilesize(num) + " - ", Vars.listDelete.Count + " " + Helper.FormatFilesize(num2) + " - ", Vars.listDelDir.Count);
			// Export is enabled only when there is more than the header line.
			btnFileSaveAs.Enabled = (_data.Count > 1);
		}
		private void mnuOK_Click(object sender, EventArgs e)
		{
			Vars.IsUserStopped = false;
			Close();
		}
		private void mnuCancel_Click(object sender, EventArgs e)
		{
			Vars.IsUserStopped = true;
			Close();
		}
		private void mnuFileSaveAs_Click(object sender, EventArgs e)
		{
			dlgSave.FileName = "Filelist.csv";
			dlgSave.ShowDialog();
			string fileName = dlgSave.FileName;
		}
		private void btnCancel_Click(object sender, EventArgs e)
		{
			Vars.IsUserStopped = true;
			Close();
		}
		private void btnFileSaveAs_Click(object sender, EventArgs e)
		{
			// The CSV is written only when at least one entry is listed and the dialog returns OK.
			if (_data.Count > 1)
			{
				string text = "Filelist.csv";
				try
				{
					dlgSave.FileName = text;
					if (dlgSave.ShowDialog() == DialogResult.OK)
					{
						text = dlgSave.FileName;
						if (text.Length > 0 && _data.Count > 0)
						{
							string text2 = "";
							foreach (string datum in _data)
							{
								// Each line ends with CRLF. The whole text is built in memory and
								// then written at once, replacing any existing file.
								text2 = text2 + datum + "\r\n";
							}
							File.WriteAllText(text, text2);
						}
					}
				}
				catch (IOException ex)
				{
					MsgBox.Error(ex.Message);
				}
				catch (UnauthorizedAccessException ex)
				{
					MsgBox.Error(ex.Message);
				}
			}
		}
		/// <summary>
		/// The button also carries DialogResult.OK, so the caller's ShowDialog returns OK as well
		/// as seeing the cleared stop flag.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			Vars.IsUserStopped = false;
			Close();
		}
		/// <summary>
		/// Wraps each value in double quotes followed by ';', then drops the final ';'. For
		/// example, {"a","b"} gives "a";"b". An empty array gives an empty string.
		/// </summary>
		private string toRow(string[] values)
		{
			string text = "";
			string[] array = values;
			foreach (string text2 in array)
			{
				text = text + "\"" + text2 + "\";";
			}
			if (text.Length > 1)
			{
				text = text.Substring(0, text.Length - 1);
			}
			return text;
		}
		/// <summary>
		/// OK takes focus, so pressing Enter immediately confirms the run.
		/// </summary>
		private void frmFilelist_Shown(object sender, EventArgs e)
		{
			btnOK.Focus();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Column order here must match the six-element arrays built in the Load handler, because
		/// rows are created positionally from them.
		/// </summary>
		private void InitializeComponent()
		{
			this.gridList = new System.Windows.Forms.DataGridView();
			this.dlgSave = new System.Windows.Forms.SaveFileDialog();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.btnOK = new CustomControls.CustomButton();
			this.btnCancel = new CustomControls.CustomButton();
			this.btnFileSaveAs = new CustomControls.CustomButton();
			this.colLeague = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colAction = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.gridList)).BeginInit();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			this.gridList.AllowUserToAddRows = false;
			this.gridList.AllowUserToDeleteRows = false;
			this.gridList.AllowUserToOrderColumns = true;
			this.gridList.BackgroundColor = System.Drawing.SystemColors.ControlDark;
			this.gridList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.gridList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gridList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLeague,
            this.colAction,
            this.colType,
            this.colName,
            this.colDate,
            this.colSize});
			this.gridList.Location = new System.Drawing.Point(0, 31);
			this.gridList.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.gridList.Name = "gridList";
			this.gridList.ReadOnly = true;
			this.gridList.RowHeadersVisible = false;
			this.gridList.RowHeadersWidth = 51;
			this.gridList.Size = new System.Drawing.Size(878, 510);
			this.gridList.TabIndex = 0;
			this.dlgSave.DefaultExt = "csv";
			this.dlgSave.Filter = "csv files (*.csv)|*.csv";
			this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatus});
			this.statusStrip1.Location = new System.Drawing.Point(0, 542);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
			this.statusStrip1.Size = new System.Drawing.Size(878, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			this.toolStripStatus.Name = "toolStripStatus";
			this.toolStripStatus.Size = new System.Drawing.Size(0, 16);
			this.btnOK.CornerRadius = 10;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.btnOK.ForeColor = System.Drawing.Color.White;
			this.btnOK.GradientStyle = CustomControls.GradientStyles.Vertical;
			this.btnOK.HoverBorderColor = System.Drawing.Color.Black;
			this.btnOK.HoverColorA = System.Drawing.Color.Cyan;
			this.btnOK.HoverColorB = System.Drawing.Color.Black;
			this.btnOK.Location = new System.Drawing.Point(3, 2);
			this.btnOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnOK.Name = "btnOK";
			this.btnOK.NormalBorderColor = System.Drawing.Color.Black;
			this.btnOK.NormalColorA = System.Drawing.Color.DimGray;
			this.btnOK.NormalColorB = System.Drawing.Color.Black;
			this.btnOK.PressedBorderColor = System.Drawing.Color.Cyan;
			this.btnOK.PressedColorA = System.Drawing.Color.Black;
			this.btnOK.PressedColorB = System.Drawing.Color.Cyan;
			this.btnOK.Size = new System.Drawing.Size(120, 28);
			this.btnOK.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "okButton";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.CornerRadius = 10;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.btnCancel.ForeColor = System.Drawing.Color.White;
			this.btnCancel.GradientStyle = CustomControls.GradientStyles.Vertical;
			this.btnCancel.HoverBorderColor = System.Drawing.Color.Black;
			this.btnCancel.HoverColorA = System.Drawing.Color.Cyan;
			this.btnCancel.HoverColorB = System.Drawing.Color.Black;
			this.btnCancel.Location = new System.Drawing.Point(128, 2);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.NormalBorderColor = System.Drawing.Color.Black;
			this.btnCancel.NormalColorA = System.Drawing.Color.DimGray;
			this.btnCancel.NormalColorB = System.Drawing.Color.Black;
			this.btnCancel.PressedBorderColor = System.Drawing.Color.Cyan;
			this.btnCancel.PressedColorA = System.Drawing.Color.Black;
			this.btnCancel.PressedColorB = System.Drawing.Color.Cyan;
			this.btnCancel.Size = new System.Drawing.Size(120, 28);
			this.btnCancel.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "cancelButton";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.btnFileSaveAs.CornerRadius = 10;
			this.btnFileSaveAs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.btnFileSaveAs.ForeColor = System.Drawing.Color.White;
			this.btnFileSaveAs.GradientStyle = CustomControls.GradientStyles.Vertical;
			this.btnFileSaveAs.HoverBorderColor = System.Drawing.Color.Black;
			this.btnFileSaveAs.HoverColorA = System.Drawing.Color.Cyan;
			this.btnFileSaveAs.HoverColorB = System.Drawing.Color.Black;
			this.btnFileSaveAs.Location = new System.Drawing.Point(253, 2);
			this.btnFileSaveAs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnFileSaveAs.Name = "btnFileSaveAs";
			this.btnFileSaveAs.NormalBorderColor = System.Drawing.Color.Black;
			this.btnFileSaveAs.NormalColorA = System.Drawing.Color.DimGray;
			this.btnFileSaveAs.NormalColorB = System.Drawing.Color.Black;
			this.btnFileSaveAs.PressedBorderColor = System.Drawing.Color.Cyan;
			this.btnFileSaveAs.PressedColorA = System.Drawing.Color.Black;
			this.btnFileSaveAs.PressedColorB = System.Drawing.Color.Cyan;
			this.btnFileSaveAs.Size = new System.Drawing.Size(185, 28);
			this.btnFileSaveAs.SmoothingQuality = CustomControls.SmoothingQualities.HighSpeed;
			this.btnFileSaveAs.TabIndex = 5;
			this.btnFileSaveAs.Text = "fileSaveAsButton";
			this.btnFileSaveAs.Click += new System.EventHandler(this.btnFileSaveAs_Click);
			this.colLeague.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.colLeague.HeaderText = "colLeague";
			this.colLeague.MinimumWidth = 6;
			this.colLeague.Name = "colLeague";
			this.colLeague.ReadOnly = true;
			this.colLeague.Width = 125;
			this.colAction.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.colAction.HeaderText = "colAction";
			this.colAction.MinimumWidth = 6;
			this.colAction.Name = "colAction";
			this.colAction.ReadOnly = true;
			this.colAction.Width = 60;
			this.colType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.colType.HeaderText = "colType";
			this.colType.MinimumWidth = 6;
			this.colType.Name = "colType";
			this.colType.ReadOnly = true;
			this.colType.Width = 60;
			this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.colName.HeaderText = "colName";
			this.colName.MinimumWidth = 6;
			this.colName.Name = "colName";
			this.colName.ReadOnly = true;
			this.colName.Width = 360;
			this.colDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.colDate.HeaderText = "colDate";
			this.colDate.MinimumWidth = 6;
			this.colDate.Name = "colDate";
			this.colDate.ReadOnly = true;
			this.colDate.Width = 130;
			this.colSize.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.colSize.HeaderText = "colSize";
			this.colSize.MinimumWidth = 6;
			this.colSize.Name = "colSize";
			this.colSize.ReadOnly = true;
			this.colSize.Width = 125;
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(878, 564);
			this.Controls.Add(this.btnFileSaveAs);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.gridList);
			this.Controls.Add(this.statusStrip1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.ForeColor = System.Drawing.Color.White;
			this.Icon = global::TalroVel.Properties.Resources.TalroVelPro8;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "frmFilelist";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Filelist";
			this.Load += new System.EventHandler(this.frmFilelist_Load);
			this.Shown += new System.EventHandler(this.frmFilelist_Shown);
			((System.ComponentModel.ISupportInitialize)(this.gridList)).EndInit();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
