/*
 * Runs the sync window's two long jobs for the current customer: SyncSeries aligns the checked
 * series with server file indexes, and DeleteSeries removes their local files. Both load the index
 * of each enabled customer without an error through GetFileIndex, from the local cache or the
 * server, and then mark the checked series as selected. SyncSeries next lets ScanAndCompare list
 * local files into Vars.listLocal and queue missing or changed ones in Vars.listSync. It then
 * previews, downloads with parallel workers and deletes unused files and folders. Steps hand work
 * on through static lists on Vars and instance sets, so their call order matters.
 */
using TalroVel.Sync.Cache;
using TalroVel.Sync.Content;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Net;
using TalroVel.Sync.Series;
using TalroVel.Sync.Steam;
using TalroVel.Sync.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace TalroVel.Sync.Files
{
    /// <summary>
    /// Holds the per-run sets of folders, protection filters and delete candidates, plus the Steam
    /// answers gathered during a run. Several of these sets, such as listDirRemote and
    /// listFileIndex, are only emptied when the instance is constructed.
    /// </summary>
    internal class Syncer
    {
        /// <summary>
        /// Empties the shared lists on Vars that the scan, download and delete steps fill, and
        /// zeroes the running byte total and error flags, so nothing from an earlier run carries
        /// into this one. The customer passed in becomes ciCurrent, whose series, content register
        /// entry and ini the selection, register and delete steps work on.
        /// </summary>
        internal Syncer(CustomerInfo currentCustomer)
        {
            this.listDirRemote = new HashSet<string>();
            this.listDirLocal = new Dictionary<string, string>();
            this.listUndeleteable = new HashSet<string>();
            this.listRemoveUnusedSubDirs = new HashSet<string>();
            this.listForceCleanUpSubDirs = new HashSet<string>();
            this.listUndeleteableFiles = new HashSet<string>();
            this.listDiffFiles = new HashSet<string>();
            this.listLocalProtectedFiles = new HashSet<ProtectedFileFilter>();
            this.listFileIndex = new HashSet<SyncFileExt>();
            this.listFiles = new HashSet<SyncFileExt>();
            this.listFailed = new HashSet<string>();
            this.listKeepFiles = new SeriesIndex2();
            this._GameIndexDate = Vars.DATE_ZERO;
            // Name of the file under Vars.StartFolder that SaveLogDeleteFailed rewrites and that
            // DeleteSeries names in its closing message.
            this.sFailedFile = h.dh.cni();
            // Appended to each lower-cased folder key in listDirRemote and listDirLocal so that
            // prefix checks stop at a folder boundary. On Windows, for example, a key ending in
            // data\old\ does not match data\older\.
            this.DIR_SEP = Path.DirectorySeparatorChar.ToString();
            // Account and persona start from the value h.dh.zj() returns. CheckSteamID replaces
            // both from Settings whenever SteamVerified is not yet set.
            this.SteamAccount = h.dh.zj();
            this.SteamPersona = h.dh.zj();
            this.sSpecialFolder = string.Empty;
            Vars.Log.Append(h.dh.cnj());
            // Writes to controls on Vars.frmSync directly, so the sync form must exist before a
            // Syncer is constructed.
            Syncer.ResetProgressLabels();
            Vars.listDelete.Clear();
            Vars.listLocal.Clear();
            Vars.listSync.Clear();
            Vars.listDelDir.Clear();
            Vars.listKeepFiles.Clear();
            Vars.listSyncError.Clear();
            Vars.listForceCleanUpFiles.Clear();
            this.listFileIndex.Clear();
            this.listFiles.Clear();
            this.listFailed.Clear();
            Vars.TotalFileSize = 0L;
            Vars.IsSizeSend = false;
            Vars.FinishedWithErrors = false;
            // GetFileIndex sets this when any loaded customer asks for a secured file list.
            // SyncSeries and DeleteSeries then call LoadSecuredFilesList.
            this._LoadSecuredList = false;
            this.ciCurrent = currentCustomer;
            Vars.Log.Append(h.dh.cnk());
        }

        /// <summary>
        /// Sets both progress bars to zero and writes the same placeholder text into the counter
        /// labels, except lblSizeUnzip, which gets its own string. It runs at construction and
        /// again after a sync finishes.
        /// </summary>
        private static void ResetProgressLabels()
        {
            Vars.frmSync.progressTotal.Value = 0;
            Vars.frmSync.progressSingle1.Value = 0;
            Vars.frmSync.lblSingle.Text = h.dh.zj();
            Vars.frmSync.lblTotal.Text = h.dh.zj();
            Vars.frmSync.lblTotalFiles.Text = h.dh.alq();
            Vars.frmSync.lblFilesRemaining.Text = h.dh.alq();
            Vars.frmSync.lblFilesTransferred.Text = h.dh.alq();
            Vars.frmSync.lblFilesUnzip.Text = h.dh.alq();
            Vars.frmSync.lblTotalSize.Text = h.dh.alq();
            Vars.frmSync.lblSizeRemaining.Text = h.dh.alq();
            Vars.frmSync.lblSizeTransferred.Text = h.dh.alq();
            Vars.frmSync.lblSizeUnzip.Text = h.dh.cnl();
            Vars.frmSync.lblTransSpeed.Text = h.dh.alq();
            Vars.frmSync.lblTimeRemaining.Text = h.dh.alq();
        }

        /// <summary>
        /// Runs one full sync and returns false only on an early exit: no checked series, a failed
        /// index load or an abort check. A run that completes returns true even when errors
        /// occurred; those are reported through Vars.FinishedWithErrors. num counts the
        /// verification rescans.
        /// </summary>
        internal bool SyncSeries()
        {
            Vars.Log.Append(h.dh.cnm());
            int num = 0;
            // These lists are cleared here as well as in the constructor, so a second call on the
            // same instance starts from empty delete, download and keep lists.
            Vars.listDelete.Clear();
            Vars.listLocal.Clear();
            Vars.listSync.Clear();
            Vars.listDelDir.Clear();
            Vars.listKeepFiles.Clear();
            Vars.listSyncError.Clear();
            Vars.listForceCleanUpFiles.Clear();
            Vars.FinishedWithErrors = false;
            // Stops before any network access when no series is checked in the list view.
            if (Vars.frmSync.lstSeries.CheckedItems.Count == 0)
            {
                Vars.Log.Append(h.dh.cnn());
                MsgBox.Error(Vars.Lang.GetString(h.dh.arc(), new object[0]));
                return false;
            }
            // The return value is ignored here. The call stores any server status message in the
            // customer's Error field, and GetFileIndex skips customers whose Error holds a
            // message.
            this.CheckSyncStatus(Vars.CurrentCustomer);
            Helper.WriteLog(h.dh.alq());
            Helper.WriteLog(Vars.Lang.GetString(h.dh.cno(), new object[0]), true);
            Vars.Log.Append(h.dh.cnp() + Vars.ForceChecksums.ToString());
            Vars.Log.Append(h.dh.cnq());
            Helper.WriteLog(Vars.Lang.GetString(h.dh.arr(), new object[0]), true);
            if (!Vars.Silent)
            {
                // Shows the viewer entries meant for before a sync. Silent mode skips this and the
                // after-sync viewer below.
                Syncer.ShowChangelogOrReadme(SeriesInfo.ShowMode.Before);
            }
            // Clears Selected on every series of every customer, so that after SetSelectedSeries
            // only the series checked for ciCurrent are selected.
            this.ResetSelectedSeries();
            // ForceCache false lets cache validity and expiry decide between the cache and the
            // server. IsDelete false picks the sync wording for the no-files error.
            if (!this.GetFileIndex(false, false))
            {
                return false;
            }
            // Runs only when GetFileIndex found a customer with a secured list. It fills
            // listUndeleteableFiles, whose entries CheckUnusedFiles never offers for deletion.
            if (this._LoadSecuredList)
            {
                this.LoadSecuredFilesList();
            }
            this.SetSelectedSeries();
            // First comparison. Later comparisons run at the end of a loop pass when verification
            // is on, so each pass works from the lists the previous comparison left.
            this.ScanAndCompare();
            bool flag;
            // One pass computes the delete lists, previews, downloads and deletes. It repeats only
            // when a verification rescan still finds files to download and the user agrees.
            do
            {
                flag = false;
                if (Helper.CheckAbort(h.dh.cnr()))
                {
                    return false;
                }
                Helper.WriteLog(Vars.Lang.GetString(h.dh.cns(), new object[0]), true);
                // Delete candidates are gathered only for customers that opt in to removing unused
                // files; otherwise listDelete and listDelDir stay as cleared above.
                if (Vars.CurrentCustomer.RemoveUnusedFiles)
                {
                    this.CheckUnusedFiles();
                    this.CheckUnusedDirectories();
                }
                if (Helper.CheckAbort(h.dh.cnr()))
                {
                    return false;
                }
                // The preview opens only when the preview menu item is checked, the run is not
                // silent and at least one list has entries. The abort check runs again after it
                // closes.
                this.OpenPreview(false);
                if (Helper.CheckAbort(h.dh.cnr()))
                {
                    Helper.WriteLog(Vars.Lang.GetString(h.dh.akl(), new object[0]), true);
                    return false;
                }
                this.SyncFiles();
                if (Helper.CheckAbort(h.dh.cnr()))
                {
                    return false;
                }
                // A failure from either delete step marks the run as finished with errors but does
                // not stop the pass. flag2 only chooses which log line closes the step.
                if (Vars.CurrentCustomer.RemoveUnusedFiles)
                {
                    bool flag2 = false;
                    Vars.Log.Append(h.dh.cnt());
                    if (!this.DeleteUnusedFiles())
                    {
                        flag2 = true;
                        Vars.FinishedWithErrors = true;
                    }
                    if (!this.DeleteUnusedFolders())
                    {
                        flag2 = true;
                        Vars.FinishedWithErrors = true;
                    }
                    if (flag2)
                    {
                        Vars.Log.Append(h.dh.cnu());
                    }
                    else
                    {
                        Vars.Log.Append(h.dh.cnv());
                    }
                }
                else if (Vars.listDelete.Count > 0 && Vars.CReg.ContainsKey(this.ciCurrent.CustomerId))
                {
                    // Without removal, queued delete entries are recorded as obsolete in the
                    // customer's content register under their series ID instead of being deleted.
                    foreach (SyncFileExt syncFileExt in Vars.listDelete)
                    {
                        Vars.CReg[this.ciCurrent.CustomerId].AddObsoleteFile(syncFileExt.Series.ID, syncFileExt);
                    }
                }
                // Runs whether or not unused-file removal is on. Its list was filled in
                // SetSelectedSeries from the selected series' ForceCleanUpFiles.
                this.DeleteForceCleanUpFiles();
                Vars.frmSync.progressTotal.Value = Vars.frmSync.progressTotal.Maximum;
                Vars.frmSync.lblSingle.Text = h.dh.zj();
                Vars.Log.Append(h.dh.cnw());
                // Verification allows up to Vars.VerifyMaxCount rescans per run. With
                // VerifyMaxCount 2, passes one and two each rescan (num becomes 1, then 2) and may
                // repeat. Pass three skips the rescan because 2 < 2 is false, so at most three
                // download passes run. Declining a repeat marks the run as finished with errors.
                if (Vars.VerifySync && num < Vars.VerifyMaxCount)
                {
                    num++;
                    Vars.Log.Append(h.dh.cnx() + num.ToString());
                    this.ScanAndCompare();
                    if (Vars.listSync.Count > 0)
                    {
                        if(MsgBox.QuestionYesNo(Vars.Lang.GetString(h.dh.cny(), new object[0]), MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            flag = true;
                        } else
                        {
                            Vars.Log.Append(h.dh.cnz());
                            Vars.FinishedWithErrors = true;
                        }
                    }
                }
            }
            while (flag);
            // LastIndexed for the checked series is written only after a run without errors.
            if (!Vars.FinishedWithErrors)
            {
                Syncer.SaveSeriesLastVersionToIni();
            }
            Vars.frmSync.progressSingle1.Value = 0;
            Vars.frmSync.progressTotal.Value = 0;
            Vars.StartTime.Stop();
            TimeSpan elapsed = Vars.StartTime.Elapsed;
            // The summary appears only when something was downloaded. An elapsed time of 1 h 2 min
            // 3.4 s shows as 1, 2 and 4, because the seconds part is rounded up with its
            // milliseconds. The rate is Vars.TransUnzip divided by the elapsed seconds.
            if (Vars.NumFilesTransferred > 0)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.coa(), new object[]
                {
                    Vars.NumFilesTransferred,
                    Helper.FormatFilesize(Vars.TransUnzip),
                    string.Format(h.dh.cob(), Math.Floor(elapsed.TotalHours), elapsed.Minutes, Math.Ceiling(elapsed.Seconds + elapsed.Milliseconds / 1000.0)),
                    Helper.FormatFilesize((long)((double)Vars.TransUnzip / elapsed.TotalSeconds))
                }), false);
            }
            Syncer.ResetProgressLabels();
            // One closing message, chosen by FinishedWithErrors, goes to the log. Outside silent
            // mode it also goes to a dialog, after the after-sync viewer.
            string text = Vars.FinishedWithErrors ? Vars.Lang.GetString(h.dh.akm(), new object[0]) : Vars.Lang.GetString(h.dh.coc(), new object[0]);
            Helper.WriteLog(text, true, Vars.FinishedWithErrors);
            if (!Vars.Silent)
            {
                Syncer.ShowChangelogOrReadme(SeriesInfo.ShowMode.After);
                MsgBox.Info(text);
            }
            Vars.Log.Append(h.dh.cod());
            Vars.Log.Flush();
            return true;
        }

        /// <summary>
        /// Gathers the viewer entries for the given moment in two calls, the false set first and
        /// then the true set, and opens them together in one viewer.
        /// </summary>
        private static void ShowChangelogOrReadme(SeriesInfo.ShowMode showMode)
        {
            List<ViewerInfo> list = new List<ViewerInfo>();
            foreach (ViewerInfo item in Vars.frmSync.CollectViewerData(false, showMode))
            {
                list.Add(item);
            }
            foreach (ViewerInfo item2 in Vars.frmSync.CollectViewerData(true, showMode))
            {
                list.Add(item2);
            }
            Vars.frmSync.ShowViewer(list);
        }

        /// <summary>
        /// Each checked item's Tag must hold a boxed int, as the direct cast requires. Checked IDs
        /// missing from the current customer's series are skipped. Each value is written under a
        /// name built from a prefix plus the ID, and the ini is saved once after the loop.
        /// </summary>
        private static void SaveSeriesLastVersionToIni()
        {
            foreach (object obj in Vars.frmSync.lstSeries.CheckedItems)
            {
                ListViewItem listViewItem = (ListViewItem)obj;
                int num = (int)listViewItem.Tag;
                if (Vars.CurrentCustomer.Series.ContainsKey(num))
                {
                    Vars.CurrentCustomer.Ini.Write(h.dh.apd() + num.ToString(), h.dh.arf(), Vars.CurrentCustomer.Series[num].LastIndexed);
                }
            }
            Vars.CurrentCustomer.Ini.Save();
        }

        /// <summary>
        /// Deletes the local files of the checked series. It returns true only after getting
        /// through deletion and folder cleanup. Every early exit returns false: no customer, no
        /// selection, no deletable files, an abort or a declined confirmation.
        /// </summary>
        internal bool DeleteSeries()
        {
            Vars.Log.Append(h.dh.coe());
            bool deleted = false;
            Vars.FinishedWithErrors = false;
            Helper.WriteLog(h.dh.alq());
            Vars.Log.Append(h.dh.cof());
            Helper.WriteLog(Vars.Lang.GetString(h.dh.cog(), new object[0]), true);
            Vars.listForceCleanUpFiles.Clear();
            // Clears all Selected flags before the null check, so even the error path leaves no
            // series selected.
            this.ResetSelectedSeries();
            if (this.ciCurrent == null)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.coh(), new object[0]), true);
                MsgBox.Error(Vars.Lang.GetString(h.dh.coh(), new object[0]));
                Vars.Log.Append(h.dh.coi());
                return deleted;
            }
            this.SetSelectedSeries();
            // SetSelectedSeries marks series only by checked IDs; this loop finds out whether any
            // of those IDs exist for ciCurrent.
            bool anySelected = false;
            foreach (KeyValuePair<int, SeriesInfo> keyValuePair in this.ciCurrent.Series)
            {
                if (keyValuePair.Value.Selected)
                {
                    anySelected = true;
                    break;
                }
            }
            if (!anySelected)
            {
                Vars.Log.Append(h.dh.coj());
                Vars.Log.Append(h.dh.coi());
                Helper.WriteLog(Vars.Lang.GetString(h.dh.coh(), new object[0]), true);
                MsgBox.Error(Vars.Lang.GetString(h.dh.coh(), new object[0]));
                return false;
            }
            // ForceCache true reads an existing cached index without testing its validity or
            // expiry. The server is used instead when a refresh is forced or a customer has no
            // cache. IsDelete true picks the delete wording for the no-files error.
            if (!this.GetFileIndex(true, true))
            {
                return deleted;
            }
            if (this._LoadSecuredList)
            {
                this.LoadSecuredFilesList();
            }
            // Zero means nothing to delete, an abort or an error; CompileDeleteList has already
            // shown any message.
            if (this.CompileDeleteList() == 0)
            {
                return deleted;
            }
            if (Helper.CheckAbort(h.dh.cok()))
            {
                return false;
            }
            // The download and folder lists are emptied, and listDelete is pointed at the same set
            // instance as listFiles. The forced preview therefore lists exactly the files
            // DeleteFiles goes through next.
            Vars.listDelete.Clear();
            Vars.listSync.Clear();
            Vars.listDelDir.Clear();
            Vars.listForceCleanUpFiles.Clear();
            Vars.listDelete = this.listFiles;
            this.OpenPreview(true);
            if (Helper.CheckAbort(h.dh.cok()))
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.akl(), new object[0]), true);
                return false;
            }
            // The default button is No (Button2), so pressing Enter cancels the deletion.
            if (MsgBox.QuestionYesNo(Vars.Lang.GetString(h.dh.col(), new object[0]), MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.akl(), new object[0]), false, true);
                Vars.Log.AppendError(h.dh.coi(), h.dh.com());
                return false;
            }
            // Returns the lower-cased folders that held candidate files, for the empty-folder
            // cleanup below.
            HashSet<string> folders = this.DeleteFiles();
            Helper.WriteLog(Vars.Lang.GetString(h.dh.con(), new object[0]), false, true);
            // For each selected series, the register entry is dropped when no files remain
            // registered for it; otherwise the series name is logged as still holding files. The
            // register is saved before the abort check, so an abort after this point keeps these
            // changes but skips folder cleanup.
            if (Vars.CReg.ContainsKey(this.ciCurrent.CustomerId))
            {
                foreach (int seriesId in FormHelper.Sync_GetSelectedSeries())
                {
                    if (Vars.CReg[this.ciCurrent.CustomerId].GetSeriesFilesCount(seriesId) == 0)
                    {
                        Vars.CReg[this.ciCurrent.CustomerId].RemoveSeries(seriesId);
                    }
                    else
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.coo(), new object[]
                        {
                            this.ciCurrent.Series[seriesId].Name
                        }), false, true);
                    }
                }
                Vars.CReg[this.ciCurrent.CustomerId].SaveFile();
            }
            if (Helper.CheckAbort(h.dh.cok()))
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.akl(), new object[0]), true);
                return false;
            }
            this.DeleteDirectories(folders);
            // When listFailed holds entries, the failed-deletion file is written and the user is
            // pointed to its path. Otherwise the plain completion message is shown.
            if (this.listFailed.Count > 0)
            {
                this.SaveLogDeleteFailed();
                Helper.WriteLog(Vars.Lang.GetString(h.dh.aoo(), new object[0]), true);
                MsgBox.Info(Vars.Lang.GetString(h.dh.cop(), new object[]
                {
                    Path.Combine(Vars.StartFolder, this.sFailedFile)
                }));
            }
            else
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.aoo(), new object[0]), true);
                MsgBox.Info(Vars.Lang.GetString(h.dh.coq(), new object[0]));
            }
            Vars.frmSync.progressTotal.Value = 0;
            Vars.frmSync.progressTotal.Maximum = 100;
            Vars.Log.Append(h.dh.coi());
            deleted = true;
            return deleted;
        }

        /// <summary>
        /// Loads the file index of every enabled customer without an error, not only the current
        /// one, and stores each parsed series' file list on that customer. Only the current
        /// customer's files are counted. A count of zero returns false after an error message, so a
        /// current customer with an empty or unusable index stops the caller.
        /// </summary>
        internal bool GetFileIndex(bool ForceCache, bool IsDelete)
        {
            Vars.Log.Append(h.dh.cor());
            string text = h.dh.zj();
            long num = 0L;
            foreach (CustomerInfo customerInfo in Vars.listCustomers.Values)
            {
                bool flag = Vars.CReg.ContainsKey(customerInfo.CustomerId);
                if ((customerInfo.Error.Length <= 0 || customerInfo.Error == h.dh.zj()) && customerInfo.Enabled)
                {
                    DateTime lastIndexed = customerInfo.LastIndexed;
                    // A missing cache turns ForceCache off for this customer. Because the
                    // parameter itself is changed, it also stays off for every customer after it
                    // in the loop.
                    if (!CacheLocal.Exists(customerInfo.Customer))
                    {
                        ForceCache = false;
                    }
                    // The index is fetched from the server when a refresh is forced or when,
                    // without ForceCache, the cache is invalid for lastIndexed or expired.
                    // ForceServerRefresh is reset on first use, so only the first customer that
                    // reaches this point gets the forced fetch.
                    if (Vars.ForceServerRefresh || (!ForceCache && (!CacheLocal.IsValid(customerInfo.Customer, lastIndexed) || CacheLocal.IsExpired(customerInfo.Customer))))
                    {
                        Vars.ForceServerRefresh = false;
                        CacheLocal.Read(customerInfo.Customer);
                        Vars.Log.Append(h.dh.cos() + customerInfo.Customer);
                        // Customers other than the current one get the raw response rather than
                        // one passed through CheckUrlResponse.
                        text = this.GetSyncIndex(customerInfo, !customerInfo.Equals(Vars.CurrentCustomer));
                        // When the customer's entry carries an error after the fetch, parsing and
                        // the secured-list flag are skipped for that customer.
                        if (Vars.listCustomers[customerInfo.IniName].Error.Length > 0 && Vars.listCustomers[customerInfo.IniName].Error != h.dh.zj())
                        {
                            continue;
                        }
                        if (Helper.CheckAbort(h.dh.cot()))
                        {
                            return false;
                        }
                        // Only a response that starts with the series header marker from
                        // h.dh.cna() is cached, stamped with lastIndexed.
                        if (text.StartsWith(h.dh.cna()))
                        {
                            CacheLocal.Save(customerInfo.Customer, text, lastIndexed);
                        }
                    }
                    else
                    {
                        Vars.Log.Append(h.dh.cou() + customerInfo.Customer);
                        text = CacheLocal.Read(customerInfo.Customer);
                    }
                    Vars.Log.Append(h.dh.cov() + text.Length.ToString());
                    // Text without the header marker is logged in full and left unparsed, so the
                    // customer's series keep the file lists they already had.
                    if (!text.StartsWith(h.dh.cna()))
                    {
                        Vars.Log.Append(h.dh.cow());
                        Vars.Log.Append(h.dh.cox() + text);
                    }
                    else if (text.StartsWith(h.dh.cna()))
                    {
                        // Series named in the index but unknown to the customer are dropped. For
                        // known series, the parsed list replaces Files outright.
                        List<SeriesIndex> list = this.ParseFileIndex(text);
                        foreach (SeriesIndex seriesIndex in list)
                        {
                            SeriesInfo seriesInfoByName = customerInfo.GetSeriesInfoByName(seriesIndex.SeriesName);
                            if (seriesInfoByName != null)
                            {
                                if (customerInfo == Vars.CurrentCustomer)
                                {
                                    num += (long)seriesIndex.Files.Count;
                                }
                                customerInfo.Series[seriesInfoByName.ID].Files = seriesIndex.Files;
                            }
                        }
                        // For the current customer with a content register, the register is
                        // checked against the new lists and saved right away.
                        if (customerInfo == Vars.CurrentCustomer && flag)
                        {
                            Vars.CReg[customerInfo.CustomerId].CheckSeriesForRemovedFiles(customerInfo);
                            Vars.CReg[customerInfo.CustomerId].SaveFile();
                        }
                    }
                    // When several customers ask for a secured list, the last one in the loop
                    // supplies the game index date.
                    if (customerInfo.SecuredFilesList)
                    {
                        this._LoadSecuredList = true;
                        this._GameIndexDate = customerInfo.GameIndexDate;
                    }
                }
            }
            // With no files for the current customer, a fresh status check decides the message. If
            // the check reports no server message, the empty index is explained here; otherwise
            // CheckSyncStatus has already logged the server's reason. False is returned either
            // way.
            if (num == 0L)
            {
                if (this.CheckSyncStatus(Vars.CurrentCustomer) == h.dh.zj())
                {
                    if (IsDelete)
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.coh(), new object[0]), true);
                        MsgBox.Error(Vars.Lang.GetString(h.dh.coh(), new object[0]));
                        Vars.Log.Append(h.dh.coy());
                    }
                    else
                    {
                        // Only the first line of the localized message goes to the log; the dialog
                        // shows all of it.
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.cnb(), new object[0]).Split(new char[]
                        {
                            '\n'
                        })[0]);
                        MsgBox.Error(Vars.Lang.GetString(h.dh.cnb(), new object[0]));
                        Vars.Log.Append(h.dh.coz());
                    }
                }
                Vars.Log.Append(h.dh.cpa());
                return false;
            }
            Vars.Log.Append(h.dh.cpa());
            return true;
        }

        /// <summary>
        /// Rebuilds listLocalProtectedFiles from the user's protected files, the user's protected
        /// folders and the LocalConfigFiles of all series of ciCurrent, selected or not. Duplicates
        /// are skipped through the set's equality test on ProtectedFileFilter.
        /// </summary>
        internal void CompileProtectionList()
        {
            this.listLocalProtectedFiles.Clear();
            Vars.Log.Append(h.dh.cpb());
            foreach (string text in this.ciCurrent.UserProtectedFiles)
            {
                ProtectedFileFilter protectedFileFilter = new ProtectedFileFilter(text);
                if (!this.listLocalProtectedFiles.Contains(protectedFileFilter))
                {
                    this.listLocalProtectedFiles.Add(protectedFileFilter);
                    Vars.Log.Append(h.dh.bta() + protectedFileFilter);
                }
            }
            foreach (string text2 in this.ciCurrent.UserProtectedFolders)
            {
                // A folder becomes a filter by combining it with the fixed string from h.dh.aqx().
                ProtectedFileFilter protectedFileFilter2 = new ProtectedFileFilter(Path.Combine(text2, h.dh.aqx()));
                if (!this.listLocalProtectedFiles.Contains(protectedFileFilter2))
                {
                    this.listLocalProtectedFiles.Add(protectedFileFilter2);
                    Vars.Log.Append(h.dh.bta() + protectedFileFilter2);
                }
            }
            Vars.Log.Append(h.dh.cpc());
            foreach (SeriesInfo seriesInfo in this.ciCurrent.Series.Values)
            {
                if (seriesInfo.LocalConfigFiles.Count > 0)
                {
                    foreach (string text3 in seriesInfo.LocalConfigFiles)
                    {
                        ProtectedFileFilter protectedFileFilter3 = new ProtectedFileFilter(text3);
                        // Unlike the two loops above, this loop logs each config entry before the
                        // duplicate check, so a repeated entry appears in the log more than once.
                        Vars.Log.Append(h.dh.bta() + protectedFileFilter3);
                        if (!this.listLocalProtectedFiles.Contains(protectedFileFilter3))
                        {
                            this.listLocalProtectedFiles.Add(protectedFileFilter3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the protection list on each call and returns the filter names in the set's
        /// enumeration order, which is not sorted.
        /// </summary>
        internal List<string> GetProtectedFiles()
        {
            this.CompileProtectionList();
            List<string> list = new List<string>();
            foreach (ProtectedFileFilter protectedFileFilter in this.listLocalProtectedFiles)
            {
                list.Add(protectedFileFilter.Name);
            }
            return list;
        }

        /// <summary>
        /// Plain index request with series 0 and no secured list type.
        /// </summary>
        private string GetSyncIndex(CustomerInfo customerInfo, bool NoErrorMessage)
        {
            return this.GetSyncIndex(customerInfo, 0, HttpUrlBuilder.SecuredListType.None, NoErrorMessage);
        }

        /// <summary>
        /// Tries servers one after another: each round asks HttpUrlBuilder for an index URI and
        /// stops with the h.dh.zj() value when its AbsoluteUri is empty. An abort or an ABORT
        /// answer from TryNextServer also stops with that value, and NEXT starts another round. Any
        /// other answer returns the response, passed through CheckUrlResponse unless
        /// bNoErrorMessage is set.
        /// </summary>
        private string GetSyncIndex(CustomerInfo customerInfo, int iSeriesID, HttpUrlBuilder.SecuredListType iLoadSecuredList, bool bNoErrorMessage)
        {
            Vars.Log.Append(h.dh.cpd());
            while (true)
            {
                Uri indexUri = HttpUrlBuilder.GetIndexUri(customerInfo, iSeriesID, iLoadSecuredList);
                if (indexUri.AbsoluteUri.Length <= 0)
                {
                    break;
                }
                string @string = HttpAccess.GetUriResponse(indexUri, Vars.frmSync, false);
                // The abort check sits between the download and its evaluation, so a run can still
                // be cancelled after a long request before the answer is used.
                if (Helper.CheckAbort(h.dh.cpe()))
                {
                    return h.dh.zj();
                }
                HttpAccess.HttpAccessResponse httpAccessResponse = HttpAccess.TryNextServer(@string);
                if (httpAccessResponse != HttpAccess.HttpAccessResponse.ABORT)
                {
                    if (httpAccessResponse == HttpAccess.HttpAccessResponse.NEXT)
                    {
                        continue;
                    }
                    if (!bNoErrorMessage)
                    {
                        return HttpAccess.CheckUrlResponse(@string);
                    }
                    return @string;
                }
                else
                {
                    return h.dh.zj();
                }
            }
            Vars.Log.Append(h.dh.cpf());
            return h.dh.zj();
        }

        private Dictionary<string, HashSet<string>> CreateDiff(string oldIndex, string newIndex)
        {
            Vars.Log.Append(h.dh.cpg());
            Dictionary<string, HashSet<string>> dictionary = new Dictionary<string, HashSet<string>>();
            if (oldIndex.Trim().Length == 0)
            {
                Vars.Log.Append(h.dh.cph());
                Vars.Log.Append(h.dh.cpi());
                return dictionary;
            }
            Dictionary<string, HashSet<string>> dictionary2 = this.ParseFileIndex2(newIndex);
            Dictionary<string, HashSet<string>> dictionary3 = this.ParseFileIndex2(oldIndex);
            foreach (KeyValuePair<string, HashSet<string>> keyValuePair in dictionary3)
            {
                HashSet<string> value = keyValuePair.Value;
                HashSet<string> hashSet = new HashSet<string>();
                if (dictionary2.ContainsKey(keyValuePair.Key) && dictionary2[keyValuePair.Key].Count > 0)
                {
                    foreach (string text in value)
                    {
                        if (!dictionary2[keyValuePair.Key].Contains(text))
                        {
                            hashSet.Add(text);
                        }
                    }
                }
                if (hashSet.Count > 0)
                {
                    dictionary.Add(keyValuePair.Key, hashSet);
                }
            }
            Vars.Log.Append(h.dh.cpi());
            return dictionary;
        }

        /// <summary>
        /// Builds the set of secured game file names from a game index. A non-blank line that
        /// starts with none of three markers has the h.dh.abk() substring removed and is split on
        /// '|'. If there are at least two fields, the first is stored lower-cased.
        /// Data\Car.dds|1200 yields data\car.dds; a line without '|' adds nothing.
        /// </summary>
        private HashSet<string> ParseGameIndex(string sIndex)
        {
            string[] array = sIndex.Split(new char[]
            {
                '\n'
            });
            HashSet<string> hashSet = new HashSet<string>();
            // Application.DoEvents keeps the window responsive during long parses. After this
            // first call it runs again only when at least half a second has passed, which is
            // checked once per line.
            Application.DoEvents();
            DateTime now = DateTime.Now;
            foreach (string text in array)
            {
                if (!text.StartsWith(h.dh.arw()) && !text.StartsWith(h.dh.cpj()) && !text.StartsWith(h.dh.cpk()) && text.Trim().Length > 0)
                {
                    string[] array2 = text.Replace(h.dh.abk(), h.dh.zj()).Split(new char[]
                    {
                        '|'
                    });
                    if (array2.Length > 1)
                    {
                        hashSet.Add(array2[0].ToLowerInvariant());
                    }
                }
                if ((DateTime.Now - now).TotalSeconds >= 0.5)
                {
                    Application.DoEvents();
                    now = DateTime.Now;
                }
            }
            return hashSet;
        }

        /// <summary>
        /// Turns index text into one SeriesIndex per block. A header line opens a block and names
        /// the series, and a line starting with the end marker adds the block to the result. Any
        /// other non-blank line containing '|', except one starting with the h.dh.cpk() marker,
        /// becomes a SyncFile. A block without an end marker is never added.
        /// </summary>
        private List<SeriesIndex> ParseFileIndex(string sIndex)
        {
            string[] array = sIndex.Split(new char[]
            {
                '\n'
            });
            SeriesIndex seriesIndex = new SeriesIndex();
            List<SeriesIndex> list = new List<SeriesIndex>();
            Application.DoEvents();
            DateTime now = DateTime.Now;
            string text = h.dh.cna();
            string text2 = h.dh.cnc();
            foreach (string text3 in array)
            {
                if (text3.StartsWith(text))
                {
                    // The name starts one character after the marker and is trimmed; with a
                    // four-character marker, the name begins at index 5.
                    seriesIndex.SeriesName = text3.Substring(text.Length + 1).Trim();
                    // Discards file lines gathered since the last end marker, so lines standing
                    // between blocks never land in a series.
                    seriesIndex.Files.Clear();
                }
                else if (text3.StartsWith(text2))
                {
                    // The finished block is added and a fresh instance is started, so later lines
                    // cannot change it.
                    list.Add(seriesIndex);
                    seriesIndex = new SeriesIndex();
                }
                else if (!text3.StartsWith(h.dh.cpk()) && text3.Trim().Length > 0 && text3.IndexOf('|') >= 0)
                {
                    seriesIndex.Files.Add(SyncFile.FromIndexLine(text3));
                }
                if ((DateTime.Now - now).TotalSeconds >= 0.5)
                {
                    Application.DoEvents();
                    now = DateTime.Now;
                }
            }
            return list;
        }

        private Dictionary<string, HashSet<string>> ParseFileIndex2(string sIndex)
        {
            Vars.Log.Append(h.dh.cpl());
            string[] array = sIndex.Split(new char[]
            {
                '\n'
            });
            HashSet<string> hashSet = new HashSet<string>();
            Dictionary<string, HashSet<string>> dictionary = new Dictionary<string, HashSet<string>>();
            Application.DoEvents();
            DateTime now = DateTime.Now;
            string text = h.dh.cna();
            string text2 = h.dh.cnc();
            string text3 = h.dh.zj();
            foreach (string text4 in array)
            {
                if (text4.StartsWith(text))
                {
                    hashSet.Clear();
                    text3 = text4.Substring(text.Length + 1).Trim().ToLowerInvariant();
                    dictionary.Add(text3, new HashSet<string>());
                }
                else if (text4.StartsWith(text2))
                {
                    text3 = h.dh.zj();
                }
                else if (!text4.StartsWith(h.dh.cpk()) && text4.Trim().Length > 0)
                {
                    string[] array3 = text4.Replace(h.dh.abk(), h.dh.zj()).Split(new char[]
                    {
                        '|'
                    });
                    if (array3.Length > 1 && text3 != h.dh.zj())
                    {
                        dictionary[text3].Add(array3[0]);
                    }
                }
                if ((DateTime.Now - now).TotalSeconds >= 0.5)
                {
                    Application.DoEvents();
                    now = DateTime.Now;
                }
            }
            Vars.Log.Append(h.dh.cpm());
            return dictionary;
        }

        /// <summary>
        /// Fills listUndeleteableFiles from the game's secured file list. The cached copy is used
        /// when the game index exists and is not older than the date recorded in GetFileIndex;
        /// otherwise the list is downloaded. A download is kept only if it starts with the
        /// h.dh.arw() marker and saves to the cache. Otherwise the cache entry is deleted and
        /// _LoadSecuredList is turned off, leaving the set empty.
        /// </summary>
        private void LoadSecuredFilesList()
        {
            Vars.Log.Append(h.dh.cpn());
            Vars.Log.Append(h.dh.cpo());
            this.listUndeleteableFiles.Clear();
            Vars.Log.Append(h.dh.cpp());
            Helper.WriteLog(Vars.Lang.GetString(h.dh.cpq(), new object[0]));
            string text;
            if (Vars.gInfo.GameIndexFound && Vars.gInfo.GameIndexDate >= this._GameIndexDate)
            {
                text = CacheLocal.Read(Vars.gInfo.Sim);
            }
            else
            {
                text = this.GetSyncIndex(this.ciCurrent, 0, HttpUrlBuilder.SecuredListType.GameFilelist, false);
                if (text.StartsWith(h.dh.arw()))
                {
                    if (!CacheLocal.Save(Vars.gInfo.Sim, text, DateTime.Now))
                    {
                        CacheLocal.Delete(Vars.gInfo.Sim);
                        text = h.dh.zj();
                    }
                }
                else
                {
                    CacheLocal.Delete(Vars.gInfo.Sim);
                    text = h.dh.zj();
                }
            }
            if (text.Length > 0 && text.StartsWith(h.dh.arw()))
            {
                // Replaces the set with a new one from the parser instead of adding to the cleared
                // one.
                this.listUndeleteableFiles = this.ParseGameIndex(text);
                Application.DoEvents();
            }
            else
            {
                Vars.Log.Append(h.dh.cpr());
                Helper.WriteLog(Vars.Lang.GetString(h.dh.cps(), new object[0]), false, true);
                this._LoadSecuredList = false;
            }
            Vars.Log.Append(h.dh.cpt());
        }

        private void ResetSelectedSeries()
        {
            foreach (CustomerInfo customerInfo in Vars.listCustomers.Values)
            {
                foreach (KeyValuePair<int, SeriesInfo> keyValuePair in customerInfo.Series)
                {
                    keyValuePair.Value.Selected = false;
                }
            }
        }

        /// <summary>
        /// Marks each checked series that exists for ciCurrent as selected, looking it up in
        /// Vars.listCustomers by ciCurrent's IniName. Tags equal to the h.dh.zj() value are
        /// skipped, and unparsable tags become 0. For each selected series, every ForceCleanUpFiles
        /// entry whose file exists on disk is queued once in Vars.listForceCleanUpFiles.
        /// </summary>
        private void SetSelectedSeries()
        {
            Vars.Log.Append(h.dh.cpu());
            List<int> list = new List<int>();
            if (Vars.frmSync.lstSeries.CheckedItems.Count > 0)
            {
                for (int i = 0; i < Vars.frmSync.lstSeries.CheckedItems.Count; i++)
                {
                    if (Vars.frmSync.lstSeries.CheckedItems[i].Tag.ToString() != h.dh.zj())
                    {
                        list.Add(Helper.ParseInt(Vars.frmSync.lstSeries.CheckedItems[i].Tag.ToString(), 0));
                    }
                }
            }
            foreach (int key in list)
            {
                if (Vars.listCustomers[this.ciCurrent.IniName].Series.ContainsKey(key))
                {
                    Vars.listCustomers[this.ciCurrent.IniName].Series[key].Selected = true;
                    if (Vars.listCustomers[this.ciCurrent.IniName].Series[key].ForceCleanUpFiles.Count > 0)
                    {
                        foreach (string relativeFile in Vars.listCustomers[this.ciCurrent.IniName].Series[key].ForceCleanUpFiles)
                        {
                            // The relative entry is turned into a local path for the existence
                            // check, so files that are already gone are never queued.
                            if (new FileInfo(Vars.gInfo.GetBasePath(relativeFile, true)).Exists)
                            {
                                SyncFileExt item = new SyncFileExt(Vars.listCustomers[this.ciCurrent.IniName].Series[key].Name, SyncFile.FromIndexLine(relativeFile), Vars.listCustomers[this.ciCurrent.IniName], Vars.listCustomers[this.ciCurrent.IniName].Series[key]);
                                if (!Vars.listForceCleanUpFiles.Contains(item))
                                {
                                    Vars.listForceCleanUpFiles.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            Vars.Log.Append(h.dh.cpv());
        }

        /// <summary>
        /// Asks for a series password and returns false only when the user cancels the prompt. A
        /// preset or stored password is tried first; the stored one is read from the customer's ini
        /// under a name built from a prefix and the series ID, and decrypted with a key from
        /// BuildMacAddressString. If it does not match, it is cleared and the user is prompted. A
        /// matching typed password is stored encrypted; a wrong typed one shows an error and
        /// prompts again.
        /// </summary>
        private bool CheckPassword(CustomerInfo cInfo, SeriesInfo sInfo)
        {
            Vars.Log.Append(h.dh.cpw());
            string name = sInfo.Name;
            if (sInfo.Selected && sInfo.Password.Length > 0 && !sInfo.PasswordConfirmed)
            {
                // A preset Vars.AutoSyncPassword takes precedence over the stored one. A
                // decryption failure is logged and leaves it cleared, which leads to a prompt.
                if (Vars.AutoSyncPassword.Length == 0 || Vars.AutoSyncPassword == h.dh.zj())
                {
                    Vars.Log.Append(h.dh.cpx());
                    try
                    {
                        Vars.AutoSyncPassword = Encryption.DecryptString(cInfo.Ini.ReadString(h.dh.apd() + sInfo.ID.ToString(), h.dh.avh()), HttpAccess.BuildMacAddressString());
                    }
                    catch (Exception ex)
                    {
                        Vars.Log.AppendError(h.dh.cpy(), ex.Message);
                        Vars.AutoSyncPassword = h.dh.zj();
                    }
                }
                bool confirmed = false;
                do
                {
                    string password = Vars.AutoSyncPassword;
                    if (Vars.AutoSyncPassword.Length == 0 || Vars.AutoSyncPassword == h.dh.zj())
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.cpz(), new object[]
                        {
                            name
                        }));
                        Vars.Log.Append(h.dh.cqa());
                        Vars.Log.Flush();
                        Vars.frmSync.BringToFront();
                        if (InputBox.Show(Vars.AppCaption + h.dh.abj() + Vars.Lang.GetString(h.dh.cqb(), new object[0]), Vars.Lang.GetString(h.dh.cqc(), new object[]
                        {
                            name
                        }), ref password, true) != DialogResult.OK)
                        {
                            Vars.Log.Append(h.dh.atv());
                            Helper.WriteLog(Vars.Lang.GetString(h.dh.akl(), new object[0]));
                            Vars.IsUserStopped = true;
                            return false;
                        }
                    }
                    // The trimmed input must equal the series password exactly, so case matters.
                    if (sInfo.Password != password.Trim())
                    {
                        if (Vars.AutoSyncPassword.Length > 0 && Vars.AutoSyncPassword != h.dh.zj())
                        {
                            Vars.Log.Append(h.dh.cqd());
                        }
                        else
                        {
                            Vars.Log.Append(h.dh.cqe());
                            Helper.WriteLog(Vars.Lang.GetString(h.dh.cqf(), new object[0]), false, true);
                            MsgBox.Error(Vars.Lang.GetString(h.dh.cqf(), new object[0]));
                        }
                        // Clearing the automatic password makes the next round prompt the user.
                        Vars.AutoSyncPassword = h.dh.zj();
                    }
                    else
                    {
                        confirmed = true;
                        if (Vars.AutoSyncPassword.Length == 0 || Vars.AutoSyncPassword == h.dh.zj())
                        {
                            Vars.Log.Append(h.dh.cqg());
                            cInfo.Ini.Write(h.dh.apd() + sInfo.ID.ToString(), h.dh.avh(), Encryption.EncryptString(password.Trim(), HttpAccess.BuildMacAddressString()));
                        }
                    }
                }
                while (!confirmed);
                Vars.Log.Append(h.dh.cqh());
                cInfo.Ini.Save();
            }
            // Cleared before every true return, so a preset password is used for one series check
            // only.
            Vars.AutoSyncPassword = h.dh.zj();
            Vars.Log.Append(h.dh.cqi());
            return true;
        }

        /// <summary>
        /// Verifies, once per Syncer, that the local Steam login is known and matches, then checks
        /// that its ID is allowed for the series. The saved ID, account and persona are reloaded
        /// from Settings on each call until verification succeeds. Steam check errors set
        /// IsErrorStopped and return false. A cancelled prompt or an ID missing from the series
        /// list sets IsUserStopped and returns false.
        /// </summary>
        private bool CheckSteamID(CustomerInfo cInfo, SeriesInfo sInfo)
        {
            Vars.Log.Append(h.dh.cqj());
            SteamInfo steamInfo = new SteamInfo();
            SteamInfo.Result result = SteamInfo.Result.OK;
            if (!this.SteamVerified)
            {
                this.SteamID = Settings.Get(h.dh.avd(), 0);
                this.SteamAccount = Settings.Get(h.dh.ave(), h.dh.zj());
                this.SteamPersona = Settings.Get(h.dh.avf(), h.dh.zj());
            }
            if (sInfo.Selected && sInfo.SteamIDs.Count > 0 && !sInfo.SteamIDConfirmed)
            {
                if (!this.SteamVerified)
                {
                    Vars.Log.Append(h.dh.cqk());
                    Helper.WriteLog(Vars.Lang.GetString(h.dh.cql(), new object[0]));
                    // Retries until the account and persona match and the player summary check
                    // passes. LoginRequired and NotFound clear the account and try again, and a
                    // typed account that differs from the one read back is cleared and asked for
                    // again. Error leaves the method.
                    for (; ; )
                    {
                        result = steamInfo.LoadFromLoginUsers(this.SteamAccount, null);
                        Vars.Log.Append(h.dh.cqm() + result.ToString());
                        if (result == SteamInfo.Result.Error)
                        {
                            Vars.Log.Append(h.dh.cqm() + steamInfo.LastError);
                            Helper.WriteLog(steamInfo.LastError, true, true);
                            MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]), steamInfo.LastError);
                            Vars.IsErrorStopped = true;
                            return false;
                        }
                        if (result == SteamInfo.Result.LoginRequired)
                        {
                            this.SteamAccount = h.dh.zj();
                            Vars.Log.Append(h.dh.cqm() + steamInfo.LastError);
                            Helper.WriteLog(steamInfo.LastError, true, true);
                            MsgBox.Info(Vars.Lang.GetString(h.dh.cqn(), new object[0]) + h.dh.aep() + steamInfo.LastError + h.dh.aep() + Vars.Lang.GetString(h.dh.cqo(), new object[0]));
                        }
                        else if (result == SteamInfo.Result.NotFound)
                        {
                            this.SteamAccount = h.dh.zj();
                            Vars.Log.Append(h.dh.cqm() + steamInfo.LastError);
                            Helper.WriteLog(steamInfo.LastError, true, true);
                            MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]), steamInfo.LastError);
                        }
                        else
                        {
                            // Account names are compared without regard to case, and the stored
                            // value takes the casing read from Steam. A mismatch clears the loaded
                            // data and restarts the outer loop.
                            if (string.IsNullOrEmpty(this.SteamAccount))
                            {
                                Vars.Log.Append(h.dh.cqp());
                                Helper.WriteLog(Vars.Lang.GetString(h.dh.cqq(), new object[0]), true);
                                Vars.frmSync.BringToFront();
                                if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString(h.dh.cqq(), new object[0]), ref this.SteamAccount) == DialogResult.Cancel)
                                {
                                    Vars.IsUserStopped = true;
                                    Vars.Log.Append(h.dh.cqr());
                                    Helper.WriteLog(Vars.Lang.GetString(h.dh.akl(), new object[0]), true, true);
                                    return false;
                                }
                                this.SteamAccount = this.SteamAccount.Trim();
                                if (steamInfo.AccountName.ToLowerInvariant() != this.SteamAccount.ToLowerInvariant())
                                {
                                    this.SteamAccount = h.dh.zj();
                                    steamInfo.Clear();
                                    Vars.Log.Append(h.dh.cqs());
                                    Helper.WriteLog(Vars.Lang.GetString(h.dh.cqt(), new object[0]), true, true);
                                    MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]) + h.dh.aep() + Vars.Lang.GetString(h.dh.cqt(), new object[0]) + h.dh.aep() + Vars.Lang.GetString(h.dh.cqu(), new object[0]));
                                    continue;
                                }
                                this.SteamAccount = steamInfo.AccountName;
                            }
                            Vars.Log.Append(h.dh.cqv());
                            // The persona is asked for until it matches the one read from Steam,
                            // again ignoring case, and then takes Steam's casing.
                            while (true)
                            {
                                if (string.IsNullOrEmpty(this.SteamPersona))
                                {
                                    Vars.Log.Append(h.dh.cqw());
                                    Helper.WriteLog(Vars.Lang.GetString(h.dh.cqx(), new object[0]), true);
                                    Vars.frmSync.BringToFront();
                                    if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString(h.dh.cqx(), new object[0]), ref this.SteamPersona) == DialogResult.Cancel)
                                    {
                                        Vars.IsUserStopped = true;
                                        Vars.Log.Append(h.dh.cqr());
                                        Helper.WriteLog(Vars.Lang.GetString(h.dh.akl(), new object[0]), true, true);
                                        return false;
                                    }
                                    this.SteamPersona = this.SteamPersona.Trim();
                                }
                                if (steamInfo.PersonaName.ToLowerInvariant() == this.SteamPersona.ToLowerInvariant())
                                {
                                    this.SteamPersona = steamInfo.PersonaName;
                                    break;
                                }
                                this.SteamPersona = h.dh.zj();
                                Vars.Log.Append(h.dh.cqy());
                                Helper.WriteLog(Vars.Lang.GetString(h.dh.cqz(), new object[0]), true, true);
                                MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]) + h.dh.aep() + Vars.Lang.GetString(h.dh.cqz(), new object[0]) + h.dh.aep() + Vars.Lang.GetString(h.dh.cqu(), new object[0]));
                            }
                            Vars.Log.Append(h.dh.cra());
                            this.SteamID = steamInfo.SteamId;
                            // NotFound from the summary check clears the account, persona and ID,
                            // so the next round prompts for both names. LoginRequired only informs
                            // the user and retries, and any other result ends the retry loop.
                            result = steamInfo.CheckPlayerSummary();
                            Vars.Log.Append(h.dh.crb() + result.ToString());
                            if (result == SteamInfo.Result.Error)
                            {
                                Vars.Log.Append(h.dh.crb() + steamInfo.LastError);
                                Helper.WriteLog(steamInfo.LastError, true, true);
                                MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]), steamInfo.LastError);
                                Vars.IsErrorStopped = true;
                                return false;
                            }
                            if (result == SteamInfo.Result.NotFound)
                            {
                                Vars.Log.Append(h.dh.crb() + steamInfo.LastError);
                                Helper.WriteLog(steamInfo.LastError, true, true);
                                MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]) + h.dh.aep() + Vars.Lang.GetString(h.dh.btv(), new object[0]) + h.dh.aep() + Vars.Lang.GetString(h.dh.cqo(), new object[0]), steamInfo.LastError);
                                steamInfo.Clear();
                                this.SteamAccount = (this.SteamPersona = h.dh.zj());
                                this.SteamID = 0UL;
                            }
                            else
                            {
                                if (result != SteamInfo.Result.LoginRequired)
                                {
                                    break;
                                }
                                Vars.Log.Append(h.dh.crb() + steamInfo.LastError);
                                Helper.WriteLog(steamInfo.LastError, true, true);
                                MsgBox.Info(Vars.Lang.GetString(h.dh.cqn(), new object[0]) + h.dh.aep() + steamInfo.LastError + h.dh.aep() + Vars.Lang.GetString(h.dh.cqo(), new object[0]));
                            }
                        }
                    }
                    Vars.Log.Append(h.dh.crc());
                    // NotVerified from the config check is only logged; verification still counts
                    // as done.
                    result = steamInfo.CheckWithConfig();
                    Vars.Log.Append(h.dh.crd() + result.ToString());
                    if (result == SteamInfo.Result.Error)
                    {
                        Vars.Log.Append(h.dh.crd() + steamInfo.LastError);
                        Helper.WriteLog(steamInfo.LastError, true, true);
                        MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]), steamInfo.LastError);
                        Vars.IsErrorStopped = true;
                        return false;
                    }
                    if (result == SteamInfo.Result.NotVerified)
                    {
                        Vars.Log.Append(h.dh.crd() + steamInfo.LastError);
                    }
                    Vars.Log.Append(h.dh.cre());
                    this.SteamVerified = true;
                }
                // When the verified values differ from those in Settings, the user chooses between
                // saving them and clearing the stored ones. Settings is saved either way.
                if (this.SteamVerified && (Settings.Get(h.dh.avd(), 0) != this.SteamID || Settings.Get(h.dh.ave(), h.dh.zj()) != this.SteamAccount || Settings.Get(h.dh.avf(), h.dh.zj()) != this.SteamPersona))
                {
                    if (MsgBox.QuestionYesNo(Vars.Lang.GetString(h.dh.crf(), new object[0]), MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        Settings.Set(h.dh.avd(), this.SteamID, false);
                        Settings.Set(h.dh.ave(), this.SteamAccount, false);
                        Settings.Set(h.dh.avf(), this.SteamPersona, false);
                        Vars.Log.Append(h.dh.crg());
                    }
                    else
                    {
                        Settings.Set(h.dh.avd(), 0UL, false);
                        Settings.Set(h.dh.ave(), h.dh.zj(), false);
                        Settings.Set(h.dh.avf(), h.dh.zj(), false);
                        Vars.Log.Append(h.dh.crh());
                    }
                    Settings.Save();
                }
                // Membership is tested with the decimal string of the 64-bit ID, so the series
                // list must hold IDs in that form.
                if (!sInfo.SteamIDs.Contains(this.SteamID.ToString()))
                {
                    Vars.Log.Append(h.dh.cri());
                    Helper.WriteLog(Vars.Lang.GetString(h.dh.crj(), new object[0]));
                    MsgBox.Error(Vars.Lang.GetString(h.dh.cqn(), new object[0]) + h.dh.aep() + Vars.Lang.GetString(h.dh.crj(), new object[0]));
                    Vars.IsUserStopped = true;
                    return false;
                }
                Vars.Log.Append(h.dh.crk() + sInfo.Name);
                Helper.WriteLog(Vars.Lang.GetString(h.dh.crl(), new object[0]) + h.dh.crm(), true);
                // Confirmation is kept per series, so later scans in the same run skip the check
                // for this series.
                sInfo.SteamIDConfirmed = true;
            }
            Vars.Log.Append(h.dh.crn());
            return true;
        }

        /// <summary>
        /// Rebuilds the local file list and the download queue for all customers. For each
        /// customer, a first pass over its series runs the pending checks and gathers protected,
        /// remove-unused and force-cleanup folders. A second pass walks each index file, records
        /// its folder, scans that local folder when the folder changes, and compares files of
        /// selected series. Exceptions are logged and set IsErrorStopped.
        /// </summary>
        private void ScanAndCompare()
        {
            Vars.Log.Append(h.dh.cro());
            bool flag = true;
            try
            {
                int num = 0;
                foreach (CustomerInfo customerInfo in Vars.listCustomers.Values)
                {
                    foreach (KeyValuePair<int, SeriesInfo> keyValuePair in customerInfo.Series)
                    {
                        num += keyValuePair.Value.Files.Count;
                    }
                }
                Vars.frmSync.progressTotal.Value = 0;
                // One more than the file count keeps the maximum above zero when no index holds
                // files, and leaves room for the per-file increments below.
                Vars.frmSync.progressTotal.Maximum = num + 1;
                Vars.TotalFileSize = 0L;
                this.listUndeleteable.Clear();
                this.listRemoveUnusedSubDirs.Clear();
                this.listForceCleanUpSubDirs.Clear();
                this.listDirLocal.Clear();
                this.sSpecialFolder = string.Empty;
                this.CompileProtectionList();
                Vars.listKeepFiles.Clear();
                Vars.listSync.Clear();
                Vars.listLocal.Clear();
                foreach (CustomerInfo currentCustomer in Vars.listCustomers.Values)
                {
                    foreach (KeyValuePair<int, SeriesInfo> keyValuePair2 in currentCustomer.Series)
                    {
                        SeriesInfo value = keyValuePair2.Value;
                        Vars.Log.Append(h.dh.crp() + value.Name + h.dh.crq() + value.Selected.ToString());
                        Vars.Log.Append(h.dh.crr() + value.Files.Count.ToString());
                        Vars.Log.AppendHashSet(value.Files, false);
                        // Only selected series with Steam IDs or a password that are not yet
                        // confirmed are checked. A failed check or an abort ends the whole scan,
                        // not just this series, leaving the lists partly built; the finally block
                        // still logs the exit.
                        if (value.Selected && value.SteamIDs.Count > 0 && !value.SteamIDConfirmed)
                        {
                            if (!this.CheckSteamID(currentCustomer, value))
                            {
                                return;
                            }
                            if (Helper.CheckAbort(h.dh.crs()))
                            {
                                return;
                            }
                        }
                        if (value.Selected && value.Password.Length > 0 && !value.PasswordConfirmed)
                        {
                            if (!this.CheckPassword(currentCustomer, value))
                            {
                                return;
                            }
                            if (Helper.CheckAbort(h.dh.crt()))
                            {
                                return;
                            }
                        }
                        if (value.Undeleteable.Count > 0)
                        {
                            // HashSetAddRange takes the set by reference, which is why these
                            // fields are not readonly.
                            Helper.HashSetAddRange(ref this.listUndeleteable, value.Undeleteable, true);
                        }
                        if (value.RemoveUnusedSubDirs.Count > 0)
                        {
                            Helper.HashSetAddRange(ref this.listRemoveUnusedSubDirs, value.RemoveUnusedSubDirs, true);
                        }
                        if (value.ForceCleanUpSubDirs.Count > 0)
                        {
                            foreach (string path in value.ForceCleanUpSubDirs)
                            {
                                // Force-cleanup folders are stored as lower-cased local paths, for
                                // the prefix tests against listDirLocal keys.
                                this.listForceCleanUpSubDirs.Add(Vars.gInfo.GetBasePath(path, true).ToLowerInvariant());
                            }
                        }
                    }
                    foreach (KeyValuePair<int, SeriesInfo> keyValuePair3 in currentCustomer.Series)
                    {
                        if (flag)
                        {
                            Helper.WriteLog(Vars.Lang.GetString(h.dh.cru(), new object[0]), true);
                        }
                        flag = false;
                        string folder = h.dh.zj();
                        SeriesInfo value2 = keyValuePair3.Value;
                        foreach (SyncFile file in value2.Files)
                        {
                            Vars.frmSync.progressTotal.Value++;
                            Application.DoEvents();
                            if (Helper.CheckAbort(h.dh.crv()))
                            {
                                return;
                            }
                            FileObject fileObject = new FileObject(file, currentCustomer, value2);
                            string folder2 = fileObject.Folder;
                            string relativePath = Vars.gInfo.GetRelativePath(folder2);
                            string text = Vars.gInfo.GetBasePath(folder2, true);
                            // Each index file of each series, selected or not, goes into the keep
                            // list, so CheckUnusedFiles never deletes a file that an index still
                            // names.
                            Vars.listKeepFiles.Add(fileObject.Name.ToLowerInvariant());
                            // Vars.BasePath is set per file before CompareFile runs, because
                            // CompareFile passes it to the NTFS check.
                            Vars.BasePath = Vars.gInfo.GetBasePath(folder2, false);
                            // A scan runs when this file's folder differs from the previous
                            // file's. Files of one folder spread through the index cause repeat
                            // scans, which add nothing new because Vars.listLocal is a set.
                            if (folder != folder2)
                            {
                                this.sSpecialFolder = Vars.gInfo.GetSpecialFolder(folder2);
                                folder = folder2;
                                // Folders of one character or less are left out of the folder
                                // maps.
                                if (folder2.Length > 1)
                                {
                                    this.listDirRemote.Add(folder2.ToLowerInvariant() + this.DIR_SEP);
                                    if (IOHelper.DirExists(text))
                                    {
                                        if (!this.listDirLocal.ContainsKey(text.ToLowerInvariant() + this.DIR_SEP))
                                        {
                                            // Maps the lower-cased local folder plus separator to
                                            // the lower-cased index folder plus separator.
                                            // CheckUnusedDirectories tests the key against
                                            // protected folders and the value against remote
                                            // folders.
                                            this.listDirLocal.Add(text.ToLowerInvariant() + this.DIR_SEP, folder2.ToLowerInvariant() + this.DIR_SEP);
                                        }
                                        DirectoryInfo directoryInfo = new DirectoryInfo(text);
                                        directoryInfo.Refresh();
                                        if (IOHelper.DirectoryIsReadOnly(text))
                                        {
                                            IOHelper.DirectoryResetReadOnly(text);
                                        }
                                        // Immediate subfolders are added as well, so local folders
                                        // that the index never names can still become delete
                                        // candidates.
                                        foreach (DirectoryInfo directoryInfo2 in directoryInfo.GetDirectories())
                                        {
                                            if (!this.listDirLocal.ContainsKey(directoryInfo2.FullName.ToLowerInvariant() + this.DIR_SEP))
                                            {
                                                this.listDirLocal.Add(directoryInfo2.FullName.ToLowerInvariant() + this.DIR_SEP, Path.Combine(folder2, directoryInfo2.Name).ToLowerInvariant() + this.DIR_SEP);
                                            }
                                        }
                                    }
                                }
                                // Listing is not recursive. Subfolders were only mapped above, so
                                // their files join Vars.listLocal only when some index file lies
                                // in them.
                                this.ScanFolder(Vars.BasePath, relativePath, false);
                            }
                            // Files of unselected series are scanned and kept but never queued for
                            // download.
                            if (value2.Selected)
                            {
                                Vars.Log.Append(h.dh.crw());
                                this.CompareFile(fileObject, currentCustomer, value2);
                            }
                        }
                        // Force-cleanup folders are scanned like index folders, so their leftover
                        // files reach Vars.listLocal and their subfolders reach listDirLocal.
                        if (value2.ForceCleanUpSubDirs.Count > 0)
                        {
                            foreach (string filepath in value2.ForceCleanUpSubDirs)
                            {
                                string text2 = IOHelper.CorrectPath(filepath, true);
                                string basePath = Vars.gInfo.GetBasePath(text2, true);
                                string relativePath2 = Vars.gInfo.GetRelativePath(text2);
                                Vars.BasePath = Vars.gInfo.GetBasePath(text2, false);
                                if (IOHelper.DirExists(basePath))
                                {
                                    if (!this.listDirLocal.ContainsKey(basePath.ToLowerInvariant()))
                                    {
                                        this.listDirLocal.Add(basePath.ToLowerInvariant(), text2.ToLowerInvariant());
                                    }
                                    DirectoryInfo directoryInfo3 = new DirectoryInfo(basePath);
                                    if (IOHelper.DirectoryIsReadOnly(basePath))
                                    {
                                        IOHelper.DirectoryResetReadOnly(basePath);
                                    }
                                    foreach (DirectoryInfo directoryInfo4 in directoryInfo3.GetDirectories())
                                    {
                                        if (!this.listDirLocal.ContainsKey(directoryInfo4.FullName.ToLowerInvariant() + this.DIR_SEP))
                                        {
                                            this.listDirLocal.Add(directoryInfo4.FullName.ToLowerInvariant() + this.DIR_SEP, Path.Combine(text2, directoryInfo4.Name).ToLowerInvariant() + this.DIR_SEP);
                                        }
                                    }
                                    this.ScanFolder(Vars.BasePath, relativePath2, false);
                                }
                            }
                        }
                    }
                }
                Vars.Log.Append(h.dh.crx() + Vars.listLocal.Count.ToString());
                Vars.Log.AppendHashSet(Vars.listLocal, false);
                Vars.Log.Append(h.dh.cry() + Vars.listSync.Count.ToString());
                Vars.Log.AppendArray(Vars.listSync.ToArray(), false);
                Vars.Log.Flush();
                Vars.frmSync.progressTotal.Value = 0;
                Vars.frmSync.progressTotal.Maximum = 100;
            }
            catch (Exception ex)
            {
                Vars.Log.Append(h.dh.crz() + ex.Message + Helper.GetStackTrace(ex));
                Vars.IsErrorStopped = true;
            }
            finally
            {
                Vars.Log.Append(h.dh.csa());
            }
        }

        /// <summary>
        /// Adds an entry to Vars.listLocal for each file directly in baseFolder joined with
        /// relativeFolder, and descends into subfolders only when scanRecursive is true. Any
        /// exception is logged and ends the scan of that folder without reaching the caller.
        /// </summary>
        private void ScanFolder(string baseFolder, string relativeFolder, bool scanRecursive)
        {
            Vars.Log.Append(h.dh.csb() + (scanRecursive ? h.dh.csc() : h.dh.ajh()) + h.dh.bre() + relativeFolder + h.dh.csd() + baseFolder);
            long num = 0L;
            string text = Path.Combine(baseFolder, relativeFolder);
            try
            {
                if (IOHelper.DirExists(text))
                {
                    if (IOHelper.DirectoryIsReadOnly(text))
                    {
                        IOHelper.DirectoryResetReadOnly(text);
                    }
                    string[] files = IOHelper.GetFiles(text);
                    for (int i = 0; i < files.Length; i++)
                    {
                        FileInfo fileInfo = new FileInfo(Path.Combine(text, files[i]));
                        // Files with the h.dh.cmu() extension or the GZip extension are deleted
                        // rather than listed. Other files are listed unless nothing follows the
                        // base folder and separator in their path, or they are the FTP index file.
                        if (fileInfo.Extension == h.dh.cmu() || fileInfo.Extension == FileGZip.ZipExtension)
                        {
                            FileGZip.DeleteFile(fileInfo.FullName);
                        }
                        else if (fileInfo.FullName.Substring((baseFolder + Path.DirectorySeparatorChar).Length).Length > 0 && fileInfo.Name != Vars.FTP_IndexFile)
                        {
                            // The timestamp is the UTC write time in ticks divided by
                            // Vars.FileTimeResolutionLocal. With a divisor of 10,000,000 the value
                            // is in whole seconds, because a tick is 100 nanoseconds.
                            num = fileInfo.LastWriteTimeUtc.Ticks;
                            num /= Vars.FileTimeResolutionLocal;
                            HashSet<string> listLocal = Vars.listLocal;
                            string format = h.dh.cmv();
                            object arg;
                            if (!(this.sSpecialFolder == h.dh.zj()))
                            {
                                arg = this.sSpecialFolder + Path.DirectorySeparatorChar;
                            }
                            else
                            {
                                arg = h.dh.zj();
                            }
                            // The entry is built from the h.dh.cmv() format with the
                            // special-folder prefix, the path below the base, the size and the
                            // timestamp. CompareFile looks up fo.ToString() in this set, so a file
                            // counts as unchanged only when that string equals this entry.
                            listLocal.Add(string.Format(format, arg + fileInfo.FullName.Substring((baseFolder + Path.DirectorySeparatorChar).Length), fileInfo.Length.ToString(), num.ToString()));
                            DebugLog log = Vars.Log;
                            string format2 = h.dh.cse();
                            object arg2;
                            if (!(this.sSpecialFolder == h.dh.zj()))
                            {
                                arg2 = this.sSpecialFolder + Path.DirectorySeparatorChar;
                            }
                            else
                            {
                                arg2 = h.dh.zj();
                            }
                            log.Append(string.Format(format2, arg2 + fileInfo.FullName.Substring((baseFolder + Path.DirectorySeparatorChar).Length), fileInfo.Length.ToString(), num.ToString()));
                        }
                    }
                    if (scanRecursive)
                    {
                        if (IOHelper.DirectoryIsReadOnly(text))
                        {
                            IOHelper.DirectoryResetReadOnly(text);
                        }
                        string[] directories = IOHelper.GetDirectories(text);
                        for (int i = 0; i < directories.Length; i++)
                        {
                            this.ScanFolder(baseFolder, directories[i], true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError(h.dh.csf(), ex.Message);
            }
        }

        /// <summary>
        /// Decides whether one index file needs downloading and keeps the content register in step.
        /// Files matching DediExtensionFilter, when it is in use, are never downloaded and are
        /// registered as obsolete if present. Missing files are queued, and protected config files
        /// are kept. Otherwise a file is queued unless its list entry matches or, when hashing
        /// applies, its hash matches.
        /// </summary>
        private void CompareFile(FileObject fo, CustomerInfo cInfo, SeriesInfo sInfo)
        {
            fo.Customer = cInfo.Customer;
            fo.SeriesName = sInfo.BaseDir;
            fo.SeriesId = sInfo.ID;
            bool flag = Vars.CReg.ContainsKey(this.ciCurrent.CustomerId);
            if (Vars.UseDediFilter && Vars.gInfo.DediExtensionFilter.Contains(Path.GetExtension(fo.LocalFullFile).ToLowerInvariant()))
            {
                if (IOHelper.FileExists(fo.LocalFullFile) && flag)
                {
                    Vars.CReg[this.ciCurrent.CustomerId].AddObsoleteFile(fo.SeriesId, fo.ToSyncFile());
                }
                Vars.Log.Append(string.Format(h.dh.csg(), new object[]
                {
                    fo.Name,
                    fo.Size,
                    fo.Timestamp,
                    h.dh.csh()
                }));
                return;
            }
            // A missing local file is queued and its index size added to the total, with no
            // register change.
            if (!IOHelper.FileExists(fo.LocalFullFile))
            {
                Vars.Log.Append(string.Format(h.dh.csi(), new object[]
                {
                    fo.Name,
                    fo.Size,
                    fo.Timestamp,
                    h.dh.csj()
                }));
                Vars.listSync.Enqueue(fo);
                Vars.TotalFileSize += fo.Size;
                return;
            }
            // A protected config file is never queued, even if it differs, and is still registered
            // as present.
            if (this.CheckLocalConfigFile(fo.Name))
            {
                if (flag)
                {
                    Vars.CReg[this.ciCurrent.CustomerId].AddFile(fo.SeriesId, fo);
                }
                Vars.Log.Append(string.Format(h.dh.csg(), new object[]
                {
                    fo.Name,
                    fo.Size,
                    fo.Timestamp,
                    h.dh.csh()
                }));
                return;
            }
            // Hashing applies only when checksums are forced or enabled and the index carries a
            // hash for this file.
            bool flag2 = (Vars.ForceChecksums || Vars.UseChecksum) && fo.Hash != h.dh.zj();
            bool flag3 = Vars.listLocal.Contains(fo.ToString());
            // On file systems other than NTFS, a second form of the entry string, from
            // fo.ToString(true), is also accepted.
            if (!flag3 && !Helper.IsNTFS(Vars.BasePath))
            {
                flag3 = Vars.listLocal.Contains(fo.ToString(true));
            }
            // With UseChecksum on, ForceChecksums off and a matching entry, hashing is skipped and
            // the file is simply registered. With ForceChecksums on, the same file is hashed
            // anyway.
            if ((Vars.ForceChecksums || !flag3) && flag2)
            {
                if (FileHash.ComputeFileHash(fo.LocalFullFile) == fo.Hash)
                {
                    if (flag)
                    {
                        Vars.CReg[this.ciCurrent.CustomerId].AddFile(fo.SeriesId, fo);
                    }
                    Vars.Log.Append(string.Format(h.dh.csg(), new object[]
                    {
                        fo.Name,
                        fo.Size,
                        fo.Timestamp,
                        h.dh.csk()
                    }));
                    // After a hash match the file's date is set; if that fails, the file is queued
                    // for download anyway.
                    if (!Helper.SetFiledate(fo, true, 0))
                    {
                        Vars.Log.Append(string.Format(h.dh.csi(), new object[]
                        {
                            fo.Name,
                            fo.Size,
                            fo.Timestamp,
                            h.dh.csl()
                        }));
                        Vars.listSync.Enqueue(fo);
                        Vars.TotalFileSize += fo.Size;
                    }
                    return;
                }
                if (flag)
                {
                    Vars.CReg[this.ciCurrent.CustomerId].AddObsoleteFile(fo.SeriesId, fo.ToSyncFile());
                }
                Vars.Log.Append(string.Format(h.dh.csi(), new object[]
                {
                    fo.Name,
                    fo.Size,
                    fo.Timestamp,
                    h.dh.csm()
                }));
                Vars.listSync.Enqueue(fo);
                Vars.TotalFileSize += fo.Size;
                return;
            }
            else
            {
                if (!flag3)
                {
                    if (flag)
                    {
                        Vars.CReg[this.ciCurrent.CustomerId].AddObsoleteFile(fo.SeriesId, fo.ToSyncFile());
                    }
                    Vars.Log.Append(string.Format(h.dh.csi(), new object[]
                    {
                        fo.Name,
                        fo.Size,
                        fo.Timestamp,
                        h.dh.bqv()
                    }));
                    Vars.listSync.Enqueue(fo);
                    Vars.TotalFileSize += fo.Size;
                    return;
                }
                if (flag)
                {
                    Vars.CReg[this.ciCurrent.CustomerId].AddFile(fo.SeriesId, fo);
                }
                Vars.Log.Append(string.Format(h.dh.csg(), new object[]
                {
                    fo.Name,
                    fo.Size,
                    fo.Timestamp,
                    h.dh.bra()
                }));
                return;
            }
        }

        private void CompareFile(SyncFileExt syncFile)
        {
            this.CompareFile(new FileObject(syncFile), syncFile.Customer, syncFile.Series);
        }

        /// <summary>
        /// Turns Vars.listLocal into delete candidates. A local file is kept when its folder is
        /// protected, its name is in the keep list or the secured list, or it lies directly in a
        /// base folder, which shows as an empty relative path. Candidates go to Vars.listDelete as
        /// SyncFileExt entries without a series, built from the whole list line.
        /// </summary>
        private void CheckUnusedFiles()
        {
            HashSet<string> hashSet = new HashSet<string>();
            Vars.Log.Append(h.dh.csn());
            Vars.Log.Append(h.dh.cso());
            foreach (string text in Vars.listLocal)
            {
                // The path is the first '|' field of the entry, lower-cased so that it matches the
                // lower-cased keep and secured sets.
                string text2 = IOHelper.CorrectPath(text.Split(new char[]
                {
                    '|'
                })[0].ToLowerInvariant(), false);
                string text3 = IOHelper.CorrectPath(Path.GetDirectoryName(text2), true);
                string relativePath = Vars.gInfo.GetRelativePath(text3);
                string item = Vars.gInfo.GetBasePath(text3, true).ToLowerInvariant();
                bool flag = this.listUndeleteable.Contains(item);
                bool flag2 = Vars.listKeepFiles.Contains(text2);
                bool flag3 = this.listUndeleteableFiles.Contains(text2);
                bool flag4 = relativePath.Length == 0;
                if (!flag && !flag2 && !flag3 && !flag4)
                {
                    hashSet.Add(text2);
                    Vars.listDelete.Add(new SyncFileExt(h.dh.zj(), SyncFile.FromIndexLine(text)));
                }
            }
            foreach (string text4 in this.listDiffFiles)
            {
                if (!hashSet.Contains(text4))
                {
                    Vars.listDelete.Add(new SyncFileExt(h.dh.zj(), new SyncFile(text4, 0L, Vars.DATE_UNIX, h.dh.zj())));
                    hashSet.Add(text4);
                }
            }
            Vars.Log.Append(h.dh.csp() + Vars.listDelete.Count.ToString());
            Vars.Log.AppendHashSet(hashSet, false);
            Vars.Log.Append(h.dh.csq());
        }

        /// <summary>
        /// Fills Vars.listDelDir from listDirLocal, but only when some series asks to remove unused
        /// subfolders or force-clean folders. A local folder is a candidate when its path starts
        /// with one of those folders. It is dropped when the index names it or a folder below it,
        /// or when a protected folder lies at or under it. Candidates that remain are added in
        /// their index-relative form.
        /// </summary>
        private void CheckUnusedDirectories()
        {
            Vars.Log.Append(h.dh.csr());
            Vars.Log.Append(h.dh.css());
            if (this.listRemoveUnusedSubDirs.Count > 0 || this.listForceCleanUpSubDirs.Count > 0)
            {
                foreach (KeyValuePair<string, string> keyValuePair in this.listDirLocal)
                {
                    bool flag = false;
                    bool flag2 = false;
                    string key = keyValuePair.Key;
                    string value = keyValuePair.Value;
                    if (this.listRemoveUnusedSubDirs.Count > 0)
                    {
                        foreach (string text in this.listRemoveUnusedSubDirs)
                        {
                            // A trailing h.dh.aqx() token is cut off before the prefix test.
                            string text2 = text.EndsWith(h.dh.aqx()) ? text.Substring(0, text.Length - 1) : text;
                            if (key.StartsWith(text2))
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag && this.listForceCleanUpSubDirs.Count > 0)
                    {
                        foreach (string text3 in this.listForceCleanUpSubDirs)
                        {
                            if (key.StartsWith(text3))
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (flag)
                    {
                        flag2 = this.listDirRemote.Contains(value);
                        if (!flag2)
                        {
                            foreach (string text4 in this.listDirRemote)
                            {
                                // For example, data\old\ stays when the index holds
                                // data\old\cars\, because that remote folder starts with it.
                                if (text4.StartsWith(value))
                                {
                                    flag2 = true;
                                    break;
                                }
                            }
                            if (!flag2)
                            {
                                foreach (string text5 in this.listUndeleteable)
                                {
                                    if (text5.StartsWith(key))
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Relative folders of one character or less are never added.
                    if (flag && !flag2 && value.Length > 1)
                    {
                        Vars.listDelDir.Add(value);
                    }
                }
                Vars.Log.Append(h.dh.cst() + Vars.listDelDir.Count.ToString());
                Vars.Log.AppendHashSet(Vars.listDelDir, false);
            }
            Vars.Log.Append(h.dh.csu());
        }

        /// <summary>
        /// Returns true when the file, turned into a lower-cased local path, matches any protection
        /// filter. With no filters it returns false without building the path.
        /// </summary>
        private bool CheckLocalConfigFile(string syncFile)
        {
            if (this.listLocalProtectedFiles.Count == 0)
            {
                return false;
            }
            syncFile = IOHelper.CorrectPath(Vars.gInfo.GetBasePath(syncFile, true), false).ToLowerInvariant();
            using (HashSet<ProtectedFileFilter>.Enumerator enumerator = this.listLocalProtectedFiles.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.CheckProtection(syncFile))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the file list dialog modally. forceOpen bypasses the menu, silent and list-count
        /// conditions, which DeleteSeries relies on to show its delete list.
        /// </summary>
        private void OpenPreview(bool forceOpen)
        {
            Vars.Log.Append(h.dh.csv());
            if (forceOpen || (Vars.frmSync.mnuPreview.Checked && !Vars.Silent && Vars.listSync.Count + Vars.listDelete.Count + Vars.listDelDir.Count + Vars.listForceCleanUpFiles.Count > 0))
            {
                Vars.Log.Append(h.dh.csw());
                Vars.Log.Flush();
                new frmFilelist().ShowDialog();
                Application.DoEvents();
            }
            Vars.Log.Append(h.dh.csx());
        }

        /// <summary>
        /// Asks the server for a status message about the customer. A message other than the
        /// h.dh.zj() value is prefixed with LeagueName, or with IniName when that is empty, and
        /// stored as Error. That case also sets IsErrorStopped and returns the stored text.
        /// Otherwise Error is reset and the h.dh.zj() value is returned; the entry changed is the
        /// one in Vars.listCustomers under IniName.
        /// </summary>
        private string CheckSyncStatus(CustomerInfo ciCurrent)
        {
            string syncCheck = this.GetSyncCheck(ciCurrent);
            if (syncCheck.Length > 0 && syncCheck != h.dh.zj())
            {
                Vars.listCustomers[ciCurrent.IniName].Error = ((ciCurrent.LeagueName.Length > 0) ? ciCurrent.LeagueName : ciCurrent.IniName) + h.dh.abj() + syncCheck;
                Helper.WriteLog(syncCheck, false, true);
                Helper.WriteLog(Vars.Lang.GetString(h.dh.alk(), new object[0]), true, true);
                Vars.IsErrorStopped = true;
                Vars.Log.AppendError(h.dh.csy(), syncCheck);
                return Vars.listCustomers[ciCurrent.IniName].Error;
            }
            Vars.listCustomers[ciCurrent.IniName].Error = h.dh.zj();
            return h.dh.zj();
        }

        /// <summary>
        /// Downloads the queued files with up to Vars.NumThreads workers that share Vars.listSync,
        /// polling them until none is running. text records the current step so that a caught
        /// exception can name it in the log. Such an exception marks the run as finished with
        /// errors. The finally block reports transfer sizes even when nothing was queued.
        /// </summary>
        private void SyncFiles()
        {
            Vars.Log.Append(h.dh.csz());
            string text = h.dh.cta();
            try
            {
                Vars.Log.Append(h.dh.cry() + Vars.listSync.Count.ToString());
                text = h.dh.ctb();
                this.CheckSyncStatus(this.ciCurrent);
                if (Vars.listSync.Count > 0)
                {
                    Vars.SpeedTimer = DateTime.Now;
                    Vars.SpeedBytes = 0L;
                    Vars.Transferred = 0L;
                    Vars.TransUnzip = 0L;
                    Vars.NumFilesTransferred = 0;
                    Vars.listAsyncMsg.Clear();
                    Vars.listAsyncFilesize.Clear();
                    Vars.listAsyncFilesizeTransferred.Clear();
                    // Five zeroed slots are prepared in each of the two size lists before any
                    // worker starts.
                    Vars.listAsyncFilesize.AddRange(new long[]
                    {
                        0L,
                        0L,
                        0L,
                        0L,
                        0L
                    });
                    Vars.listAsyncFilesizeTransferred.AddRange(new long[]
                    {
                        0L,
                        0L,
                        0L,
                        0L,
                        0L
                    });
                    Vars.listTransferredSeriesSize.Clear();
                    Vars.listTransferredSeriesSizeZ.Clear();
                    Helper.WriteLog(Vars.Lang.GetString(h.dh.ctc(), new object[]
                    {
                        this.ciCurrent.GetHost(Vars.ForceMasterServer)
                    }), true);
                    Vars.Log.Append(h.dh.ctd() + this.ciCurrent.FTP_Host);
                    Helper.WriteLog(Vars.Lang.GetString(h.dh.cte(), new object[0]), true);
                    Vars.frmSync.progressTotal.Maximum = 100;
                    Vars.frmSync.progressTotal.Value = 0;
                    Vars.StartTime = Stopwatch.StartNew();
                    Vars.IsSizeSend = false;
                    Vars.Log.Append(h.dh.ctf());
                    int count = Vars.listSync.Count;
                    Vars.frmSync.lblTotalFiles.Text = count.ToString();
                    Vars.frmSync.lblTotalSize.Text = Helper.FormatFilesize(Vars.TotalFileSize);
                    text = h.dh.ctg();
                    Vars.listAsyncMsg.Clear();
                    text = h.dh.cth();
                    List<AsyncHTTP> list = new List<AsyncHTTP>();
                    List<AsyncFTP2> list2 = new List<AsyncFTP2>();
                    int num = 0;
                    Vars.Log.Append(h.dh.cti() + Vars.UseConnectionType.ToString());
                    // A worker starts only while the queue still has files, so a short queue
                    // starts fewer workers. Starts after the first are spaced by
                    // Vars.TimeBetweenDownloads, and num numbers the workers from 1.
                    for (int i = 0; i < Vars.NumThreads; i++)
                    {
                        if (i > 0 && Vars.NumThreads > 1)
                        {
                            Thread.Sleep(Vars.TimeBetweenDownloads);
                        }
                        if (Vars.listSync.Count > 0)
                        {
                            num++;
                            Helper.WriteAsyncLog(0, Vars.Lang.GetString(h.dh.ctj(), new object[]
                            {
                                num
                            }), false);
                            if (Vars.UseHTTP)
                            {
                                list.Add(new AsyncHTTP(ref Vars.listSync, Vars.FTP_Timeout, Vars.UseCompression));
                                list[i].BeginDownload(num, new AsyncCallback(list[i].AsyncClose));
                            }
                            else
                            {
                                // FTP workers start with compression turned off. When a worker
                                // reports a different compression state, the form shows an info
                                // box.
                                Vars.UseCompression = false;
                                list2.Add(new AsyncFTP2(ref Vars.listSync, Vars.FTP_Timeout, Vars.UseCompression));
                                list2[i].BeginDownload(num, new AsyncCallback(list2[i].AsyncClose));
                                if (Vars.UseCompression != list2[i].DoCompressed)
                                {
                                    Vars.frmSync.InfoBox();
                                }
                            }
                        }
                    }
                    Application.DoEvents();
                    Thread.Sleep(100);
                    bool flag = true;
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    this.CheckSyncStatus(this.ciCurrent);
                    // The loop ends through the break once no worker reports Running, even if
                    // files are still queued. Every 30 seconds it rechecks the server status and
                    // prevents standby, and the counters refresh about every 100 ms.
                    while (Vars.listSync.Count > 0 | flag)
                    {
                        if (stopwatch.Elapsed.TotalSeconds >= 30.0)
                        {
                            stopwatch.Restart();
                            this.CheckSyncStatus(this.ciCurrent);
                            PowerClass.PreventStandBy();
                        }
                        flag = false;
                        if (Vars.UseHTTP)
                        {
                            foreach (AsyncHTTP asyncHTTP in list)
                            {
                                if (asyncHTTP.Running)
                                {
                                    flag = true;
                                }
                            }
                        }
                        else
                        {
                            foreach (AsyncFTP2 asyncFTP in list2)
                            {
                                if (asyncFTP.Running)
                                {
                                    flag = true;
                                }
                            }
                        }
                        Vars.frmSync.lblFilesTransferred.Text = Vars.NumFilesTransferred.ToString();
                        if (Vars.UseCompression)
                        {
                            Vars.frmSync.lblFilesUnzip.Text = Vars.NumFilesTransferred.ToString();
                        }
                        // Remaining files are the starting queue length minus the files
                        // transferred; 50 queued with 12 done shows 38.
                        Vars.frmSync.lblFilesRemaining.Text = (count - Vars.NumFilesTransferred).ToString();
                        Vars.frmSync.AsyncWriteLog();
                        Thread.Sleep(100);
                        if (!flag)
                        {
                            break;
                        }
                    }
                    Application.DoEvents();
                    Thread.Sleep(100);
                    Vars.frmSync.AsyncWriteLog();
                    PowerClass.PreventStandBy();
                    Vars.frmSync.progressSingle1.Value = 0;
                    Vars.frmSync.progressSingle2.Value = 0;
                    Vars.frmSync.progressSingle3.Value = 0;
                    Vars.frmSync.progressSingle4.Value = 0;
                    // The working directory is set back to Vars.StartFolder after the workers
                    // finish.
                    Environment.CurrentDirectory = Vars.StartFolder;
                    text = h.dh.ctk();
                    // flag2 stays true only if every worker reports Success, and any worker with
                    // FinishedWithErrors marks the run. HTTP workers are disposed in this loop.
                    bool flag2 = true;
                    if (Vars.UseHTTP)
                    {
                        foreach (AsyncHTTP asyncHTTP in list)
                        {
                            if (flag2 && !asyncHTTP.Success)
                            {
                                flag2 = false;
                            }
                            if (!Vars.FinishedWithErrors && asyncHTTP.FinishedWithErrors)
                            {
                                Vars.FinishedWithErrors = true;
                            }
                            asyncHTTP.Dispose();
                        }
                    }
                    else
                    {
                        foreach (AsyncFTP2 asyncFTP2 in list2)
                        {
                            if (flag2 && !asyncFTP2.Success)
                            {
                                flag2 = false;
                            }
                            if (!Vars.FinishedWithErrors && asyncFTP2.FinishedWithErrors)
                            {
                                Vars.FinishedWithErrors = true;
                            }
                        }
                    }
                    Vars.frmSync.Set_mnuReadOnly(Vars.ReadOnlyMode);
                    // With FinishedWithErrors and no abort, two error lines are logged. Otherwise,
                    // if some worker was unsuccessful and no abort occurred, the first worker's
                    // LastError is logged and IsErrorStopped is set.
                    if (Vars.FinishedWithErrors && !Helper.CheckAbort(h.dh.ctm()))
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.ctn(), new object[0]), false, true);
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.akm(), new object[0]), false, true);
                    }
                    else if (!flag2 && !Helper.CheckAbort(h.dh.ctm()))
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.cto(), new object[0]), false, true);
                        Thread.Sleep(500);
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.ctp(), new object[]
                        {
                            Vars.UseHTTP ? list[0].LastError : list2[0].LastError
                        }), false, true);
                        Vars.IsErrorStopped = true;
                    }
                    list2.Clear();
                    list.Clear();
                    Helper.CheckAbort(h.dh.ctm());
                }
            }
            catch (Exception ex) {
                Vars.Log.Append(h.dh.ctq() + text + h.dh.ctr() + ex.Message);
                Vars.FinishedWithErrors = true;
            }
            finally
            {
                this.CollectSizeData();
                Vars.Log.Append(h.dh.csy());
            }
        }

        /// <summary>
        /// Uses the same server rotation as GetSyncIndex, without an owner form or an abort check.
        /// The reply becomes a message through its error code. The h.dh.zj() value comes back when
        /// the servers run out or TryNextServer answers ABORT.
        /// </summary>
        private string GetSyncCheck(CustomerInfo customerInfo)
        {
            Vars.Log.Append(h.dh.cts());
            while (true)
            {
                Uri syncCheckUri = HttpUrlBuilder.GetSyncCheckUri(customerInfo);
                if (syncCheckUri.AbsoluteUri.Length <= 0)
                {
                    break;
                }
                string @string = HttpAccess.GetUriResponse(syncCheckUri, null, false);
                HttpAccess.HttpAccessResponse httpAccessResponse = HttpAccess.TryNextServer(@string);
                if (httpAccessResponse != HttpAccess.HttpAccessResponse.ABORT)
                {
                    if (httpAccessResponse == HttpAccess.HttpAccessResponse.NEXT)
                    {
                        continue;
                    }
                    return HttpAccess.GetResponseErrorMessage(HttpAccess.GetResponseErrorCode(@string), @string);
                }
                else
                {
                    return h.dh.zj();
                }
            }
            Vars.Log.Append(h.dh.ctt());
            return h.dh.zj();
        }

        /// <summary>
        /// Reports one series' transferred sizes to the server without reading the reply. It does
        /// nothing once IsSizeSend is set, which CollectSizeData does after its loop, or when both
        /// sizes are zero.
        /// </summary>
        private void SendTransferSize(CustomerInfo customerInfo, int iSeriesId, long lTransferSize, long lTransferSizeCompressed)
        {
            Vars.Log.Append(h.dh.ctu());
            if (!Vars.IsSizeSend && (lTransferSize > 0L || lTransferSizeCompressed > 0L))
            {
                Uri transferSizeUri = HttpUrlBuilder.GetTransferSizeUri(customerInfo, iSeriesId, lTransferSize, lTransferSizeCompressed);
                if (transferSizeUri != null && transferSizeUri.AbsoluteUri.Length > 0)
                {
                    HttpAccess.GetUriResponse(transferSizeUri, null, true);
                }
            }
            Vars.Log.Append(h.dh.ctv());
        }

        /// <summary>
        /// Deletes the queued force-cleanup files and keeps the register in step. A file that is
        /// already gone or is deleted is removed from the register, and one that fails to delete is
        /// marked obsolete. The series ID comes from the entry or, when missing, from a register
        /// lookup by name; 0 means unregistered and skips the register calls.
        /// </summary>
        private void DeleteForceCleanUpFiles()
        {
            Vars.Log.Append(h.dh.ctw());
            bool flag = Vars.CReg.ContainsKey(this.ciCurrent.CustomerId);
            if (Vars.listForceCleanUpFiles.Count == 0)
            {
                Vars.Log.Append(h.dh.ctx());
                Vars.Log.Append(h.dh.cty());
                return;
            }
            FormHelper.Sync_ProgressInit(Vars.listForceCleanUpFiles.Count, Vars.Lang.GetString(h.dh.ctz(), new object[0]), false);
            using (HashSet<SyncFileExt>.Enumerator enumerator = Vars.listForceCleanUpFiles.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SyncFileExt fileToDelete = enumerator.Current;
                    FormHelper.Sync_ProgressSet(0, null, false);
                    string basePath = Vars.gInfo.GetBasePath(fileToDelete.Name, true);
                    int num = (!flag || fileToDelete.Series == null) ? 0 : fileToDelete.Series.ID;
                    if (flag && num == 0)
                    {
                        KeyValuePair<int, ContentRegisterFile> keyValuePair = Vars.CReg[this.ciCurrent.CustomerId].FindByName(fileToDelete.Name);
                        num = ((keyValuePair.Key > 0) ? keyValuePair.Key : 0);
                    }
                    if (!IOHelper.FileExists(basePath))
                    {
                        if (num > 0)
                        {
                            Vars.CReg[this.ciCurrent.CustomerId].RemoveFile(num, fileToDelete);
                        }
                    }
                    else
                    {
                        if (IOHelper.FileDeleteReadOnly(fileToDelete, true))
                        {
                            if (num > 0)
                            {
                                Vars.CReg[this.ciCurrent.CustomerId].RemoveFile(num, fileToDelete);
                            }
                            Vars.Log.Append(h.dh.cua() + basePath);
                        }
                        else
                        {
                            if (num > 0)
                            {
                                Vars.CReg[this.ciCurrent.CustomerId].AddObsoleteFile(num, fileToDelete);
                            }
                            Vars.Log.Append(h.dh.cub() + basePath);
                        }
                        // The abort check runs only after a file that existed, so a series of
                        // already missing files is not interrupted.
                        if (Helper.CheckAbort(h.dh.cuc()))
                        {
                            break;
                        }
                    }
                }
            }
            Vars.Log.Append(h.dh.cty());
        }

        /// <summary>
        /// Deletes Vars.listDelete entries that lie outside protected folders, have a folder and
        /// are not in the keep list, updating the register as DeleteForceCleanUpFiles does. It
        /// returns false only when aborted. Failed deletions are logged and registered as obsolete
        /// but still leave the result true.
        /// </summary>
        private bool DeleteUnusedFiles()
        {
            bool flag = true;
            Vars.Log.Append(h.dh.cud());
            Helper.WriteLog(Vars.Lang.GetString(h.dh.cue(), new object[0]), true);
            bool flag2 = Vars.CReg.ContainsKey(this.ciCurrent.CustomerId);
            if (Vars.listDelete.Count == 0)
            {
                Vars.Log.Append(h.dh.cuf());
                Vars.Log.Append(h.dh.cug());
                return flag;
            }
            FormHelper.Sync_Progress1Init(Vars.listDelete.Count, null, false);
            foreach (SyncFileExt syncFileExt in Vars.listDelete)
            {
                string text = IOHelper.CorrectPath(Vars.gInfo.GetBasePath(syncFileExt.Name, true));
                string item = IOHelper.CorrectPath(Vars.gInfo.GetBasePath(syncFileExt.Folder, true), true).ToLowerInvariant();
                FormHelper.Sync_Progress1Set(0, null, false);
                // Entries with an empty folder are skipped, so a file directly in a base folder
                // stays.
                if (this.listUndeleteable.Contains(item) || syncFileExt.Folder.Length == 0 || Vars.listKeepFiles.Contains(syncFileExt.Name.ToLowerInvariant()))
                {
                    Vars.Log.Append(h.dh.cuh() + syncFileExt.Name);
                }
                else
                {
                    int num = (!flag2 || syncFileExt.Series == null) ? 0 : syncFileExt.Series.ID;
                    if (flag2 && num == 0)
                    {
                        KeyValuePair<int, ContentRegisterFile> keyValuePair = Vars.CReg[this.ciCurrent.CustomerId].FindByName(syncFileExt.Name);
                        num = ((keyValuePair.Key > 0) ? keyValuePair.Key : 0);
                    }
                    if (IOHelper.FileDeleteReadOnly(syncFileExt, true))
                    {
                        if (num > 0)
                        {
                            Vars.CReg[this.ciCurrent.CustomerId].RemoveFile(num, syncFileExt);
                        }
                        Vars.Log.Append(h.dh.cua() + text);
                    }
                    else
                    {
                        if (num > 0)
                        {
                            Vars.CReg[this.ciCurrent.CustomerId].AddObsoleteFile(num, syncFileExt);
                        }
                        Vars.Log.Append(h.dh.cub() + text);
                    }
                    if (Helper.CheckAbort(h.dh.cui()))
                    {
                        flag = false;
                        break;
                    }
                }
            }
            Vars.Log.Append(h.dh.cug());
            return flag;
        }

        /// <summary>
        /// Recursively deletes each folder in Vars.listDelDir, skipping one that is missing
        /// locally, has an empty relative form, resolves to its own base path, is protected or is
        /// still named by the index. Returns false when any deletion throws; text names the step
        /// for the error log.
        /// </summary>
        private bool DeleteUnusedFolders()
        {
            bool flag = true;
            Vars.Log.Append(h.dh.cuj());
            string text = h.dh.cuk();
            if (Vars.listDelDir.Count == 0)
            {
                Vars.Log.Append(h.dh.cul());
                Vars.Log.Append(h.dh.cum());
                return flag;
            }
            using (HashSet<string>.Enumerator enumerator = Vars.listDelDir.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string filepath = enumerator.Current;
                    string text2 = IOHelper.CorrectPath(Vars.gInfo.GetBasePath(filepath, false), true).ToLowerInvariant();
                    string text3 = IOHelper.CorrectPath(filepath, true).ToLowerInvariant();
                    string text4 = IOHelper.CorrectPath(Vars.gInfo.GetBasePath(filepath, true), true).ToLowerInvariant();
                    // Comparing the base path with the full path skips an entry that resolves to
                    // the base folder itself.
                    if (!IOHelper.DirExists(text4) || text3.Length == 0 || text2 == text4 || this.listUndeleteable.Contains(text4) || this.listDirRemote.Contains(text3))
                    {
                        Vars.Log.Append(h.dh.cun() + text4);
                    }
                    else
                    {
                        Vars.frmSync.lblSingle.Text = Vars.Lang.GetString(h.dh.cuo(), new object[]
                        {
                            text4
                        });
                        Helper.WriteLog(Vars.Lang.GetString(h.dh.cuo(), new object[]
                        {
                            text4
                        }));
                        try
                        {
                            text = h.dh.cup();
                            Directory.Delete(text4, true);
                            Vars.Log.Append(h.dh.cuq() + text4 + h.dh.cur());
                        }
                        catch (Exception ex)
                        {
                            Vars.Log.AppendError(h.dh.cus() + text4, ex.Message + h.dh.ajm() + text + h.dh.acp());
                            Vars.frmSync.lblSingle.Text = Vars.Lang.GetString(h.dh.cut(), new object[]
                            {
                                text4
                            }).Split(new char[]
                            {
                                '\n'
                            })[0];
                            Helper.WriteLog(Vars.Lang.GetString(h.dh.cut(), new object[]
                            {
                                text4
                            }), false, true);
                            flag = false;
                        }
                    }
                }
            }
            Vars.Log.Append(h.dh.cum());
            return flag;
        }

        /// <summary>
        /// Builds listFiles, the files DeleteSeries will remove. Files of selected series go into
        /// listFileIndex, while names of files in unselected series go into the keep list, so a
        /// file shared with an unselected series survives. A candidate stays only if it exists,
        /// lies below a base folder, and is not protected, kept, secured or a local config file.
        /// Returns the count, or 0 after an abort, an error or an empty result.
        /// </summary>
        private int CompileDeleteList()
        {
            Vars.Log.Append(h.dh.cuu());
            // step names the current phase so the error message can report where the failure
            // happened.
            string step = h.dh.cuv();
            this.CompileProtectionList();
            foreach (SeriesInfo seriesInfo in this.ciCurrent.Series.Values)
            {
                if (Helper.CheckAbort(h.dh.cuw()))
                {
                    return 0;
                }
                if (seriesInfo.Selected)
                {
                    foreach (SyncFile syncFile in seriesInfo.Files)
                    {
                        this.listFileIndex.Add(new SyncFileExt(this.ciCurrent.LeagueName, syncFile, this.ciCurrent, seriesInfo));
                    }
                }
                else
                {
                    foreach (SyncFile syncFile2 in seriesInfo.Files)
                    {
                        Vars.listKeepFiles.Add(syncFile2.Name.ToLowerInvariant());
                    }
                }
                if (seriesInfo.Undeleteable.Count > 0)
                {
                    Helper.HashSetAddRange(ref this.listUndeleteable, seriesInfo.Undeleteable, true);
                }
            }
            if (this.listFileIndex.Count == 0)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.coh(), new object[0]), true);
                Vars.Log.AppendError(h.dh.cux(), h.dh.cuy());
                MsgBox.Error(Vars.Lang.GetString(h.dh.coh(), new object[0]));
                return 0;
            }
            try
            {
                step = h.dh.cuz();
                Vars.Log.Append(h.dh.cva());
                using (HashSet<SyncFileExt>.Enumerator enumerator3 = this.listFileIndex.GetEnumerator())
                {
                    while (enumerator3.MoveNext())
                    {
                        SyncFileExt file = enumerator3.Current;
                        step = h.dh.cvb();
                        if (Helper.CheckAbort(h.dh.cuw()))
                        {
                            return 0;
                        }
                        string folder = IOHelper.CorrectPath(file.Folder, true).ToLowerInvariant();
                        string fileName = file.Name.ToLowerInvariant();
                        string relativePath = Vars.gInfo.GetRelativePath(file.Folder);
                        if (IOHelper.FileExists(Vars.gInfo.GetBasePath(file.Name, true)) && relativePath.Length > 0 && !this.listUndeleteable.Contains(folder) && !Vars.listKeepFiles.Contains(fileName) && !this.listUndeleteableFiles.Contains(fileName) && !this.CheckLocalConfigFile(fileName))
                        {
                            this.listFiles.Add(file);
                        }
                    }
                }
                Vars.Log.Append(h.dh.cnw());
                step = h.dh.cvc();
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError(h.dh.cvd(), ex.Message);
                Helper.WriteLog(Vars.Lang.GetString(h.dh.cve(), new object[]
                {
                    step
                }), true, true);
                MsgBox.Error(Vars.Lang.GetString(h.dh.cve(), new object[]
                {
                    step
                }), ex.Message);
                Vars.Log.Append(h.dh.cux());
                return 0;
            }
            if (this.listFiles.Count == 0)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.dh.coh(), new object[0]), true);
                Vars.Log.AppendError(h.dh.cux(), h.dh.cuy());
                MsgBox.Error(Vars.Lang.GetString(h.dh.coh(), new object[0]));
                return 0;
            }
            Vars.Log.Append(h.dh.cux());
            return this.listFiles.Count;
        }

        /// <summary>
        /// Deletes each file in listFiles with Vars.ReadOnlyMode set to Ask, restores the previous
        /// mode on return, and updates the register like the other delete steps. Returns the
        /// lower-cased local folders that existed for those files, whether or not the file itself
        /// was present.
        /// </summary>
        private HashSet<string> DeleteFiles()
        {
            Vars.Log.Append(h.dh.cvf());
            bool flag = Vars.CReg.ContainsKey(this.ciCurrent.CustomerId);
            NetHelper.ReadOnlyModes readOnlyMode = Vars.ReadOnlyMode;
            Vars.ReadOnlyMode = NetHelper.ReadOnlyModes.Ask;
            HashSet<string> hashSet = new HashSet<string>();
            if (this.listFiles.Count == 0)
            {
                Vars.Log.Append(h.dh.cuy());
                Vars.ReadOnlyMode = readOnlyMode;
                Vars.Log.Append(h.dh.cvg());
                return hashSet;
            }
            FormHelper.Sync_ProgressInit(this.listFiles.Count, Vars.Lang.GetString(h.dh.cue(), new object[0]), false);
            foreach (SyncFileExt syncFileExt in this.listFiles)
            {
                int num = (!flag || syncFileExt.Series == null) ? 0 : syncFileExt.Series.ID;
                if (flag && num == 0)
                {
                    KeyValuePair<int, ContentRegisterFile> keyValuePair = Vars.CReg[this.ciCurrent.CustomerId].FindByName(syncFileExt.Name);
                    num = ((keyValuePair.Key > 0) ? keyValuePair.Key : 0);
                }
                string text = Vars.gInfo.GetBasePath(syncFileExt.Folder, true);
                string text2 = syncFileExt.FileName;
                string item = Path.Combine(text, text2);
                FormHelper.Sync_ProgressSet(0, null, false);
                string item2 = text.ToLowerInvariant();
                // A folder is recorded only if it exists, so the cleanup never receives folders
                // that were not there.
                if (!hashSet.Contains(item2) && IOHelper.DirExists(text))
                {
                    hashSet.Add(item2);
                }
                if (!IOHelper.FileExists(item))
                {
                    if (num > 0)
                    {
                        Vars.CReg[this.ciCurrent.CustomerId].RemoveFile(num, syncFileExt);
                    }
                }
                else
                {
                    if (IOHelper.FileDeleteReadOnly(syncFileExt, true))
                    {
                        if (num > 0)
                        {
                            Vars.CReg[this.ciCurrent.CustomerId].RemoveFile(num, syncFileExt);
                        }
                        Vars.Log.Append(h.dh.cua() + item);
                    }
                    else
                    {
                        if (num > 0)
                        {
                            Vars.CReg[this.ciCurrent.CustomerId].AddObsoleteFile(num, syncFileExt);
                        }
                        Vars.Log.Append(h.dh.cub() + item);
                    }
                    if (Helper.CheckAbort(h.dh.cuc()))
                    {
                        break;
                    }
                }
            }
            Vars.ReadOnlyMode = readOnlyMode;
            Vars.Log.Append(h.dh.cvg());
            return hashSet;
        }

        /// <summary>
        /// Removes empty folders from the set in two passes, first through their local base path
        /// and then by the string as given. Each folder counts twice in the progress total, and the
        /// caller's set is emptied.
        /// </summary>
        private void DeleteDirectories(HashSet<string> listFolders)
        {
            if (listFolders.Count > 0)
            {
                Vars.Log.Append(h.dh.cvh());
                FormHelper.Sync_ProgressInit(listFolders.Count * 2, Vars.Lang.GetString(h.dh.cuo(), new object[]
                {
                    h.dh.zj()
                }), false);
                string[] array = new string[listFolders.Count];
                listFolders.CopyTo(array, 0);
                listFolders.Clear();
                // Sorting and then reversing puts a subfolder before its parent, because a parent
                // path is a prefix of its child's and sorts first. Deleting c:\g\data\cars before
                // c:\g\data lets the parent become empty within the same pass.
                Array.Sort<string>(array);
                Array.Reverse(array);
                foreach (string localFolder in array)
                {
                    string basePath = Vars.gInfo.GetBasePath(localFolder, true);
                    FormHelper.Sync_ProgressSet(0, null, false);
                    try
                    {
                        if (IOHelper.DirExists(basePath) && IOHelper.GetFiles(basePath).Length == 0 && IOHelper.GetDirectories(basePath).Length == 0)
                        {
                            Directory.Delete(basePath);
                            Vars.Log.Append(h.dh.cvi() + basePath);
                            Helper.WriteLog(Vars.Lang.GetString(h.dh.cuo(), new object[]
                            {
                                basePath
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        Vars.Log.AppendError(h.dh.cvj() + localFolder, ex.Message);
                    }
                }
                foreach (string text in array)
                {
                    FormHelper.Sync_ProgressSet(0, null, false);
                    try
                    {
                        if (IOHelper.DirExists(text) && IOHelper.GetFiles(text).Length == 0 && IOHelper.GetDirectories(text).Length == 0)
                        {
                            Directory.Delete(text);
                            Vars.Log.Append(h.dh.cvi() + text);
                            Helper.WriteLog(Vars.Lang.GetString(h.dh.cuo(), new object[]
                            {
                                text
                            }));
                        }
                    }
                    catch (Exception ex2)
                    {
                        Vars.Log.AppendError(h.dh.cvj() + text, ex2.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the failed-deletion file under Vars.StartFolder. Any old copy is deleted first,
        /// and a failure there is only logged. Then one line per listFiles entry is written from
        /// its ToString.
        /// </summary>
        private void SaveLogDeleteFailed()
        {
            Vars.Log.Append(h.dh.cvk());
            try
            {
                if (IOHelper.FileExists(Path.Combine(Vars.StartFolder, this.sFailedFile)))
                {
                    File.Delete(Path.Combine(Vars.StartFolder, this.sFailedFile));
                }
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError(h.dh.cvl(), ex.Message);
            }
            Vars.Log.Append(h.dh.cvm());
            StreamWriter streamWriter = new StreamWriter(Path.Combine(Vars.StartFolder, this.sFailedFile));
            foreach (SyncFileExt syncFileExt in this.listFiles)
            {
                streamWriter.WriteLine(syncFileExt.ToString());
            }
            streamWriter.Close();
        }

        /// <summary>
        /// Sends the transferred and compressed sizes for each series found in either size
        /// dictionary, in ascending series order, then sets IsSizeSend. Any exception ends the loop
        /// silently and leaves IsSizeSend unchanged.
        /// </summary>
        private void CollectSizeData()
        {
            try
            {
                List<int> list = new List<int>();
                foreach (int item in Vars.listTransferredSeriesSize.Keys)
                {
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
                foreach (int item2 in Vars.listTransferredSeriesSizeZ.Keys)
                {
                    if (!list.Contains(item2))
                    {
                        list.Add(item2);
                    }
                }
                list.Sort();
                foreach (int iSeriesId in list)
                {
                    long num = Vars.listTransferredSeriesSize[iSeriesId];
                    long num2 = Vars.listTransferredSeriesSizeZ[iSeriesId];
                    if (num > 0L || num2 > 0L)
                    {
                        this.SendTransferSize(this.ciCurrent, iSeriesId, num, num2);
                    }
                }
                Vars.IsSizeSend = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lower-cased index folders with a trailing separator, gathered in ScanAndCompare and used
        /// to spare folders the index still names. The set is only emptied when the instance is
        /// built, so entries from earlier scans stay.
        /// </summary>
        private readonly HashSet<string> listDirRemote;

        /// <summary>
        /// Maps a lower-cased local folder path to its lower-cased index-relative folder; rebuilt
        /// on each scan.
        /// </summary>
        private readonly Dictionary<string, string> listDirLocal;

        /// <summary>
        /// Protected folders from the series' Undeleteable lists, compared with lower-cased local
        /// folder paths.
        /// </summary>
        private HashSet<string> listUndeleteable;

        /// <summary>
        /// Folders whose unused subfolders may be removed, taken from the series'
        /// RemoveUnusedSubDirs.
        /// </summary>
        private HashSet<string> listRemoveUnusedSubDirs;

        /// <summary>
        /// Lower-cased local paths of the series' force-cleanup folders.
        /// </summary>
        private HashSet<string> listForceCleanUpSubDirs;

        /// <summary>
        /// Lower-cased file names from the secured game list; these are never offered for deletion.
        /// </summary>
        private HashSet<string> listUndeleteableFiles;

        private readonly HashSet<string> listDiffFiles;

        /// <summary>
        /// Filters for user-protected files and folders and for series config files, rebuilt by
        /// CompileProtectionList.
        /// </summary>
        private readonly HashSet<ProtectedFileFilter> listLocalProtectedFiles;

        /// <summary>
        /// Files of the selected series before the delete filter in CompileDeleteList is applied.
        /// </summary>
        private readonly HashSet<SyncFileExt> listFileIndex;

        /// <summary>
        /// Files that pass the delete filter; DeleteSeries shares this set instance with
        /// Vars.listDelete.
        /// </summary>
        private readonly HashSet<SyncFileExt> listFiles;

        private readonly HashSet<string> listFailed;

        private readonly SeriesIndex2 listKeepFiles;

        /// <summary>
        /// Set by GetFileIndex and turned off by LoadSecuredFilesList when no usable list is found.
        /// </summary>
        private bool _LoadSecuredList;

        /// <summary>
        /// The customer passed to the constructor; selection, register updates and delete steps all
        /// work on it.
        /// </summary>
        private readonly CustomerInfo ciCurrent;

        /// <summary>
        /// Date from the last customer with a secured list; a cached game index at least this new
        /// is reused.
        /// </summary>
        private DateTime _GameIndexDate;

        private readonly string sFailedFile;

        private readonly string DIR_SEP;

        /// <summary>
        /// Steam ID, account and persona, loaded from Settings and confirmed in CheckSteamID.
        /// </summary>
        private ulong SteamID;

        private string SteamAccount;

        private string SteamPersona;

        /// <summary>
        /// Set once verification succeeds, so later series checked by the same instance skip the
        /// Steam prompts.
        /// </summary>
        private bool SteamVerified;

        /// <summary>
        /// Special folder of the folder most recently scanned, used as a prefix for entries in
        /// ScanFolder and reset at the start of each scan.
        /// </summary>
        private string sSpecialFolder;
    }
}
