/*
 * Loads start-up settings from the customer ini and the stored Settings into the shared Vars
 * fields, then refreshes customer data from the servers and rebuilds the customer combo box and
 * the series list. ReadIni runs first; a false result means the form is already closing.
 * FetchSerieslist updates one or all customers, then calls UpdateServerProperties, which settles
 * the connection type and thread count before redrawing the menus and, through InfoBox, the status
 * labels. FillSeriesBox reads Vars.SeriesFilter, Vars.AutoSyncSeries and each customer's ini, and
 * it reuses fonts cached in seriesItemFonts.
 */
#region ================== Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TalroVel.Sync;
using TalroVel.Sync.Utils;
using TalroVel.Sync.Net;
using TalroVel.Sync.Series;
using TalroVel.Sync.Customer;
using System.Security.Permissions;
using System.Threading;

#endregion

namespace TalroVel
{
    public partial class frmSyncMain : Form
    {
        #region ================== Methods

        #region ------------------ Ini

        /// <summary>
        /// Read FTP Settings from INI file
        /// </summary>
        /// <param name="ini">IniFile</param>
        /// <returns>bool - True if TalroVel could be read successfully (exit if not)</returns>
        public bool ReadIni(IniFile ini)
        {
            // Only a missing ini file makes this return false. Every other value is clamped,
            // defaulted or copied from Settings, so an ini that is present but incomplete still
            // loads.
            Vars.Log.Append("ReadIni() started");
            
            // Check customer ini
            if (!ini.FileExists) {
                // The error path logs the problem, shows a localized message and closes the main
                // sync form. The caller must then stop, because none of the shared Vars below have
                // been set.
                Vars.Log.Append("ReadIni(): Fatal error: ini '"+ini.Filename+"' not found");
                MsgBox.Error(Vars.Lang.GetString("error_talrovel_ini_not_found", ini.Filename));
                Vars.frmSync.Close();
                Vars.Log.Append("ReadIni() finished");
                return false;
            }
            Vars.Log.Append("ReadIni(): Succefully read '" + ini.Filename + "'");

            // Store language setting if invalid: e.g. translation missing
            if (Settings.Get(Vars.Const_Settings_Language) != Vars.Lang.Language) {
                Settings.Set(Vars.Const_Settings_Language, Vars.Lang.Language, true);
            }
            Vars.Log.Append("ReadIni(): Set setting language to: "+Vars.Lang.Language);

            // Get PassString
            Vars.PassString = Vars.Lang.GetStringIf("TalroVel_Handling", true, "StringType", "1");

            // FTP Timeout
            if (ini.ReadInt("FTP", "Timeout") > 0) {
                // The timeout is applied only when the ini value is positive. Otherwise
                // Vars.FTP_Timeout keeps the value it already held.
                int tmpTimeout = ini.ReadInt("FTP", "Timeout");
                if (tmpTimeout < 1000) {
                    tmpTimeout = tmpTimeout * 1000;
                }

                // The lower bound comes after the seconds conversion. So 5 becomes 5000 and then
                // 10000, and 1500 is taken as milliseconds and also raised to 10000.
                if (tmpTimeout < 10000) { // Too low timeout: --> default! :)
                    tmpTimeout = 10000;
                }

                if (tmpTimeout > 180000) { // Too high timeout: --> 3min
                    tmpTimeout = 180000;
                }

                Vars.FTP_Timeout = tmpTimeout;
            }
            // The effective timeout is written back and saved on every run. After the first run
            // the file holds the clamped value, for example 10000 where it said 5.
            ini.Write("FTP", "Timeout", Vars.FTP_Timeout.ToString());
            ini.Save();
            Vars.Log.Append("ReadIni(): Set FTP_Timeout=" + Vars.FTP_Timeout);

            // Web base folder
            Vars.WebSync_Base = Vars.WebSync_Domains[Vars.WebSync_Number] + Vars.WebSync_BaseFolder;
            // The default base is the domain at index WebSync_Number plus the base folder. Only a
            // non-blank BaseFolder entry overrides it.
            if (ini.ReadString("FTP", "BaseFolder").Trim().Length > 0) {
                // Backslashes become slashes, so "Example\Sync" is handled as "Example/Sync".
                Vars.WebSync_Base = ini.ReadString("FTP", "BaseFolder").Trim();
                Vars.WebSync_Base = Vars.WebSync_Base.Replace('\\', '/');
                if (!Vars.WebSync_Base.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !Vars.WebSync_Base.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
                    Vars.WebSync_Base = "http://" + Vars.WebSync_Base;
                }

                if (!Vars.WebSync_Base.EndsWith("/")) {
                    Vars.WebSync_Base += "/";
                }
                Vars.Log.Append("ReadIni(): Set WebSync_Base=" + Vars.WebSync_Base);
            } else {
                Vars.Log.Append("ReadIni(): WebSync_Base not set -> default to master server");
            }

            // Autoload
            Vars.IsAutoload = Settings.Get(Vars.Const_Settings_AutoLoad);
            Vars.Log.Append("ReadIni(): Set IsAutoload=" + (Vars.IsAutoload ? "True" : "False"));

            // Preview
            Vars.IsPreview = Settings.Get(Vars.Const_Settings_Preview);
            Vars.Log.Append("ReadIni(): Set IsPreview=" + (Vars.IsPreview ? "True" : "False"));

            // ConnectionType
            Vars.Log.Append("ReadIni(): Set ConnectionType=" + Vars.UseConnectionType.ToString());

            // NumThreads
            Vars.NumThreads = Settings.Get(Vars.Const_Settings_Threads);
            // A thread count outside 1..FtpMaxThreads is replaced by GetMaxThreads().
            // UpdateServerProperties later lowers it again to the maximum for the connection type
            // in use.
            if(Vars.NumThreads < 1 || Vars.NumThreads > Vars.FtpMaxThreads) {
                Vars.NumThreads = Vars.GetMaxThreads();
            }
            Vars.Log.Append("ReadIni(): Set NumThreads=" + Vars.NumThreads);

            // Force UseHTTPCompression
            Vars.UseCompression = Settings.Get(Vars.Const_Settings_UseCompression);
            Vars.Log.Append("ReadIni(): Set UseCompression=" + (Vars.UseCompression ? "True" : "False"));

            // VerifySync
            Vars.VerifySync = Settings.Get(Vars.Const_Settings_VerifySync);
            Vars.Log.Append("ReadIni(): Set VerifySync=" + (Vars.VerifySync ? "True" : "False"));

            Helper.WriteLog(Vars.Lang.GetString("logmsg_ini_successfully_read", ini.Filename));

            // The caption depends on Vars.CurrentCustomer being set before this runs.
            Vars.frmSync.Text = Vars.AppCaption + " " + Vars.gInfo.Title + " " + Vars.CurrentCustomer.LeagueName;
            UpdateUI();

            // Init form controls
            if (!Vars.IsStartup) {
                // InitForm is skipped while Vars.IsStartup is true.
                InitForm();
            }

            Vars.Log.Append("ReadIni() finished");
            return true;
        }
        #endregion

