/*
 * Loads program configuration from an ini file and the settings store into the shared Vars
 * members, refreshes customer data from the servers, and fills the customer combo box and the
 * series list of the main sync form. ReadIni normalizes the FTP timeout and the web base address
 * before reading the user settings. fetch_Serieslist updates one or all customers while advancing
 * the progress bar, then applies the current customer's styling and calls UpdateServerProperties.
 * UpdateServerProperties matches the transport choice to what the customer offers and refreshes
 * the menus and the InfoBox labels. A change of customer in the combo box runs the same chain
 * again and then refills the series list through FillSeriesBox and UpdateSeriesTooltip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;
using Sync.Customer;
using Sync.Net;
using Sync.Series;
using Sync.Utils;
using static Sync.Utils.MsgBox;

namespace Sync
{
    public partial class frmSyncMain : Form
    {      
        /// <summary>
        /// Returns false and closes the main form when the ini file is missing; otherwise it fills
        /// Vars and returns true. UpdateUI runs right after the file check, and runs again together
        /// with InitForm only outside startup.
        /// </summary>
        public bool ReadIni(IniFile ini)
        {
            Vars.Log.Append("[frmSyncMain.ReadIni]");

            if (!ini.FileExists) {
				Vars.Log.Append("> '" + ini.Filename + "' not found!");
				Error(Vars.Lang.GetString("FileNotFound", ini.Filename));
				Vars.frmSync.Close();
				Vars.Log.Append("[/frmSyncMain.ReadIni]");
				return false;
			}

			Vars.Log.Append("> '" + ini.Filename + "' found!");
            UpdateUI();

			// Keeps the stored display_language in step with the language actually loaded.
			if(Settings.Get("display_language") != Vars.Lang.Language)
            {
                Settings.Set("display_language", Vars.Lang.Language, true);
            }
                            
            //- LOAD LANGUAGE

            Vars.Log.Append("> Language = " + Vars.Lang.Language);
            // PassString is the suffix that FillSeriesBox appends to the titles of
            // password-protected series.
            Vars.PassString = Vars.Lang.GetStringIf(Vars.Lang.GetNull(), true, "Password", "");

			//- LOAD FTP
			if (ini.ReadInt("FTP", "timeout") > 0) {
                // Timeout is now in seconds
				int temp_Timeout = ini.ReadInt("FTP", "timeout");

				// A value below 1000 is read as seconds and scaled to ms: 5 becomes 5000 and is
				// then raised to the 10000 floor, while 30 becomes 30000 and is kept. A value such
				// as 1500 stays as ms and is also raised to 10000.
				if (temp_Timeout < 1000) { // Someone set ms instead of s? 5000 Default in ini
					temp_Timeout *= 1000;
				}

                if (temp_Timeout < 10000) { // Min Timeout (Bei Formel Games)
                    temp_Timeout = 10000;
                }

                // Upper clamp in ms: 300 becomes 300000 and is cut to 180000.
                if (temp_Timeout > 180000) { // Max Is 3 Minutes
                    temp_Timeout = 180000;
                }


				Vars.FTP_Timeout = temp_Timeout;
            }
            // Written back even when the ini value was zero or missing, so the file then holds the
            // timeout in effect, which is the Vars default in that case.
            ini.Write("FTP", "timeout", Vars.FTP_Timeout.ToString());
            ini.Save();

            Vars.Log.Append("> FTP_Timeout in ms = " + Vars.FTP_Timeout.ToString());

			//- LOAD WEBSERVER
            Vars.WebSync_Base = Vars.WebSync_Domains[ Vars.WebSync_Number ] + Vars.WebSync_BaseFolder;

			if (ini.ReadString("FTP", "base_folder").ToString().Trim().Length > 0) {
				Vars.WebSync_Base = ini.ReadString("FTP", "base_folder").ToString().Trim();
				Vars.WebSync_Base = Vars.WebSync_Base.Replace('\\', '/');

                if (!Vars.WebSync_Base.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !Vars.WebSync_Base.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    Vars.WebSync_Base = "http://" + Vars.WebSync_Base;
                }

				if (!Vars.WebSync_Base.EndsWith("/"))
                {
                    Vars.WebSync_Base += @"/";
                }                

                Vars.Log.Append("> base_folder = " + Vars.WebSync_Base);
			}
            else
            {
                Vars.Log.Append("> 'base_folder' Not Found in TalroVel.ini");
            }

            //- LOAD SETTINGS
            Vars.IsAutoload = Settings.Get("minimized");
			Vars.Log.Append("> Autoload = " + (Vars.IsAutoload ? "enabled" : "disabled"));
			Vars.UseHTTP = Settings.Get("http");
			Vars.Log.Append("> HTTP = " + (Vars.UseHTTP ? "enabled" : "disabled"));
			Vars.IsPreview = Settings.Get("preview");
			Vars.Log.Append("> Preview = " + (Vars.IsPreview ? "enabled" : "disabled"));
            
			// A thread count outside 1..FtpMaxThreads falls back to FtpMaxThreads. The lower HTTP
			// limit is applied later, in UpdateServerProperties.
			Vars.NumThreads = Settings.Get("threads");
			if(Vars.NumThreads < 1 || Vars.NumThreads > Vars.FtpMaxThreads) {
				Vars.NumThreads = Vars.FtpMaxThreads;
			}
			Vars.Log.Append("> NumThreads = " + Vars.NumThreads.ToString());

			Vars.UseCompression = Settings.Get("compression");
			Vars.Log.Append("> Compression = " + (Vars.UseCompression ? "enabled" : "disabled"));

			Vars.VerifySync = Settings.Get("verify_sync");
			Vars.Log.Append("> Verify_Sync = " + (Vars.VerifySync ? "enabled" : "disabled"));

			//- SET FORM TITLE
            Helper.WriteLog(string.Format("Reading config file '{0}'", ini.Filename));
            // Reads CurrentCustomer.LeagueName, so a current customer must exist before ReadIni
            // gets here.
            Vars.frmSync.Text = Vars.AppCaption + " - " + Vars.gInfo.Title + " - " + Vars.CurrentCustomer.LeagueName;

            //- UPDATE UI
            if (!Vars.IsStartup)
            {
                UpdateUI();
                InitForm();
            }

            Vars.Log.Append("[/frmSyncMain.ReadIni]");
            return true;
        }

		/// <summary>
		/// Returns false as soon as any customer update reports ERROR_STOP. The progress bar is
		/// then left part-filled, and styling, UpdateServerProperties and InfoBox are skipped.
		/// </summary>
		private bool fetch_Serieslist(bool ForceUpdate, bool currentCustomerOnly = false)
		{
			Vars.Log.Append("[frmSyncMain.fetch_Serieslist]");
            
			progressTotal.Value = 0;
			progressTotal.Maximum = 100;
			
			int step = 100;

			Helper.WriteLog(Vars.Lang.GetNull());
            
            // With currentCustomerOnly set but no current customer, control takes the
            // all-customers branch instead.
            if (currentCustomerOnly && Vars.CurrentCustomer != null)
            {
                if (CustomerInfo.UpdateStatus.ERROR_STOP == Vars.CurrentCustomer.UpdateFromServer(ForceUpdate))
                {
					Application.DoEvents();
                    return false;
                }
			}
            else
            {
				if (Vars.listCustomers.Count > 0)
				{
					// The step per customer is rounded up: 3 customers give 34, so the bar reads
					// 34, 68 and then 100 through the Math.Min clamp. With no customers the step
					// stays 100, the loop does not run, and the bar is set to 100.
					step = (int)Math.Ceiling(100.0d / Vars.listCustomers.Count);
				}

				foreach (KeyValuePair <string, CustomerInfo> kvp in Vars.listCustomers)
				{
					if (CustomerInfo.UpdateStatus.ERROR_STOP == kvp.Value.UpdateFromServer(ForceUpdate))
					{
						Application.DoEvents();
						return false;
					}

					// The clamp keeps Value within Maximum; a larger value would make the
					// ProgressBar throw.
					progressTotal.Value = Math.Min(progressTotal.Value + step, 100);
				}

				progressTotal.Value = 100;
			}

            if (null != Vars.CurrentCustomer)
            {
                Vars.CurrentCustomer.Styling.Apply();
                UpdateServerProperties();
			}

            Helper.WriteLog(Vars.Lang.GetString("Ready"), true);
            InfoBox();
            Application.DoEvents();

            Vars.Log.Append("[/frmSyncMain.fetch_Serieslist]");
            return true;
		}
        
        /// <summary>
        /// Prefers the customer selected in the combo box over CurrentCustomer. Without either, the
        /// delete line shows "Yes", because removeUnusedFiles starts as true.
        /// </summary>
        public void InfoBox()
        {
            bool removeUnusedFiles = true;
            CustomerInfo temp_Customer = getSelectedCustomer();
            if (null == temp_Customer) {
                temp_Customer = Vars.CurrentCustomer;
            }

            if (null != temp_Customer) {
                removeUnusedFiles = temp_Customer.RemoveUnusedFiles;
                lblServer.Text = Vars.Lang.GetString("Server", temp_Customer.GetHostName(Vars.ForceMasterServer));
            }
            else {
                this.lblServer.Text = Vars.Lang.GetNull();
            }

            this.lblDelete.Text = Vars.Lang.GetString("Delete",
                removeUnusedFiles ? Vars.Lang.GetString("Yes") : Vars.Lang.GetString("No"));
            // A new Font is built only when the italic state has to change; italic marks that
            // unused files are removed.
            if (this.lblDelete.Font.Italic != removeUnusedFiles) {
                Font temp_font;
                if (removeUnusedFiles) {
                    temp_font = new Font(this.lblDelete.Font.FontFamily, this.lblDelete.Font.SizeInPoints, FontStyle.Italic);
                }
                else {
                    temp_font = new Font(this.lblDelete.Font.FontFamily, this.lblDelete.Font.SizeInPoints);
                }
                this.lblDelete.Font = temp_font;
            }

            this.lblPreview.Text = Vars.Lang.GetString("Preview",
                this.mnuPreview.Checked ? Vars.Lang.GetString("Yes") : Vars.Lang.GetString("No"));
            this.lblNumThreads.Text = Vars.Lang.GetString("ParallelDownload", 
                Vars.UseHTTP ? Vars.Lang.GetString("ViaHTTP") : Vars.Lang.GetString("ViaFTP"), Vars.NumThreads);
            this.lblUseCompression.Text = Vars.Lang.GetString("Compression",
                Vars.UseCompression ? Vars.Lang.GetString("Yes") : Vars.Lang.GetString("No"));

            this.lblUseDediFilter.Text = "";
            // The DediFilter line is shown only when the game allows a dedicated server to be
            // started; otherwise the label stays empty.
            if (Vars.gInfo.DediCanBeStarted) {
                this.lblUseDediFilter.Text = "DediFilter: " +
                    (Vars.UseDediFilter ? Vars.Lang.GetString("Yes") : Vars.Lang.GetString("No"));
            }

            this.lblDebugMode.Text = this.mnuDebugMode.Checked ? (Vars.Lang.GetString("DebugMode") + ": " + Vars.Lang.GetString("Yes")) : "";

        }

		/// <summary>
		/// Setting SelectedIndex raises cboCustomer_SelectedIndexChanged, which does nothing during
		/// startup and only resets the text while the box is read-only. The current customer is
		/// force-updated from the server before it is selected.
		/// </summary>
		private void FillCustomerBox()
        {
            Vars.Log.Append("[frmSyncMain.FillCustomerBox]");

            cboCustomer.Items.Clear();
			int index = 0;
			foreach (CustomerInfo customerInfo in Vars.listCustomers.Values) {
				cboCustomer.Items.Add(customerInfo);

				if (Vars.CurrentCustomer == customerInfo) {
					customerInfo.UpdateFromServer(true);
					cboCustomer.SelectedIndex = index;
					Helper.SetToolTip(tt, cboCustomer, customerInfo.ToString());
				}

				index++;
			}
        }

		/// <summary>
		/// The overload without arguments always writes the progress messages to the log.
		/// </summary>
		private void FillSeriesBox() {
			FillSeriesBox(true);
		}
		
		/// <summary>
		/// The list is cleared before the customer check, so with no selected customer it stays
		/// empty and btnOK keeps its previous state.
		/// </summary>
		private void FillSeriesBox(bool PrintMessage) {
            Vars.Log.Append("[frmSyncMain.FillSeriesBox]");

            lstSeries.Items.Clear();
            CustomerInfo temp_Customer = getSelectedCustomer();
            if (null == temp_Customer) {
                return;
            }

			if (PrintMessage) {
				Helper.WriteLog(Vars.Lang.GetNull());
			}

			if (PrintMessage) {
				Helper.WriteLog(Vars.Lang.GetString("FillSeriesList", temp_Customer.LeagueName));
			}

            bInitListSeries = true;

			// A read-only list is unlocked for the fill and locked again at the end, so the
			// checked states can be set.
			bool temp_Series_State = blstSeries_ReadOnly;
            if (temp_Series_State) {
                lstSeries_ReadOnly(false);
            }

			foreach (KeyValuePair<int, SeriesInfo> kvp in temp_Customer.Series) {
				string seriesTitle = kvp.Value.Name;
				// The Steam marker wins over the password marker, so a series with both shows only
				// SteamString.
				if (kvp.Value.SteamIDs.Count > 0)
				{
					seriesTitle += Vars.SteamString;
				}
				else if(kvp.Value.Password.Length > 0)
				{
					seriesTitle += Vars.PassString;
				}
				
				ListViewItem item = new ListViewItem(seriesTitle);
				item.Tag = kvp.Value.ID;
				item.ToolTipText = "";

				// Auto_Series overrides the stored flags. A case-insensitive name match checks
				// that one series, and "ALL" checks every series. Without Auto_Series the flag
				// comes from the key "enabled" in section "Series<ID>", for example Series12.
				if (Vars.Auto_Series.Length > 0) {
					item.Checked = kvp.Value.Name.ToUpperInvariant() == Vars.Auto_Series.ToUpperInvariant() ||
						Vars.Auto_Series.ToUpperInvariant() == "ALL";
				}
				else {
                    item.Checked = temp_Customer.Ini.ReadBool("Series" + kvp.Value.ID.ToString(), "enabled");
                }

                UpdateSeriesTooltip(temp_Customer, kvp.Value, ref item);

				// The filter is applied after the checked state and tooltip are set. Items that
				// fail it are dropped, not hidden.
				if (Vars.SeriesFilter.Length == 0 || Helper.WildcardMatch(kvp.Value.Name, Vars.SeriesFilter, false)) {
					lstSeries.Items.Add(item);
			    }
			}

			if (Vars.SeriesFilter.Length > 0) {
				Vars.Log.Append(string.Format("> Filter-String: '{0}'", Vars.SeriesFilter));
				Helper.WriteLog(Vars.Lang.GetString("Filter", Vars.SeriesFilter));
                Helper.WriteLog(Vars.Lang.GetString("MatchFilter", lstSeries.Items.Count));

            }

			// btnOK is enabled only when at least one series survives the filter.
			if (lstSeries.Items.Count > 0) {
                lstSeries.RedrawItems(0, lstSeries.Items.Count - 1, false);
				if (PrintMessage) {
					Helper.WriteLog(Vars.Lang.GetString("Ready"), false);
				}

                btnOK.Enabled = true;
			}
			else {
				// Errors are reported only when the customer has no series at all and no filter is
				// set. The text comes from CurrentCustomer, not from the selected customer.
				if (Vars.SeriesFilter.Length == 0 && temp_Customer.Series.Count == 0) {
					if (Vars.CurrentCustomer != null && Vars.CurrentCustomer.Error != "") {
						Helper.WriteLog(Vars.CurrentCustomer.Error, false, true);
						Error(Vars.CurrentCustomer.Error);
					}
					else if (!Vars.IsStartup) {
						Helper.WriteLog(Vars.Lang.GetString("MissingSimSeries", Vars.gInfo.Sim), false, true);
					}
				}

				btnOK.Enabled = false;
			}

            if (temp_Series_State) {
                lstSeries_ReadOnly(true);
            }

            bInitListSeries = false;
            Vars.Log.Append("[/frmSyncMain.FillSeriesBox]");
        }

		/// <summary>
		/// Compares the indexTime stored in the customer ini with the series' LastIndexed;
		/// DATE_ZERO means unset. When a stored time exists and differs, the item gets the update
		/// marker, a leading "update available" tooltip line and bold text (bold italic under a
		/// filter). Otherwise the item is italic only while a filter is active.
		/// </summary>
		private void UpdateSeriesTooltip(CustomerInfo ci, SeriesInfo sInfo, ref ListViewItem item) {
			DateTime dt_StoredServerResults = ci.Ini.ReadDateTime("Series" + sInfo.ID.ToString(), "indexTime");
            DateTime dt_LastIndexed = sInfo.LastIndexed;

            item.ToolTipText = sInfo.Name;

            if (dt_StoredServerResults != Vars.DATE_ZERO) {
                item.ToolTipText += "\r\n" + Vars.Lang.GetString("LatestToday", Helper.FormatDateTime(dt_StoredServerResults));
            }

            if (Vars.DATE_ZERO != dt_LastIndexed) {
                item.ToolTipText += "\r\n" + Vars.Lang.GetString("ToDateNow", Helper.FormatDateTime(dt_LastIndexed));
            }

			if (dt_StoredServerResults != Vars.DATE_ZERO && dt_StoredServerResults != dt_LastIndexed) {
				item.Text = Vars.ContentUpdateAvailableMarker + " " + item.Text;
				item.ToolTipText = Vars.Lang.GetString("ContentUpdateAvailable") + "\r\n" + item.ToolTipText;
                item.Font = GetSeriesItemFont(item.Font, (Vars.SeriesFilter.Length == 0 ? FontStyle.Bold : (FontStyle.Bold | FontStyle.Italic)));
            }
            else {
                if (Vars.SeriesFilter.Length > 0) {
                    item.Font = GetSeriesItemFont(item.Font, FontStyle.Italic);
                }
            }
        }

		/// <summary>
		/// Holds one Font per style, shared by all items. Each entry is built from the base font of
		/// the first request for that style, so later requests with another family or size get the
		/// cached font.
		/// </summary>
		private readonly Dictionary<FontStyle, Font> seriesItemFonts = new Dictionary<FontStyle, Font>();

		private Font GetSeriesItemFont(Font baseFont, FontStyle style) {
			Font font;
			if (!seriesItemFonts.TryGetValue(style, out font)) {
				font = new Font(baseFont.FontFamily, baseFont.SizeInPoints, style);
				seriesItemFonts[style] = font;
			}
			return font;
		}

		/// <summary>
		/// With ForceMasterServer every transport is enabled. Otherwise the menus follow the
		/// capabilities of CurrentCustomer, which is taken from the combo box selection when it is
		/// null.
		/// </summary>
		private void UpdateServerProperties()
        {
			this.mnuCompression.Enabled = (Vars.UseHTTP && Vars.CurrentCustomer.CanHTTPCompressed);
			this.mnuCompression.Checked = (this.mnuCompression.Enabled && Settings.Get("compression"));

            if (Vars.ForceMasterServer) {
                mnuConnectionHTTP.Enabled = true;
                mnuConnectionFTP.Enabled = true;
                mnuConnectionFTPActive.Enabled = true;
            }
            else {
                if (null == Vars.CurrentCustomer) {
                    Vars.CurrentCustomer = getSelectedCustomer();
                }
                mnuConnectionHTTP.Enabled = Vars.CurrentCustomer.CanHTTP;
                mnuConnectionFTP.Enabled = Vars.CurrentCustomer.CanFTP;
                mnuConnectionFTPActive.Enabled = mnuConnectionFTP.Enabled;
            }

            // Switches away from a transport the customer does not offer: UseHTTP with CanHTTP
            // false turns into FTP, and FTP with CanFTP false turns into HTTP.
            if (Vars.UseHTTP && !mnuConnectionHTTP.Enabled) {
                Vars.UseHTTP = false;
            }
            else if (!Vars.UseHTTP && !mnuConnectionFTP.Enabled) {
                Vars.UseHTTP = true;
            }

            mnuConnectionFTP.Checked = !Vars.UseHTTP && !Vars.FTP_Active;
            mnuConnectionFTPActive.Checked = !Vars.UseHTTP && Vars.FTP_Active;
            mnuConnectionHTTP.Checked = Vars.UseHTTP;

            // Limits the thread count to the maximum of the chosen transport, for example 4 FTP
            // threads drop to HttpMaxThreads after a switch to HTTP.
            Vars.NumThreads = Math.Min(Vars.NumThreads, Vars.UseHTTP ? Vars.HttpMaxThreads : Vars.FtpMaxThreads);

            InitDownloadMenu();
            InitProgressBars();
            mnuCompression_UpdateUI();
            InfoBox();
        }

		/// <summary>
		/// Three and four threads are offered only for FTP. No entry is checked when NumThreads
		/// lies outside 1..4.
		/// </summary>
		internal void InitDownloadMenu() {
            mnuDownload3.Enabled = !Vars.UseHTTP;
            mnuDownload4.Enabled = !Vars.UseHTTP;

            mnuDownload1.Checked = Vars.NumThreads == 1;
            mnuDownload2.Checked = Vars.NumThreads == 2;
            mnuDownload3.Checked = Vars.NumThreads == 3;
            mnuDownload4.Checked = Vars.NumThreads == 4;
        }

        private void mnuCompression_UpdateUI()
        {
			// Compression is available only over HTTP and only when the customer supports
			// compressed HTTP. It stays checked only if it is also enabled in the settings.
			Vars.frmSync.mnuCompression.Enabled = (Vars.UseHTTP && Vars.CurrentCustomer.CanHTTPCompressed);
			Vars.frmSync.mnuCompression.Checked = (Vars.frmSync.mnuCompression.Enabled && Settings.Get("compression"));
		}

        private void cboCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the box is read-only, a change is undone by restoring the last_customer text,
            // and no customer switch takes place.
            if (bcboCustomer_ReadOnly) {
				cboCustomer.Text = Settings.Get("last_customer");
				Helper.SetToolTip(tt, cboCustomer, Vars.CurrentCustomer.ToString());
				return;
			}

			if (!Vars.IsStartup) {
				CustomerInfo ci = getSelectedCustomer();
				if ( null == ci ) {
					return;
				}

				Settings.Set("last_customer", ci.IniName, true);
                setCustomer(ci);
                Vars.frmSync.Text = Vars.AppCaption + " - " + Vars.gInfo.Title + " - " + Vars.CurrentCustomer.LeagueName;
                // A non-forced update, unlike the forced update in FillCustomerBox. Styling and
                // the server menus are refreshed before the series list is rebuilt.
                Vars.CurrentCustomer.UpdateFromServer();
				Vars.CurrentCustomer.Styling.Apply();
				UpdateServerProperties();

				FillSeriesBox();
				Helper.SetToolTip(tt, cboCustomer, Vars.CurrentCustomer.ToString());

                InfoBox();
                InitContextGame();

                // Opens the viewer with a single announcement entry for the new customer.
                if (Vars.CurrentCustomer.Announcements) {
                    var items = new List<ViewerInfo>();
                    items.Add(new ViewerInfo(0, "", HttpUrlBuilder.GetAnnouncementUrl(), ViewerInfo.ViewerInfoType.Announcement));
                    ShowViewer(items);
                }

            }
        }

		/// <summary>
		/// Toggles the log list and swaps the button caption to match its new visibility.
		/// </summary>
		private void btnShowLog_Click(object sender, EventArgs e) {
			lstLog.Visible = !lstLog.Visible;

			if (lstLog.Visible) {
				btnShowLog.Text = Vars.Lang.GetString("btnHideLog");
			}
			else {
				btnShowLog.Text = Vars.Lang.GetString("btnShowLog");
			}
		}

	}
}
