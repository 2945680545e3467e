/*
 * Sets up the main sync form from saved settings and shared Sync.Vars state, rebuilds the game
 * button's context menus, and shows transfer progress and statistics. InitForm checks menu items,
 * chooses the connection type, caps the thread count and then calls the init helpers. It clears
 * IsStartup only at the very end. Progress flows from per-slot byte counters in Sync.Vars through
 * UpdateProgress into CalcStats, which works out speed and remaining time. AsyncWriteLog empties
 * the queued messages before it refreshes progress. Cancel and form closing both set the shared
 * IsAppOpen and IsUserStopped flags.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TalroVel
{
	public partial class frmSyncMain : System.Windows.Forms.Form
	{
		private void InitForm()
		{
			lstLog.Columns[0].Width = lstLog.Width - 20;
			
			mnuLangCustom.Enabled = Sync.Vars.Lang.LanguageExists(h.dh.akn());
			mnuLang_SetSelected();
			
			mnuAutoload.Checked = Sync.Vars.IsAutoload;
			mnuPreview.Checked = Sync.Vars.IsPreview;
			
			// Http takes precedence over FtpActive, and FtpPassive is the fallback when neither
			// setting is true; the three menu checks below are read back from Sync.Vars after this
			// choice.
			if ((bool)Sync.Utils.Settings.Get(SettingKey.UseConnectionHttp))
			{
				Sync.Vars.UseConnectionType = Sync.Vars.ConnectionType.Http;
			}
			else if ((bool)Sync.Utils.Settings.Get(SettingKey.UseConnectionFtpActive))
			{
				Sync.Vars.UseConnectionType = Sync.Vars.ConnectionType.FtpActive;
			}
			else
			{
				Sync.Vars.UseConnectionType = Sync.Vars.ConnectionType.FtpPassive;
			}
			mnuConnectionFTP.Checked = Sync.Vars.UseFTP_Passive;
			mnuConnectionFTPActive.Checked = Sync.Vars.UseFTP_Active;
			mnuConnectionHTTP.Checked = Sync.Vars.UseHTTP;
			
			// The saved thread count is clamped to GetMaxThreads; for example, a saved 8 with a
			// maximum of 4 gives 4.
			Sync.Vars.NumThreads = (int)Math.Min(Sync.Utils.Settings.Get(SettingKey.SelectedThreads), Sync.Vars.GetMaxThreads());
			InitProgressBars();
			
			InitDownloadMenu();
			
			Set_mnuReadOnly((Sync.Net.NetHelper.ReadOnlyModes)Sync.Utils.Settings.Get(SettingKey.ReadonlyMode));
			Sync.Vars.ForceChecksums = Sync.Utils.Settings.Get(SettingKey.ForceChecksums);
			
			mnuMainServer.Checked = Sync.Vars.ForceMasterServer;
			mnuDebugMode.Checked = Sync.Vars.Log.IsDebugging;
			// Compression shows as checked only when its menu item is enabled and the flag is set.
			mnuCompression.Checked = mnuCompression.Enabled && Sync.Vars.UseCompression;
			mnuForceChecksums.Checked = Sync.Vars.ForceChecksums;
			
			mnuDedicatedServerMode.Checked = Sync.Vars.UseDediFilter;
			
			lblStaging.Visible = Sync.Vars.UseStaging;
			
			InitContextExternal();
			InitContextGame();
			
			InfoBox();
			
			// Startup is marked finished only after every menu and panel has been initialised.
			Sync.Vars.IsStartup = false;
			Application.DoEvents();
		}
		
		/// <summary>
		/// Enables each external-program menu only when programs of that kind exist. Its checked
		/// state comes from the customer ini EXTERNALS section and defaults to true when the key is
		/// missing.
		/// </summary>
		private void InitContextExternal()
		{
			mnuContextExternalGame.Enabled = Sync.Vars.Externals.HasGamePrograms();
			mnuContextExternalSync.Enabled = Sync.Vars.Externals.HasSyncPrograms();
			
			mnuContextScanUtilitiesOnStartup.Checked = Sync.Utils.Settings.Get(SettingKey.ScanUtilitiesOnStartup, true);
			
			if (Sync.Vars.CurrentCustomer.Ini.KeyExists("EXTERNALS", "game_enabled"))
			{
				mnuContextExternalGame.Checked = Sync.Vars.CurrentCustomer.Ini.ReadBool("EXTERNALS", "game_enabled");
			}
			else
			{
				mnuContextExternalGame.Checked = true;
			}
			
			if (Sync.Vars.CurrentCustomer.Ini.KeyExists("EXTERNALS", "sync_enabled"))
			{
				mnuContextExternalSync.Checked = Sync.Vars.CurrentCustomer.Ini.ReadBool("EXTERNALS", "sync_enabled");
			}
			else
			{
				mnuContextExternalSync.Checked = true;
			}
		}
		
		/// <summary>
		/// Rebuilds the profile, option and join dropdowns from gInfo and the customer ini. useDedi
		/// is true only when the dedicated filter is on and a dedicated server can be started, and
		/// it decides which options are listed.
		/// </summary>
		private void InitContextGame()
		{
			var useDedi = Sync.Vars.UseDediFilter && Sync.Vars.gInfo.DediCanBeStarted;
			
			// The menu is detached first, so with no profiles, options or servers the start button
			// ends up with no context menu.
			btnStartGame.Menu = null;
			mnuContextGameProfile.DropDownItems.Clear();
			mnuContextGameProfile.Visible = false;
			if (Sync.Vars.gInfo.Profiles.Count > 0)
			{
				var currProfile = Sync.Vars.CurrentCustomer.Ini.ReadString(h.dh.aky() + Sync.Vars.gInfo.Sim, h.dh.aui());
				
				mnuContextGameProfile.Visible = true;
				foreach (var profileName in Sync.Vars.gInfo.Profiles.Keys)
				{
					var dditem = new ToolStripMenuItem(profileName);
					dditem.Tag = new Sync.Game.GameContextTag(h.dh.ala(), profileName);
					dditem.Click += mnuContextGame_Click;
					// A lone profile is always checked, even if the stored profile name differs.
					if ((currProfile == profileName) || (Sync.Vars.gInfo.Profiles.Count == 1))
					{
						dditem.Checked = true;
					}
					mnuContextGameProfile.DropDownItems.Add(dditem);
				}
				btnStartGame.Menu = contextGame;
			}
			
			mnuContextGameOption.DropDownItems.Clear();
			mnuContextGameOption.Visible = false;
			if (Sync.Vars.gInfo.Options.Count > 0)
			{
				foreach (var curoption in Sync.Vars.gInfo.Options)
				{
					// Options of type Both are always listed, Server ones only when useDedi is
					// true, and Client ones only when it is false; with useDedi false, Both and
					// Client options appear.
					if ((curoption.Value.Type == Sync.Game.GameOptionInfo.InfoType.Both) || (useDedi && (curoption.Value.Type == Sync.Game.GameOptionInfo.InfoType.Server) || (!useDedi && (curoption.Value.Type == Sync.Game.GameOptionInfo.InfoType.Client))))
					{
						var dditem = new ToolStripMenuItem(curoption.Value.Name);
						dditem.Tag = new Sync.Game.GameContextTag(h.dh.alb(), curoption.Key);
						dditem.Click += mnuContextGame_Click;
						dditem.Checked = Sync.Vars.CurrentCustomer.Ini.ReadBool(h.dh.aky() + Sync.Vars.gInfo.Sim, h.dh.alc() + curoption.Key);
						mnuContextGameOption.DropDownItems.Add(dditem);
					}
				}
				// The options submenu stays hidden when the filter left no items, even though the
				// context menu is still attached below.
				mnuContextGameOption.Visible = mnuContextGameOption.DropDownItems.Count > 0;
				btnStartGame.Menu = contextGame;
			}
			
			mnuContextGameJoin.DropDownItems.Clear();
			mnuContextGameJoin.Visible = false;
			var dedis = Sync.Vars.CurrentCustomer.GetDediServersBySim(Sync.Vars.gInfo);
			if (dedis.Count > 0)
			{
				var currDedi = Sync.Vars.CurrentCustomer.Ini.ReadString(h.dh.aky() + Sync.Vars.gInfo.Sim, h.dh.auj());
				
				mnuContextGameJoin.Visible = true;
				
				// The first join entry means not joining, and its tag name is "disabled". It is
				// checked when the stored value is "disabled" in any letter case, or blank. The
				// server password item is enabled only when a server is stored instead.
				var dditem = new ToolStripMenuItem(Sync.Vars.Lang.GetString("NotJoinServer"));
				dditem.Tag = new Sync.Game.GameContextTag(h.dh.alf(), "disabled");
				dditem.Click += mnuContextGame_Click;
				if (currDedi.ToLowerInvariant().Equals("disabled") || (currDedi.Trim().Length == 0))
				{
					dditem.Checked = true;
				}
				mnuContextGameSetServerPassword.Enabled = !dditem.Checked;
				mnuContextGameJoin.DropDownItems.Add(dditem);
				
				foreach (var dedi in dedis.Values)
				{
					// One entry is added for each dedicated server and each of its series IDs, and
					// IDs with no series info are skipped. An entry is checked, and its text
					// becomes the button caption, when the dedicated server's name exactly matches
					// the stored value.
					foreach (var seriesid in dedi.SeriesIDs)
					{
						var serinfo = Sync.Vars.CurrentCustomer.GetSeriesInfoByID(seriesid);
						if (serinfo != null)
						{
							var usetext = serinfo.Name + " - " + dedi.Name;
							dditem = new ToolStripMenuItem(dedi.ToString() + ", ID: " + serinfo.ID.ToString());
							dditem.Tag = new Sync.Game.GameContextTag(h.dh.alf(), dedi.Name);
							dditem.Text = usetext;
							dditem.Click += mnuContextGame_Click;
							if (((Sync.Game.GameContextTag)dditem.Tag).Name == currDedi)
							{
								dditem.Checked = true;
								btnStartGame_SetCaption(usetext);
							}
							mnuContextGameJoin.DropDownItems.Add(dditem);
						}
					}
				}
				btnStartGame.Menu = contextGame;
			}
			else
			{
				// With no dedicated servers for this sim, the button caption is cleared.
				btnStartGame_SetCaption(string.Empty);
			}
			
			mnuContextGameSetServerPassword.Visible = false;
			// The password item is shown only with useDedi, at least one profile, and a non-empty
			// MultiplayerFile on the first profile.
			if (useDedi && Sync.Vars.gInfo.Profiles.Count > 0 && Sync.Vars.gInfo.Profiles.Values.First().MultiplayerFile != string.Empty)
			{
				mnuContextGameSetServerPassword.Visible = useDedi;
			}
		}
		
		/// <summary>
		/// Clears both stop flags and forces a server refresh, then fetches the series list and
		/// refreshes the UI while IsRunning is set. Buttons are disabled for that span.
		/// </summary>
		private void btnGetSeries_Click(object sender, System.EventArgs e)
		{
			Sync.Vars.Log.Append("CLICK: Updating series list");
			Sync.Vars.IsUserStopped = false;
			Sync.Vars.IsErrorStopped = false;
			Sync.Vars.ForceServerRefresh = true;
			DisableButtons();
			
			Sync.Vars.IsRunning = true;
			FetchSerieslist(true, true, false);
			FillSeriesBox(true);
			InitContextGame();
			InfoBox();
			ResetProgress();
			Sync.Vars.IsRunning = false;
			EnableButtons();
		}
		
		private void UpdateProgress()
		{
			// Five slots, where slot 0 is unused and slots 1 to 4 feed the four single bars; slots
			// with no known size stay 0. Example: 300 of 1200 bytes gives 25.
			var percentage = new System.Collections.Generic.List<int>(new int[5]);
			long transfAsync = 0;
			var percAll = 0;
			for (var idx = 1; idx <= Sync.Vars.NumThreads; idx++)
			{
				// Slots 1 to NumThreads are read, and slot 0 is never read. The Count check keeps
				// idx inside the size list.
				if ((Sync.Vars.listAsyncFilesize.Count > idx) && (Sync.Vars.listAsyncFilesize[idx] > 0))
				{
					transfAsync += Sync.Vars.listAsyncFilesizeTransferred[idx];
					percentage[idx] = (int)(Sync.Vars.listAsyncFilesizeTransferred[idx] * 100 / Sync.Vars.listAsyncFilesize[idx]);
					// Transferred counts above the file size are capped at 100 percent.
					if (Sync.Vars.listAsyncFilesizeTransferred[idx] > Sync.Vars.listAsyncFilesize[idx])
					{
						percentage[idx] = 100;
					}
				}
			}
			
			if (Sync.Vars.TotalFileSize > 0)
			{
				// The overall value is the unzipped bytes plus in-flight async bytes over
				// TotalFileSize; for example, 500 + 250 of 1000 gives 75.
				percAll = (int)((Sync.Vars.TransUnzip + transfAsync) * 100 / Sync.Vars.TotalFileSize);
				if (Sync.Vars.TransUnzip + transfAsync >= Sync.Vars.TotalFileSize)
				{
					percAll = 100;
				}
			}
			
			// ProgressBar.Value must lie within Minimum and Maximum, so Maximum is raised first
			// when needed; the maximums only ever grow here.
			if (progressSingle1.Maximum < percentage[1])
			{
				progressSingle1.Maximum = percentage[1];
			}
			if (progressSingle2.Maximum < percentage[2])
			{
				progressSingle2.Maximum = percentage[2];
			}
			if (progressSingle3.Maximum < percentage[3])
			{
				progressSingle3.Maximum = percentage[3];
			}
			if (progressSingle4.Maximum < percentage[4])
			{
				progressSingle4.Maximum = percentage[4];
			}
			if (progressTotal.Maximum < percAll)
			{
				progressTotal.Maximum = percAll;
			}
			
			progressSingle1.Value = percentage[1];
			progressSingle2.Value = percentage[2];
			progressSingle3.Value = percentage[3];
			progressSingle4.Value = percentage[4];
			progressTotal.Value = percAll;
			
			progressSingle1.Update();
			progressSingle2.Update();
			progressSingle3.Update();
			progressSingle4.Update();
			progressTotal.Update();
			
			// Stats use Transferred plus the async bytes, while percAll above uses TransUnzip.
			CalcStats(Sync.Vars.Transferred + transfAsync, Sync.Vars.TotalFileSize);
		}
		
		private void ResetProgress()
		{
			lblTotal.Text = "Total: " + Sync.Utils.Helper.FormatFilesize(0);
			progressTotal.Value = 0;
			lblSingle.Text = string.Empty;
			progressSingle1.Value = 0;
			progressSingle2.Value = 0;
			progressSingle3.Value = 0;
			progressSingle4.Value = 0;
			
			Application.DoEvents();
		}
		
		/// <summary>
		/// Empties the message queue. The first character of each message is a marker: a leading
		/// "-" asks for a one-line write, and the first character is dropped either way. A message
		/// that throws, such as an empty string at Substring(1), is skipped.
		/// </summary>
		public void AsyncWriteLog()
		{
			while (Sync.Vars.listAsyncMsg.Count > 0)
			{
				var tmpmsg = Sync.Vars.listAsyncMsg.Dequeue();
				try
				{
					var onlyOneLine = tmpmsg.StartsWith("-");
					tmpmsg = tmpmsg.Substring(1);
					Sync.Utils.Helper.WriteLog(tmpmsg, false, onlyOneLine);
				}
				catch
				{
				}
			}
			UpdateProgress();
			Application.DoEvents();
		}
		
		/// <summary>
		/// Marks the app closed and user-stopped, closes a connected FTP session with any error
		/// ignored, then closes the form, which sets the same flags again in FormClosing.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Sync.Vars.IsAppOpen = false;
			Sync.Vars.IsUserStopped = true;
			Sync.Vars.Log.Append("CLICK: Abort program");
			
			try
			{
				if (Sync.Vars.ftp.IsConnected)
				{
					Sync.Utils.Helper.WriteLog(Sync.Vars.Lang.GetString("LogClosed"), true, true);
					Sync.Vars.Log.Append(Sync.Vars.Lang.GetString("LogClosed"));
					Sync.Vars.ftp.Close(true);
					Application.DoEvents();
				}
			}
			catch
			{
			}
			
			Close();
		}
		
		private void CalcStats(long l_Transferred, long l_TotalBytes)
		{
			var currentticks = Sync.Vars.StartTime.Elapsed.Ticks;
			var diff = DateTime.Now - Sync.Vars.SpeedTimer;
			// Speed is sampled at most every 500 ms as whole KB since the last sample divided by
			// seconds; 512000 new bytes after 0.5 s gives 1000. The label shows the mean of every
			// value held in _FiFoSpeed.
			if (diff.TotalMilliseconds >= 500)
			{
				// Geschwindigkeit
				var tmp = (l_Transferred - Sync.Vars.SpeedBytes) / 1024;
				Sync.Vars.SpeedBytes = l_Transferred;
				Sync.Vars.SpeedTimer = DateTime.Now;
				
				_FiFoSpeed.Add(tmp / diff.TotalSeconds);
				
				double sum = 0;
				foreach (var dbl in _FiFoSpeed)
				{
					sum += dbl;
				}
				_AvgSpeed = sum / _FiFoSpeed.Count;
				
				lblTransSpeed.Text = "Speed: " + string.Format(" {0} Kb/s", _AvgSpeed);
				lblTransSpeed.Update();
			}
			
			// Remaining size and time are computed only with a positive total and elapsed time,
			// which keeps the divisions below off zero.
			if (l_TotalBytes > 0 && currentticks > 0)
			{
				// Prozent bei Rarchive ermitteln
				var compressratio = 0D;
				if (Sync.Vars.TransUnzip > 0)
				{
					// Example: Transferred 400 against TransUnzip 1000 gives 60, negated below to
					// -60. The format's negative section "0.0" has no sign, so the label shows
					// 60.0.
					compressratio = 100 - (double)Sync.Vars.Transferred / Sync.Vars.TransUnzip * 100;
				}
				
				lblSizeTransferred.Text = Sync.Utils.Helper.FormatFilesize(l_Transferred);
				lblSizeTransferred.Update();
				
				var tmpInt64 = l_TotalBytes;
				compressratio *= -1;
				if (Sync.Vars.UseCompression)
				{
					lblSizeUnzip.Text = string.Format("Size Unzipped: {0} ({1}%)", Sync.Utils.Helper.FormatFilesize(Sync.Vars.TransUnzip), compressratio.ToString("#0.0#;0.0;0.0"));
					// Remaining size subtracts the unzipped count with compression on, and the
					// transferred count without it.
					tmpInt64 -= Sync.Vars.TransUnzip;
				}
				else
				{
					tmpInt64 -= Sync.Vars.Transferred;
				}
				lblSizeRemaining.Text = Sync.Utils.Helper.FormatFilesize(tmpInt64);
				lblSizeRemaining.Update();
				
				// Elapsed time is taken in TimeSpan ticks (100 ns each), so this is bytes per
				// TimeSpan tick scaled by 10,000.
				var speedcmp = l_Transferred * 10000L / currentticks; // in ticks!
				if (Sync.Vars.UseCompression && Sync.Vars.TransUnzip > 0)
				{
					speedcmp = Sync.Vars.TransUnzip * 10000L / currentticks;
				}
				// A floor of 1 keeps the remaining-time division defined when almost nothing has
				// moved yet.
				if (speedcmp < 1)
				{
					speedcmp = 1;
				}
				// Gives remaining TimeSpan ticks. Example: 10 s elapsed is 100,000,000 ticks;
				// 1,000,000 bytes then gives speedcmp 100, and 1,000,000 bytes left gives 1e8
				// ticks, or 10 s.
				var timeremaining = (l_TotalBytes - Sync.Vars.TransUnzip) * 10000L / speedcmp;
				if (timeremaining < 0)
				{
					timeremaining = 0;
				}
				var timerem = new TimeSpan(timeremaining);
				// Whole hours come from TotalHours, so days fold into the hour count, and the hour
				// part appears only from one full hour on.
				if (Math.Floor(timerem.TotalHours) > 0)
				{
					lblTimeRemaining.Text = string.Format("{0}h {1}m {2}s", Math.Floor(timerem.TotalHours), timerem.Minutes, timerem.Seconds);
				}
				else
				{
					lblTimeRemaining.Text = string.Format("{0}m {1}s", timerem.Minutes, timerem.Seconds);
				}
				lblTimeRemaining.Update();
			}
		}
		
		/// <summary>
		/// Puts a dash placeholder in every statistics label.
		/// </summary>
		private void ResetStats()
		{
			lblTotalFiles.Text = "-";
			lblFilesTransferred.Text = "-";
			lblFilesUnzip.Text = "-";
			lblFilesRemaining.Text = "-";
			lblTotalSize.Text = "-";
			lblSizeTransferred.Text = "-";
			lblSizeUnzip.Text = "-";
			lblSizeRemaining.Text = "-";
			lblTransSpeed.Text = "-";
			lblTimeRemaining.Text = "-";
		}
		
		/// <summary>
		/// Closing by any route sets the same shared stop flags as the cancel button.
		/// </summary>
		private void frmSyncMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			Sync.Vars.IsAppOpen = false;
			Sync.Vars.IsUserStopped = true;
		}
		
		/// <summary>
		/// Opens the company link with the shell, and any failure to start it is ignored.
		/// </summary>
		private void lblLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(Sync.Vars.AppCompanyLink);
			}
			catch
			{
			}
		}
	}
}