        #region ------------------ Serieslist

        /// <summary>
        /// Creates a sortable CheckedListBox with the content of an ini file sections
        /// </summary>
        /// <param name="forceUpdate">First check meta data, if set then update</param>
        /// <param name="currentCustomerOnly">Only updates current customer</param>
        /// <param name="printMessage">If True, message is printed per series</param>
        /// <returns>boolean - False if cancel button was hit</returns>
        private bool FetchSerieslist(bool forceUpdate, bool currentCustomerOnly = false, bool printMessage = false)
        {
            // Returns false only when a customer's UpdateFromServer reports ERROR_STOP. In that
            // case no further customers are updated, and the styling, server properties and
            // InfoBox are left as they were.
            Vars.Log.Append("FetchSerieslist() started");

            // The total progress bar always counts from 0 to 100, whatever the number of
            // customers.
            progressTotal.Value = 0;
            progressTotal.Maximum = 100;

            int avgCustomerPerc = 100; // Update only current customer --> 100%

            if (printMessage) {
                Helper.WriteLog(Vars.Lang.GetString("logmsg_updating_serieslist"), true);
            }

            // If currentCustomerOnly is requested but there is no current customer, the code falls
            // through and updates every customer instead.
            if (currentCustomerOnly && Vars.CurrentCustomer != null) {
                if (Vars.CurrentCustomer.UpdateFromServer(forceUpdate) == CustomerInfo.UpdateStatus.ERROR_STOP) {
                    // DoEvents lets pending window messages run before the early return.
                    Application.DoEvents();
                    return false;
                }
            } else {

                // Calc average percentage per customer
                if (Vars.listCustomers.Count > 0) {
                    avgCustomerPerc = (int)Math.Ceiling(100.0 / Vars.listCustomers.Count);
                }

                // Update all customers
                foreach (KeyValuePair<string, CustomerInfo> cK in Vars.listCustomers) {
                    if (cK.Value.UpdateFromServer(forceUpdate) == CustomerInfo.UpdateStatus.ERROR_STOP) {
                        Application.DoEvents();
                        return false;
                    }

                    progressTotal.Value = Math.Min(progressTotal.Value + avgCustomerPerc, 100);
                }
                // With an empty customer list the loop never runs. This line still shows the bar
                // as full.
                progressTotal.Value = 100;
            }

            if (Vars.CurrentCustomer != null) {
                Vars.CurrentCustomer.Styling.Apply();
                UpdateServerProperties();
            }

            InfoBox();

            Application.DoEvents();
            Vars.Log.Append("FetchSerieslist() finished");
            return true;
        }
        #endregion

