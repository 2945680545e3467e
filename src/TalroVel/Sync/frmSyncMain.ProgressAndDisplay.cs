/*
 * Builds and refreshes the sync form's visible state: the game-start context menu, the localized
 * captions and tooltips, the progress bars and the transfer statistics. Worker code leaves byte
 * counts in Vars and messages in Vars.listAsyncMsg; AsyncWriteLog drains the queue, then
 * UpdateProgress turns the counts into percentages and hands the byte totals to CalcStats for
 * speed, sizes and remaining time. Most buttons run a fixed sequence of work, such as disabling
 * controls, fetching, repainting and re-enabling. Closing paths raise Vars.IsUserStopped and clear
 * Vars.IsAppOpen so running work can see the stop. The viewer helpers turn checked series into
 * ViewerInfo lists for frmViewer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalroVel.Properties;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;
using TalroVel.Sync.Net;
using TalroVel.Sync;
using TalroVel.Sync.Game;

namespace TalroVel.Sync
{
    public partial class frmSyncMain : System.Windows.Forms.Form
    {
        #region Sync_Main
		
        //Contextmenu Game-Button

        //Create ContextMenu
        private void InitContextGame()
        {
            // Server mode needs both the user's dedicated-server filter and a game that can start
            // a dedicated server. It decides which options are offered and whether the
            // server-password entry can appear.
            var l_IsServerMode = Vars.UseDediFilter && Vars.gInfo.DediCanBeStarted;

            // Profile
            btnStartGame.Menu = null;
            // The menu is detached first and only reattached below when at least one submenu gets
            // entries, so a game with no profiles, options or servers ends with no dropdown on the
            // button.
            mnuContextGameProfile.DropDownItems.Clear();
            mnuContextGameProfile.Visible = false;

            if (Vars.gInfo.Profiles.Count > 0)
            {
                string l_profile = Vars.CurrentCustomer.Ini.ReadString(_Sec_GameProfile + Vars.gInfo.Sim, _Key_GameProfile);

                mnuContextGameProfile.Visible = true;
                foreach (string l_pKey in Vars.gInfo.Profiles.Keys)
                {
                    var l_Item = new ToolStripMenuItem(l_pKey);
                    l_Item.Tag = new GameContextTag(TAG_PROFILE, l_pKey);
                    l_Item.Click += new EventHandler(mnuContextGame_Click);

                    // An item is checked when it matches the profile stored in the customer INI,
                    // or when it is the only profile, so a single profile is shown as selected
                    // even if none was ever saved.
                    if (l_profile == l_pKey || Vars.gInfo.Profiles.Count == 1) l_Item.Checked = true;

                    mnuContextGameProfile.DropDownItems.Add(l_Item);

                }

                btnStartGame.Menu = contextGame;
            }

            //Options
            mnuContextGameOption.DropDownItems.Clear();
            mnuContextGameOption.Visible = false;
            if (Vars.gInfo.Options.Count > 0)
            {
                foreach (KeyValuePair<string, GameOptionInfo> optInfo in Vars.gInfo.Options)
                {
                    // Both-type options are always offered. Server-type options appear only in
                    // server mode, and User-type options only outside it.
                    if (optInfo.Value.Type == GameOptionInfo.InfoType.Both ||
                        (l_IsServerMode && optInfo.Value.Type == GameOptionInfo.InfoType.Server) ||
                        !l_IsServerMode && optInfo.Value.Type == GameOptionInfo.InfoType.User)
                    {
                        var l_Item = new ToolStripMenuItem(optInfo.Value.Name);

                        l_Item.Tag = new GameContextTag(TAG_OPTION, optInfo.Key);
                        l_Item.Click += new EventHandler(mnuContextGame_Click);
                        // The checked state comes from a per-option boolean key: the option key is
                        // appended to _Key_GameOption, inside the same per-sim section used for
                        // the profile.
                        l_Item.Checked = Vars.CurrentCustomer.Ini.ReadBool(_Sec_GameProfile + Vars.gInfo.Sim, _Key_GameOption + optInfo.Key);

                        mnuContextGameOption.DropDownItems.Add(l_Item);
                    }
                }
                // The Options submenu stays hidden when the mode filter rejected every option,
                // even though the game has options. The button menu is still attached in that
                // case.
                mnuContextGameOption.Visible = mnuContextGameOption.DropDownItems.Count > 0;

                btnStartGame.Menu = contextGame;
            }
            //Optionen

            //Server
            mnuContextGameJoin.DropDownItems.Clear();
            mnuContextGameJoin.Visible = false;
            var l_SeriesInfos = Vars.CurrentCustomer.GetDediServersBySim(Vars.gInfo);
            if (l_SeriesInfos.Count > 0)
            {
                string l_ServerName = Vars.CurrentCustomer.Ini.ReadString(_Sec_GameProfile + Vars.gInfo.Sim, _Key_JoinServer);

                mnuContextGameJoin.Visible = true;

                // The first Join entry is the "no server" choice, tagged with _Jip. It is checked
                // when the stored server name equals _Jip, ignoring case, or is blank.
                var l_Item = new ToolStripMenuItem(Vars.Lang.GetString(REG_SERVER_NONE));
                l_Item.Tag = new GameContextTag(TAG_JOIN, _Jip);
                l_Item.Click += new EventHandler(mnuContextGame_Click);
                if (l_ServerName.ToLowerInvariant().Equals(_Jip) || l_ServerName.Trim().Length == 0) l_Item.Checked = true;
                // A server password can only be set while a real server, not the "no server"
                // entry, is the stored choice.
                mnuContextGameSetServerPassword.Enabled = !l_Item.Checked;

                mnuContextGameJoin.DropDownItems.Add(l_Item);

                foreach (DediServerInfo l_Serieserver in l_SeriesInfos.Values)
                {
                    // One menu entry is made for each series hosted on each server, so a server
                    // hosting two series gives two entries that share the same server-name tag.
                    foreach (int l_serverid in l_Serieserver.SeriesIDs)
                    {
                        var l_seriesinfo = Vars.CurrentCustomer.GetSeriesInfoByID(l_serverid);
                        // Series IDs that the customer cannot resolve are skipped without an
                        // entry.
                        if (l_seriesinfo != null)
                        {
                            string l_caption = l_seriesinfo.Name + _Joiner + l_Serieserver.Name + _EndBkt;

                            // The text given to the constructor is replaced two lines later by the
                            // "series + joiner + server + closing bracket" caption, which is what
                            // the user sees.
                            l_Item = new ToolStripMenuItem(l_Serieserver.ToString() + _Spaces + l_seriesinfo.ID.ToString());
                            l_Item.Tag = new GameContextTag(TAG_JOIN, l_Serieserver.Name);
                            l_Item.Text = l_caption;
                            l_Item.Click += new EventHandler(mnuContextGame_Click);

                            // The tag's string form is compared with the stored server name. A
                            // match checks that entry and copies its caption onto the start
                            // button, so the button shows which series server will be joined.
                            if (l_Item.Tag.ToString() == l_ServerName)
                            {
                                l_Item.Checked = true;
                                btnStartGame_SetCaption(l_caption);
                            }

                            mnuContextGameJoin.DropDownItems.Add(l_Item);
                        }
                    }
                }

                btnStartGame.Menu = contextGame;
            }
            else
                btnStartGame_SetCaption(_Empty);
            //Server-Ende

            //Advanced
            mnuContextGameSetServerPassword.Visible = false;
            // The password entry needs server mode, at least one profile, and a first profile
            // whose MultiplayerFile is not _Empty. Only the first profile in the dictionary's
            // order is checked.
            if (l_IsServerMode &&
                Vars.gInfo.Profiles.Count > 0 &&
                !(Vars.gInfo.Profiles.Values.First().MultiplayerFile == _Empty))

            {
                mnuContextGameSetServerPassword.Visible = l_IsServerMode;
            }
            //Advanced-Ende
        }


        //
        // -------------------------------------------
        // Buttons oben rechts
        // -------------------------------------------
        //     

        private void btnGetSeries_Click(object sender, EventArgs e)
        {
            // The series fetch runs on the UI thread between DisableButtons and EnableButtons, so
            // the user cannot start a second action while it runs.
            Vars.Log.Append(Code01);

            // Stop flags from an earlier run are cleared, and a server refresh is forced, before
            // fetching so the fetch is not cut short by an old cancel or error.
            Vars.IsUserStopped = false;
            Vars.IsErrorStopped = false;
            Vars.ForceServerRefresh = true;

            DisableButtons();
            Vars.IsRunning = true;

            fetch_Serieslist(true, true);

            // The series box, the game menu and the info box are rebuilt from the data just
            // fetched, in that order, before progress is reset.
            FillSeriesBox();
            InitContextGame();
            InfoBox();
            ResetProgress();
            Vars.IsRunning = false;
            EnableButtons();
        }

        //--

        private void UpdateProgress()
        {
            // Five slots are created so indices 1 to 4 can map directly onto progressSingle1 to
            // progressSingle4. Slot 0 stays unused.
            List<int> l_AsyncPercent = new List<int>(new int[5]);
            long l_sumAsyncTransferred = 0;
            int l_totalpercent = 0;

            // Threads whose file size is zero or not set add nothing and keep 0 percent.
            for (int i = 1; i <= Vars.NumThreads; i++)
                if (Vars.listAsyncFilesize.Count >= i && Vars.listAsyncFilesize[i] > 0)
                {
                    l_sumAsyncTransferred += Vars.listAsyncFilesizeTransferred[i];
                    // Per-thread percent is transferred*100/size using integer math. For example
                    // 512 of 2048 bytes gives 25. Anything above the size is capped at 100.
                    l_AsyncPercent[i] = (int)((Vars.listAsyncFilesizeTransferred[i] * 100) / Vars.listAsyncFilesize[i]);
                    if (Vars.listAsyncFilesizeTransferred[i] > Vars.listAsyncFilesize[i])
                        l_AsyncPercent[i] = 100;
                }

            if (Vars.TotalFileSize > 0)
            {
                // Overall percent counts bytes already unpacked (Vars.TransUnzip) plus bytes in
                // flight on the threads, against the total size. For example (600+150)*100/1000
                // gives 75. It is capped at 100 once the sum reaches the total.
                l_totalpercent = (int)(((Vars.TransUnzip + l_sumAsyncTransferred) * 100) / Vars.TotalFileSize);
                if (Vars.TransUnzip + l_sumAsyncTransferred >= Vars.TotalFileSize)
                    l_totalpercent = 100;
            }

            // A ProgressBar throws when Value exceeds Maximum, so each Maximum is raised first to
            // at least the value about to be set.
            if (progressSingle1.Maximum < l_AsyncPercent[1]) progressSingle1.Maximum = l_AsyncPercent[1];
            if (progressSingle2.Maximum < l_AsyncPercent[2]) progressSingle2.Maximum = l_AsyncPercent[2];
            if (progressSingle3.Maximum < l_AsyncPercent[3]) progressSingle3.Maximum = l_AsyncPercent[3];
            if (progressSingle4.Maximum < l_AsyncPercent[4]) progressSingle4.Maximum = l_AsyncPercent[4];
            if (progressTotal.Maximum < l_totalpercent) progressTotal.Maximum = l_totalpercent;

            progressSingle1.Value = l_AsyncPercent[1];
            progressSingle2.Value = l_AsyncPercent[2];
            progressSingle3.Value = l_AsyncPercent[3];
            progressSingle4.Value = l_AsyncPercent[4];
            progressTotal.Value = l_totalpercent;

            // Update forces an immediate repaint, because this runs inside a loop on the UI thread
            // where normal painting may wait.
            progressSingle1.Update();
            progressSingle2.Update();
            progressSingle3.Update();
            progressSingle4.Update();
            progressTotal.Update();

            // The statistics use Vars.Transferred plus in-flight bytes, while the total bar above
            // uses Vars.TransUnzip. Speed and sizes therefore track transferred bytes.
            CalcStats(Vars.Transferred + l_sumAsyncTransferred, Vars.TotalFileSize);



        }

        private void ResetProgress()
        {
            //Progress
            lblTotal.Text = _Enabled;
            progressTotal.Value = 0;
            lblSingle.Text = _Empty;
            progressSingle1.Value = 0;
            progressSingle2.Value = 0;
            progressSingle3.Value = 0;
            progressSingle4.Value = 0;

            // DoEvents lets the cleared bars paint before the caller goes on with blocking work.
            System.Windows.Forms.Application.DoEvents();
        }

        public void AsyncWriteLog()
        {
            // Each queued message carries a one-character marker in front. The marker picks the
            // good/bad flag for WriteLog and is stripped before writing.
            while (Vars.listAsyncMsg.Count > 0)
            {
                string l_strMsg = Vars.listAsyncMsg.Dequeue();
                try
                {
                    var l_good = l_strMsg.StartsWith(_Ispluszero);
                    // A message with an empty text throws here, and a null one throws on
                    // StartsWith. The empty catch drops such a message and moves on to the next
                    // one.
                    l_strMsg = l_strMsg.Substring(1);
                    Helper.WriteLog(l_strMsg, false, l_good);
                }
                catch
                { }
            }

            //einmalige Abfrage des Fortschritts nach Queueabarbeitung, effizienter
            UpdateProgress();

            //Anzeige aktualisieren
            System.Windows.Forms.Application.DoEvents();
        }

        //--

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The flags are set before touching the connection, so worker loops that read them
            // stop even if closing the FTP link fails.
            Vars.IsAppOpen = false;
            Vars.IsUserStopped = true;

            Vars.Log.Append(Code02);

            try
            {
                // The abort warning is logged, both on screen and in Vars.Log, only when an FTP
                // connection is open. Errors while closing it are ignored, and the form closes
                // anyway.
                if (Vars.ftp.IsConnected)
                {
                    Helper.WriteLog(Vars.Lang.GetString(RESULT_WARN_ABORTED), true, true);
                    Vars.Log.Append(Vars.Lang.GetString(RESULT_WARN_ABORTED));
                    Vars.ftp.Close(true);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch
            { }

            this.Close();
        }

        private void CalcStats(long l_Transferred, long l_TotalBytes)
        {
            // Elapsed time since the sync start is in DateTime ticks, where 10,000 ticks make one
            // millisecond. The remaining-time math below relies on that.
            long l_Ticks = DateTime.Now.Ticks - Vars.StartTime.Ticks;

            TimeSpan TimeDiff = DateTime.Now - Vars.SpeedTimer;

            // Speed is sampled at most every 500 ms. The byte delta since the last sample is
            // converted to KiB and divided by the seconds elapsed.
            if (TimeDiff.TotalMilliseconds >= 500)
            {
                long l_Diff = l_Transferred - Vars.SpeedBytes;
                l_Diff = l_Diff / 1024;

                Vars.SpeedBytes = l_Transferred;
                Vars.SpeedTimer = DateTime.Now;

                // The shown speed is the plain mean of every sample held in _FiFoSpeed. For
                // example samples 100 and 300 KiB/s display as 200.
                _FiFoSpeed.Add(l_Diff / TimeDiff.TotalSeconds);
                double l_AvgSpeed = 0.0;

                foreach (double s in _FiFoSpeed)
                    l_AvgSpeed += s;

                _AvgSpeed = l_AvgSpeed / _FiFoSpeed.Count;

                lblTransSpeed.Text = string.Format(Str01, _AvgSpeed);
                lblTransSpeed.Update();
            }

            if (l_TotalBytes > 0 && l_Ticks > 0)
            {
                double l_percentUnzipAvg = 0.00;
                if (Vars.TransUnzip > 0)
                {
                    // The unzip ratio is 100 minus Transferred as a percent of TransUnzip. For
                    // example 300 transferred against 1000 unzipped gives 70, and it is negated to
                    // -70 when compression is on.
                    l_percentUnzipAvg = 100.000 - (double)Vars.Transferred / (double)Vars.TransUnzip * 100.000;
                }
                lblSizeTransferred.Text = Helper.FormatFilesize(l_Transferred);
                lblSizeTransferred.Update();

                long l_TotalBytesNew = l_TotalBytes;
                // With compression, remaining size is measured against unpacked bytes. Without it,
                // it is measured against transferred bytes.
                if (Vars.UseCompression)
                {
                    l_percentUnzipAvg = l_percentUnzipAvg * -1.00;
                    lblSizeUnzip.Text = string.Format(Str02, Helper.FormatFilesize(Vars.TransUnzip), l_percentUnzipAvg.ToString(Str_00));
                    l_TotalBytesNew = l_TotalBytesNew - Vars.TransUnzip;
                }
                else
                    l_TotalBytesNew = l_TotalBytesNew - Vars.Transferred;

                lblSizeRemaining.Text = Helper.FormatFilesize(l_TotalBytesNew);
                lblSizeRemaining.Update();

                // Bytes*10000/ticks gives bytes per millisecond. For example 1,000,000 bytes over
                // 100,000,000 ticks (10 s) gives 100. With compression and some unpacked data, the
                // rate uses unpacked bytes instead.
                long l_BytesPerSec = l_Transferred * 10000 / l_Ticks;
                if (Vars.UseCompression && Vars.TransUnzip > 0)
                    l_BytesPerSec = Vars.TransUnzip * 10000 / l_Ticks;

                // The rate is floored at 1 so the division below can never be by zero at the very
                // start of a sync.
                if (l_BytesPerSec < 1) l_BytesPerSec = 1;

                // Remaining bytes*10000/(bytes per ms) gives ticks again. For example 2,000,000
                // bytes at 100 per ms gives 200,000,000 ticks, which is 20 seconds. Negative
                // results, when more is unpacked than expected, become 0.
                long l_TimeRemain = (l_TotalBytes - Vars.TransUnzip) * 10000 / l_BytesPerSec;
                if (l_TimeRemain < 0) l_TimeRemain = 0;

                TimeSpan l_spnTimeRemaining = new TimeSpan(l_TimeRemain);
                // Hours appear only from one full hour onward. Below that the label shows just
                // minutes and seconds.
                if (Math.Floor(l_spnTimeRemaining.TotalHours) > 0)
                {
                    lblTimeRemaining.Text = string.Format(Str03, Math.Floor(l_spnTimeRemaining.TotalHours), l_spnTimeRemaining.Minutes, l_spnTimeRemaining.Seconds).
                        ToString();
                }
                else
                {
                    lblTimeRemaining.Text = string.Format(Str04, l_spnTimeRemaining.Minutes, l_spnTimeRemaining.Seconds).
                        ToString();
                }
                lblTimeRemaining.Update();
            }
        }

        private void ResetStats()
        {
            //Statistik
            lblTotalFiles.Text = _Statszero;
            lblFilesTransferred.Text = _Statszero;
            lblFilesUnzip.Text = _Statszero;
            lblFilesRemaining.Text = _Statszero;
            lblTotalSize.Text = _Statszero;
            lblSizeTransferred.Text = _Statszero;
            lblSizeUnzip.Text = _Statszero;
            lblSizeRemaining.Text = _Statszero;
            lblTransSpeed.Text = _Statszero;
            lblTimeRemaining.Text = _Statszero;
        }

        #endregion

        #region Externals

        private void frmSyncMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // These are the same stop flags the cancel button sets, so closing the window by any
            // route also signals running work to stop.
            Vars.IsAppOpen = false;
            Vars.IsUserStopped = true;
        }

        //--

        private List<string> lstSeries_Selected()
        {
            List<string> l_SelectedSeriesInfo = new List<string>();

            if (lstSeries.CheckedItems.Count > 0)
            {
                for (int i1 = 0; i1 < lstSeries.CheckedItems.Count; i1++)
                {
                    // Items whose tag string equals _Empty are left out.
                    if (lstSeries.CheckedItems[i1].Tag.ToString() != _Empty)
                    {
                        string l_foldername = lstSeries.CheckedItems[i1].Tag.ToString();
                        // The tag holds something before a '|' and the folder after it. For
                        // example "12|Folder" gives "Folder". Without a '|', IndexOf returns -1,
                        // so the whole tag is kept.
                        l_foldername = l_foldername.Substring(l_foldername.IndexOf('|') + 1);
                        l_SelectedSeriesInfo.Add(l_foldername);
                    }
                }
            }
            return l_SelectedSeriesInfo;
        }

        private void lblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Failures to open the link, such as no handler for it, are ignored without any
                // message to the user.
                Process.Start(Vars.AppCompanyLink);
            }
            catch
            { }
        }

        private void UpdateUI()
        {
            try
            {
                Vars.Log.Append(Code03);

                // Vars.PassString is refreshed together with the UI texts, so it follows the
                // current language.
                Vars.PassString = Vars.Lang.GetStringIf(SERIES_SERVERPASSWORD_SET, true, _Joiner, _EndBkt);

                // The main button doubles as start and stop, and its caption follows
                // Vars.IsRunning.
                btnOK.Text = Vars.Lang.GetString((Vars.IsRunning) ? SYNC_STOP : SYNC_START);

                if (Vars.Externals.HasSyncPrograms())
                {
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString(SIM_STARTUP_PREFIX));
                }
                else
                {
                    Helper.SetToolTip(tt, btnOK, Vars.Lang.GetString(SIM_NOT_READY));
                }

                btnCancel.Text = Vars.Lang.GetString(APP_CLOSE);
                Helper.SetToolTip(tt, btnCancel, Vars.Lang.GetString(APP_CLOSE));
                btnGetSeries.Text = Vars.Lang.GetString(SERIES_FETCH_SERIESLIST, Vars.gInfo.Title) + _3Dots;
                Helper.SetToolTip(tt, btnGetSeries, Vars.Lang.GetString(SERIES_TIP_GET, Vars.gInfo.Title));

                Helper.SetToolTip(tt, btnResize, Vars.Lang.GetString(APP_RESIZE));

                btnStartGame.Text = Vars.Lang.GetString(GAME_START, Vars.gInfo.Title);
                if (Vars.Externals.HasGamePrograms())
                {
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString(GAME_TIP_PREFIX, Vars.gInfo.Title, Vars.AppTitle));
                }
                else
                {
                    Helper.SetToolTip(tt, btnStartGame, Vars.Lang.GetString(GAME_TIP_NONE, Vars.gInfo.Title, Vars.AppTitle));
                }

                btnSaveLog.Text = Vars.Lang.GetString(LOG_SAVE);
                btnShowLog.Text = (lstLog.Visible) ? Vars.Lang.GetString(LOG_HIDE) : Vars.Lang.GetString(LOG_SHOW);

                btnExternal.Text = Vars.Lang.GetString(EXTERNAL_PROGRAMM);
                Helper.SetToolTip(tt, btnExternal, Vars.Lang.GetString(EXTERNAL_USE_TO_STARTUP));

                //Menu
                mnuSelection.Text = Vars.Lang.GetString(MENU_SELECTIONS);

                mnuOptions.Text = Vars.Lang.GetString(MENU_OPTIONS);
                mnuAutoload.Text = Vars.Lang.GetString(MENU_AUTOLOAD);
                mnuPreview.Text = Vars.Lang.GetString(MENU_PREVIEWIMAGE);
                mnuMainServer.Text = Vars.Lang.GetString(MENU_MAINSERVER);
                mnuNumThreads.Text = Vars.Lang.GetString(MENU_NUMTHREADS);
                mnuCheckBeta.Text = Vars.Lang.GetString(MENU_CHECK_BETA);
                // Only one of the two update entries is made visible, depending on Vars.IsBeta.
                // This method does not hide the other one.
                if (Vars.IsBeta)
                {
                    mnuDowngradeBeta.Text = Vars.Lang.GetString(MENU_DOWNGRADE_BETA);
                    mnuDowngradeBeta.Visible = true;
                }
                else
                {
                    mnuCheckNewVersion.Text = Vars.Lang.GetString(MENU_CHECK_UPDATE);
                    mnuCheckNewVersion.Visible = true;
                }
                mnuAbout.Text = Vars.Lang.GetString(REG_ABOUT);

                mnuLang_SetImage();
                mnuLangCustom.Text = Vars.Lang.GetString(REG_CUSTOMLANG);

                mnuHelp.Text = Vars.Lang.GetString(REG_HELP);
                mnuDebugMode.Text = Vars.Lang.GetString(REG_DEBUGMODE);

                mnuConnectionType.Text = Vars.Lang.GetString(REG_CONNECTION_TYPE);
                mnuConnectionFTP.Text = Vars.Lang.GetString(REG_CONNECTION_FTP) + _Leerz;
                mnuConnectionFTPActive.Text = Vars.Lang.GetString(REG_CONNECTION_FTP) + _Leera;
                mnuFTPActiveEditPortrange.Text = Vars.Lang.GetString(REG_PORTRANGE, Vars.FTP_MinPort, Vars.FTP_MaxPort);
                mnuConnectionHTTP.Text = Vars.Lang.GetString(REG_CONNECTION_HTTP);

                mnuDedicatedServerMode.Text = Vars.Lang.GetString(REG_USEDEDIFILTER);
                // The dedicated-server toggle is shown only for games that can start a dedicated
                // server.
                mnuDedicatedServerMode.Visible = Vars.gInfo.DediCanBeStarted;

                mnuVerifySync.Text = Vars.Lang.GetString(REG_LOCALVERIFY);
                mnuCompression.Text = Vars.Lang.GetString(REG_COMPRESSION);
                mnuClearCache.Text = Vars.Lang.GetString(REG_CLEANCACHE);
                mnuForceChecksums.Text = Vars.Lang.GetString(REG_FORCE_CHECKSUM);
                mnuProtectedFilesInfo.Text = Vars.Lang.GetString(REG_PROTECTED_FILES_INFO);

                mnuContextExternalGame.Text = Vars.Lang.GetString(REG_EXTERNAL_GAME);
                mnuContextExternalSync.Text = Vars.Lang.GetString(REG_EXTERNAL_SYNC);
                mnuContextScanUtilitiesOnStartup.Text = Vars.Lang.GetString(REG_UTILS_ON_STARTUO);

                mnuViewReadmeContext.Text = Vars.Lang.GetString(REG_VIEW_README);
                mnuViewChangeLogContext.Text = Vars.Lang.GetString(REG_VIEW_CHANGELOG);

                mnuSeriesDelete.Text = Vars.Lang.GetString(REG_SERIES_DELETE);

                mnuSelectAll.Text = Vars.Lang.GetString(SELECT_ALL);
                mnuSelectNone.Text = Vars.Lang.GetString(SELECT_NONE);
                mnuSelectInvert.Text = Vars.Lang.GetString(SELECT_INVERT);
                mnuSeriesFilter.Text = Vars.Lang.GetString(SERIES_FILTER);
                mnuSeriesFilterClear.Text = Vars.Lang.GetString(SERIES_FILTER_RESET);

                //Context-Game
                mnuContextGameProfile.Text = Vars.Lang.GetString(REG_PROFILE);
                mnuContextGameJoin.Text = Vars.Lang.GetString(REG_STARTMODE);
                mnuContextGameOption.Text = Vars.Lang.GetString(REG_OPTIONS);
                mnuContextGameSetServerPassword.Text = Vars.Lang.GetString(REG_SERVERPASSWORD);

                // When Join holds just one entry whose tag string equals _Empty, that entry is
                // retitled with the current language's "no server" text.
                if (mnuContextGameJoin.DropDownItems.Count == 1 && mnuContextGameJoin.DropDownItems[0].Tag.ToString().Equals(_Empty))
                {
                    mnuContextGameJoin.DropDownItems[0].Text = Vars.Lang.GetString(REG_SERVER_NONE);
                }

                //Status
                label2.Text = Vars.Lang.GetString(STATUS_FILES);
                label3.Text = Vars.Lang.GetString(STATUS_SIZE);
                label4.Text = Vars.Lang.GetString(STATUS_REMAINING_TIME);
                label6.Text = Vars.Lang.GetString(STATUS_TRANSFERRED);
                label7.Text = Vars.Lang.GetString(STATUS_REMAINING);
                label8.Text = Vars.Lang.GetString(STATUS_UNZIPPED);
                label9.Text = Vars.Lang.GetString(STATUS_TRANSFERSPEED);
                label10.Text = Vars.Lang.GetString(STATUS_COMPLETE);
                grpStatus.Text = Vars.Lang.GetString(REG_STATUS);

                //Indernationalisiere Menüanzeigenamen
                foreach (ToolStripDropDownItem mnu_Lang in mnuLang.DropDownItems)
                {
                    // Language entries whose tag names a language that Vars.Lang cannot find are
                    // hidden. The check runs again each time the UI is localized.
                    if (!Vars.Lang.LanguageExists(mnu_Lang.Tag.ToString()))
                    {
                        mnu_Lang.Visible = false;
                    }
                }

                // The series box and info box are redrawn so their texts follow the new language
                // as well.
                FillSeriesBox(false);
                InfoBox();

            }
            catch (Exception ex)
            {
                // Any failure while localizing is only logged with its message and stack trace.
                // The closing log entry below is appended in every case.
                Vars.Log.Append(ExFehler01 + ex.Message + Helper.GetStackTrace(ex.StackTrace));
            }
            Vars.Log.Append(Code04);
        }

        //--

        private void mnuLang_SetImage()
        {
            try
            {
                // A failed image lookup, such as a resource that is not a Bitmap, is ignored and
                // leaves the menu image unchanged.
                mnuLang.Image = GetImageByName(Vars.Lang.Language);
                System.Windows.Forms.Application.DoEvents();
            }
            catch
            { }
        }

        /// <summary>
        /// A new ResourceManager is built for each call over this assembly's resources.
        /// ReleaseAllResources runs in finally even when the lookup throws. A missing name yields
        /// null.
        /// </summary>
        public static Bitmap GetImageByName(string imageName)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(Resource_CytaLix_frmSyncMain, assembly);
            try
            {
                return (Bitmap)resourceManager.GetObject(imageName);
            }
            finally
            {
                resourceManager.ReleaseAllResources();
            }
        }

        private void btnSaveLog_Click(object sender, EventArgs e)
        {
            Vars.Log.Append(Code05);
            // Nothing is saved and no message is shown when the log list is empty.
            if (lstLog.Items.Count > 0)
            {
                SaveLog();
                MsgBox.Info(Vars.Lang.GetString(WARN_LOG_SAVED));
            }
            Vars.Log.Append(Code06);
        }

        public void SaveLog()
        {
            if (lstLog.Items.Count > 0)
            {
                // The log file in the base folder is overwritten, not appended, on each save.
                StreamWriter srLog = new System.IO.StreamWriter(Path.Combine(Vars.BaseFolder, Vars.SyncLogFile), false);
                // Each header line uses a format-string overload of WriteLine that fills in the
                // values after it.
                srLog.WriteLine(TalroVel_version, Vars.AppCaption);
                srLog.WriteLine(Application_version, System.Windows.Forms.Application.ProductVersion);
                srLog.WriteLine(MyApplication_cult, System.Windows.Forms.Application.CurrentCulture.DisplayName);
                srLog.WriteLine(OS_version, Environment.OSVersion.VersionString);
                srLog.WriteLine(Net_version, Environment.Version);
                srLog.WriteLine(Game, Vars.gInfo.Title, Vars.gInfo.Sim);
                // The customer's own INI name is written when a customer is selected. Otherwise
                // the global INI file is written.
                srLog.WriteLine(INI, Vars.CurrentCustomer != null ? Vars.CurrentCustomer.IniName : Vars.IniFile);
                srLog.WriteLine(StartUpPath, Application.StartupPath);
                srLog.WriteLine(StartFolder, Vars.StartFolder);
                // Install and base folders are written only when they are non-empty.
                if (Vars.gInfo.InstallFolder.Length > 0)
                {
                    srLog.WriteLine(InstallFolder, Vars.gInfo.InstallFolder);
                }
                if (Vars.BaseFolder.Length > 0)
                {
                    srLog.WriteLine(BaseFolder, Vars.BaseFolder);
                }
                srLog.WriteLine(DateTime_version, Helper.FormatDateTime(DateTime.Now));
                srLog.WriteLine(Lines);
                foreach (ListViewItem v_Item in lstLog.Items)
                {
                    srLog.WriteLine(v_Item.Text);
                }
                srLog.Close();
            }
        }

        private void EnableDisableControls(bool bEnable)
        {
            try
            {
                mnuCheckBeta.Enabled = bEnable; 
                mnuCheckNewVersion.Enabled = bEnable;
                mnuDowngradeBeta.Enabled = bEnable;
                mnuOptions.Enabled = bEnable;
                mnuSelection.Enabled = bEnable;

                // Customer box and series list are switched to read-only, not disabled, so their
                // contents stay readable during a sync.
                cboCustomer_ReadOnly(!bEnable);
                lstSeries_ReadOnly(!bEnable);

                btnGetSeries.Enabled = bEnable;
                btnSaveLog.Enabled = bEnable;
                btnStartGame.Enabled = bEnable;
                btnExternal.Enabled = bEnable;

                btnResize.Enabled = bEnable;

                btnAssignGameLocation.Enabled = bEnable;

                // DoEvents lets the changed enabled states paint at once, before the caller's long
                // work starts.
                System.Windows.Forms.Application.DoEvents();
            }
            catch { }
        }

        private void DisableButtons()
        {
            EnableDisableControls(false);
        }

        private void EnableButtons()
        {
            EnableDisableControls(true);
        }

        public void ShowViewer(List<ViewerInfo> data)
        {
            // In silent mode no viewer is ever opened, and an empty list opens no window either.
            // The viewer is shown non-modally.
            if (Vars.Silent) return;
            if (data.Count > 0)
            {
                frmViewer txtview = new frmViewer();
                txtview.ListURL = data;
                txtview.Show();
            }
        }

        private void ShowChangeLog(SeriesInfo seriesInfo)
        {
            // A series whose changelog mode is None, or a null series, gets no window.
            if (seriesInfo != null && seriesInfo.ChangeLogMode != SeriesInfo.ShowMode.None)
            {
                List<ViewerInfo> l_ViewerInfo = new List<ViewerInfo>();
                l_ViewerInfo.Add
                (new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetChangeLogUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Changelog));
                ShowViewer(l_ViewerInfo);
            }
        }

        public void ShowReadme(SeriesInfo seriesInfo)
        {
            // A series whose readme mode is None, or a null series, gets no window.
            if (seriesInfo != null && seriesInfo.ReadmeMode != SeriesInfo.ShowMode.None)
            {
                List<ViewerInfo> l_ViewerInfo = new List<ViewerInfo>();
                l_ViewerInfo.Add
                (new ViewerInfo(seriesInfo.ID, seriesInfo.Name, HttpUrlBuilder.GetReadmeUri(seriesInfo.ID), ViewerInfo.ViewerInfoType.Readme));
                ShowViewer(l_ViewerInfo);
            }
        }

        /// <summary>
        /// Sammle alles aus Seriesbox
        /// </summary>
        /// <param name="ChangeLog">Changelog sammeln</param>
        public List<ViewerInfo> CollectViewerData(bool ChangeLog)
        {
            // The one-argument form collects in Manual mode, which takes every checked series that
            // has the document at all.
            return CollectViewerData(ChangeLog, SeriesInfo.ShowMode.Manual);
        }

        public List<ViewerInfo> CollectViewerData(bool ChangeLog, SeriesInfo.ShowMode CollectShowMode)
        {
            List<ViewerInfo> l_ViewerData = new List<ViewerInfo>();

            foreach (ListViewItem item in lstSeries.CheckedItems)
            {
                // The item tag is parsed as a series ID, with 0 as fallback. Items that resolve to
                // no series are skipped.
                SeriesInfo l_series = Vars.CurrentCustomer.GetSeriesInfoByID(Helper.ParseInt(item.Tag.ToString(), 0));
                if (l_series != null)
                {
                    DateTime l_Visited, l_Update;
                    if (ChangeLog)
                    {
                        // Visited time comes from the customer INI per series. It is compared with
                        // the series' last index time for changelogs, or with its readme index for
                        // readmes.
                        l_Visited = Vars.CurrentCustomer.Ini.ReadDateTime(_Sec_Series + l_series.ID.ToString(), Key_Changelog_Visited);
                        l_Update = Vars.CurrentCustomer.Series[l_series.ID].LastIndexed;
                    }
                    else
                    {
                        l_Visited = Vars.CurrentCustomer.Ini.ReadDateTime(_Sec_Series + l_series.ID.ToString(), Key_Readme_Visited);
                        l_Update = Vars.CurrentCustomer.Series[l_series.ID].ReadmeIndex;
                    }

                    // Outside Manual mode, a series is taken only when its document changed since
                    // the last visit, or when it was never visited (visited equals DATE_ZERO). For
                    // example, a visit time equal to LastIndexed skips it.
                    if (CollectShowMode == SeriesInfo.ShowMode.Manual || !(l_Visited == l_Update) || !(l_Visited != Vars.DATE_ZERO))
                    //nach dem Update noch nie schon mal bezogen - ist im Manual-Fall auch egal.
                    {
                        if (CollectShowMode == SeriesInfo.ShowMode.Manual)
                        {
                            if (ChangeLog && l_series.ChangeLogMode != SeriesInfo.ShowMode.None)
                                l_ViewerData.Add(new ViewerInfo(l_series.ID, l_series.Name,
                                                HttpUrlBuilder.GetChangeLogUri(l_series.ID),
                                                ViewerInfo.ViewerInfoType.Changelog));
                            else
                                if (!ChangeLog && l_series.ReadmeMode != SeriesInfo.ShowMode.None)
                                l_ViewerData.Add(new ViewerInfo(l_series.ID, l_series.Name,
                                                HttpUrlBuilder.GetReadmeUri(l_series.ID),
                                                ViewerInfo.ViewerInfoType.Readme));
                        }
                        else
                        {
                            // In the non-manual modes, the series' own show mode must equal the
                            // mode being collected, so for example only series set to that mode
                            // are gathered.
                            if (ChangeLog && l_series.ChangeLogMode == CollectShowMode)
                                l_ViewerData.Add(new ViewerInfo(l_series.ID, l_series.Name,
                                                HttpUrlBuilder.GetChangeLogUri(l_series.ID),
                                                ViewerInfo.ViewerInfoType.Changelog));
                            else
                                if (!ChangeLog && l_series.ReadmeMode == CollectShowMode)
                                l_ViewerData.Add(new ViewerInfo(l_series.ID, l_series.Name,
                                                HttpUrlBuilder.GetReadmeUri(l_series.ID),
                                                ViewerInfo.ViewerInfoType.Readme));
                        }
                    }
                }
            }
            return l_ViewerData;
        }

        #endregion
    }
}
