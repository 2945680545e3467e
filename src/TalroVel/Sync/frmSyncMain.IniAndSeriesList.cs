/*
 * Reads talrovel.ini and the user settings into the shared Vars fields, refreshes each customer's
 * series list from its server, and fills the customer combo box, the series list view and the
 * status labels of the main sync form. ReadIni runs first; it clamps the timeout and thread count
 * and normalises the base URL before any download code reads them. fetch_Serieslist pulls the
 * server lists, then applies the current customer's styling and calls UpdateServerProperties,
 * which settles the protocol, compression and thread menus before InfoBox writes the labels.
 * Choosing another customer in the combo box repeats that chain for the new customer and rebuilds
 * the series list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Net;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync
{
	public partial class frmSyncMain : Form
	{
		/// <summary>
		/// Checks if the provided port, which is in string format, is right. A right port number is a number from 1024 to 65535. It returns the port in number format if it's valid, and 0 if it isn't.
		/// </summary>
		/// <param name="sPort"></param>
		/// <returns></returns>
		private int CheckPort(string sPort)
		{
			// Because of the range test, "8080" returns 8080, while "80" fails it, shows the
			// localised error with the trimmed text and returns 0, so callers must treat 0 as
			// rejected.
			int port = Helper.ParseInt(sPort);
			if (port >= 1024 & port <= 65535)
				return port;
			MsgBox.Error(Vars.Lang.GetString("error_invalid_port", sPort.Trim()));
			return 0;
		}

		/// <summary>
		/// Reads all relevant parameters from talrovel.ini and does the preparations. Returns TRUE if all goes well.
		/// </summary>
		/// <param name="ini"></param>
		public bool ReadIni(IniFile ini)
		{
			Vars.Log.Append("TalroVel.ReadIni()");

			// A missing ini file closes the sync form and returns false, so nothing below runs.
			if (!ini.FileExists)
			{
				Vars.Log.Append($"TalroVel.ReadIni(): FILE {ini.Filename} DOES NOT EXIST!");
				MsgBox.Error(Vars.Lang.GetString("error_ini_file_not_found", ini.Filename));
				Vars.frmSync.Close();
				Vars.Log.Append("TalroVel.ReadIni(): COMPLETED.");
				return false;
			}
			else
			{
				Vars.Log.Append($"TalroVel.ReadIni(): FILE {ini.Filename} EXISTS!");
			}

			UpdateUI();

			// language of user's choice, otherwise the language of the setup
			if (Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_Language) != Vars.Lang.Language)
			{
				Settings.Set(Vars.SettingCategory.General, Vars.SettingName.General_Language, Vars.Lang.Language, true);
			}
			Vars.Log.Append("TalroVel.ReadIni(): MY.SETTINGS USES LANGUAGE " + Vars.Lang.Language);

			// Built once here, this suffix is later appended to the names of password-protected
			// series in FillSeriesBox.
			Vars.PassString = Vars.Lang.GetStringIf("login_info_on", true, "login_info_off", " 🔒");

			// HTTP BUSY RETRY TIMEOUT
			if (ini.ReadInt("advanced", "http_retry_timeout_ms") > 0)
			{
				// Values under 1000 are read as seconds, and the result is then clamped to
				// 10000–180000 ms: 30 becomes 30000, 5 becomes 5000 and is raised to 10000, 500000
				// is lowered to 180000. A value of zero or less leaves the previous
				// Vars.FTP_Timeout unchanged.
				int i = ini.ReadInt("advanced", "http_retry_timeout_ms");
				if (i < 1000)
					i *= 1000;
				if (i < 10000)
					i = 10000;
				if (i > 180000)
					i = 180000;
				Vars.FTP_Timeout = i;
			}
			// The effective timeout is written back and saved on every call, so the ini always
			// holds the clamped value even when the key was missing or out of range.
			ini.Write("advanced", "http_retry_timeout_ms", Vars.FTP_Timeout.ToString());
			ini.Save();
			Vars.Log.Append("TalroVel.ReadIni(): HTTP_RETRY_TIMEOUT_MS = " + Vars.FTP_Timeout);

			// HTTP BASE FOLDER
			Vars.WebSync_Base = Vars.WebSync_Domains[Vars.WebSync_Number] + Vars.WebSync_BaseFolder;
			if (ini.ReadString("advanced", "http_basefolder").ToString().Trim().Length > 0)
			{
				Vars.WebSync_Base = ini.ReadString("advanced", "http_basefolder").ToString().Trim().ToLowerInvariant();
				Vars.WebSync_Base = Vars.WebSync_Base.Replace('\\', '/');
				if (!Vars.WebSync_Base.StartsWith("http://") && !Vars.WebSync_Base.StartsWith("https://"))
				{
					Vars.WebSync_Base = "http://" + Vars.WebSync_Base;
				}
				if (!Vars.WebSync_Base.EndsWith("/"))
				{
					Vars.WebSync_Base += "/";
				}
				Vars.Log.Append("TalroVel.ReadIni(): HTTP_BASEFOLDER = " + Vars.WebSync_Base);
			}
			else
				Vars.Log.Append("TalroVel.ReadIni(): HTTP_BASEFOLDER NOT GIVEN");

			// AUTOLOAD OPTION
			Vars.IsAutoload = Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_UseAutoload);
			Vars.Log.Append("TalroVel.ReadIni(): MY.SETTINGS USES AUTOLOAD = " + (Vars.IsAutoload ? Vars.STR_YES : Vars.STR_NO));

			// HTTPS OPTION
			Vars.UseHTTP = Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_UseHTTP);
			Vars.Log.Append("TalroVel.ReadIni(): MY.SETTINGS USES HTTP = " + (Vars.UseHTTP ? Vars.STR_YES : Vars.STR_NO));

			// PREVIEW OPTION
			Vars.IsPreview = Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_UsePreview);
			Vars.Log.Append("TalroVel.ReadIni(): MY.SETTINGS PREVIEW FOR PATCH I INSTALL SCREEN = " + (Vars.IsPreview ? Vars.STR_YES : Vars.STR_NO));

			// THREADS
			Vars.NumThreads = Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_NumThreads);
			// An out-of-range count is replaced by the FTP maximum rather than by the nearest
			// limit; UpdateServerProperties later lowers it further when HTTP is in use.
			if (Vars.NumThreads < 1 | Vars.NumThreads > Vars.FtpMaxThreads)
			{
				Vars.NumThreads = Vars.FtpMaxThreads;
			}
			Vars.Log.Append("TalroVel.ReadIni(): MY.SETTINGS NUM_FTP_THREADS = " + Vars.NumThreads);

			// USE COMPRESSION WHEN DOWNLOADING
			Vars.UseCompression = Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_UseCompression);
			Vars.Log.Append("TalroVel.ReadIni(): MY.SETTINGS UseCompression = " + (Vars.UseCompression ? Vars.STR_YES : Vars.STR_NO));

			// VERIFY FILES AFTER DOWNLOAD
			Vars.VerifySync = Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_VerifySync);
			Vars.Log.Append("TalroVel.ReadIni(): MY.SETTINGS VerifySync = " + (Vars.VerifySync ? Vars.STR_YES : Vars.STR_NO));

			Helper.WriteLog(Vars.Lang.GetString("talrovel_using_ini_file", ini.Filename));
			Vars.frmSync.Text = Vars.AppCaption + " - " + Vars.gInfo.Title + " - " + Vars.CurrentCustomer.LeagueName;

			// The UI refresh and form initialisation are done here only when the program is not
			// starting up.
			if (!Vars.IsStartup)
			{
				UpdateUI();
				InitForm();
			}
			Vars.Log.Append("TalroVel.ReadIni(): COMPLETED.");
			return true;
		}

		/// <summary>
		/// Reads Serieslist.xml, retrieving the series' information and typecasting it to nicer C# objects for easy retrieval.
		/// </summary>
		/// <param name="ForceUpdate"></param>
		/// <returns></returns>
		private bool fetch_Serieslist(bool ForceUpdate, bool currentCustomerOnly = false)
		{
			Vars.Log.Append("TalroVel.fetch_Serieslist()");

			// The bar runs from 0 to 100 in equal steps, one per customer, rounded up: with 3
			// customers stepUp is 34, and Math.Min stops the third step at 100 instead of 102.
			// With no customers the loop is skipped and the bar is simply set to 100.
			progressTotal.Value = 0;
			progressTotal.Maximum = 100;
			int stepUp = 100;

			Helper.WriteLog("talrovel_update_serieslist_from_server");
			// Get all the Serieslist.xml files from the stated customers
			if (currentCustomerOnly && Vars.CurrentCustomer != null)
			{
				// When only the current customer is refreshed, the progress bar is not advanced.
				if (Vars.CurrentCustomer.UpdateFromServer(ForceUpdate) == CustomerInfo.UpdateStatus.ERROR_STOP)
				{
					// stop program
					Application.DoEvents();
					return false;
				}
			}
			else
			{
				if (Vars.listCustomers.Count > 0)
				{
					stepUp = (int)Math.Ceiling(100d / Vars.listCustomers.Count);
				}

				foreach (var kvp in Vars.listCustomers)
				{
				    // An ERROR_STOP from any customer returns false at once; the customers after
				    // it are not updated and the bar is left part-filled.
				    if (kvp.Value.UpdateFromServer(ForceUpdate) == CustomerInfo.UpdateStatus.ERROR_STOP)
				    {
				        // stop program
				        Application.DoEvents();
				        return false;
				    }

				    progressTotal.Value = Math.Min(progressTotal.Value + stepUp, 100);
				}

				progressTotal.Value = 100;
			}

			// update all things that are visually dependent on the selected customer
			if (Vars.CurrentCustomer != null)
			{
				// Styling and server properties are applied only after all downloads, so they
				// reflect the freshly fetched data of the current customer.
				Vars.CurrentCustomer.Styling.Apply();
				UpdateServerProperties();
			}

			Helper.WriteLog(Vars.Lang.GetString("talrovel_download_completed"), true);
			InfoBox();
			Application.DoEvents();

			Vars.Log.Append("TalroVel.fetch_Serieslist(): COMPLETED.");
			return true;
		}

		/// <summary>
		/// Manages the lblServer (gives out info on the chosen server) and lblDelete (gives out info on delete option).
		/// </summary>
		public void InfoBox()
		{
			// Set some default settings

			bool Delete = true;
			// The customer selected in the combo box takes precedence; Vars.CurrentCustomer is the
			// fallback. With neither, the delete option is shown as on.
			CustomerInfo currentCustomer = getSelectedCustomer();
			if (currentCustomer == null)
				currentCustomer = Vars.CurrentCustomer;

			// Write the correct content
			if (currentCustomer != null)
			{
				Delete = currentCustomer.RemoveUnusedFiles;
				lblServer.Text = Vars.Lang.GetString("talrovel_selected_server_is_server", currentCustomer.GetHostName(Vars.ForceMasterServer));
			}
			else
			{
				lblServer.Text = Vars.Lang.GetString("talrovel_update_serieslist_from_server");
			}

			lblDelete.Text = Vars.Lang.GetString("talrovel_delete_option_is_state", Delete ? Vars.Lang.GetString("general_use_on") : Vars.Lang.GetString("general_use_off"));
			// The font is replaced only when its italic state differs from the delete option
			// (italic means on), so repeated calls do not create a new Font each time.
			if (lblDelete.Font.Italic != Delete)
			{
				Font f;
				if (Delete)
					f = new Font(lblDelete.Font.FontFamily, lblDelete.Font.SizeInPoints, FontStyle.Italic);
				else
					f = new Font(lblDelete.Font.FontFamily, lblDelete.Font.SizeInPoints);
				lblDelete.Font = f;
			}

			lblPreview.Text = Vars.Lang.GetString("talrovel_preview_option_is_state", mnuPreview.Checked ? Vars.Lang.GetString("general_use_on") : Vars.Lang.GetString("general_use_off"));

			lblNumThreads.Text = Vars.Lang.GetString("talrovel_number_of_downloads_is_count", Vars.UseHTTP ? Vars.Lang.GetString("talrovel_number_of_downloads_is_http") : Vars.Lang.GetString("talrovel_number_of_downloads_is_ftp"), Vars.NumThreads);

			lblUseCompression.Text = Vars.Lang.GetString("talrovel_use_compression_state", Vars.UseCompression ? Vars.Lang.GetString("general_use_on") : Vars.Lang.GetString("general_use_off"));

			lblUseDediFilter.Text = "";
			// The DediFilter label stays empty unless the game reports that a dedicated server can
			// be started.
			if (Vars.gInfo.DediCanBeStarted)
				lblUseDediFilter.Text = "DediFilter: " + (Vars.UseDediFilter ? Vars.Lang.GetString("general_use_on") : Vars.Lang.GetString("general_use_off"));

			lblDebugMode.Text = mnuDebugMode.Checked ? (Vars.Lang.GetString("talrovel_output_is_log") + ": " + Vars.Lang.GetString("general_use_on")) : "";
		}

		/// <summary>
		/// Fills the customer box.
		/// </summary>
		private void FillCustomerBox()
		{
			Vars.Log.Append("TalroVel.FillCustomerBox()");

			cboCustomer.Items.Clear();
			int i = 0;

			// i tracks the index each customer gets in the combo, since Add appends in the same
			// order as the loop.
			foreach (var c in Vars.listCustomers.Values)
			{
				cboCustomer.Items.Add(c);
				if (Vars.CurrentCustomer == c)
				{
					// The current customer is force-refreshed from its server and selected;
					// setting SelectedIndex raises SelectedIndexChanged, so
					// cboCustomer_SelectedIndexChanged runs here.
					c.UpdateFromServer(true);
					cboCustomer.SelectedIndex = i;
					Helper.SetToolTip(tt, cboCustomer, c.ToString());
				}
				i += 1;
			}
		}

		/// <summary>
		/// Fills the series box, clearing it, and putting together all the series that are selected by the filter and available for the chosen customer.
		/// </summary>
		private void FillSeriesBox()
		{
			FillSeriesBox(true);
		}

		/// <summary>
		/// Fills the series box, clearing it, and putting together all the series that are selected by the filter and available for the chosen customer.
		/// </summary>
		/// <param name="PrintMessage">Whether the number of series selected should be outputted.</param>
		/// <remarks></remarks>
		private void FillSeriesBox(bool PrintMessage)
		{
			Vars.Log.Append("TalroVel.FillSeriesBox()");

			// The list is cleared before the customer check, so when no customer is selected it
			// stays empty and btnOK keeps its previous state.
			lstSeries.Items.Clear();
			CustomerInfo Customer = getSelectedCustomer();
			if (Customer == null)
			{
				return;
			}

			if (PrintMessage)
			{
				Helper.WriteLog("talrovel_update_serieslist_from_server");
			}

			if (PrintMessage)
			{
				Helper.WriteLog(Vars.Lang.GetString("talrovel_update_series_of_server", Customer.LeagueName));
			}

			// The flag is raised for the whole rebuild and lowered at the end; a read-only list is
			// made writable for the fill and locked again afterwards.
			bInitListSeries = true;
			bool IsReadOnly = blstSeries_ReadOnly;
			if (IsReadOnly)
			{
				lstSeries_ReadOnly(false);
			}

			foreach (var kvp in Customer.Series)
			{
				var sname = kvp.Value.Name;
				// The Steam marker takes precedence: a series with both Steam IDs and a password
				// gets only the Steam suffix.
				if (kvp.Value.SteamIDs.Count > 0)
				{
					sname += Vars.SteamString;
				}
				else if (kvp.Value.Password.Length > 0)
				{
					sname += Vars.PassString;
				}
				ListViewItem lvi = new ListViewItem(sname);
				lvi.Tag = kvp.Value.ID;
				lvi.ToolTipText = "";
				// Check default based on previously saved series selection (or based on default selection)
				if (Vars.Auto_Series.Length > 0)
				{
					// A command-line series name overrides the saved choice: the series is ticked
					// when its name matches case-insensitively or the value is "ALL". Otherwise
					// the tick comes from the "selected" key in section "series_<ID>" of the
					// customer ini.
					lvi.Checked = (kvp.Value.Name.ToUpperInvariant() == Vars.Auto_Series.ToUpperInvariant()) | Vars.Auto_Series.ToUpperInvariant() == "ALL"; // Only use commandline selection.
				}
				else
				{
					lvi.Checked = Customer.Ini.ReadBool("series_" + kvp.Value.ID.ToString(), "selected");
				}

				UpdateSeriesTooltip(Customer, kvp.Value, ref lvi);

				// Items are built and given tooltips before filtering; a series whose name fails
				// the wildcard filter is dropped here.
				if (Vars.SeriesFilter.Length == 0 || Helper.WildcardMatch(kvp.Value.Name, Vars.SeriesFilter))
				{
					lstSeries.Items.Add(lvi);
				}
			}

			if (Vars.SeriesFilter.Length > 0)
			{
				Vars.Log.Append($"TalroVel.FillSeriesBox(): Result of Filter: \"{Vars.SeriesFilter}\".");
				Helper.WriteLog(Vars.Lang.GetString("talrovel_update_list_with_matching_serieses", Vars.SeriesFilter));
				Helper.WriteLog(Vars.Lang.GetString("talrovel_update_number_of_series_in_list", lstSeries.Items.Count));
			}

			if (lstSeries.Items.Count > 0)
			{
				lstSeries.RedrawItems(0, lstSeries.Items.Count - 1, false);
				if (PrintMessage)
				{
					Helper.WriteLog(Vars.Lang.GetString("general_done"), false);
				}

				btnOK.Enabled = true;
			}
			else
			{
				// An empty list reports a problem only when no filter is set and the customer has
				// no series at all; an empty filter result just disables OK.
				if (Vars.SeriesFilter.Length == 0 && Customer.Series.Count == 0)
				{
					if (Vars.CurrentCustomer != null && Vars.CurrentCustomer.Error != "")
					{
						Helper.WriteLog(Vars.CurrentCustomer.Error, writetostd: false, bForce: true);
						MsgBox.Error(Vars.CurrentCustomer.Error);
					}
				    else if (!Vars.IsStartup)
				    {
				        Helper.WriteLog(Vars.Lang.GetString("talrovel_update_no_series_for_sim", Vars.gInfo.Sim), writetostd: false, bForce: true);
				    }
				}

				btnOK.Enabled = false;
			}
			if (IsReadOnly)
			{
				lstSeries_ReadOnly(true);
			}

			bInitListSeries = false;
			Vars.Log.Append("TalroVel.FillSeriesBox(): COMPLETED");
		}

		private void UpdateSeriesTooltip(CustomerInfo ci, SeriesInfo sInfo, ref ListViewItem item)
		{
			// DATE_ZERO stands for "no date": a client date of DATE_ZERO means the series has
			// never been recorded as synced, and the tooltip then omits that part.
			var clientDate = ci.Ini.ReadDateTime("series_" + sInfo.ID.ToString(), "lastupdate");
			var serverDate = sInfo.LastIndexed;

			item.ToolTipText = sInfo.Name;

			if (clientDate != Vars.DATE_ZERO)
				item.ToolTipText += ": " + Vars.Lang.GetString("talrovel_update_series_of_server_lastclientupd", Helper.FormatDateTime(clientDate));
			if (serverDate != Vars.DATE_ZERO)
				item.ToolTipText += ": " + Vars.Lang.GetString("talrovel_update_series_of_server_lasttime", Helper.FormatDateTime(serverDate));
			// A series counts as having an update when the client has a recorded date that differs
			// from the server's LastIndexed date. It then gets the marker prefix and a bold font,
			// bold italic while a filter is active, and a never-synced series is never marked.
			if (clientDate != Vars.DATE_ZERO && clientDate != serverDate)
			{
				item.Text = Vars.ContentUpdateAvailableMarker + " " + item.Text;
				item.ToolTipText = Vars.Lang.GetString("talrovel_new_series_update_available") + ": " + item.ToolTipText;

				Font f = new Font(item.Font.FontFamily, item.Font.SizeInPoints, (FontStyle)((Vars.SeriesFilter.Length > 0) ? FontStyle.Italic | FontStyle.Bold : FontStyle.Bold));
				item.Font = f;
			}
			else if (Vars.SeriesFilter.Length > 0)
			{
				Font f = new Font(item.Font.FontFamily, item.Font.SizeInPoints, FontStyle.Italic);
				item.Font = f;
			}
		}

		/// <summary>
		/// Vars.UseHTTP may be switched here, so the thread cap, menus and labels below are always
		/// derived from the protocol finally chosen.
		/// </summary>
		private void UpdateServerProperties()
		{
			// compression

			mnuCompression.Enabled = (Vars.UseHTTP && Vars.CurrentCustomer.CanHTTPCompressed);
			mnuCompression.Checked = mnuCompression.Enabled && Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_UseCompression);

			// ForceMasterServer enables all three connection types regardless of what the customer
			// supports.
			if(Vars.ForceMasterServer)
			{
				mnuConnectionHTTP.Enabled = true;
				mnuConnectionFTP.Enabled = true;
				mnuConnectionFTPActive.Enabled = true;
			}
			else 
			{
				if (Vars.CurrentCustomer == null)
					Vars.CurrentCustomer = getSelectedCustomer();

				mnuConnectionHTTP.Enabled = Vars.CurrentCustomer.CanHTTP;
				mnuConnectionFTP.Enabled = Vars.CurrentCustomer.CanFTP;
				mnuConnectionFTPActive.Enabled = mnuConnectionFTP.Enabled;
			}

			// preselect the other connection type if the chosen one is not available
			if (Vars.UseHTTP && !mnuConnectionHTTP.Enabled)
			{
				Vars.UseHTTP = false;
			}
			else if (!Vars.UseHTTP && !mnuConnectionFTP.Enabled)
			{
				Vars.UseHTTP = true;
			}

			// tick the correct option
			mnuConnectionFTP.Checked = !Vars.UseHTTP && !Vars.FTP_Active;
			mnuConnectionFTPActive.Checked = !Vars.UseHTTP && Vars.FTP_Active;
			mnuConnectionHTTP.Checked = Vars.UseHTTP;

			// The thread count is capped by the maximum of the active protocol before
			// InitDownloadMenu runs, so the ticked item matches the value actually used.
			Vars.NumThreads = Math.Min(Vars.NumThreads, (Vars.UseHTTP ? Vars.HttpMaxThreads : Vars.FtpMaxThreads));
			InitDownloadMenu();
			InitProgressBars();

			mnuCompression_UpdateUI();
			InfoBox();
		}

		internal void InitDownloadMenu()
		{
			// The 3- and 4-download options are available only for FTP. A thread count outside 1–4
			// leaves no item ticked.
			mnuDownload3.Enabled = !Vars.UseHTTP;
			mnuDownload4.Enabled = !Vars.UseHTTP;
			mnuDownload1.Checked = (Vars.NumThreads == 1);
			mnuDownload2.Checked = (Vars.NumThreads == 2);
			mnuDownload3.Checked = (Vars.NumThreads == 3);
			mnuDownload4.Checked = (Vars.NumThreads == 4);
		}

		private void mnuCompression_UpdateUI()
		{
			// Compression can be enabled only over HTTP on a customer that supports compressed
			// HTTP, and it is ticked only when it is enabled and the user setting is on.
			Vars.frmSync.mnuCompression.Enabled = Vars.UseHTTP && Vars.CurrentCustomer.CanHTTPCompressed;
			Vars.frmSync.mnuCompression.Checked = Vars.frmSync.mnuCompression.Enabled && Settings.Get(Vars.SettingCategory.General, Vars.SettingName.General_UseCompression);
		}

		private void cboCustomer_SelectedIndexChanged(object sender, EventArgs e)
		{
			// While the combo is read-only, a selection change does not switch customers; ReadIni
			// is rerun with the value stored as the last selected customer.
			if (bcboCustomer_ReadOnly)
			{
				ReadIni(Settings.Get(Vars.SettingCategory.LastSelected, Vars.SettingName.LastSelected_Customer));
				Helper.SetToolTip(tt, cboCustomer, Vars.CurrentCustomer.ToString());
			}
			else if (!Vars.IsStartup)
			{
				CustomerInfo newCustomer = getSelectedCustomer();
				if (newCustomer == null)
					return;

				// The choice is saved before the switch so the same customer is stored as the last
				// selection for the next run.
				Settings.Set(Vars.SettingCategory.LastSelected, Vars.SettingName.LastSelected_Customer, newCustomer.IniName, true);
				setCustomer(newCustomer);

				Vars.frmSync.Text = Vars.AppCaption + " - " + Vars.gInfo.Title + " - " + Vars.CurrentCustomer.LeagueName;
				// The order matters: the new customer is refreshed and styled first, then
				// UpdateServerProperties fixes protocol and threads before the series list and
				// labels are rebuilt from that state.
				Vars.CurrentCustomer.UpdateFromServer();
				Vars.CurrentCustomer.Styling.Apply();

				UpdateServerProperties();
				FillSeriesBox();
				Helper.SetToolTip(tt, cboCustomer, Vars.CurrentCustomer.ToString());
				InfoBox();
				InitContextGame();

				if (Vars.CurrentCustomer.Announcements)
				{
					List<ViewerInfo> vi = new List<ViewerInfo>();
					// For customers with announcements, a single announcement entry is opened in
					// the viewer.
					vi.Add(new ViewerInfo(0, "", HttpUrlBuilder.GetAnnouncementUri(), ViewerInfo.ViewerInfoType.Announcement));
					ShowViewer(vi);
				}
			}
		}

		private void btnShowLog_Click(object sender, EventArgs e)
		{
			// The button caption names the action the next click performs: "hide" while the log is
			// shown, "show" while it is hidden.
			lstLog.Visible = !lstLog.Visible;

			if (lstLog.Visible)
				btnShowLog.Text = Vars.Lang.GetString("general_hide_log");
			else
				btnShowLog.Text = Vars.Lang.GetString("general_show_log");
		}
	}
}