        #region ------------------ UI

        /// <summary>
        /// Fills the status labels from the customer selected in the combo box. When nothing is
        /// selected it uses Vars.CurrentCustomer, and if that is also null it uses the generic
        /// server label.
        /// </summary>
        public void InfoBox()
        {
            // Server
            bool showMsg = true;
            CustomerInfo ci = GetSelectedCustomer();
            if (ci == null) { // in background
                ci = Vars.CurrentCustomer;
            }

            lblServer.Text = Vars.Lang.GetString("label_server");
            if (ci != null) {
                // showMsg starts as true, so the delete label reads "Enabled" when no customer is
                // known.
                showMsg = ci.RemoveUnusedFiles;
                // The host name shown depends on Vars.ForceMasterServer, which is passed to
                // GetHostName.
                lblServer.Text = Vars.Lang.GetString("label_server_customer", ci.GetHostName(Vars.ForceMasterServer));
            }

            // Delete
            lblDelete.Text = Vars.Lang.GetString("label_delete_files",
                showMsg ? Vars.Lang.GetString("Enabled") : Vars.Lang.GetString("Disabled"));

            // Preview
            lblPreview.Text = Vars.Lang.GetString("label_preview",
                mnuPreview.Checked ? Vars.Lang.GetString("Enabled") : Vars.Lang.GetString("Disabled"));

            // Multithreading
            lblNumThreads.Text = Vars.Lang.GetString("label_number_connections",
                Vars.UseHTTP ? Vars.Lang.GetString("Web") : Vars.Lang.GetString("Ftp"), Vars.NumThreads);
            
            // Compression
            lblUseCompression.Text = Vars.Lang.GetString("label_data_compression",
                Vars.UseCompression && mnuCompression.Enabled ? Vars.Lang.GetString("Enabled") : Vars.Lang.GetString("Disabled"));

            // Dedi Filter
            lblUseDediFilter.Text = Vars.Const_Empty;
            // The dedi filter label stays empty unless the game info says a dedicated server can
            // be started.
            if (Vars.gInfo.DediCanBeStarted)
            {
                lblUseDediFilter.Text = Vars.Lang.GetString("label_dedi_filter",
                    Vars.UseDediFilter ? Vars.Lang.GetString("Enabled") : Vars.Lang.GetString("Disabled"));
            }

            // Read Only Files
            if (Vars.RemoteReadOnlyMode) {
                // The remote read-only mode takes priority, and in that case the local
                // ReadOnlyMode is not shown.
                lblReadOnlyMode.Text = Vars.Lang.GetString("label_readonly_mode", Vars.Lang.GetString("file_mode_remote"));
            } else {
                // A mode other than the three handled values leaves the label text unchanged from
                // before.
                switch (Vars.ReadOnlyMode) {
                    case NetHelper.ReadOnlyModes.Ask:
                        lblReadOnlyMode.Text = Vars.Lang.GetString("label_readonly_mode", Vars.Lang.GetString("menu_readonly_ask"));
                        break;
                    case NetHelper.ReadOnlyModes.Keep:
                        lblReadOnlyMode.Text = Vars.Lang.GetString("label_readonly_mode", Vars.Lang.GetString("menu_readonly_keep"));
                        break;
                    case NetHelper.ReadOnlyModes.Overwrite:
                        lblReadOnlyMode.Text = Vars.Lang.GetString("label_readonly_mode", Vars.Lang.GetString("menu_readonly_overwrite"));
                        break;
                }
            }
            // The tooltip repeats the label text just built, so it follows whichever branch ran.
            Helper.SetToolTip(tt, lblReadOnlyMode, lblReadOnlyMode.Text.ToString());

            // Debug Message
            lblDebugMode.Text = mnuDebugMode.Checked ?
                Vars.Lang.GetString("label_debug_mode") + ": " + Vars.Lang.GetString("Enabled") : Vars.Const_Empty;
        }

