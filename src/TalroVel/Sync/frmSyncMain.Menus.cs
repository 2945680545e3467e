/*
 * Event handlers for the main sync window: its menus, the series list, and the game context menu.
 * The update and beta-rollback handlers share one pattern through AutoUpdate. A first UpdateFiles
 * call only checks for a new version, a second call downloads it, and FormHelper's info window
 * shows progress until it is closed. Other handlers change shared state in Vars, Settings and the
 * current customer's ini, and some of them then rebuild the series list. Right-clicking the series
 * list stores the clicked series in ctxSeries. The context menu handlers read that value and then
 * reset it to 0, so they rely on lstSeries_MouseClick having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TalroVel.Sync.Autoupdate;
using TalroVel.Sync.Cache;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Files;
using TalroVel.Sync.Game;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync
{
	public partial class frmSyncMain : Form
	{
		/// <summary>
		/// The check runs in two steps. The first UpdateFiles call passes false and only looks for
		/// a version, and on success AutoUpdate.UpdateDetails holds the version text that is shown
		/// and offered to the user. The second call passes true and downloads under the AppTitle +
		/// "_NEW" name. Every path that does not restart reaches Info_Close at the end of the
		/// method.
		/// </summary>
		private void mnuCheckNewVersion_Click(object sender, EventArgs e)
		{
			Vars.Log.Append("[AU] mnuCheckNewVersion_Click()");
			FormHelper.Info_Show(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.Download1", new object[0]), false);
			if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, false, Vars.AppTitle, false))
			{
				Vars.Log.Append("[AU] new update found");
				FormHelper.Info_SetMessage("Version: " + AutoUpdate.UpdateDetails);
				if (MsgBox.QuestionYesNo(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.ask", new object[1] { AutoUpdate.UpdateDetails }), MessageBoxDefaultButton.Button1) != DialogResult.Yes)
				{
					Vars.Log.Append("[AU] user not want to update, go back");
					FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.NoDownload", new object[0]));
					FormHelper.Info_SetCloseButton(true);
					// The pause keeps the message readable before the info window is closed at the
					// end of the method. The form does not repaint during the pause.
					Thread.Sleep(1000);
				}
				else
				{
					FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.Download2", new object[0]));
					Vars.Log.Append("[AU] Download...");
					if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, true, Vars.AppTitle + "_NEW", false))
					{
						// The local cache is emptied before exit, the same way the clear-cache
						// menu does it, so no cached sync data is carried into the restarted
						// program.
						CacheLocal.Clear();
						Vars.Log.Append("[AU] download is done, restart");
						FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.Download2", new object[0]));
						FormHelper.Info_SetCloseButton(true);
						// DoEvents lets pending paint messages run, so the final message and close
						// button are drawn before the window closes.
						Application.DoEvents();
						FormHelper.Info_Close();
						MsgBox.Info(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.Restart", new object[0]));
						// Application.Exit returns to the caller, so PowerClass.AllowAll still
						// runs after it. The return skips the second Info_Close, because the
						// window was already closed above.
						Application.Exit();
						PowerClass.AllowAll();
						return;
					}
					Vars.Log.Append("[AU] Download error!");
					FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.DownloadErr", new object[0]));
					FormHelper.Info_SetCloseButton(true);
					Thread.Sleep(5000);
				}
			}
			else
			{
				Vars.Log.Append("[AU] no update or fail, go back");
				FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.NoUpdate", new object[0]));
				FormHelper.Info_SetCloseButton(true);
				// When no update is found or the check fails, whatever was staged under the "_NEW"
				// name is removed.
				AutoUpdate.CleanUp(Vars.AppTitle + "_NEW");
				Thread.Sleep(2000);
			}
			FormHelper.Info_Close();
		}

		private void lstSeries_EnabledChanged(object sender, EventArgs e)
		{
			// A disabled list is drawn in the read-only colours, and enabling it restores the
			// normal colour.
			lstSeries_ReadOnly(!lstSeries.Enabled);
		}

		/// <summary>
		/// Stores the flag in blstSeries_ReadOnly and moves the text colour away from the
		/// customer's styling colour so it still reads as muted. Text with brightness below 0.5 is
		/// lightened by 50, and brighter text is darkened by 50. For example, black text
		/// (brightness 0) is lightened and white text (brightness 1.0) is darkened.
		/// </summary>
		private void lstSeries_ReadOnly(bool bReadOnly)
		{
			blstSeries_ReadOnly = bReadOnly;
			if (blstSeries_ReadOnly)
			{
				if (Vars.CurrentCustomer.Styling.TextboxForeColor.GetBrightness() < 0.5f)
				{
					lstSeries.ForeColor = Helper.LightenColor(Vars.CurrentCustomer.Styling.TextboxForeColor, 50);
				}
				else
				{
					lstSeries.ForeColor = Helper.DarkenColor(Vars.CurrentCustomer.Styling.TextboxForeColor, 50);
				}
			}
			else
			{
				lstSeries.ForeColor = Vars.CurrentCustomer.Styling.TextboxForeColor;
			}
			lstSeries.Update();
		}

		/// <summary>
		/// Works the same way as lstSeries_ReadOnly, but for the customer combo box, and reads the
		/// styling colour once into a local.
		/// </summary>
		private void cboCustomer_ReadOnly(bool bReadOnly)
		{
			Color textboxForeColor = Vars.CurrentCustomer.Styling.TextboxForeColor;
			bcboCustomer_ReadOnly = bReadOnly;
			if (bcboCustomer_ReadOnly)
			{
				if (textboxForeColor.GetBrightness() < 0.5f)
				{
					cboCustomer.ForeColor = Helper.LightenColor(textboxForeColor, 50);
				}
				else
				{
					cboCustomer.ForeColor = Helper.DarkenColor(textboxForeColor, 50);
				}
			}
			else
			{
				cboCustomer.ForeColor = textboxForeColor;
			}
			cboCustomer.Update();
		}

		private void cboCustomer_EnabledChanged(object sender, EventArgs e)
		{
			cboCustomer_ReadOnly(!cboCustomer.Enabled);
		}

		/// <summary>
		/// Asks for confirmation with No as the default button. It then empties the local cache and
		/// resets the last-sync date to 0 and both dedicated-server update dates to empty. Next it
		/// removes the customer's stored series data from the customer ini, and finally marks the
		/// game index as not found so it is looked up again.
		/// </summary>
		private void mnuClearCache_Click(object sender, EventArgs e)
		{
			Vars.Log.Append("[CL] mnuClearCache_Click() ");
			if (MsgBox.QuestionYesNo(Vars.Lang.GetString("TalroVel.Sync.mnuClearCache.Click.ask", new object[0]), MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				Vars.Log.Append("[CL] -> clear");
				CacheLocal.Clear();
				Vars.Log.Append("[CL] -> clear memory");
				Settings.Set("LastSyncDate", 0UL, false);
				Settings.Set("DediUpdateDate_Native", "", false);
				Settings.Set("DediUpdateDate_Steam", "", false);
				Settings.Save();
				Vars.Log.Append("[CL] -> clear ini");
				Vars.CurrentCustomer.Ini.DeleteSection(Vars.CurrentCustomer.Key);
				// Series data is stored in two places: a section named "Series_" + the series
				// Name, and a "Series_" + ID key inside the customer's own section. Both are
				// deleted.
				foreach (SeriesInfo value in Vars.CurrentCustomer.Series.Values)
				{
					Vars.CurrentCustomer.Ini.DeleteSection("Series_" + value.Name);
					Vars.CurrentCustomer.Ini.DeleteKey("Series_" + value.ID, Vars.CurrentCustomer.Key);
				}
				Vars.CurrentCustomer.Ini.Save();
				Vars.gInfo.GameIndexFound = false;
				Helper.WriteLog(Vars.Lang.GetString("TalroVel.Sync.mnuClearCache.Click.text01", new object[0]));
			}
			Vars.Log.Append("[CL] mnuClearCache_Click(-) OK");
		}

		private void mnuForceChecksums_Click(object sender, EventArgs e)
		{
			// The menu tick mirrors Vars.ForceChecksums, and the value is stored with true as the
			// third argument, unlike the grouped writes that are followed by a separate
			// Settings.Save.
			Vars.ForceChecksums = !Vars.ForceChecksums;
			mnuForceChecksums.Checked = Vars.ForceChecksums;
			Settings.Set("ForceChecksums", Vars.ForceChecksums, true);
		}

		/// <summary>
		/// Prompts for the minimum port, then the maximum. Each prompt repeats until CheckPort
		/// returns a non-zero value. The maximum must also differ from the minimum, so entering
		/// 5000 twice asks for the maximum again. Cancelling either prompt leaves the stored range
		/// unchanged.
		/// </summary>
		private void mnuFTPActiveEditPortrange_Click(object sender, EventArgs e)
		{
			// The texts are passed by ref, so a retry shows what the user last typed. The prompt
			// wording, however, shows the values stored before the dialog opened.
			string text = Vars.FTP_MinPort.ToString();
			string text2 = Vars.FTP_MaxPort.ToString();
			while (true)
			{
				if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString("TalroVel.Sync.mnuFTPActiveEditPortrange.Click.MinPort", new object[1] { Vars.FTP_MinPort }), ref text) != DialogResult.OK)
				{
					Vars.Log.Append("  User cancels Active mode min port changes.");
					Helper.WriteLog(Vars.Lang.GetString("TalroVel.Sync.mnuFTPActiveEditPortrange.Click.Abort", new object[0]));
					return;
				}
				if (CheckPort(text) != 0)
				{
					break;
				}
			}
			while (true)
			{
				if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString("TalroVel.Sync.mnuFTPActiveEditPortrange.Click.MaxPort", new object[1] { Vars.FTP_MaxPort }), ref text2) != DialogResult.OK)
				{
					Vars.Log.Append("  User cancels Active mode min port changes.");
					Helper.WriteLog(Vars.Lang.GetString("TalroVel.Sync.mnuFTPActiveEditPortrange.Click.Abort", new object[0]));
					return;
				}
				if (CheckPort(text2) != 0 && CheckPort(text) != CheckPort(text2))
				{
					break;
				}
			}
			// Whichever port is smaller is stored as the minimum. For example, entering 6000 and
			// then 5000 stores Min = 5000 and Max = 6000.
			if (CheckPort(text) < CheckPort(text2))
			{
				Vars.FTP_MinPort = CheckPort(text);
				Vars.FTP_MaxPort = CheckPort(text2);
			}
			else
			{
				Vars.FTP_MinPort = CheckPort(text2);
				Vars.FTP_MaxPort = CheckPort(text);
			}
			Settings.Set("FTPActiveMinPort", Vars.FTP_MinPort, false);
			Settings.Set("FTPActiveMaxPort", Vars.FTP_MaxPort, false);
			Settings.Save();
			// The menu caption is rebuilt from the new range, so it matches what was saved.
			mnuFTPActiveEditPortrange.Text = Vars.Lang.GetString("TalroVel.Sync.mnuFTPActiveEditPortrange.Text", new object[2] { Vars.FTP_MinPort, Vars.FTP_MaxPort });
		}

		private void mnuGerman_Click(object sender, EventArgs e)
		{
			// Each language item passes a code to mnuLang_UpdateGui. These codes must match the
			// ones compared in mnuLang_SetSelected, or no menu item gets ticked.
			mnuLang_UpdateGui("de");
		}

		private void mnuEnglish_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("en");
		}

		private void mnuFrench_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("fr");
		}

		private void mnuItaliano_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("it");
		}

		private void mnuNetherlands_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("nl");
		}

		private void mnuNorge_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("no");
		}

		private void mnuPortuguese_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("pt");
		}

		private void mnuSpanish_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("es");
		}

		private void mnuCustomLang_Click(object sender, EventArgs e)
		{
			// The custom-language item uses the code "rand", which mnuLang_SetSelected also checks
			// for.
			mnuLang_UpdateGui("rand");
		}

		private void mnuPolska_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("pl");
		}

		private void mnuSwedish_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("se");
		}

		private void mnuEstonia_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("ee");
		}

		private void mnuGalician_Click(object sender, EventArgs e)
		{
			mnuLang_UpdateGui("gl");
		}

		/// <summary>
		/// Ticks only the item whose code equals Vars.Lang.Language. A code not in this list leaves
		/// every item unticked. Any exception is ignored, which can leave the ticks only partly
		/// updated.
		/// </summary>
		private void mnuLang_SetSelected()
		{
			try
			{
				mnuLangEN.Checked = Vars.Lang.Language == "en";
				mnuLangDE.Checked = Vars.Lang.Language == "de";
				mnuLangFR.Checked = Vars.Lang.Language == "fr";
				mnuLangNL.Checked = Vars.Lang.Language == "nl";
				mnuLangES.Checked = Vars.Lang.Language == "es";
				mnuLangNO.Checked = Vars.Lang.Language == "no";
				mnuLangPL.Checked = Vars.Lang.Language == "pl";
				mnuLangPT.Checked = Vars.Lang.Language == "pt";
				mnuLangIT.Checked = Vars.Lang.Language == "it";
				mnuLangSE.Checked = Vars.Lang.Language == "se";
				mnuLangEE.Checked = Vars.Lang.Language == "ee";
				mnuLangGL.Checked = Vars.Lang.Language == "gl";
				mnuLangCustom.Checked = Vars.Lang.Language == "rand";
			}
			catch
			{
			}
		}

		private void mnuOptions_DropDownOpened(object sender, EventArgs e)
		{
			// While the dropdown is open, the top-level item takes the colour of a child item. On
			// close it goes back to the customer's styling colour.
			mnuOptions.ForeColor = mnuLang.ForeColor;
		}

		private void mnuOptions_DropDownClosed(object sender, EventArgs e)
		{
			mnuOptions.ForeColor = Vars.CurrentCustomer.Styling.ForeColor;
		}

		private void mnuInfo_DropDownClosed(object sender, EventArgs e)
		{
			mnuInfo.ForeColor = Vars.CurrentCustomer.Styling.ForeColor;
		}

		/// <summary>
		/// Same as the Options menu, but it borrows the colour of mnuCheckNewVersion.
		/// </summary>
		private void mnuInfo_DropDownOpened(object sender, EventArgs e)
		{
			mnuInfo.ForeColor = mnuCheckNewVersion.ForeColor;
		}

		private void lstSeries_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+A toggles the selection. If any item is unchecked, all items are checked; if
			// every item is already checked, all are unchecked. With an empty list, 0 < 0 is false
			// and unchecking nothing has no effect.
			if (e.Control && e.KeyCode == Keys.A)
			{
				if (lstSeries.CheckedItems.Count < lstSeries.Items.Count)
				{
					lstSeries_CheckAll(true);
				}
				else
				{
					lstSeries_CheckAll(false);
				}
			}
		}

		public void lstSeries_CheckAll(bool check)
		{
			for (int i = 0; i < lstSeries.Items.Count; i++)
			{
				lstSeries.Items[i].Checked = check;
			}
		}

		private void mnuViewReadme_Click(object sender, EventArgs e)
		{
			// CollectViewerData(false) gathers readmes and CollectViewerData(true) gathers
			// changelogs. The viewer opens only when something was collected.
			List<ViewerInfo> list = CollectViewerData(false);
			if (list.Count > 0)
			{
				ShowViewer(list);
			}
		}

		private void mnuViewChangeLog_Click(object sender, EventArgs e)
		{
			List<ViewerInfo> list = CollectViewerData(true);
			if (list.Count > 0)
			{
				ShowViewer(list);
			}
		}

		/// <summary>
		/// Every click first clears ctxSeries and disables the context items. Only a right-click on
		/// an item enables them again.
		/// </summary>
		private void lstSeries_MouseClick(object sender, MouseEventArgs e)
		{
			ctxSeries = 0;
			mnuViewChangeLogContext.Enabled = false;
			mnuViewReadmeContext.Enabled = false;
			mnuSeriesDelete.Enabled = false;
			if (e.Button == MouseButtons.Right)
			{
				// Clears the selection so the clicked item becomes the only selected one.
				// mnuSeriesDelete_Click relies on this when it reads SelectedIndices[0].
				lstSeries.SelectedIndices.Clear();
				ListViewItem itemAt = lstSeries.GetItemAt(e.X, e.Y);
				if (itemAt != null)
				{
					mnuSeriesDelete.Enabled = true;
					itemAt.Selected = true;
					// The item's Tag is parsed as the series ID, falling back to 0. With 0, Delete
					// stays enabled but the changelog and readme items stay disabled, because the
					// series lookup is skipped.
					ctxSeries = Helper.ParseInt(itemAt.Tag.ToString(), 0);
					if (ctxSeries > 0)
					{
						mnuViewChangeLogContext.Enabled = Vars.CurrentCustomer.Series[ctxSeries].ChangeLogMode != SeriesInfo.ShowMode.None;
						mnuViewReadmeContext.Enabled = Vars.CurrentCustomer.Series[ctxSeries].ReadmeMode != SeriesInfo.ShowMode.None;
					}
					contextSeries.Show(lstSeries, e.Location);
				}
			}
		}

		/// <summary>
		/// A non-empty server name gives the caption with that server. An empty name gives the
		/// caption with the game title, plus extra text when the dedicated filter is on and a
		/// dedicated server can be started. The tooltip always repeats the final caption.
		/// </summary>
		private void btnStartGame_SetCaption(string servername)
		{
			if (servername.Length > 0)
			{
				btnStartGame.Text = Vars.Lang.GetString("TalroVel.Sync.btnStartGame.Text.2", new object[1] { servername });
			}
			else
			{
				btnStartGame.Text = Vars.Lang.GetString("TalroVel.Sync.btnStartGame.Text.1", new object[1] { Vars.gInfo.Title });
				if (Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted)
				{
					btnStartGame.Text += Vars.Lang.GetString("TalroVel.Sync.text12", new object[0]);
				}
			}
			Helper.SetToolTip(tt, btnStartGame, btnStartGame.Text);
		}

		private void mnuViewChangeLogContext_Click(object sender, EventArgs e)
		{
			// Uses the series chosen by the last right-click, then resets ctxSeries so a stale ID
			// is not reused.
			ShowChangeLog(Vars.CurrentCustomer.GetSeriesInfoByID(ctxSeries));
			ctxSeries = 0;
		}

		private void mnuViewReadmeContext_Click(object sender, EventArgs e)
		{
			ShowReadme(Vars.CurrentCustomer.GetSeriesInfoByID(ctxSeries));
			ctxSeries = 0;
		}

		/// <summary>
		/// The deletion acts on the checked state. Every item is unchecked and only the selected
		/// one is checked, so earlier check marks are lost. The run flags are reset before the
		/// Syncer starts. Exceptions are ignored, and progress and ctxSeries are always reset.
		/// </summary>
		private void mnuSeriesDelete_Click(object sender, EventArgs e)
		{
			if (lstSeries.SelectedIndices.Count > 0)
			{
				lstSeries_CheckAll(false);
				lstSeries.Items[lstSeries.SelectedIndices[0]].Checked = true;
				Vars.IsAppOpen = true;
				Vars.IsUserStopped = false;
				Vars.IsErrorStopped = false;
				try
				{
					CustomerInfo selectedCustomer = getSelectedCustomer();
					if (selectedCustomer != null)
					{
						new Syncer(selectedCustomer).DeleteSeries();
					}
				}
				catch
				{
				}
				finally
				{
					ResetProgress();
					ctxSeries = 0;
				}
			}
		}

		private void mnuContextGame_Click(object sender, EventArgs e)
		{
			// One handler serves every game context item. Its GameContextTag.Type picks the
			// branch, and @checked holds the state the click is toggling to.
			ToolStripMenuItem obj = (ToolStripMenuItem)sender;
			GameContextTag gameContextTag = (GameContextTag)obj.Tag;
			bool @checked = !obj.Checked;
			// For profiles, clicking an already ticked profile does not untick it. UserProfile is
			// written only when the item becomes ticked, and the loop then keeps the clicked item
			// as the only ticked profile.
			if (gameContextTag.Type == "user")
			{
				if (@checked)
				{
					obj.Checked = @checked;
					Vars.CurrentCustomer.Ini.Write("Game_" + Vars.gInfo.Sim, "UserProfile", gameContextTag.Name);
				}
				foreach (ToolStripMenuItem toolStripMenuItem in mnuContextGameProfile.DropDownItems)
				{
					toolStripMenuItem.Checked = toolStripMenuItem == obj;
				}
			}
			// For options, the tick is stored only for options marked SaveToIni. For an exclusive
			// option, only the clicked item stays ticked, and every saveable option's new state is
			// written.
			if (gameContextTag.Type == "option")
			{
				obj.Checked = !obj.Checked;
				if (Vars.gInfo.Options[gameContextTag.Name].SaveToIni)
				{
					Vars.CurrentCustomer.Ini.Write("Game_" + Vars.gInfo.Sim, "Option_" + gameContextTag.Name, obj.Checked);
				}
				if (Vars.gInfo.Options[gameContextTag.Name].IsExclusive)
				{
					foreach (ToolStripMenuItem toolStripMenuItem2 in mnuContextGameOption.DropDownItems)
					{
						GameContextTag gameContextTag2 = (GameContextTag)toolStripMenuItem2.Tag;
						toolStripMenuItem2.Checked = toolStripMenuItem2 == obj;
						if (Vars.gInfo.Options[gameContextTag2.Name].SaveToIni)
						{
							Vars.CurrentCustomer.Ini.Write("Game_" + Vars.gInfo.Sim, "Option_" + gameContextTag2.Name, toolStripMenuItem2.Checked);
						}
					}
				}
			}
			// For server choices, the start button caption shows the item's text, or the default
			// caption for the "::none::" entry.
			if (gameContextTag.Type == "start")
			{
				if (!gameContextTag.ToString().Equals("::none::"))
				{
					btnStartGame_SetCaption(obj.Text);
				}
				else
				{
					btnStartGame_SetCaption("");
				}
				// Clicking a server that was already ticked (other than "::none::") moves the tick
				// to the first Join item and stores the name as DediMultiplayerServer. A newly
				// ticked item is stored as DediSingleplayerServer. The loop below then unticks
				// every other Join item.
				if (!@checked && !gameContextTag.ToString().Equals("::none::"))
				{
					obj = (ToolStripMenuItem)mnuContextGameJoin.DropDownItems[0];
					obj.Checked = true;
					Vars.CurrentCustomer.Ini.Write("Game_" + Vars.gInfo.Sim, "DediMultiplayerServer", gameContextTag.Name);
				}
				else if (@checked)
				{
					obj.Checked = @checked;
					Vars.CurrentCustomer.Ini.Write("Game_" + Vars.gInfo.Sim, "DediSingleplayerServer", gameContextTag.Name);
				}
				Vars.CurrentCustomer.Ini.Save();
				// Setting a server password is only offered when a real server, not "::none::",
				// was chosen.
				mnuContextGameSetServerPassword.Enabled = !gameContextTag.ToString().Equals("::none::");
				foreach (ToolStripMenuItem toolStripMenuItem3 in mnuContextGameJoin.DropDownItems)
				{
					if (toolStripMenuItem3 != obj && toolStripMenuItem3.Checked)
					{
						toolStripMenuItem3.Checked = false;
					}
				}
			}
			// Saved once for every branch. The server branch has already saved above.
			Vars.CurrentCustomer.Ini.Save();
		}

		/// <summary>
		/// Needs at least one game profile. It reads the ticked Join server and the ticked profile,
		/// takes the server's password from the customer's dedicated servers, and writes it into
		/// that profile. When no real server is ticked, the password stays empty.
		/// </summary>
		private void mnuContextGameSetServerPassword_Click(object sender, EventArgs e)
		{
			string text = "";
			string text2 = "";
			string text3 = "";
			if (Vars.gInfo.Profiles.Count == 0)
			{
				MsgBox.Info(Vars.Lang.GetString("TalroVel.Sync.mnuContextGameSetServerPassword.Click.text01", new object[0]));
			}
			else
			{
				Dictionary<string, DediServerInfo> dediServersBySim = Vars.CurrentCustomer.GetDediServersBySim(Vars.gInfo);
				foreach (ToolStripMenuItem toolStripMenuItem in mnuContextGameJoin.DropDownItems)
				{
					GameContextTag gameContextTag = (GameContextTag)toolStripMenuItem.Tag;
					if (toolStripMenuItem.Checked)
					{
						text = gameContextTag.Name;
					}
				}
				foreach (ToolStripMenuItem toolStripMenuItem2 in mnuContextGameProfile.DropDownItems)
				{
					GameContextTag gameContextTag2 = (GameContextTag)toolStripMenuItem2.Tag;
					if (toolStripMenuItem2.Checked)
					{
						text3 = gameContextTag2.Name;
					}
				}
				if (text != "" && text != "::none::")
				{
					text2 = dediServersBySim[text].Password;
				}
				// With no profile ticked, the first profile key is used, so a profile is chosen
				// whenever any exists.
				if (text3 == "" && Vars.gInfo.Profiles.Count > 0)
				{
					text3 = Vars.gInfo.Profiles.Keys.First().ToString();
				}
				if (text3 != "")
				{
					Vars.gInfo.Profiles[text3].UpdateDediJoinPassword(text2);
					MsgBox.Info(Vars.Lang.GetString("TalroVel.Sync.mnuContextGameSetServerPassword.Click.text0e", new object[1] { text2 }));
				}
				else
				{
					MsgBox.Error(Vars.Lang.GetString("TalroVel.Sync.mnuContextGameSetServerPassword.Click.text02", new object[0]));
				}
			}
		}

		private void mnuSelectAll_Click(object sender, EventArgs e)
		{
			lstSeries_CheckAll(true);
		}

		private void mnuSelectNone_Click(object sender, EventArgs e)
		{
			lstSeries_CheckAll(false);
		}

		private void mnuSelectInvert_Click(object sender, EventArgs e)
		{
			// Flips each item's check mark on its own, so checked and unchecked items swap.
			for (int i = 0; i < lstSeries.Items.Count; i++)
			{
				lstSeries.Items[i].Checked = !lstSeries.Items[i].Checked;
			}
		}

		private void mnuSeriesFilter_Click(object sender, EventArgs e)
		{
			// The dialog is pre-filled with the last filter. On OK, the trimmed text goes into
			// both sLastSeriesFilter and Vars.SeriesFilter, and the list is rebuilt. Cancel leaves
			// the filter as it was.
			string text = sLastSeriesFilter;
			if (InputBox.Show(Vars.Lang.GetString("TalroVel.Sync.lstSeriesFilter", new object[0]), Vars.Lang.GetString("TalroVel.Sync.lstSeriesFilter.text", new object[0]), ref text) == DialogResult.OK)
			{
				Vars.SeriesFilter = (sLastSeriesFilter = text.Trim());
				FillSeriesBox(false);
			}
		}

		private void mnuSeriesFilterClear_Click(object sender, EventArgs e)
		{
			// Only Vars.SeriesFilter is cleared. sLastSeriesFilter keeps its text, so the next
			// filter dialog still offers it.
			Vars.SeriesFilter = "";
			Vars.Log.Append("  Series filter cleared.");
			Helper.WriteLog(Vars.Lang.GetString("TalroVel.Sync.text14", new object[0]));
			FillSeriesBox(false);
		}

		private void btnResize_Click(object sender, EventArgs e)
		{
			Resize_lstSeries();
		}

		private void Resize_lstSeries()
		{
			Resize_lstSeries(false);
		}

		/// <summary>
		/// Switches between the two stored sizes, and minimize = true always shrinks the list. The
		/// non-short-circuit | evaluates both operands. The arrow points the way the next click
		/// will resize.
		/// </summary>
		private void Resize_lstSeries(bool minimize)
		{
			try
			{
				lstSeries.BeginUpdate();
				if (lstSeries.Height > lstSeriesMinSize.Height | minimize)
				{
					lstSeries.Size = lstSeriesMinSize;
					btnResize.Text = "▼";
					Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString("TalroVel.Sync.lstSeries-ResizeDown", new object[0]));
				}
				else
				{
					lstSeries.Size = lstSeriesMaxSize;
					btnResize.Text = "▲";
					Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString("TalroVel.Sync.lstSeries-ResizeUp", new object[0]));
				}
				// Leaves 23 pixels beside the single column. For example, a list width of 300
				// gives a column width of 277.
				columnHeader1.Width = lstSeries.Width - 23;
			}
			catch (Exception ex)
			{
				Vars.Log.Append("  Resize_lstSeries(): " + ex.Message + Helper.GetStackTrace(ex.StackTrace));
			}
			finally
			{
				// EndUpdate has its own try, so a failure there cannot escape the finally block.
				try
				{
					lstSeries.EndUpdate();
				}
				catch
				{
				}
			}
		}

		private void mnuProtectedFilesInfo_Click(object sender, EventArgs e)
		{
			Syncer syncer = new Syncer(Vars.CurrentCustomer);
			List<string> protectedFiles = syncer.GetProtectedFiles();
			// Protected paths are shown one per line after the heading.
			string text = Vars.Lang.GetString("TalroVel.Sync.ProtectedFilesPath.empty", new object[0]);
			if (protectedFiles.Count > 0)
			{
				text = string.Join("\r\n", protectedFiles.ToArray());
			}
			MsgBox.Info(Vars.Lang.GetString("TalroVel.Sync.ProtectedFilesPath", new object[0]) + ":\r\n\r\n" + text);
		}

		/// <summary>
		/// MouseDown disables the context items before MouseClick runs. MouseClick enables them
		/// again only after a right-click on an item.
		/// </summary>
		private void lstSeries_MouseDown(object sender, MouseEventArgs e)
		{
			mnuViewChangeLogContext.Enabled = false;
			mnuViewReadmeContext.Enabled = false;
			mnuSeriesDelete.Enabled = false;
		}

		/// <summary>
		/// Only a No answer cancels. The flow is the same two-step check and download as the normal
		/// update, but with the last argument true, and it targets the AppTitle name rather than
		/// "_NEW".
		/// </summary>
		private void mnuDowngradeBeta_Click(object sender, EventArgs e)
		{
			if (MsgBox.QuestionYesNo(Vars.Lang.GetString("TalroVel.Sync.mnuDowngradeBeta.Click.ask", new object[0]), MessageBoxDefaultButton.Button1) == DialogResult.No)
			{
				return;
			}
			try
			{
				Vars.Log.Append("[AU] mnuDowngradeBetaClick()");
				FormHelper.Info_Show(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.DownloadBeta", new object[0]), false);
				if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, false, Vars.AppTitle, true))
				{
					Vars.Log.Append("[AU] new update found");
					FormHelper.Info_SetMessage("Version: " + AutoUpdate.UpdateDetails);
					// Keeps the found version on screen for three seconds before the download
					// starts.
					Thread.Sleep(3000);
					FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.Download2", new object[0]));
					Vars.Log.Append("[AU] Download...");
					if (AutoUpdate.UpdateFiles(Vars.AutoUpdateRemotePath, true, Vars.AppTitle, true))
					{
						CacheLocal.Clear();
						Vars.Log.Append("[AU] download is done, restart");
						FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.Download2", new object[0]));
						Application.DoEvents();
						FormHelper.Info_Close();
						BringToFront();
						MsgBox.Info(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.Restart", new object[0]));
						Application.Exit();
						PowerClass.AllowAll();
					}
					else
					{
						Vars.Log.Append("[AU] Download error!");
						FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.DownloadErr", new object[0]));
						Thread.Sleep(5000);
					}
				}
				else
				{
					Vars.Log.Append("[AU] no update, go back");
					FormHelper.Info_SetMessage(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.NoUpdate", new object[0]));
					AutoUpdate.CleanUp(Vars.AppTitle);
					Thread.Sleep(2000);
				}
			}
			catch (Exception ex)
			{
				// Any failure while checking or downloading is shown together with the exception
				// message.
				MsgBox.Error(Vars.Lang.GetString("TalroVel.Sync.mnuCheckNewVersion.Click.DownloadErr", new object[0]), ex.Message);
			}
			finally
			{
				// Runs on every path, including after Application.Exit, so the info window is
				// always closed.
				Application.DoEvents();
				FormHelper.Info_Close();
			}
		}

		private void mnuContextExternalGame_Click(object sender, EventArgs e)
		{
			// The toggle is written to the GameLaunch section and saved straight away.
			mnuContextExternalGame.Checked = !mnuContextExternalGame.Checked;
			Vars.CurrentCustomer.Ini.Write("GameLaunch", "UseExternalGame", mnuContextExternalGame.Checked);
			Vars.CurrentCustomer.Ini.Save();
		}

		private void mnuContextExternalSync_Click(object sender, EventArgs e)
		{
			mnuContextExternalSync.Checked = !mnuContextExternalSync.Checked;
			Vars.CurrentCustomer.Ini.Write("GameLaunch", "UseExternalSync", mnuContextExternalSync.Checked);
			Vars.CurrentCustomer.Ini.Save();
		}

		private void mnuContextScanUtilitiesOnStartup_Click(object sender, EventArgs e)
		{
			mnuContextScanUtilitiesOnStartup.Checked = !mnuContextScanUtilitiesOnStartup.Checked;
			// The new tick is stored under ScanUtilitiesOnStartup with true as the third argument.
			Settings.Set("ScanUtilitiesOnStartup", mnuContextScanUtilitiesOnStartup.Checked, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