        /// <summary>
        /// Adds every customer in dictionary order. The running index i keeps step with Items.Add,
        /// so SelectedIndex points at the entry equal to Vars.CurrentCustomer. If no entry matches,
        /// nothing is selected.
        /// </summary>
        private void FillCustomerBox()
        {
            Vars.Log.Append("FillCustomerBox() started");
            cboCustomer.Items.Clear();

            int i = 0;
            foreach (CustomerInfo ci in Vars.listCustomers.Values) {
                cboCustomer.Items.Add(ci);

                if (Vars.CurrentCustomer == ci) {
                    if (!ci.IsValid) {
                        // An invalid current customer is force-updated before it is selected. The
                        // update status is ignored here.
                        ci.UpdateFromServer(true);
                    }

                    cboCustomer.SelectedIndex = i;
                    // The combo items are CustomerInfo objects, so both the displayed text and
                    // this tooltip come from ToString().
                    Helper.SetToolTip(tt, cboCustomer, ci.ToString());
                }
                i++;
            }
            Vars.Log.Append("FillCustomerBox() finished");
        }

        /// <summary>
        /// Rebuilds the series list view for the selected customer, or for the current one when
        /// nothing is selected. If neither exists it returns with the list cleared and btnOK left
        /// as it was.
        /// </summary>
        private void FillSeriesBox(bool printMessage = false)
        {
            Vars.Log.Append("FillSeriesBox() started");
            lstSeries.Items.Clear();

            CustomerInfo ci = GetSelectedCustomer();
            if (ci == null) { // in background, use last known
                ci = Vars.CurrentCustomer;
                if (ci == null) {
                    return;
                }
            }

            if (printMessage) {
                Helper.WriteLog(Vars.Lang.GetString("logmsg_start_fill_serieslist", ci.LeagueName), true);
            }
            bInitListSeries = true;
            bool tmp_lstSeries_ReadOnly = blstSeries_ReadOnly;
            if (tmp_lstSeries_ReadOnly) {
                lstSeries_ReadOnly(false);
            }

            // Get list of series
            foreach (KeyValuePair<int, SeriesInfo> sK in ci.Series) {
                // An empty filter shows every series. Otherwise, names that fail the wildcard
                // match are skipped before an item is created.
                if (Vars.SeriesFilter.Length > 0 && !Helper.WildcardMatch(sK.Value.Name, Vars.SeriesFilter, false)) {
                    continue; // filter not matching
                }

                string sName = sK.Value.Name;
                // The Steam marker wins over the password marker, so a series with both shows only
                // Vars.SteamString.
                if(sK.Value.SteamIDs.Count > 0) {
                    sName += Vars.SteamString;
                } else if (sK.Value.Password.Length > 0) {
                    sName += Vars.PassString;
                }


                ListViewItem itemSerie = new ListViewItem(sName);
                {
                    // The Tag stores the series ID, not its position, so items can be mapped back
                    // to ci.Series after filtering.
                    itemSerie.Tag = sK.Value.ID;
                    itemSerie.ToolTipText = Vars.Const_Empty;
                }

                // Series selection: Auto sync or read from last session
                if (Vars.AutoSyncSeries.Length > 0) {
                    // The name is compared ignoring case, but "all" must be given in lower case to
                    // check every series.
                    itemSerie.Checked = sK.Value.Name.Equals(Vars.AutoSyncSeries, StringComparison.OrdinalIgnoreCase) ||
                        Vars.AutoSyncSeries == "all";
                } else {
                    // Otherwise the checked state comes from the download flag of the series'
                    // "Series<ID>" section, as lstSeries_ItemCheck writes it.
                    itemSerie.Checked = ci.Ini.ReadBool("Series" + sK.Value.ID.ToString(), Properties.Resources.sDownload);
                }

                // This may prefix an update marker to the item text and change its font, so it
                // must run before the item is added.
                UpdateSeriesTooltip(ci, sK.Value, ref itemSerie);


                lstSeries.Items.Add(itemSerie);
            }

            // Filter
            if (Vars.SeriesFilter.Length > 0) {
                // The filter is logged together with the number of items that passed it.
                Vars.Log.Append(String.Format("FillSeriesBox(): Applied series filter '{0}'", Vars.SeriesFilter));
                Helper.WriteLog(Vars.Lang.GetString("logmsg_filter_applied", Vars.SeriesFilter));
                Helper.WriteLog(Vars.Lang.GetString("logmsg_filter_count", lstSeries.Items.Count));
            }

            if (lstSeries.Items.Count > 0) {
                // Refresh highlighting
                lstSeries.RedrawItems(0, lstSeries.Items.Count - 1, false);

                if (printMessage) {
                    Helper.WriteLog(Vars.Lang.GetString("logmsg_end_fill_serieslist_success"), false);
                }
                btnOK.Enabled = true;
            } else { // no serie

                // Show error msg
                if (Vars.SeriesFilter.Length == 0 && ci.Series.Count == 0) {
                    // This error branch runs only when no filter is set and the customer truly has
                    // no series. Note that the message comes from Vars.CurrentCustomer, not from
                    // ci. A filter that hides every series only disables OK.
                    if (Vars.CurrentCustomer != null && Vars.CurrentCustomer.Error != Vars.Const_Empty) {
                        Helper.WriteLog(Vars.CurrentCustomer.Error, false, true);
                        MsgBox.Error(Vars.CurrentCustomer.Error);
                    } else if(!Vars.IsStartup) {
                        // With no customer error, the empty-list message is suppressed during
                        // start-up.
                        Helper.WriteLog(Vars.Lang.GetString("errmsg_empty_serieslist", Vars.gInfo.Sim), false, true);
                    }
                }
                btnOK.Enabled = false;
            }

            if (tmp_lstSeries_ReadOnly) {
                lstSeries_ReadOnly(true);
            }

            Helper.WriteLog(Vars.Const_Empty, true, false);

            bInitListSeries = false;
            Vars.Log.Append("FillSeriesBox() finished");
        }

        /// <summary>
        /// Builds the tooltip from the "_R" read time stored under "SERIE-&lt;ID&gt;" and from the
        /// series' LastIndexed time. Vars.DATE_ZERO counts as "not set", and each unset time is
        /// left out.
        /// </summary>
        private void UpdateSeriesTooltip(CustomerInfo ci, SeriesInfo sInfo, ref ListViewItem item)
        {
            // Tooltip
            DateTime readDateTime = ci.Ini.ReadDateTime("SERIE-" + sInfo.ID.ToString(), "_R");
            DateTime indexDateTime = sInfo.LastIndexed;

            item.ToolTipText = sInfo.Name;
            if (readDateTime != Vars.DATE_ZERO)
            {
                item.ToolTipText += Environment.NewLine + Vars.Lang.GetString("ToolTipReadDate", Helper.FormatDateTime(readDateTime));
            }
            if (indexDateTime != Vars.DATE_ZERO)
            {
                item.ToolTipText += Environment.NewLine + Vars.Lang.GetString("ToolTipIndexDate", Helper.FormatDateTime(indexDateTime));
            }

            // Mark changes after last read
            if (readDateTime != Vars.DATE_ZERO && readDateTime != indexDateTime)
            {
                item.Text = Vars.ContentUpdateAvailableMarker + " " + item.Text;
                item.ToolTipText = Vars.Lang.GetString("ToolTipContentHasBeenUpdated") + Environment.NewLine + item.ToolTipText;
                // When a filter is active the font is bold italic, so the filtered-list italic
                // style is kept.
                item.Font = GetSeriesItemFont(item.Font,
                    Vars.SeriesFilter.Length > 0 ? FontStyle.Bold | FontStyle.Italic : FontStyle.Bold);
            }
            else // Italic if filtered
            {
                if (Vars.SeriesFilter.Length > 0) {
                    item.Font = GetSeriesItemFont(item.Font, FontStyle.Italic);
                }
            }
        }

        /// <summary>
        /// Holds one Font per style, so repeated list fills reuse the same objects instead of
        /// creating a new Font for each item.
        /// </summary>
        private readonly Dictionary<FontStyle, Font> seriesItemFonts = new Dictionary<FontStyle, Font>();

        private Font GetSeriesItemFont(Font baseFont, FontStyle style)
        {
            Font font;
            // The cache key is the style alone. The family and size of the first base font seen
            // for a style are used for every later request with that style.
            if (!seriesItemFonts.TryGetValue(style, out font))
            {
                font = new Font(baseFont.FontFamily, baseFont.SizeInPoints, style);
                seriesItemFonts[style] = font;
            }
            return font;
        }
        #endregion

        #region ------------------ Menu

        /// <summary>
        /// Aligns the connection menus with what the current customer supports. It falls back to
        /// the selected customer when none is current, and the lines below need one of the two to
        /// be non-null.
        /// </summary>
        private void UpdateServerProperties()
        {
            if (Vars.CurrentCustomer == null) {
                Vars.CurrentCustomer = GetSelectedCustomer();
            }

            // HTTP
            mnuConnectionHTTP.Enabled = Vars.ForceMasterServer || Vars.CurrentCustomer.CanHTTP;

            // FTP passive
            mnuConnectionFTP.Enabled = Vars.ForceMasterServer || Vars.CurrentCustomer.CanFTP;

            // FTP active
            mnuConnectionFTPActive.Enabled = Vars.ForceMasterServer || Vars.CurrentCustomer.CanFTP;

            // If the chosen connection type is no longer available, it is switched. From HTTP it
            // goes to FTP, passive when the stored connection setting is true and active
            // otherwise. From FTP it goes to HTTP.
            if (Vars.UseHTTP && !mnuConnectionHTTP.Enabled) {
                Vars.UseConnectionType = Settings.Get(Vars.Const_Settings_ConnectionType) ? Vars.ConnectionType.FtpPassive : Vars.ConnectionType.FtpActive;
            } else if (!Vars.UseHTTP && !mnuConnectionFTP.Enabled) {
                Vars.UseConnectionType = Vars.ConnectionType.Http;
            }

            // The checkmarks are set after the possible switch, so they show the type actually in
            // use.
            mnuConnectionFTP.Checked = Vars.UseFTP_Passive;
            mnuConnectionFTPActive.Checked = Vars.UseFTP_Active;
            mnuConnectionHTTP.Checked = Vars.UseHTTP;


            // Limit the number of threads to the maximum of the current connection type
            Vars.NumThreads = Math.Min(Vars.NumThreads, Vars.GetMaxThreads());


            // Compression
            mnuCompression.Enabled = Vars.UseHTTP && Vars.CurrentCustomer.CanHTTPCompressed;
            // The menu is ticked only when compression is enabled and the stored setting is on.
            // Vars.UseCompression itself is not changed here.
            mnuCompression.Checked = mnuCompression.Enabled && Settings.Get(Vars.Const_Settings_UseCompression);

            // These refreshes run after the connection type and the capped thread count are
            // settled, so the menus and InfoBox show the final values.
            InitDownloadMenu();
            InitProgressBars();
            mnuCompression_UpdateUI();
            InfoBox();
        }

        /// <summary>
        /// With HTTP, entries 3 and 4 are disabled. When NumThreads is between 1 and 4 exactly one
        /// entry is ticked, and any other count leaves all four unticked.
        /// </summary>
        internal void InitDownloadMenu()
        {
            mnuDownload3.Enabled = !Vars.UseHTTP;
            mnuDownload4.Enabled = !Vars.UseHTTP;

            // Multithreading
            mnuDownload1.Checked = (Vars.NumThreads == 1);
            mnuDownload2.Checked = (Vars.NumThreads == 2);
            mnuDownload3.Checked = (Vars.NumThreads == 3);
            mnuDownload4.Checked = (Vars.NumThreads == 4);
        }
        #endregion

        #endregion
    }
}
