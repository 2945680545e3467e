/*
 * Runs one synchronisation of the checked series against the server file indexes, or one removal
 * of a series' files, reporting through the shared sync form and the global lists in Vars.
 * SyncSeries gets each customer's index from the server or the local cache (GetFileIndex), scans
 * the local folders and compares every indexed file to queue downloads (ScanAndCompare,
 * CompareFile), and marks local files and folders the index no longer lists. It then shows a
 * preview, downloads through parallel HTTP or FTP workers (SyncFiles), deletes the marked entries
 * and can scan again to verify. DeleteSeries builds a delete list from the selected series' index
 * entries minus protected and shared files, asks for confirmation, deletes the files and then
 * removes the folders left empty. The steps hand data to each other through the Vars lists
 * (listLocal, listSync, listDelete, listDelDir, listKeepFiles), so each public method must call
 * them in the order it does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Sync.Utils;
using Sync.Series;
using Sync.Net;
using Sync.Cache;
using Sync.Steam;
using System.IO;
using System.Drawing;
using Sync.Customer;
using h = Shared.CryptStr.CryptStr;

namespace Sync.Files
{
    /// <summary>
    /// Holds the per-run working sets for one sync or delete operation. The shared results live in
    /// Vars, so a new instance resets those shared lists in its constructor before any step runs.
    /// </summary>
    internal class Syncer
    {
        // to speed up removal of unneeded directoies & files
        private HashSet<string> listDirRemote = new HashSet<string>();
        /// <summary>
        /// Relative folders found on disk during ScanAndCompare, lower-cased and ending in DIR_SEP.
        /// CheckUnusedDirectories picks deletion candidates from this set and keeps any folder that
        /// listDirRemote, the set of folders named in the server index, still contains or leads
        /// into.
        /// </summary>
        private HashSet<string> listDirLocal = new HashSet<string>();
        // to speed up checking unneeded files
        private HashSet<string> listUndeleteable = new HashSet<string>();
        /// <summary>
        /// Folder prefixes from the series configuration. Any local folder starting with one of
        /// them becomes a deletion candidate in CheckUnusedDirectories.
        /// </summary>
        private HashSet<string> listRemoveUnusedSubDirs = new HashSet<string>();
        /// <summary>
        /// Cleanup folders from the series configuration. ScanAndCompare scans these directly, even
        /// when no indexed file lives there, and their subfolders also become deletion candidates.
        /// </summary>
        private HashSet<string> listForceCleanUpSubDirs = new HashSet<string>();
        /// <summary>
        /// Lower-cased file paths from the secured game file list. CheckUnusedFiles and
        /// CompileDeleteList never schedule a path in this set for deletion.
        /// </summary>
        private HashSet<string> listUndeleteableFiles = new HashSet<string>();
        /// <summary>
        /// Files that appeared in the previous index of a selected series but are missing from the
        /// new one. CheckUnusedFiles adds all of them to Vars.listDelete. Nothing in this class
        /// clears the set, so entries build up across repeated scans by the same instance.
        /// </summary>
        private HashSet<string> listDiffFiles = new HashSet<string>();

        /// <summary>
        /// Filters rebuilt by CompileProtectionList from user files, user folders and per-series
        /// local config files. CheckLocalConfigFile tests a file name against every filter here.
        /// </summary>
        private HashSet<ProtectedFileFilter> listLocalProtectedFiles = new HashSet<ProtectedFileFilter>();

        // For Delete
        private HashSet<SyncFileExt> listFileIndex = new HashSet<SyncFileExt>();
        /// <summary>
        /// Delete candidates for DeleteSeries, each stored as the league name, a separator and the
        /// relative path. DeleteFiles recovers the path by taking everything after the first '|'.
        /// </summary>
        private HashSet<string> listFiles = new HashSet<string>();
        /// <summary>
        /// Relative paths that DeleteFiles could not remove or that resolved outside their base
        /// folder. SaveLogDeleteFailed writes these to a text file.
        /// </summary>
        private HashSet<string> listFailed = new HashSet<string>();

        /// <summary>
        /// Set by GetFileIndex when any customer uses a secured file list, and checked afterwards
        /// to decide whether to call LoadSecuredFilesList. LoadSecuredFilesList resets it when no
        /// usable list can be obtained.
        /// </summary>
        private bool _LoadSecuredList = false;
        /// <summary>
        /// Customer passed to the constructor. SyncFiles, the delete path and the protection,
        /// password and Steam checks all work on this customer.
        /// </summary>
        private CustomerInfo ciCurrent;
        /// <summary>
        /// GameIndexDate of the last customer with a secured file list. LoadSecuredFilesList
        /// refetches the list unless the local game index is at least this recent.
        /// </summary>
        private DateTime _GameIndexDate = Vars.DATE_ZERO;

        /// <summary>
        /// Sticky error flag: once any step sets it, it stays true for the rest of the run. It
        /// blocks the write of the index dates to the Ini and selects the error summary.
        /// </summary>
        private bool bFinishedWithErrors;
        /// <summary>
        /// Set when ScanAndCompare throws. An incomplete scan would leave listLocal and
        /// listKeepFiles partial, so SyncSeries then skips both the unused-file checks and the
        /// deletions.
        /// </summary>
        private bool bScanFailed;
        /// <summary>
        /// File name, relative to Vars.StartFolder, that receives the list of failed deletions.
        /// </summary>
        private string sFailedFile = h.cz.쌊슺();
        /// <summary>
        /// Platform directory separator as a string. Every folder key in the sets ends with it, so
        /// a prefix test such as "maps\a\" does not also match "maps\ab\".
        /// </summary>
        private string DIR_SEP = System.IO.Path.DirectorySeparatorChar.ToString();
        /// <summary>
        /// SteamID, SteamAccount and SteamPersona start from the stored settings and are confirmed
        /// once. After that, SteamVerified lets every later series reuse them without asking again.
        /// </summary>
        private ulong SteamID;
        private string SteamAccount = h.cz.싲();
        private string SteamPersona = h.cz.싲();
        private bool SteamVerified;

        /// <summary>
        /// Clears the progress bars and labels, every shared list and counter, and the local delete
        /// sets, because the later steps only add to them and would otherwise carry over entries
        /// from an earlier run.
        /// </summary>
        internal Syncer(CustomerInfo currentCustomer)
        {
            Vars.Log.Append(h.cz.쌊슧());
            // Variablen initalisieren
            Vars.frmSync.progressTotal.Value = 0;
            Vars.frmSync.progressSingle1.Value = 0;
            Vars.frmSync.lblSingle.Text = h.cz.싲();
            Vars.frmSync.lblTotal.Text = h.cz.싲();
            Vars.frmSync.lblTotalFiles.Text = h.cz.싲싽();
            Vars.frmSync.lblFilesRemaining.Text = h.cz.싲싽();
            Vars.frmSync.lblFilesTransferred.Text = h.cz.싲싽();
            Vars.frmSync.lblFilesUnzip.Text = h.cz.싲싽();            
            Vars.frmSync.lblTotalSize.Text = h.cz.싲싽();            
            Vars.frmSync.lblSizeRemaining.Text = h.cz.싲싽();            
            Vars.frmSync.lblSizeTransferred.Text = h.cz.싲싽();
            Vars.frmSync.lblSizeUnzip.Text = h.cz.쌊슞();
            Vars.frmSync.lblTransSpeed.Text = h.cz.싲싽();
            Vars.frmSync.lblTimeRemaining.Text = h.cz.싲싽();

            Vars.listDelete.Clear();
            Vars.listLocal.Clear();
            Vars.listSync.Clear();
            Vars.listDelDir.Clear();
            Vars.listKeepFiles.Clear();
            Vars.listSyncError.Clear();
            listFileIndex.Clear();
            listFiles.Clear();
            listFailed.Clear();

            // TotalFileSize is accumulated by CompareFile for every queued file, so it must start
            // at zero here.
            Vars.TotalFileSize = 0;
            Vars.IsSizeSend = false;
            _LoadSecuredList = false;

            // Stored only after the reset, so the customer chosen for this run is what every later
            // step reads from ciCurrent.
            this.ciCurrent = currentCustomer;
            Vars.Log.Append(h.cz.쌊슦());
        }

        /// <summary>
        /// Runs the full sync: status check, index fetch, selection, scan and compare, then a loop
        /// of deletion marking, preview, download, deletion and optional verification. Finally it
        /// writes the index dates and shows the summary. It returns false when nothing is checked,
        /// the index fetch fails or the user aborts, and true otherwise, even when the run finished
        /// with errors.
        /// </summary>
        internal bool SyncSeries()
        {
            Vars.Log.Append(h.cz.쌊슘());
            bool bRet = false;
            // Counts the verification passes. It is compared with Vars.VerifyMaxCount to end the
            // retry loop.
            int iRecheck = 0;

            // clean lists
            Vars.listDelete.Clear();
            Vars.listLocal.Clear();
            Vars.listSync.Clear();
            Vars.listDelDir.Clear();
            Vars.listKeepFiles.Clear();
            Vars.listSyncError.Clear();

            // With no series checked the method stops before any network request. This check must
            // stay first because SetSelectedSeries would otherwise select nothing.
            if (Vars.frmSync.lstSeries.CheckedItems.Count == 0)
            {
                Vars.Log.Append(h.cz.쌊싛());
                MsgBox.Stop(Vars.Lang.GetString(h.cz.싾슫()));
                return false; // nix selected -> break out
            }

            // Server-Status checken
            CheckSyncStatus(Vars.CurrentCustomer);

            Helper.WriteLog(h.cz.싲싽());
            Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싸()), true);
            Vars.Log.Append(h.cz.쌊싆() + Vars.ForceChecksums.ToString());
            Vars.Log.Append(h.cz.쌊싴());
            Helper.WriteLog(Vars.Lang.GetString(h.cz.싾슩()), true);

            // Collects viewer entries in two passes (the false flag first, then true) in Before
            // mode and shows them together before syncing. The list is reused for the After view
            // at the end, so it is cleared right away.
            List<ViewerInfo> listViewer = new List<ViewerInfo>();
            foreach (ViewerInfo vi in Vars.frmSync.CollectViewerData(false, SeriesInfo.ShowMode.Before))
            {
                listViewer.Add(vi);
            }
            foreach (ViewerInfo vi in Vars.frmSync.CollectViewerData(true, SeriesInfo.ShowMode.Before))
            {
                listViewer.Add(vi);
            }
            Vars.frmSync.ShowViewer(listViewer);
            listViewer.Clear();
            // All Selected flags are cleared before the index is read and set again afterwards
            // from the checked list items, so only the current customer's checked series are
            // scanned, compared and protection-checked.
            ResetSelectedSeries();

            // Passing false for ForceCache means the cached index is used only while it is valid
            // and unexpired. A false result means the index was empty or the user aborted, and the
            // error has already been shown.
            if (!GetFileIndex(false, false)) { return bRet; }
            // Must follow GetFileIndex, which is what sets _LoadSecuredList when a customer uses a
            // secured file list.
            if (_LoadSecuredList) { LoadSecuredFilesList(); }
            SetSelectedSeries();

            // check files to delete: listLocal minus listRemote
            ScanAndCompare();

            // synchronize all
            // Files-Sync
            do
            {
                // One pass of this loop is one sync round. It repeats only through the continue
                // below, when a verification scan still finds files to download and the user
                // agrees to try again.
                if (Helper.CheckAbort(h.cz.쌊슐())) { return false; }

                Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싟()), true);

                // listMe = listLocal - listRemote -> Loeschliste
                if (Vars.CurrentCustomer.RemoveUnusedFiles && !bScanFailed)
                {
                    // Deletions are marked before the preview so the preview dialog can show
                    // downloads and deletions together. They are skipped when the scan failed,
                    // because its lists would be incomplete.
                    CheckUnusedFiles();
                    CheckUnusedDirectories();
                }
                if (Helper.CheckAbort(h.cz.쌊슐())) { return false; }
                // Vorschau anzeigen
                OpenPreview(false);
                if (Helper.CheckAbort(h.cz.쌊슐())) { Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슧()), true); return false; }
                // download
                SyncFiles();
                if (Helper.CheckAbort(h.cz.쌊슐())) { return false; }

                // unbenutzte Dateien und Verzeichnisse loeschen
                if (Vars.CurrentCustomer.RemoveUnusedFiles && !bScanFailed)
                {
                    // Files are deleted after the download so a failed or aborted download leaves
                    // local files in place. A deletion failure marks the run as finished with
                    // errors but does not stop it.
                    bool bHasError = false;
                    Vars.Log.Append(h.cz.쌊싓());
                    if (!DeleteUnusedFiles()) { bHasError = bFinishedWithErrors = true; }
                    if (!DeleteUnusedFolders()) { bHasError = bFinishedWithErrors = true; }
                    if (bHasError) { Vars.Log.Append(h.cz.쌊슷()); } else { Vars.Log.Append(h.cz.쌊싱()); }
                }

                Vars.frmSync.progressTotal.Value = 100;
                Vars.frmSync.lblSingle.Text = h.cz.싲();
                Vars.frmSync.lblTotal.Text = Vars.Lang.GetString(h.cz.쌊슭());
                Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊슭()));
                Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊슭()), true, false);
                if (bFinishedWithErrors)
                {
                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슞()), true, true);
                }
                Vars.Log.Append(h.cz.쌊싘());

                // Verification rescans into a fresh listSync. With VerifyMaxCount = 2 the trace
                // is: pass 1 raises iRecheck to 1 and continues, pass 2 raises it to 2 and
                // continues, and pass 3 breaks because 2 < 2 is false. That gives at most three
                // download rounds. ScanAndCompare has already refilled listSync, so the next pass
                // downloads without scanning again.
                if (Vars.VerifySync && iRecheck < Vars.VerifyMaxCount)
                {
                    iRecheck++;
                    Vars.Log.Append(h.cz.쌊싗() + iRecheck.ToString());
                    ScanAndCompare();
                    if (Vars.listSync.Count > 0)
                    {
                        // Button1 makes Yes the default. Answering No marks the run as finished
                        // with errors, which later keeps the index dates from being saved.
                        if (MsgBox.QuestionYesNo(Vars.Lang.GetString(h.cz.쌊싃()), System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                        {
                            continue;
                        }
                        else // important files missing
                        {
                            Vars.Log.Append(h.cz.쌊슝());
                            bFinishedWithErrors = true;
                        }
                    }
                }
                break;
            } while (true);

            // Index aktualieren
            if (!bFinishedWithErrors)
            {
                // Writes each checked series' LastIndexed date to the customer Ini only after a
                // clean run, so an incomplete sync is still treated as stale next time. Series IDs
                // come from the list item Tag, which must be a boxed int.
                foreach (ListViewItem i in Vars.frmSync.lstSeries.CheckedItems)
                {
                    int iID = (int)i.Tag;
                    if (Vars.CurrentCustomer.Series.ContainsKey(iID))
                    {
                        Vars.CurrentCustomer.Ini.Write(h.cz.쌇슫() + iID.ToString(), h.cz.싾슮(), Vars.CurrentCustomer.Series[iID].LastIndexed);
                    }
                }
                Vars.CurrentCustomer.Ini.Save();
            }

            // Silent mode skips the After viewer and the dialogs, but the progress bars below are
            // still reset.
            if (!Vars.Silent)
            {
                // Abschlussbalken
                listViewer.Clear();
                foreach (ViewerInfo vi in Vars.frmSync.CollectViewerData(false, SeriesInfo.ShowMode.After))
                {
                    listViewer.Add(vi);
                }
                foreach (ViewerInfo vi in Vars.frmSync.CollectViewerData(true, SeriesInfo.ShowMode.After))
                {
                    listViewer.Add(vi);
                }
                Vars.frmSync.ShowViewer(listViewer);
                listViewer.Clear();
                // Vars.StartTime is set by SyncFiles when downloads begin. The elapsed time is
                // shown as whole hours plus minutes and seconds, so 1.5 hours becomes 1, 30, 0.
                // Throughput is TransUnzip divided by total seconds: 50 MB in 100 s gives 0.5
                // MB/s.
                TimeSpan Laufzeit = DateTime.Now - Vars.StartTime;
                if (!bFinishedWithErrors)
                {
                    Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싀(), Vars.NumFilesTransferred,
                                                Helper.FormatFilesize(Vars.TransUnzip)
                                                , string.Format(h.cz.싲시(), Math.Floor(Laufzeit.TotalHours), Laufzeit.Minutes, Laufzeit.Seconds)
                                                , Helper.FormatFilesize((long)(Vars.TransUnzip / Laufzeit.TotalSeconds))));
                    MsgBox.Info(Vars.Lang.GetString(h.cz.쌊슭()));
                }
                else
                {
                    // Same summary line as the success branch. Only the closing message box
                    // differs.
                    Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싀(), Vars.NumFilesTransferred,
                                                Helper.FormatFilesize(Vars.TransUnzip)
                                                , string.Format(h.cz.싲시(), Math.Floor(Laufzeit.TotalHours), Laufzeit.Minutes, Laufzeit.Seconds)
                                                , Helper.FormatFilesize((long)(Vars.TransUnzip / Laufzeit.TotalSeconds))));
                    MsgBox.Error(Vars.Lang.GetString(h.cz.싲슞()));
                }
            }
            Vars.frmSync.progressSingle1.Value = 0;
            Vars.frmSync.progressTotal.Value = 0;

            bRet = true;
            Vars.Log.Append(h.cz.쌊슳());
            return bRet;
        }

        /// <summary>
        /// Deletes the local files of the checked series after confirmation. It fetches the index,
        /// preferring the cache, builds listFiles through CompileDeleteList, shows a forced preview
        /// and asks before deleting. It then deletes the files, removes folders left empty, and
        /// reports failures through a text file.
        /// </summary>
        internal bool DeleteSeries()
        {
            Vars.Log.Append(h.cz.쌊싎());
            bool bRet = false;

            Vars.Log.Append(h.cz.쌊슫());
            Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊슜()), true);
            ResetSelectedSeries();
            Helper.WriteLog(h.cz.싲싽());
            // ciCurrent comes from the constructor; without a customer there is nothing to resolve
            // series against.
            if (ciCurrent == null)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싇()), true);
                MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싇()));
                Vars.Log.Append(h.cz.쌊슮());
                return bRet;	// nix selected -> break out
            }

            SetSelectedSeries();

            // SetSelectedSeries marks only series whose checked list item parses to a known ID, so
            // this confirms at least one series is really selected.
            bool bSelected = false;
            foreach (KeyValuePair<int, SeriesInfo> si in ciCurrent.Series)
            {
                if (si.Value.Selected) { bSelected = true; break; }
            }
            if (!bSelected)
            {
                Vars.Log.Append(h.cz.쌊싧());
                Vars.Log.Append(h.cz.쌊슮());
                Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싇()), true);
                MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싇())); 
                return false;
            }

            // File-Index holen
            if (!GetFileIndex(true, true)) { return bRet; }
            if (_LoadSecuredList) { LoadSecuredFilesList(); }
            // CompileDeleteList returns 0 on abort, on an empty selection, when nothing is left to
            // delete, and on an exception. It has already shown the message in those cases that
            // need one.
            if (CompileDeleteList() == 0) { return bRet; }

            if (Helper.CheckAbort(h.cz.쌊시())) { return false; }

            Vars.listDelete.Clear();
            Vars.listSync.Clear();
            Vars.listDelDir.Clear();
            // listDelete now refers to the same set as listFiles, so the preview dialog sees
            // exactly the files DeleteFiles will process.
            Vars.listDelete = listFiles;

            // forceOpen shows the preview regardless of the preview menu setting and of Silent
            // mode, so the user always sees the list before confirming.
            OpenPreview(true);

            // get final delete confirmation
            if (Helper.CheckAbort(h.cz.쌊시())) { Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슧()), true); return false; }
            // Button2 makes No the default, so pressing Enter does not delete anything.
            if (MsgBox.QuestionYesNo(Vars.Lang.GetString(h.cz.쌊싖()), MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슧()), false, true);
                Vars.Log.Append(h.cz.쌊슮(), h.cz.쌊슰());
                return false;
            }

            // start deletion
            var removedDirs = DeleteFiles();
            // DeleteFiles returns the folders of the deleted files. DeleteDirectories then removes
            // those left empty, deepest first.
            DeleteDirectories(removedDirs);

            // Failures are written to sFailedFile under StartFolder, and its full path is passed
            // into the message so the user can find the file.
            if (listFailed.Count > 0)
            {
                SaveLogDeleteFailed();
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싾싊()), true);
                MsgBox.Info(Vars.Lang.GetString(h.cz.쌊싦(), System.IO.Path.Combine(Vars.StartFolder, sFailedFile)));
            }
            else
            {
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싾싊()), true);
                MsgBox.Info(Vars.Lang.GetString(h.cz.쌊슾()));
            }
            // DeleteFiles and DeleteDirectories changed Maximum to their own counts, so it is set
            // back to a percentage scale here.
            Vars.frmSync.progressTotal.Value = 0;
            Vars.frmSync.progressTotal.Maximum = 100;

            Vars.Log.Append(h.cz.쌊슮());
            return bRet;
        }

        /// <summary>
        /// Liest den Fileindex von den einzelnen Servern und baut listSeries auf
        /// </summary>
        /// <param name="ForceCache">Gecachte Version nehmen und nur wenn diese nicht vorhanden oder nicht lesbar vom Server holen</param>
        /// <returns>True - OK, False - Abbruch</returns>
        internal bool GetFileIndex(bool ForceCache, bool IsDelete)
        {
            // Goes through every known customer, not only the current one, because other
            // customers' series also feed listKeepFiles and the folder sets. It returns false when
            // the current customer has no indexed files or the user aborts.
            Vars.Log.Append(h.cz.쌊싚());
            String sSync = h.cz.싲();
            long lAnzDateien = 0;

            // A customer with a non-empty Error, for example from a failed CheckSyncStatus, is
            // skipped entirely and keeps its previous Files.
            foreach (CustomerInfo customerInfo in Vars.listCustomers.Values)
            {
                // Falls bereits beim 1. Aufruf, diese Liga ausgelassen wird, nix tun
                if (customerInfo.Error.Length > 0)
                {
                    continue;
                }

                // Each customer gets its own diff. It stays empty unless a new index was fetched
                // or a cached diff exists.
                Dictionary<string, HashSet<string>> Diff = new Dictionary<string, HashSet<string>>();
                DateTime dtLastIndexedOnServer = customerInfo.LastIndexed;
                // ForceCache is the parameter itself, so once one customer has no local cache, the
                // later customers in the loop are also checked by validity and expiry.
                if (!CacheLocal.Exists(customerInfo.Customer))
                {
                    ForceCache = false;
                }

                // force refresh for all customer after sync 
                if (Vars.ForceServerRefresh

                    // or normal cache checking
                    || !ForceCache && (!CacheLocal.IsValid(customerInfo.Customer, dtLastIndexedOnServer) || CacheLocal.IsExpired(customerInfo.Customer)))
                {
                    // && binds tighter than ||, so a forced refresh always fetches, and with
                    // ForceCache true nothing else does. The flag is cleared on first use, so only
                    // the first customer to reach this point is forced.
                    Vars.ForceServerRefresh = false;

                    // remember old filelist
                    String sIndexOld = CacheLocal.Read(customerInfo.Customer);

                    // run index request
                    Vars.Log.Append(h.cz.쌊슒() + customerInfo.Customer);
                    // Customers other than the current one ask with NoErrorMessage set, so their
                    // raw response is returned without passing through CheckUrlResponse.
                    sSync = this.GetSyncIndex(customerInfo, !customerInfo.Equals(Vars.CurrentCustomer));
                    // Reads the Error stored on the shared customer entry. If one is set, this
                    // customer's response is neither cached nor parsed.
                    if (Vars.listCustomers[customerInfo.IniName].Error.Length > 0)
                    {
                        continue; // for (customerInfo in Vars.listCustomers.Values)
                    }
                    // An abort during the request ends the whole index fetch with false.
                    if (Helper.CheckAbort(h.cz.쌊슩())) { return false; }

                    // create diff list if caching is active
                    if (sSync.StartsWith(h.cz.쌊쌋()))
                    {
                        // Only a response starting with the FOLDER_START marker is cached. The new
                        // index and the diff against the old cached index are saved with the
                        // server's index date, so a later cached run reads back the same diff.
                        Diff = CreateDiff(sIndexOld, sSync);
                        CacheLocal.Save(customerInfo.Customer, sSync, dtLastIndexedOnServer);
                        CacheLocal.Save(customerInfo.Customer + h.cz.쌊스(), Helper.SyncDiffToString(Diff), dtLastIndexedOnServer);
                    }
                }
                else
                {
                    // load cached filelist
                    Vars.Log.Append(h.cz.쌊슠() + customerInfo.Customer);
                    // Cache branch: the index and its stored diff are read from the local cache
                    // under the customer key and the key with the diff suffix.
                    sSync = CacheLocal.Read(customerInfo.Customer);
                    Diff = parseFileIndex2(CacheLocal.Read(customerInfo.Customer + h.cz.쌊스()));
                }
                // Stored on the customer for ScanAndCompare, which adds the diff files of selected
                // series to listDiffFiles.
                customerInfo.Diff = Diff;
                Vars.Log.Append(h.cz.쌊슡() + sSync.Length.ToString());

                // Any content not starting with the folder-start marker is logged, including
                // server error text, but it is not parsed.
                if (!sSync.StartsWith(h.cz.쌊쌋()))
                {
                    Vars.Log.Append(h.cz.쌊싅());
                    if (sSync.Length > 0)
                    {
                        Vars.Log.Append(h.cz.쌊슖() + sSync);
                    }
                }

                // parse files
                if (sSync.Length > 0 && sSync.StartsWith(h.cz.쌊쌋()))
                {
                    // Each parsed series block is matched to the customer's series by name and
                    // replaces that series' Files. Blocks with unknown names are ignored. Only the
                    // current customer's files count toward lAnzDateien.
                    List<SeriesIndex> soIndex = parseFileIndex(sSync);

                    foreach (SeriesIndex soi in soIndex)
                    {
                        SeriesInfo sInfo = customerInfo.GetSeriesInfoByName(soi.SeriesName);
                        if (sInfo != null)
                        {
                            if (customerInfo == Vars.CurrentCustomer)
                            {
                                lAnzDateien += soi.Files.Count;
                            }
                            customerInfo.Series[sInfo.ID].Files = soi.Files;
                        }
                    }
                }

                // If any customer uses a secured list, the flag is set. When several do, the last
                // one's GameIndexDate wins.
                if (customerInfo.SecuredFilesList)
                {
                    _LoadSecuredList = true;
                    _GameIndexDate = customerInfo.GameIndexDate;
                }
            }

            // Zero files for the current customer ends the fetch with false. A generic message is
            // shown only when the status check itself reports no error; otherwise CheckSyncStatus
            // has already logged the reason.
            if (lAnzDateien == 0)
            {
                if (CheckSyncStatus(Vars.CurrentCustomer).Length == 0)
                {
                    if (IsDelete)
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싇()), true);
                        MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싇()));
                        Vars.Log.Append(h.cz.쌊싫());
                    }
                    else
                    {
                        // Only the first line of the possibly multi-line message goes to the log.
                        // The full text is shown in the box.
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊슎()).Split('\n')[0]);
                        MsgBox.Error(Vars.Lang.GetString(h.cz.쌊슎()));
                        Vars.Log.Append(h.cz.쌊슙());
                    }
                }
                Vars.Log.Append(h.cz.쌊슻());
                return false;
            }

            Vars.Log.Append(h.cz.쌊슻());
            return true;
        }

        /// <summary>
        /// Rebuilds listLocalProtectedFiles from three sources: the user's protected files, the
        /// user's protected folders with a fixed suffix combined onto each, and every series'
        /// LocalConfigFiles. Duplicates are detected with HashSet.Contains, so they depend on how
        /// ProtectedFileFilter defines equality.
        /// </summary>
        internal void CompileProtectionList()
        {
            listLocalProtectedFiles.Clear();

            Vars.Log.Append(h.cz.쌊쌅());
            foreach (string x in ciCurrent.UserProtectedFiles)
            {
                ProtectedFileFilter pff = new ProtectedFileFilter(x);
                if (!listLocalProtectedFiles.Contains(pff))
                {
                    this.listLocalProtectedFiles.Add(pff);
                    Vars.Log.Append(h.cz.쌈싞() + pff);
                }
            }

            foreach (string x in ciCurrent.UserProtectedFolders)
            {
                ProtectedFileFilter pff = new ProtectedFileFilter(System.IO.Path.Combine(x, h.cz.싾싃()));
                if (!listLocalProtectedFiles.Contains(pff))
                {
                    this.listLocalProtectedFiles.Add(pff);
                    Vars.Log.Append(h.cz.쌈싞() + pff);
                }
            }

            Vars.Log.Append(h.cz.쌊싈());
            // Unlike the two loops above, this one logs every config entry, including ones already
            // present.
            foreach (SeriesInfo si in ciCurrent.Series.Values)
            {
                if (si.LocalConfigFiles.Count > 0)
                {
                    foreach (string x in si.LocalConfigFiles)
                    {
                        var pff = new ProtectedFileFilter(x);
                        Vars.Log.Append(h.cz.쌈싞() + pff.ToString());
                        if (!listLocalProtectedFiles.Contains(pff))
                        {
                            listLocalProtectedFiles.Add(pff);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the protection list first so the returned names reflect the current customer
        /// configuration, not the last scan.
        /// </summary>
        internal List<string> GetProtectedFiles()
        {
            this.CompileProtectionList();
            List<string> protectedFilePaths = new List<string>();
            foreach (ProtectedFileFilter pff in this.listLocalProtectedFiles)
            {
                protectedFilePaths.Add(pff.Name);
            }

            return protectedFilePaths;
        }

        /// <summary>
        /// Reads the files from the server for the selected series
        /// </summary>
        private String GetSyncIndex(CustomerInfo customerInfo)
        {
            // Both short overloads request the normal index for all series (empty series ID, no
            // secured list). They differ only in whether error messages are suppressed.
            return GetSyncIndex(customerInfo, h.cz.싲(), HttpUrlBuilder.SecuredListType.None, false);
        }
        private String GetSyncIndex(CustomerInfo customerInfo, bool NoErrorMessage)
        {
            return GetSyncIndex(customerInfo, h.cz.싲(), HttpUrlBuilder.SecuredListType.None, NoErrorMessage);
        }
        /// <summary>
        /// Requests an index, moving through servers: each NEXT answer from TryNextServer builds
        /// the URL again and retries. An empty URL, an abort or any other answer returns an empty
        /// string, so the callers treat the result as "no index".
        /// </summary>
        private String GetSyncIndex(CustomerInfo customerInfo, string sSeriesID, HttpUrlBuilder.SecuredListType iLoadSecuredList, bool NoErrorMessage)
        {
            Vars.Log.Append(h.cz.쌊싑());

            Uri serverRequest;
            string content;

            while (true)
            {
                serverRequest = HttpUrlBuilder.GetIndexUrl(customerInfo, sSeriesID, iLoadSecuredList);
                if (serverRequest.AbsoluteUri.Length > 0)
                {
                    // Requests for the game index date are made without the sync form as the
                    // second argument. All other requests pass Vars.frmSync.
                    content = HttpAccess.GetUrlResponse(serverRequest, iLoadSecuredList == HttpUrlBuilder.SecuredListType.GameIndexDate ? null : Vars.frmSync, false);
                    if (Helper.CheckAbort(h.cz.쌊슸())) { return h.cz.싲(); }
                    switch (HttpAccess.TryNextServer(content))
                    {
                        case HttpAccess.HttpAccessResponse.OK:
                            if (NoErrorMessage)
                            {
                                return content;
                            }
                            else
                            {
                                // When messages are allowed, the response goes through
                                // CheckUrlResponse and its result, not the raw content, is
                                // returned.
                                return HttpAccess.CheckUrlResponse(content);
                            }

                        case HttpAccess.HttpAccessResponse.NEXT:
                            continue;

                        default:
                            return h.cz.싲();
                    }
                }
                else
                {
                    Vars.Log.Append(h.cz.쌊슢());
                    return h.cz.싲();
                }
            }
        }

        /// <summary>
        /// Builds, per series, the set of files present in the old index but missing from the new
        /// one. Example: old series "a" = {x, y, z}, new "a" = {x, z} gives "a" → {y}. Series
        /// absent from the new index or with an empty new file set produce no entry, and files
        /// added in the new index are ignored.
        /// </summary>
        private Dictionary<string, HashSet<string>> CreateDiff(string oldIndex, string newIndex)
        {
            Vars.Log.Append(h.cz.쌊신());
            // get old file index
            var Diff = new Dictionary<string, HashSet<string>>();
            var HashDiff = new HashSet<string>();
            var listOld = parseFileIndex2(oldIndex);
            var listNew = parseFileIndex2(newIndex);
            
            foreach (var i in listOld)
            {
                HashSet<string> SeriesFiles = i.Value;
                // A fresh set per series keeps the Diff entries independent of each other.
                HashDiff = new HashSet<string>();

                if (listNew.ContainsKey(i.Key))
                {
                    HashSet<string> NewSeriesFiles = listNew[i.Key];
                    if (NewSeriesFiles.Count > 0)
                    {
                        foreach (string files in SeriesFiles)
                        {
                            if (!NewSeriesFiles.Contains(files))
                            {
                                HashDiff.Add(files);
                            }
                        }
                    }
                }

                if (HashDiff.Count > 0)
                {
                    Diff.Add(i.Key, HashDiff);
                }
            }
            Vars.Log.Append(h.cz.쌊슲());
            return Diff;
        }

        /// <summary>
        /// Reads a secured game list into a set of lower-cased first fields. Lines starting with
        /// any of three header markers and blank lines are skipped. A line counts only if, after a
        /// fixed substring is stripped, it splits on '|' into at least two fields.
        /// </summary>
        private HashSet<string> parseGameIndex(string sIndex)
        {
            string[] listFiles = sIndex.Split('\n');
            HashSet<string> IndexFiles = new HashSet<string>();

            // pump messages
            Application.DoEvents();
            DateTime dt = DateTime.Now;
            
            foreach (string sFile in listFiles)
            {
                if (!sFile.StartsWith(h.cz.싾슖())
                    && !sFile.StartsWith(h.cz.쌊쌃()) 
                    && !sFile.StartsWith(h.cz.쌊싒())
                    && sFile.Trim().Length > 0)
                {
                    string[] file = sFile.Replace(h.cz.슣(), h.cz.싲()).Split('|');
                    if (file.Length > 1)
                    {
                        IndexFiles.Add(file[0].ToLowerInvariant());
                    }
                }

                // Pumps UI messages at most every half second while parsing, keeping the window
                // responsive on large lists without calling DoEvents on every line.
                if ((DateTime.Now - dt).TotalSeconds >= 0.5)
                {
                    // pump messages
                    Application.DoEvents();
                    dt = DateTime.Now;
                }
            }

            return IndexFiles;
        }

        /// <summary>
        /// Walks the index line by line, like a small state machine. A FOLDER_START line names the
        /// current series, file lines add SyncFile entries, and a FOLDER_END line closes the block
        /// into the result and starts a new one. Lines outside any block go into whichever
        /// SeriesIndex is current, and entries after the last FOLDER_END are never added.
        /// </summary>
        private List<SeriesIndex> parseFileIndex(string sIndex)
        {
            string[] listFiles = sIndex.Split('\n');
            SeriesIndex SeriesFiles = new SeriesIndex();
            List<SeriesIndex> listFiles2 = new List<SeriesIndex>();

            // pump messages
            Application.DoEvents();
            DateTime dt = DateTime.Now;

            string FOLDER_START = h.cz.쌊쌋();
            string FOLDER_END = h.cz.쌊싂();

            foreach (string sFile in listFiles)
            {
                if (sFile.StartsWith(FOLDER_START))
                {
                    // Skips the marker plus one more character before the name, so "marker name"
                    // yields "name".
                    SeriesFiles.SeriesName = sFile.Substring(FOLDER_START.Length + 1).Trim();
                    SeriesFiles.Files.Clear();
                }
                else if (sFile.StartsWith(FOLDER_END))
                {
                    listFiles2.Add(SeriesFiles);
                    SeriesFiles = new SeriesIndex();
                }
                else if (sFile.StartsWith(h.cz.쌊싒()))
                {
                    // A header line ending with the UTC marker switches Vars.UseUTC on for the
                    // rest of the run. Nothing here switches it back off.
                    if (sFile.Trim().EndsWith(h.cz.쌈싳()))
                    {
                        Vars.UseUTC = true;
                    }
                }
                else if (sFile.Trim().Length > 0)
                {
                    string[] file = sFile.Replace(h.cz.슣(), h.cz.싲()).Split('|');
                    if (file.Length > 1)
                    {
                        // The validity test uses the cleaned and split copy, but SyncFile receives
                        // the full original line.
                        SeriesFiles.Files.Add(new SyncFile(sFile));
                    }
                }

                if ((DateTime.Now - dt).TotalSeconds >= 0.5)
                {
                    // pump messages
                    Application.DoEvents();
                    dt = DateTime.Now;
                }
            }
            return listFiles2;
        }

        /// <summary>
        /// Parses the same format into a dictionary keyed by lower-cased series name. It keeps only
        /// each file's first field, as CreateDiff needs. File lines outside a series block are
        /// dropped, and a repeated series name makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, HashSet<string>> parseFileIndex2(string sIndex)
        {
            Vars.Log.Append(h.cz.쌊쌁());
            string[] listFiles = sIndex.Split('\n');
            HashSet<string> HashFiles = new HashSet<string>();
            Dictionary<string, HashSet<string>> Index = new Dictionary<string, HashSet<string>>();

            // pump messages
            Application.DoEvents();
            DateTime dt = DateTime.Now;

            string FOLDER_START = h.cz.쌊쌋();
            string FOLDER_END = h.cz.쌊싂();
            string sCurrentSeriesname = h.cz.싲();

            foreach (string sFile in listFiles)
            {
                if (sFile.StartsWith(FOLDER_START))
                {
                    HashFiles.Clear();
                    sCurrentSeriesname = sFile.Substring(FOLDER_START.Length + 1).Trim().ToLowerInvariant();
                    Index.Add(sCurrentSeriesname, new HashSet<string>());
                }
                else if (sFile.StartsWith(FOLDER_END))
                {
                    // After FOLDER_END the current name is cleared, so stray file lines before the
                    // next block are not attributed to the previous series.
                    sCurrentSeriesname = h.cz.싲();
                }
                else if (sFile.StartsWith(h.cz.쌊싒()))
                {
                    if (sFile.Trim().EndsWith(h.cz.쌈싳()))
                    {
                        Vars.UseUTC = true;
                    }
                }
                else if (sFile.Trim().Length > 0)
                {
                    string[] file = sFile.Replace(h.cz.슣(), h.cz.싲()).Split('|');
                    if (file.Length > 1)
                    {
                        if (sCurrentSeriesname != h.cz.싲())
                        {
                            Index[sCurrentSeriesname].Add(file[0]);
                        }

                    }
                }

                if ((DateTime.Now - dt).TotalSeconds >= 0.5)
                {
                    // pump messages
                    Application.DoEvents();
                    dt = DateTime.Now;
                }
            }
            Vars.Log.Append(h.cz.쌊쌆());
            return Index;
        }

        /// <summary>
        /// Gets the secured game file list into listUndeleteableFiles. It is taken from the cache
        /// when the local game index is at least as new as _GameIndexDate, and fetched from the
        /// server otherwise. If no list starting with the expected marker is available, the secured
        /// list is switched off for this run.
        /// </summary>
        private void LoadSecuredFilesList()
        {
            Vars.Log.Append(h.cz.쌊싉());
            Vars.Log.Append(h.cz.싁십());
            listUndeleteableFiles.Clear();

            // load securedFilelist
            Vars.Log.Append(h.cz.싁슑());
            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁쌇()));
            string sSecuredList = h.cz.싲();

            // refresh query needed?
            bool bRefreshSecuredFilesList = true;
            // Refetching is skipped only when a local game index exists and its date is not older
            // than the one the customer reported.
            if (Vars.gInfo.GameIndexFound && Vars.gInfo.GameIndexDate >= this._GameIndexDate)
            {
                bRefreshSecuredFilesList = false;
            }

            if (bRefreshSecuredFilesList)
            {
                sSecuredList = GetSyncIndex(this.ciCurrent, h.cz.싲(), HttpUrlBuilder.SecuredListType.GameFilelist, false);
                // A fetched list is cached under the game's key only if it starts with the
                // expected marker. A failed save or an unexpected response deletes the cache entry
                // and empties the list, so a bad copy is never read back later.
                if (sSecuredList.StartsWith(h.cz.싾슖()))
                {
                    if (!CacheLocal.Save(Vars.gInfo.Sim, sSecuredList, DateTime.Now))
                    {
                        CacheLocal.Delete(Vars.gInfo.Sim);
                        sSecuredList = h.cz.싲();
                    }
                }
                else
                {
                    CacheLocal.Delete(Vars.gInfo.Sim);
                    sSecuredList = h.cz.싲();
                }
            }
            else
            {
                sSecuredList = CacheLocal.Read(Vars.gInfo.Sim);
            }

            // The cached branch has no marker check of its own, so the same test here covers both
            // sources before parsing.
            if (sSecuredList.Length > 0 && sSecuredList.StartsWith(h.cz.싾슖()))
            {
                this.listUndeleteableFiles = this.parseGameIndex(sSecuredList);
                // safe release message queue
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                Vars.Log.Append(h.cz.싁싲());
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싾()), false, true);
                // Clearing the flag makes later steps behave as if no secured list were
                // configured, while the cleared listUndeleteableFiles protects nothing.
                this._LoadSecuredList = false;
            }

            Vars.Log.Append(h.cz.싁싋());
        }

        /// <summary>
        /// Clears Selected on every series of every customer, so stale selections from another
        /// customer cannot take part in the scan or delete.
        /// </summary>
        private void ResetSelectedSeries()
        {
            foreach (var customer in Vars.listCustomers.Values)
            {
                foreach (var series in customer.Series.Values)
                {
                    series.Selected = false;
                }
            }
        }

        /// <summary>
        /// Marks as selected only the series of ciCurrent whose IDs appear in the checked list
        /// items. Items with an empty Tag are skipped, and a Tag that fails to parse becomes ID 0,
        /// which is used only if such a series exists.
        /// </summary>
        private void SetSelectedSeries()
        {
            Vars.Log.Append(h.cz.싁싽());
            List<int> listSeries = new List<int>();

            // selected series or all
            if (Vars.frmSync.lstSeries.CheckedItems.Count > 0)
            {
                for (int i = 0; i < Vars.frmSync.lstSeries.CheckedItems.Count; i++)
                {
                    if (Vars.frmSync.lstSeries.CheckedItems[i].Tag.ToString() != h.cz.싲())
                    {
                        listSeries.Add(Helper.ParseInt(Vars.frmSync.lstSeries.CheckedItems[i].Tag.ToString(), 0));
                    }
                }
            }

            foreach (int i in listSeries)
            {
                if (Vars.listCustomers[this.ciCurrent.IniName].Series.ContainsKey(i))
                {
                    Vars.listCustomers[this.ciCurrent.IniName].Series[i].Selected = true;
                }
            }

            Vars.Log.Append(h.cz.싁슟());
        }

        /// <summary>
        /// Asks for a series password only when the series is selected, has a password and is not
        /// yet confirmed. A stored password from the customer Ini is tried first. The loop repeats
        /// until the entry matches or the user cancels, and cancelling sets IsUserStopped and
        /// returns false.
        /// </summary>
        private bool CheckPassword(CustomerInfo cInfo, SeriesInfo sInfo)
        {
            Vars.Log.Append(h.cz.싁쌈());
            string sSeriesName = sInfo.Name;

            // check password
            if (sInfo.Selected && sInfo.Password.Length > 0 && !sInfo.PasswordConfirmed)
            {
                // The stored password is read only when no automatic password is set, for example
                // from an earlier series or the command line.
                if (Vars.Auto_Password.Length == 0)
                {
                    Vars.Log.Append(h.cz.싁슼());
                    Vars.Auto_Password = cInfo.Ini.ReadString(h.cz.쌇슫() + sInfo.ID.ToString(), h.cz.싋싊());
                }

                bool bOK = false;
                do
                {
                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싍(), sSeriesName));
                    Vars.Log.Append(h.cz.싁싳());
                    string sPassword = h.cz.싲();

                    if (Vars.Auto_Password.Length == 0)
                    {
                        Vars.Log.Flush();
                        Vars.frmSync.BringToFront();
                        if (InputBox.Show(Vars.AppCaption + h.cz.싌() + Vars.Lang.GetString(h.cz.싁쌊()), Vars.Lang.GetString(h.cz.싁싁(), sSeriesName), ref sPassword, true) != System.Windows.Forms.DialogResult.OK)
                        {
                            Vars.Log.Append(h.cz.싋싺());
                            Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슧()));
                            Vars.IsUserStopped = true;
                            return false;
                        }
                    }
                    else
                    {
                        sPassword = Vars.Auto_Password;
                    }

                    // check password
                    if (sInfo.Password != sPassword.Trim())
                    {
                        // A wrong stored password is cleared so the next pass prompts the user
                        // instead of looping on the same value.
                        Vars.Auto_Password = h.cz.싲();
                        Vars.Log.Append(h.cz.싁싮());
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싷()), false, true);
                        MsgBox.Error(Vars.Lang.GetString(h.cz.싁싷()));
                    }
                    else
                    {
                        bOK = true;
                        // Only a password the user typed is written back. A matching stored
                        // password is left as it is, although the Ini is still saved below.
                        if (Vars.Auto_Password.Length == 0)
                        {
                            Vars.Log.Append(h.cz.싁슏());
                            cInfo.Ini.Write(h.cz.쌇슫() + sInfo.ID.ToString(), h.cz.싋싊(), sPassword.Trim());
                        }
                    }
                }
                while (!bOK);
                Vars.Log.Append(h.cz.싁싹());
                cInfo.Ini.Save();
            }
            // Cleared on every exit through this point, so the next series never reuses this
            // series' password.
            Vars.Auto_Password = h.cz.싲();
            Vars.Log.Append(h.cz.싁슌());
            return true;
        }

        /// <summary>
        /// Confirms the Steam identity for a selected series with SteamIDs. It loads the account
        /// from local Steam login data, has the user confirm account and persona names, checks the
        /// player summary and the config, offers to remember the identity, and checks that the
        /// SteamID is in the series list. Hard errors and cancels return false; soft failures clear
        /// the names and retry.
        /// </summary>
        private bool CheckSteamID(CustomerInfo cInfo, SeriesInfo sInfo)
        {
            Vars.Log.Append(h.cz.싁슗());
            SteamInfo s = new SteamInfo();
            SteamInfo.Result result = SteamInfo.Result.OK;

            // Until verified, the identity is reloaded from settings on each call. After
            // verification, the confirmed values stay in the fields for the remaining series.
            if (!this.SteamVerified)
            {
                this.SteamID = Settings.Get(h.cz.싋슿(), 0);
                this.SteamAccount = Settings.Get(h.cz.싋슓(), h.cz.싲());
                this.SteamPersona = Settings.Get(h.cz.싋싶(), h.cz.싲());
            }

            // check steamID
            if (sInfo.Selected && sInfo.SteamIDs.Count > 0 && !sInfo.SteamIDConfirmed)
            {
                if (!this.SteamVerified)
                {
                    Vars.Log.Append(h.cz.싁슛());
                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싨()));

                    // Repeats until CheckPlayerSummary succeeds. LoginRequired and NotFound
                    // answers clear the account and show why before the next attempt.
                    while (true)
                    {
                        result = s.LoadFromLoginUsers(this.SteamAccount, null);
                        Vars.Log.Append(h.cz.싁슽() + result.ToString());

                        // error
                        if (result == SteamInfo.Result.Error)
                        {
                            Vars.Log.Append(h.cz.싁슽() + s.LastError);
                            Helper.WriteLog(s.LastError, true, true);
                            MsgBox.Error(Vars.Lang.GetString(h.cz.싁슍()), s.LastError);
                            Vars.IsErrorStopped = true;
                            return false;
                        }

                        // try again
                        else if (result == SteamInfo.Result.LoginRequired)
                        {
                            this.SteamAccount = h.cz.싲();
                            Vars.Log.Append(h.cz.싁슽() + s.LastError);
                            Helper.WriteLog(s.LastError, true, true);
                            MsgBox.Info(Vars.Lang.GetString(h.cz.싁슍()) + h.cz.슑싍() + s.LastError + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁싏()));
                        }
                        else if (result == SteamInfo.Result.NotFound)
                        {
                            this.SteamAccount = h.cz.싲();
                            Vars.Log.Append(h.cz.싁슽() + s.LastError);
                            Helper.WriteLog(s.LastError, true, true);
                            MsgBox.Error(Vars.Lang.GetString(h.cz.싁슍()), s.LastError);
                        }

                        // normal run
                        else
                        {
                            // get username
                            if (string.IsNullOrEmpty(this.SteamAccount))
                            {
                                Vars.Log.Append(h.cz.싁싐());
                                Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싢()), true);
                                Vars.frmSync.BringToFront();
                                if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString(h.cz.싁싢()), ref this.SteamAccount) == DialogResult.Cancel)
                                {
                                    Vars.IsUserStopped = true;
                                    Vars.Log.Append(h.cz.싁싰());
                                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슧()), true, true);
                                    return false;
                                }
                                this.SteamAccount = this.SteamAccount.Trim();

                                // The typed account is compared case-insensitively with the one
                                // Steam reports. On a match, Steam's spelling is kept; on a
                                // mismatch everything is cleared and the outer loop starts again.
                                if (s.AccountName.ToLowerInvariant() == this.SteamAccount.ToLowerInvariant())
                                {
                                    this.SteamAccount = s.AccountName;
                                }
                                else
                                {
                                    this.SteamAccount = h.cz.싲();
                                    s.Clear();
                                    Vars.Log.Append(h.cz.싁싻());
                                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슥()), true, true);
                                    MsgBox.Error(Vars.Lang.GetString(h.cz.싁슍()) + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁슥()) + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁싪()));
                                    continue;
                                }
                            }

                            // get personaname
                            Vars.Log.Append(h.cz.싁슿());
                            // Asks for the persona name until it matches Steam's
                            // case-insensitively. A stored persona is checked first without a
                            // prompt, and cancelling aborts the whole check.
                            do
                            {
                                if (string.IsNullOrEmpty(this.SteamPersona))
                                {
                                    Vars.Log.Append(h.cz.싁슓());
                                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싶()), true);
                                    Vars.frmSync.BringToFront();
                                    if (InputBox.Show(Vars.AppCaption, Vars.Lang.GetString(h.cz.싁싶()), ref this.SteamPersona) == DialogResult.Cancel)
                                    {
                                        Vars.IsUserStopped = true;
                                        Vars.Log.Append(h.cz.싁싰());
                                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슧()), true, true);
                                        return false;
                                    }
                                    this.SteamPersona = this.SteamPersona.Trim();
                                }

                                if (s.PersonaName.ToLowerInvariant() == this.SteamPersona.ToLowerInvariant())
                                {
                                    this.SteamPersona = s.PersonaName;
                                    break; // persona name is correct
                                }
                                else
                                {
                                    this.SteamPersona = h.cz.싲();
                                    Vars.Log.Append(h.cz.싁심());
                                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싊()), true, true);
                                    MsgBox.Error(Vars.Lang.GetString(h.cz.싁슍()) + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁싊()) + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁싪()));
                                }
                            } while (true); // get persona name

                            // get SteamID
                            Vars.Log.Append(h.cz.싁싼());
                            // Taken from the loaded login data before the player summary is
                            // checked, so a NotFound result below has to reset it to 0.
                            this.SteamID = s.SteamId;
                            result = s.CheckPlayerSummary();
                            Vars.Log.Append(h.cz.싁싙() + result.ToString());

                            // error
                            if (result == SteamInfo.Result.Error)
                            {
                                Vars.Log.Append(h.cz.싁싙() + s.LastError);
                                Helper.WriteLog(s.LastError, true, true);
                                MsgBox.Error(Vars.Lang.GetString(h.cz.싁슍()), s.LastError);
                                Vars.IsErrorStopped = true;
                                return false;
                            }

                            // try again
                            else if (result == SteamInfo.Result.NotFound)
                            {
                                Vars.Log.Append(h.cz.싁싙() + s.LastError);
                                Helper.WriteLog(s.LastError, true, true);
                                MsgBox.Error(Vars.Lang.GetString(h.cz.싁슍()) + h.cz.슑싍() + Vars.Lang.GetString(h.cz.쌈슷()) + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁싏()), s.LastError);
                                s.Clear();
                                // All three values are cleared so the next outer pass asks for
                                // account and persona again.
                                this.SteamAccount = this.SteamPersona = h.cz.싲();
                                this.SteamID = 0;
                            }

                            // all going right
                            else if (result != SteamInfo.Result.LoginRequired)
                            {
                                // Any result other than Error, NotFound and LoginRequired ends the
                                // retry loop.
                                break;
                            }
                            else
                            {
                                Vars.Log.Append(h.cz.싁싙() + s.LastError);
                                Helper.WriteLog(s.LastError, true, true);
                                MsgBox.Info(Vars.Lang.GetString(h.cz.싁슍()) + h.cz.슑싍() + s.LastError + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁싏()));
                            }
                        }
                    }

                    // check SteamID with user config
                    Vars.Log.Append(h.cz.싁싯());
                    result = s.CheckWithConfig();
                    Vars.Log.Append(h.cz.싁싺() + result.ToString());

                    // error
                    if (result == SteamInfo.Result.Error)
                    {
                        Vars.Log.Append(h.cz.싁싺() + s.LastError);
                        Helper.WriteLog(s.LastError, true, true);
                        MsgBox.Error(Vars.Lang.GetString(h.cz.싁슍()), s.LastError);
                        Vars.IsErrorStopped = true;
                        return false;
                    }
                    // NotVerified is only logged. The check still counts as verified and continues
                    // to the authorization test.
                    if (result == SteamInfo.Result.NotVerified)
                    {
                        Vars.Log.Append(h.cz.싁싺() + s.LastError);
                    }
                    Vars.Log.Append(h.cz.싁슔());

                    this.SteamVerified = true;
                }

                // check username and persona name
                if (this.SteamVerified && (Settings.Get(h.cz.싋슿(), 0) != this.SteamID || Settings.Get(h.cz.싋슓(), h.cz.싲()) != this.SteamAccount || Settings.Get(h.cz.싋싶(), h.cz.싲()) != this.SteamPersona))
                {
                    // Asked only when the confirmed identity differs from what settings hold. Yes
                    // stores the new values, No clears the stored ones, and settings are saved in
                    // both cases.
                    if (DialogResult.Yes == MsgBox.QuestionYesNo(Vars.Lang.GetString(h.cz.싁슱())))
                    {
                        Settings.Set(h.cz.싋슿(), this.SteamID);
                        Settings.Set(h.cz.싋슓(), this.SteamAccount);
                        Settings.Set(h.cz.싋싶(), this.SteamPersona);
                        Vars.Log.Append(h.cz.싁싄());
                    }
                    else
                    {
                        Settings.Set(h.cz.싋슿(), (ulong)0);
                        Settings.Set(h.cz.싋슓(), h.cz.싲());
                        Settings.Set(h.cz.싋싶(), h.cz.싲());
                        Vars.Log.Append(h.cz.싁쌀());
                    }
                    Settings.Save();
                }

                // check authorization
                if (!sInfo.SteamIDs.Contains(this.SteamID.ToString()))
                {
                    // SteamIDs hold decimal strings, so the numeric ID is compared as text. A user
                    // not in the list stops the run as a user stop.
                    Vars.Log.Append(h.cz.싁쌂());
                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싿()));
                    MsgBox.Stop(Vars.Lang.GetString(h.cz.싁슍()) + h.cz.슑싍() + Vars.Lang.GetString(h.cz.싁싿()));
                    Vars.IsUserStopped = true;
                    return false;
                }

                Vars.Log.Append(h.cz.싁슴() + sInfo.Name);
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슶()) + h.cz.싁쌉(), true);
                // Confirmed per series, so a later scan of the same series skips all of the above.
                sInfo.SteamIDConfirmed = true;
            }
            Vars.Log.Append(h.cz.싁쌄());
            return true;
        }

        /// <summary>
        /// Rebuilds listLocal, listSync, listKeepFiles and the folder sets from scratch. For each
        /// customer, a first loop runs the protection checks and merges the series rules; a second
        /// loop walks every indexed file, scanning each new folder once and comparing the files of
        /// selected series. Any exception sets bScanFailed and bFinishedWithErrors instead of
        /// propagating.
        /// </summary>
        private void ScanAndCompare()
        {
            Vars.Log.Append(h.cz.싁싵());
            bool bFirstRun = true;
            bScanFailed = false;
            try
            {
                // Counts files of all customers and series, selected or not, because the second
                // loop advances the bar for each of them. The extra 1 keeps Maximum above zero
                // when there are no files.
                int MaxFiles = 0;
                foreach (CustomerInfo x in Vars.listCustomers.Values)
                {
                    foreach (var sy in x.Series)
                    {
                        MaxFiles += sy.Value.Files.Count;
                    }
                }
                Vars.frmSync.progressTotal.Value = 0;
                Vars.frmSync.progressTotal.Maximum = MaxFiles + 1;
                Vars.TotalFileSize = 0;
                listUndeleteable.Clear();
                listRemoveUnusedSubDirs.Clear();
                listForceCleanUpSubDirs.Clear();
                listDirLocal.Clear();
                // Rebuilt here so CompareFile's protection test uses the current customer
                // configuration.
                CompileProtectionList();
                Vars.listKeepFiles.Clear();
                Vars.listSync.Clear();
                Vars.listLocal.Clear();

                foreach (var customerInfo in Vars.listCustomers.Values)
                {
                    int SeriesID = 0;
                    string SeriesName = h.cz.싲();
                    SeriesInfo sInfo = null;

                    foreach (var series in customerInfo.Series)
                    {
                        SeriesID = series.Key;
                        SeriesName = series.Value.Name;
                        sInfo = series.Value;

                        Vars.Log.Append(h.cz.싁싥() + SeriesName + h.cz.싁실() + sInfo.Selected.ToString());
                        Vars.Log.Append(h.cz.싁슪() + sInfo.Files.Count.ToString());

                        Vars.Log.AppendHashSet(sInfo.Files);

                        // Diff keys are lower-cased series names, as parseFileIndex2 produced
                        // them, so the name is lower-cased before the lookup.
                        if (sInfo.Selected && customerInfo.Diff.ContainsKey(SeriesName.ToLowerInvariant()) && customerInfo.Diff[SeriesName.ToLowerInvariant()].Count > 0)
                        {
                            foreach (string sDiff in customerInfo.Diff[SeriesName.ToLowerInvariant()])
                            {
                                if (!listDiffFiles.Contains(sDiff)) { listDiffFiles.Add(sDiff); }
                            }
                            Vars.Log.Append(h.cz.싁싔() + listDiffFiles.Count.ToString());
                            Vars.Log.AppendHashSet(listDiffFiles);
                        }

                        // check protection for current series
                        if (sInfo.SteamIDs.Count == 0)
                        {
                            // Series without SteamIDs go through the password check, the others
                            // through the Steam check. A failed check ends the whole scan early.
                            if (!CheckPassword(customerInfo, sInfo)) { return; }
                            customerInfo.Series[SeriesID].PasswordConfirmed = sInfo.PasswordConfirmed;
                        }
                        else
                        {
                            if (!CheckSteamID(customerInfo, sInfo)) { return; }
                            customerInfo.Series[SeriesID].SteamIDConfirmed = sInfo.SteamIDConfirmed;
                        }

                        if (Helper.CheckAbort(h.cz.싁싌())) { return; }

                        // undeleteable
                        if (sInfo.Undeleteable.Count > 0)
                        {
                            // HashSetAddRange returns the merged set, which replaces the field.
                            listUndeleteable = Helper.HashSetAddRange(listUndeleteable, sInfo.Undeleteable);
                        }
                        if (sInfo.RemoveUnusedSubDirs.Count > 0)
                        {
                            listRemoveUnusedSubDirs = Helper.HashSetAddRange(listRemoveUnusedSubDirs, sInfo.RemoveUnusedSubDirs);
                        }
                        if (sInfo.ForceCleanUpSubDirs.Count > 0)
                        {
                            listForceCleanUpSubDirs = Helper.HashSetAddRange(listForceCleanUpSubDirs, sInfo.ForceCleanUpSubDirs);
                        }

                    } // foreach serie in series

                    // iterate through all files on server
                    foreach (var series in customerInfo.Series)
                    {
                        if (bFirstRun)
                        {
                            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슣()), true);
                        }
                        bFirstRun = false;

                        string sFolder = h.cz.싲();
                        SeriesName = series.Value.Name;
                        sInfo = series.Value;

                        // Folder changes are detected between consecutive files, so each folder is
                        // scanned once per run of consecutive entries. Files grouped by folder in
                        // the index give one scan per folder.
                        foreach (SyncFile syncFile in sInfo.Files)
                        {
                            Vars.frmSync.progressTotal.Value += 1;
                            Application.DoEvents();
                            if (Helper.CheckAbort(h.cz.싁싌())) { return; }
                            FileObject fo = new FileObject(syncFile);
                            string sLocalPath = fo.Folder;
                            string sLocalRelativePath = Vars.gInfo.GetRelativePath(sLocalPath);
                            // Every file of every series, selected or not, is whitelisted, so a
                            // file still used by any series is never scheduled for deletion.
                            Vars.listKeepFiles.Add(fo.Name.ToLowerInvariant());
                            // BasePath is updated per file. CompareFile reads it for the NTFS
                            // check, and the next lines resolve folders against it.
                            Vars.BasePath = Vars.gInfo.GetBasePath(sLocalPath, false);

                            // Verzeichniswechsel?
                            if (sFolder != sLocalPath)
                            {
                                sFolder = sLocalPath;
                                // Folder paths of one character or less are not recorded as
                                // folders, although their files are still scanned below.
                                if (sLocalPath.Length > 1)
                                {
                                    listDirRemote.Add(sLocalPath.ToLowerInvariant() + DIR_SEP);
                                    if (IOHelper.DirExists(System.IO.Path.Combine(Vars.BasePath, sLocalPath)))
                                    {
                                        if (!listDirLocal.Contains(sLocalPath.ToLowerInvariant() + DIR_SEP))
                                        {
                                            listDirLocal.Add(sLocalPath.ToLowerInvariant() + DIR_SEP);
                                        }

                                        DirectoryInfo dir = new DirectoryInfo(System.IO.Path.Combine(Vars.BasePath, sLocalRelativePath));
                                        dir.Refresh();
                                        // Read-only folders are made writable before their
                                        // contents are listed and later changed.
                                        if (IOHelper.DirectoryIsReadOnly(System.IO.Path.Combine(Vars.BasePath, sLocalRelativePath)))
                                        {
                                            IOHelper.DirectoryResetReadOnly(System.IO.Path.Combine(Vars.BasePath, sLocalRelativePath));
                                        }

                                        // Immediate subfolders are recorded as local folders, so
                                        // CheckUnusedDirectories can also judge subfolders that
                                        // the index does not mention.
                                        foreach (DirectoryInfo dir2 in dir.GetDirectories())
                                        {
                                            listDirLocal.Add(System.IO.Path.Combine(sLocalPath, dir2.Name).ToLowerInvariant() + DIR_SEP);
                                        }
                                    }
                                }
                                // Scans only the files directly in the folder (not recursive),
                                // adding them to listLocal.
                                ScanFolder(Vars.BasePath, sLocalRelativePath, false);

                                if (sInfo.Selected)
                                {
                                    Vars.Log.Append(h.cz.싁싩());
                                }
                            }

                            // Only selected series are compared, so downloads are queued only for
                            // them, while unselected series still fed the whitelist and folder
                            // sets above.
                            if (sInfo.Selected)
                            {
                                CompareFile(fo, customerInfo, sInfo);
                            }
                        }

                        if (sInfo.ForceCleanUpSubDirs.Count > 0)
                        {
                            foreach (string subDir in sInfo.ForceCleanUpSubDirs)
                            {
                                // Normalises a cleanup folder with three fixed substitutions, the
                                // last one turning the config separator into DIR_SEP, and then
                                // ensures a trailing DIR_SEP so it matches the keys in
                                // listDirLocal.
                                string sFolder2 = subDir.Trim().Replace(h.cz.싯(), h.cz.싁승());
                                sFolder2 = sFolder2.Replace(h.cz.싲싋(), h.cz.싲슳());
                                sFolder2 = sFolder2.Replace(h.cz.슱(), DIR_SEP);

                                if (!sFolder2.EndsWith(DIR_SEP))
                                {
                                    sFolder2 += DIR_SEP;
                                }

                                Vars.BasePath = Vars.gInfo.GetBasePath(sFolder2, false);
                                // Cleanup folders are scanned even without indexed files, so their
                                // local files reach listLocal and can be marked as unused.
                                if (IOHelper.DirExists(System.IO.Path.Combine(Vars.BasePath, sFolder2)))
                                {
                                    if (!listDirLocal.Contains(sFolder2.ToLowerInvariant()))
                                    {
                                        listDirLocal.Add(sFolder2.ToLowerInvariant());
                                    }

                                    // get existing folders
                                    DirectoryInfo dir = new DirectoryInfo(System.IO.Path.Combine(Vars.BasePath, sFolder2));
                                    if (IOHelper.DirectoryIsReadOnly(System.IO.Path.Combine(Vars.BasePath, sFolder2)))
                                    {
                                        IOHelper.DirectoryResetReadOnly(System.IO.Path.Combine(Vars.BasePath, sFolder2));
                                    }

                                    foreach (DirectoryInfo dir2 in dir.GetDirectories())
                                    {
                                        string sDir3 = sFolder2.ToLowerInvariant() + dir2.Name.ToLowerInvariant() + DIR_SEP;
                                        if (!listDirLocal.Contains(sDir3))
                                        {
                                            listDirLocal.Add(sDir3);
                                        }
                                    }
                                    ScanFolder(Vars.BasePath, sFolder2, false);
                                }
                            }
                        }
                    }
                } // Scanne local files

                Vars.Log.Append(h.cz.싁슚() + Vars.listLocal.Count.ToString());
                Vars.Log.AppendHashSet(Vars.listLocal);
                Vars.Log.Append(h.cz.싁싞() + Vars.listSync.Count.ToString());
                Vars.Log.AppendArray(Vars.listSync.ToArray());
                Vars.Log.Flush();

                // Leaves the bar on a percentage scale for the steps that follow.
                Vars.frmSync.progressTotal.Value = 0;
                Vars.frmSync.progressTotal.Maximum = 100;
            }
            catch (Exception ex)
            {
                // A failed scan disables deletion for this round, because listLocal and the folder
                // sets may be incomplete.
                Vars.Log.Append(h.cz.싁슕() + ex.Message + Helper.GetStackTrace(ex.StackTrace));
                bScanFailed = true;
                bFinishedWithErrors = true;
            }
            finally
            {
                Vars.Log.Append(h.cz.싁습());
            }
        }

        /// <summary>
        /// Adds one entry per file in the folder to Vars.listLocal. The entry's first '|' field is
        /// the path relative to baseFolder, followed by size and timestamp. Temp and zip leftovers
        /// are deleted instead of listed, and the index file is skipped. Errors are logged and lose
        /// only this folder.
        /// </summary>
        private void ScanFolder(string baseFolder, string relativeFolder, bool scanRecursive)
        {
            Vars.Log.Append(h.cz.싁슯() + (scanRecursive ? h.cz.싁슨() : h.cz.싲심()) + h.cz.쌈싹() + relativeFolder.ToString() + h.cz.싁싡() + baseFolder.ToString());
            long lok = 0;
            long lok2 = 0;
            try
            {
                if (IOHelper.DirExists(System.IO.Path.Combine(baseFolder, relativeFolder)))
                {
                    if (IOHelper.DirectoryIsReadOnly(System.IO.Path.Combine(baseFolder, relativeFolder)))
                    {
                        IOHelper.DirectoryResetReadOnly(System.IO.Path.Combine(baseFolder, relativeFolder));
                    }

                    // files
                    foreach (String sFile in IOHelper.GetFiles(System.IO.Path.Combine(baseFolder, relativeFolder)))
                    {
                        FileInfo fInfo = new FileInfo(System.IO.Path.Combine(System.IO.Path.Combine(baseFolder, relativeFolder), sFile));

                        if (fInfo.Extension == FileObject.TempExtension || fInfo.Extension == FileGZip.ZipExtension)
                        {
                            FileGZip.DeleteFile(fInfo.FullName);
                        }
                        else if (fInfo.FullName.Substring((baseFolder + System.IO.Path.DirectorySeparatorChar).Length).Length > 0 && fInfo.Name != Vars.FTP_IndexFile)
                        {
                            // Ticks are divided by FileTimeResolutionLocal, so with a divisor of
                            // 10,000,000 (one second in ticks) two writes within the same second
                            // give the same value. UseUTC picks the UTC time, which an index
                            // header can request.
                            lok = fInfo.LastWriteTime.Ticks;
                            lok = lok / Vars.FileTimeResolutionLocal;
                            lok2 = fInfo.LastWriteTimeUtc.Ticks;
                            lok2 = lok2 / Vars.FileTimeResolutionLocal;
                            Vars.listLocal.Add(
                                string.Format(h.cz.쌊슨(),
                                fInfo.FullName.Substring((baseFolder + System.IO.Path.DirectorySeparatorChar).Length)
                                , fInfo.Length.ToString()
                                , (Vars.UseUTC ? lok2 : lok).ToString()
                                ));
                            Vars.Log.Append(string.Format(h.cz.싁식(),
                                fInfo.FullName.Substring((baseFolder + System.IO.Path.DirectorySeparatorChar).Length)
                                , fInfo.Length.ToString()
                                , (Vars.UseUTC ? lok2 : lok).ToString()
                                ));
                        }
                    }

                    // scan recursive?
                    if (scanRecursive)
                    {
                        // Recursion keeps the same base folder and passes on each path as
                        // IOHelper.GetDirectories returns it.
                        if (IOHelper.DirectoryIsReadOnly(System.IO.Path.Combine(baseFolder, relativeFolder)))
                        {
                            IOHelper.DirectoryResetReadOnly(System.IO.Path.Combine(baseFolder, relativeFolder));
                        }

                        // go folder-deep
                        foreach (String dir in IOHelper.GetDirectories(System.IO.Path.Combine(baseFolder, relativeFolder)))
                        {
                            ScanFolder(baseFolder, dir, true);
                        }
                    } // recursice
                }
            }
            catch (Exception ex)
            {
                Vars.Log.Append(h.cz.싁슬(), ex.Message);
            }
        }

        /// <summary>
        /// Decides whether one indexed file must be downloaded, checking in this order:
        /// dedicated-server extension filter, missing local file, protected config file, checksum,
        /// and finally an exact match against the scanned listLocal entry. Each queued file adds
        /// its Size to TotalFileSize.
        /// </summary>
        private void CompareFile(FileObject fo, CustomerInfo cInfo, SeriesInfo sInfo)
        {
            fo.Customer = cInfo.Customer;
            fo.SeriesName = sInfo.BaseDir;

            // should it be a ded. server file?
            if (Vars.UseDediFilter && Vars.gInfo.DediExtensionFilter.Contains(System.IO.Path.GetExtension(fo.LocalFile).ToLowerInvariant()))
            {
                // Files with a dedicated-server extension are neither queued nor checked when the
                // filter is on.
                Vars.Log.Append(string.Format(h.cz.싁싣(), fo.Name, fo.Size, fo.Timestamp, h.cz.싁싕()));
                return;  //nothing to do -> break out
            }

            // check existence of file
            if (!IOHelper.FileExists(fo.LocalFile))
            {
                // A missing file is queued at once, before the protection test, so even a
                // protected config file is downloaded when it does not exist.
                Vars.Log.Append(string.Format(h.cz.싁슺(), fo.Name, fo.Size, fo.Timestamp, h.cz.싁슧()));
                Vars.listSync.Enqueue(fo);
                Vars.TotalFileSize += fo.Size;
                return;	// nothing to do -> break out
            }

            // Protected local config files that exist are never overwritten, whatever their size,
            // time or checksum.
            if (CheckLocalConfigFile(fo.Name))
            {
                Vars.Log.Append(string.Format(h.cz.싁싣(), fo.Name, fo.Size, fo.Timestamp, h.cz.싁싕()));
                return;	// nothing to do -> break out
            }

            //Gleich geblieben Kriterien:
            //... eine Checksumme in der Liste vorkommt
            bool bChecksum = (Vars.ForceChecksums || Vars.UseChecksum) && fo.Checksum != h.cz.싲();

            //... und die Datei im Verzeichnis vorhanden ist
            bool bFoundFile = true;
            // Matches the expected string form of the index entry against ScanFolder's entries. On
            // non-NTFS volumes an alternative form is also tried.
            bFoundFile = Vars.listLocal.Contains(fo.ToString());
            if (!bFoundFile && !Helper.IsNTFS(Vars.BasePath))
            {
                bFoundFile = Vars.listLocal.Contains(fo.ToString(true));
            }

            //... und die Checksumme der vorhandenen Datei die selbe ist
            if ((Vars.ForceChecksums || !bFoundFile) && bChecksum)
            {
                // The hash is computed when checksums are forced or when size or time did not
                // match. A matching hash only corrects the file date; only a failure to set it
                // queues a download. A differing hash always queues.
                if (FileHash.ComputeFileHash(fo.LocalFile) == fo.Checksum)
                {
                    //Wenn die Checksumme stimmt, die lokale Datei aber bei Zeit und Gr&ouml;&szlig;e nicht stimmt,
                    //dann halt nachtr&auml;glich stimmig machen
                    Vars.Log.Append(string.Format(h.cz.싁싣(), fo.Name, fo.Size, fo.Timestamp, h.cz.싁슞()));
                    if (!Helper.SetFiledate(fo, Vars.UseUTC, 0))
                    {
                        Vars.Log.Append(string.Format(h.cz.싁슺(), fo.Name, fo.Size, fo.Timestamp, h.cz.싁슦()));
                        Vars.listSync.Enqueue(fo);
                        Vars.TotalFileSize += fo.Size;
                        return;
                    }
                }
                else
                {
                    // checksum differs -> download
                    Vars.Log.Append(string.Format(h.cz.싁슺(), fo.Name, fo.Size, fo.Timestamp, h.cz.싁슘()));
                    Vars.listSync.Enqueue(fo);
                    Vars.TotalFileSize += fo.Size;
                    return;
                }
            }
            else
            {
                // Without checksums, a file whose size and time differ from the index is queued.
                if (!bFoundFile)
                {
                    //Nur wenn die Datei nicht wie erwartet ist und sie im Verzeichnis nicht vorkommt,
                    //wird der Download in die Liste geschrieben
                    Vars.Log.Append(string.Format(h.cz.싁슺(), fo.Name, fo.Size, fo.Timestamp, h.cz.쌈쌈()));
                    Vars.listSync.Enqueue(fo);
                    Vars.TotalFileSize += fo.Size;
                    return;
                }
                Vars.Log.Append(string.Format(h.cz.싁싣(), fo.Name, fo.Size, fo.Timestamp, h.cz.쌈싁()));
            }
        }

        /// <summary>
        /// Marks for deletion every scanned local file that is not whitelisted by any series, not
        /// in an undeleteable folder, not directly in the base folder and not in the secured list.
        /// All diff files are then added unconditionally; DeleteUnusedFiles checks them again
        /// before deleting.
        /// </summary>
        private void CheckUnusedFiles()
        {
            Vars.Log.Append(h.cz.싁싛());
            Vars.Log.Append(h.cz.싁싸());

            // all files marked to delete
            foreach (string sFile in Vars.listLocal)
            {
                string[] dl = sFile.Split('|');
                // The file's folder is normalised and lower-cased to compare with
                // listUndeleteable. An empty folder means the file sits directly in the base
                // folder, so it is never marked.
                string sFilePath = IOHelper.CorrectPath(Path.GetDirectoryName(dl[0]), true);
                Vars.BasePath = Vars.gInfo.GetBasePath(sFilePath, false);
                if (!listUndeleteable.Contains(sFilePath.ToLowerInvariant())
                && !Vars.listKeepFiles.Contains(dl[0].ToLowerInvariant())
                && sFilePath.Length > 0
                && !listUndeleteableFiles.Contains(dl[0].ToLowerInvariant())
                )
                {
                    // The prefix is prepended, and DeleteUnusedFiles removes everything up to the
                    // first '|' again.
                    Vars.listDelete.Add(h.cz.슟슻() + dl[0]);
                }
            }

            foreach (string sFile in listDiffFiles)
            {
                if (!Vars.listDelete.Contains(h.cz.슟슻() + sFile))
                {
                    Vars.listDelete.Add(h.cz.슟슻() + sFile);
                }
            }

            Vars.Log.Append(h.cz.싁싆() + Vars.listDelete.Count.ToString());
            Vars.Log.AppendHashSet(Vars.listDelete);
            Vars.Log.Append(h.cz.싁싴());
        }

        /// <summary>
        /// Marks for deletion local folders lying under a remove-unused or cleanup prefix that the
        /// index no longer uses. A folder is kept if it is itself an index folder, if an index
        /// folder lies below it, or if an undeleteable path lies below it. Without any such
        /// prefixes, nothing is marked.
        /// </summary>
        private void CheckUnusedDirectories()
        {
            Vars.Log.Append(h.cz.싁슐());
            Vars.Log.Append(h.cz.싁싟());

            // all locals to be cleaned up
            if (listRemoveUnusedSubDirs.Count > 0 || listForceCleanUpSubDirs.Count > 0)
            {
                foreach (string local in listDirLocal)
                {
                    bool bDelete = false;
                    bool bExists = false;
                    // Normalises the config separator to DIR_SEP and lower-cases, so the prefix
                    // tests compare like with like.
                    string sLocalPath = local.Replace(h.cz.슱(), DIR_SEP).ToLowerInvariant().Trim();

                    // child of blacklisted path?
                    if (listRemoveUnusedSubDirs.Count > 0)
                    {
                        foreach (string blacklisted in listRemoveUnusedSubDirs)
                        {
                            // A fixed trailing character is dropped from the blacklisted prefix,
                            // so the folder itself also matches, not only its children.
                            string sBLpath = blacklisted.EndsWith(h.cz.싾싃())
                                ? blacklisted.Substring(0, blacklisted.Length - 1)
                                : blacklisted;

                            if (sLocalPath.StartsWith(sBLpath))
                            {
                                bDelete = true;
                                break;
                            }
                        }
                    }

                    // child of cleanup paths, safe to delete
                    if (!bDelete)
                    {
                        if (listForceCleanUpSubDirs.Count > 0)
                        {
                            foreach (string cleanup in listForceCleanUpSubDirs)
                            {
                                if (sLocalPath.StartsWith(cleanup))
                                {
                                    bDelete = true;
                                    break;
                                }
                            }
                        }
                    }

                    // mark for deletion
                    if (bDelete)
                    {
                        // if basepath is in the filelist on server -> do not delete
                        bExists = listDirRemote.Contains(sLocalPath);
                        // Example: local "maps\old\" under prefix "maps\" is deleted when the
                        // index has only "maps\new\", because no index folder starts with
                        // "maps\old\"; it is kept when the index lists "maps\old\x\".
                        if (!bExists)
                        {
                            // look into local path for files
                            foreach (string server in listDirRemote)
                            {
                                if (server.StartsWith(sLocalPath))
                                {
                                    bExists = true;
                                    break;
                                }
                            }
                            // mask path as undeletable
                            if (!bExists)
                            {
                                foreach (string nodelete in listUndeleteable)
                                {
                                    if (nodelete.StartsWith(sLocalPath))
                                    {
                                        bDelete = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // don't add undeleteable or empty folders to delete list
                    if (bDelete && !bExists && sLocalPath.Length > 1)
                    {
                        // Paths of one character or less are never marked, so the base folder
                        // itself cannot be listed.
                        Vars.listDelDir.Add(sLocalPath);
                    }
                }

                Vars.Log.Append(h.cz.싁싓() + Vars.listDelDir.Count.ToString());
                Vars.Log.AppendHashSet(Vars.listDelDir);
            }

            Vars.Log.Append(h.cz.싁슷());
        }

        /// <summary>
        /// Returns true when the lower-cased name, with a fixed substring replaced, matches any
        /// protection filter. With no filters it returns false at once.
        /// </summary>
        private bool CheckLocalConfigFile(string syncFile)
        {
            if (listLocalProtectedFiles.Count == 0) { return false; }

            // prepend relative root
            syncFile = syncFile.ToLowerInvariant().Replace(h.cz.슱(), h.cz.쌈싣());

            // compare files
            foreach (var p in listLocalProtectedFiles)
            {
                if (p.CheckProtection(syncFile))
                {
                    return true;
                }
            }
            return false;
        }

        private void OpenPreview(bool forceOpen)
        {
            Vars.Log.Append(h.cz.싁싱());
            // Opens when forced, or when the preview menu option is on, the run is not silent and
            // there is at least one download or deletion to show.
            if (forceOpen || (Vars.frmSync.mnuPreview.Checked && !Vars.Silent && Vars.listSync.Count + Vars.listDelete.Count + Vars.listDelDir.Count > 0))
            {
                Vars.Log.Append(h.cz.싁슭());
                // The log is flushed before the modal dialog, so its entries are written out while
                // the dialog waits for the user.
                Vars.Log.Flush();
                // Vorschau anzeigen
                frmFilelist frmF = new frmFilelist();
                frmF.ShowDialog();
                System.Windows.Forms.Application.DoEvents();
            }
            Vars.Log.Append(h.cz.싁싘());
        }

        /// <summary>
        /// Asks the server for this customer's sync status. A non-empty answer is stored as "league
        /// name or Ini name + separator + answer" in the shared customer's Error, sets
        /// IsErrorStopped and is returned. An empty answer clears Error. GetFileIndex skips
        /// customers whose Error is set.
        /// </summary>
        private String CheckSyncStatus(CustomerInfo ciCurrent)
        {
            String response = this.GetSyncCheck(ciCurrent);
            if (response != h.cz.싲())
            {
                Vars.listCustomers[ciCurrent.IniName].Error = (ciCurrent.LeagueName.Length > 0 ? ciCurrent.LeagueName : ciCurrent.IniName) + h.cz.싌() + response;
                Helper.WriteLog(response, false, true);
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슜()), true, true);
                Vars.IsErrorStopped = true;
                Vars.Log.Append(h.cz.싁싗(), response);
                return Vars.listCustomers[ciCurrent.IniName].Error;
            }
            Vars.listCustomers[ciCurrent.IniName].Error = h.cz.싲();
            return h.cz.싲();
        }

        /// <summary>
        /// Downloads every queued file with up to Vars.NumThreads workers sharing Vars.listSync. It
        /// polls their state every 100 ms to update the labels and log, then collects success and
        /// error flags. tFilename records the current stage for the exception log, and
        /// CollectSizeData always runs at the end.
        /// </summary>
        private void SyncFiles()
        {
            Vars.Log.Append(h.cz.싁싃());
            string tFilename = h.cz.싁슝();

            try
            {
                Vars.Log.Append(h.cz.싁싞() + Vars.listSync.Count.ToString());
                tFilename = h.cz.싁싀();
                this.CheckSyncStatus(this.ciCurrent);

                // With an empty queue, no counters are reset and no worker starts. Only the size
                // report in finally runs.
                if (Vars.listSync.Count > 0)
                {
                    Vars.SpeedTimer = DateTime.Now;
                    Vars.SpeedBytes = 0;
                    Vars.Transferred = 0;
                    Vars.TransUnzip = 0;
                    Vars.NumFilesTransferred = 0;
                    Vars.listAsyncMsg.Clear();
                    Vars.listAsyncFilesize.Clear();
                    Vars.listAsyncFilesizeTransferred.Clear();
                    // Five zero slots are created in each per-worker size list for the workers to
                    // update.
                    Vars.listAsyncFilesize.AddRange(new long[5]);
                    Vars.listAsyncFilesizeTransferred.AddRange(new long[5]);
                    Vars.listTransferredSeriesSize.Clear();
                    Vars.listTransferredSeriesSizeZ.Clear();

                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슳(), this.ciCurrent.GetHost(Vars.ForceMasterServer)), true);
                    Vars.Log.Append(h.cz.싁싎() + this.ciCurrent.FTP_Host);
                    Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슫()), true);

                    Vars.frmSync.progressTotal.Maximum = 100;
                    Vars.frmSync.progressTotal.Value = 0;
                    Vars.StartTime = DateTime.Now;
                    // Cleared so CollectSizeData reports sizes again for this round, even if an
                    // earlier round already sent them.
                    Vars.IsSizeSend = false;

                    Vars.Log.Append(h.cz.싁슜());
                    int iNumFiles = Vars.listSync.Count;

                    Vars.frmSync.lblTotalFiles.Text = iNumFiles.ToString();
                    Vars.frmSync.lblTotalSize.Text = Helper.FormatFilesize(Vars.TotalFileSize);

                    tFilename = h.cz.싁싇();

                    Vars.listAsyncMsg.Clear();
                    tFilename = h.cz.싁슮();

                    // Start downloads async
                    List<AsyncHTTP> listAsyncHTTP = new List<AsyncHTTP>();
                    List<AsyncFTP2> listAsyncFTP = new List<AsyncFTP2>();
                    int iThread = 0;

                    Vars.Log.Append(h.cz.싁싧() + (Vars.UseHTTP ? h.cz.싽싽() : h.cz.싁시()));

                    // Workers start with a pause between them. No further worker is created once
                    // the queue is already empty.
                    for (int i = 0; i < Vars.NumThreads; i++)
                    {
                        if (i > 0 && Vars.NumThreads > 1)
                        {
                            System.Threading.Thread.Sleep(Vars.TimeBetweenDownloads);
                        }

                        if (Vars.listSync.Count > 0)
                        {
                            AsyncFTP2 async;
                            iThread++;
                            Helper.WriteAsyncLog(0, Vars.Lang.GetString(h.cz.싁싖(), iThread), false);

                            if (Vars.UseHTTP)
                            {
                                // Every worker is given the shared queue by reference and takes
                                // files from it until it is empty.
                                listAsyncHTTP.Add(new AsyncHTTP(ref Vars.listSync, Vars.FTP_Timeout, Vars.UseCompression));
                                listAsyncHTTP[i].BeginDownload(iThread, new AsyncCallback(listAsyncHTTP[i].AsyncClose));
                            }
                            else
                            {
                                listAsyncFTP.Add(async = new AsyncFTP2(ref Vars.listSync, Vars.FTP_Timeout, Vars.UseCompression));
                                async.BeginDownload(iThread, new AsyncCallback(async.AsyncClose));
                                // If the FTP worker could not use the requested compression mode,
                                // the user is told through the info box.
                                if (Vars.UseCompression != async.DoCompressed)
                                {
                                    Vars.frmSync.InfoBox();
                                }
                            }
                        }
                    }

                    // Wait for downloads and view progress
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                    bool bRunning = true;
                    DateTime tSpan = DateTime.Now;

                    CheckSyncStatus(this.ciCurrent);
                    // The non-short-circuit | still stops on the break below as soon as no worker
                    // is running, even with files left in the queue.
                    while ((Vars.listSync.Count > 0) | bRunning)
                    {
                        TimeSpan tDiff = DateTime.Now - tSpan;
                        // Every 30 seconds the server status is checked again and standby is
                        // prevented, so long downloads are not interrupted by sleep.
                        if (tDiff.TotalSeconds >= 30)
                        {
                            tSpan = DateTime.Now;
                            CheckSyncStatus(this.ciCurrent);
                            PowerClass.PreventStandBy();
                        }

                        bRunning = false;

                        if (Vars.UseHTTP)
                        {
                            foreach (AsyncHTTP asyncHTTP in listAsyncHTTP)
                            {
                                if (asyncHTTP.Running) { bRunning = true; }
                            }
                        }
                        else
                        {
                            foreach (AsyncFTP2 asyncFTP in listAsyncFTP)
                            {
                                if (asyncFTP.Running) { bRunning = true; }
                            }
                        }
                        Vars.frmSync.lblFilesTransferred.Text = Vars.NumFilesTransferred.ToString();
                        if (Vars.UseCompression)
                        {
                            Vars.frmSync.lblFilesUnzip.Text = Vars.NumFilesTransferred.ToString();
                        }
                        Vars.frmSync.lblFilesRemaining.Text = (iNumFiles - Vars.NumFilesTransferred).ToString();
                        Vars.frmSync.AsyncWriteLog();
                        System.Threading.Thread.Sleep(100);
                        if (!bRunning) { break; }
                    }

                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);

                    // write pending log entries
                    Vars.frmSync.AsyncWriteLog();
                    PowerClass.PreventStandBy();

                    // Balken loeschen
                    Vars.frmSync.progressSingle1.Value = 0;
                    Vars.frmSync.progressSingle2.Value = 0;
                    Vars.frmSync.progressSingle3.Value = 0;
                    Vars.frmSync.progressSingle4.Value = 0;
                    // Workers may change the current directory, so it is set back to the start
                    // folder.
                    Environment.CurrentDirectory = Vars.StartFolder;
                    tFilename = h.cz.싁슰();

                    // Check threads' performance
                    bool bSyncReady = true;

                    // check for failed files
                    if (Vars.UseHTTP)
                    {
                        // Any unsuccessful worker clears bSyncReady, and any worker with errors
                        // sets the sticky bFinishedWithErrors. HTTP workers are disposed here as
                        // well.
                        foreach (AsyncHTTP asyncHTTP in listAsyncHTTP)
                        {
                            if (bSyncReady && !asyncHTTP.Success) { bSyncReady = false; }
                            if (!bFinishedWithErrors && asyncHTTP.FinishedWithErrors) { bFinishedWithErrors = true; }
                            asyncHTTP.Dispose();
                        }
                    }
                    else
                    {
                        foreach (AsyncFTP2 asyncFTP in listAsyncFTP)
                        {
                            if (bSyncReady && !asyncFTP.Success) { bSyncReady = false; }
                            if (!bFinishedWithErrors && asyncFTP.FinishedWithErrors) { bFinishedWithErrors = true; }
                        }
                    }

                    // we had failed downloads
                    if (bFinishedWithErrors && !Helper.CheckAbort(h.cz.싁싦()))
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슾()), false, true);
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싲슞()), false, true);
                    }
                    else if (!bSyncReady && !Helper.CheckAbort(h.cz.싁싦()))
                    {
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싚()), false, true);
                        System.Threading.Thread.Sleep(500);
                        // Only the first worker's last error is reported.
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슒(), Vars.UseHTTP ? listAsyncHTTP[0].LastError : listAsyncFTP[0].LastError), false, true);
                        Vars.IsErrorStopped = true;
                    }

                    listAsyncFTP.Clear();
                    listAsyncHTTP.Clear();
                    Helper.CheckAbort(h.cz.싁싦());
                }
            }
            catch (Exception ex)
            {
                Vars.Log.Append(h.cz.싁슩() + tFilename + h.cz.싁쌋() + ex.Message);
                bFinishedWithErrors = true;
            }
            finally
            {
                // Runs even after an exception, so the sizes transferred so far are still
                // reported.
                CollectSizeData();
                Vars.Log.Append(h.cz.싁싗());
            }
        }

        /// <summary>
        /// Asks for the sync status, moving through servers the same way GetSyncIndex does. An OK
        /// response becomes an error message derived from its error code. An empty URL or any other
        /// answer returns an empty string, which CheckSyncStatus treats as no error.
        /// </summary>
        private string GetSyncCheck(CustomerInfo customerInfo)
        {
            Vars.Log.Append(h.cz.싁스());
            Uri serverRequest;
            string content;

            while (true)
            {
                serverRequest = HttpUrlBuilder.GetSyncCheckUrl(customerInfo);
                if (serverRequest.AbsoluteUri.Length > 0)
                {
                    content = HttpAccess.GetUrlResponse(serverRequest, null, false);
                    switch (HttpAccess.TryNextServer(content))
                    {
                        case HttpAccess.HttpAccessResponse.OK:
                            return HttpAccess.GetResponseErrorMessage(HttpAccess.GetResponseErrorCode(content), content);

                        case HttpAccess.HttpAccessResponse.NEXT:
                            continue;

                        default:
                            return h.cz.싲();
                    }
                }
                else
                {
                    Vars.Log.Append(h.cz.싁슠());
                    return h.cz.싲();
                }
            }
        }

        /// <summary>
        /// Reports one series' transferred and compressed sizes to the server at most once per
        /// round: nothing is sent after IsSizeSend is set, or when both sizes are zero. The
        /// response is ignored.
        /// </summary>
        private void SendTransferSize(CustomerInfo customerInfo, string sSeriesID, long lTransferSize, long lTransferSizeCompressed)
        {
            //Hat die Seite abgeschlossen -> mit einem request Bescheid geben und den Server ein Update der DB trigger lassen
            Vars.Log.Append(h.cz.싁슡());

            //check if send once
            if (!Vars.IsSizeSend)
            {
                if (lTransferSize > 0 || lTransferSizeCompressed > 0)
                {
                    Uri serverRequest = HttpUrlBuilder.GetTransferSizeUrl(customerInfo, sSeriesID, lTransferSize, lTransferSizeCompressed);
                    if (serverRequest != null && serverRequest.AbsoluteUri.Length > 0)
                    {
                        HttpAccess.GetUrlResponse(serverRequest, null, true);
                    }
                }
            }
            Vars.Log.Append(h.cz.싁싅());
        }

        /// <summary>
        /// Deletes each file in Vars.listDelete after checking it again: its folder must not be
        /// undeleteable, it must not sit directly in the base folder, it must not be whitelisted,
        /// and its full path must lie inside BasePath. A failed delete is logged and makes the
        /// result false, but the loop goes on.
        /// </summary>
        private bool DeleteUnusedFiles()
        {
            bool bRet = true;
            Vars.Log.Append(h.cz.싁슖());
            String sLogText = h.cz.싁싫();
            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슎()), true);

            if (Vars.listDelete.Count > 0)
            {
                Vars.frmSync.progressSingle1.Maximum = Vars.listDelete.Count;
                int iProgress = 0;
                Vars.frmSync.progressSingle1.Value = iProgress;

                foreach (string sFile in Vars.listDelete)
                {
                    iProgress++;
                    Vars.frmSync.progressSingle1.Value = iProgress;

                    // Removes the prefix added by CheckUnusedFiles to get the relative path.
                    string sFilename = sFile.Substring(sFile.IndexOf('|') + 1);
                    string sFilePath = IOHelper.CorrectPath(Path.GetDirectoryName(sFilename), true).ToLowerInvariant();
                    // BasePath is resolved per file from its folder, because different folders can
                    // map to different base paths.
                    Vars.BasePath = Vars.gInfo.GetBasePath(IOHelper.CorrectPath(Path.GetDirectoryName(sFilename), true), false);

                    // check if file is needed
                    if (!listUndeleteable.Contains(sFilePath)
                        && sFilePath.Length > 0
                        && !Vars.listKeepFiles.Contains(sFilename.ToLowerInvariant())
                        && IsInsideFolder(Vars.BasePath, System.IO.Path.Combine(Vars.BasePath, sFilename)))
                    {
                        // Example for the containment test: with BasePath "C:\Game", an entry
                        // resolving to "C:\Other\x" fails IsInsideFolder and is only logged as
                        // skipped.
                        Vars.frmSync.lblSingle.Text = Vars.Lang.GetString(h.cz.싁슙(), Vars.BasePath, sFilename);
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슙(), Vars.BasePath, sFilename));
                        sLogText = h.cz.싁슻();
                        try
                        {
                            System.IO.File.Delete(System.IO.Path.Combine(Vars.BasePath, sFilename));
                            Vars.Log.Append(h.cz.싁쌅() + sFilename + h.cz.싁싈());
                        }
                        catch (Exception ex)
                        {
                            Vars.Log.Append(h.cz.싁싑() + sFilename, ex.Message + h.cz.싲슼() + sLogText + h.cz.싃());
                            Vars.frmSync.lblSingle.Text = Vars.Lang.GetString(h.cz.싁슸(), Vars.BasePath, sFilename).Split('\n')[0];
                            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슸(), Vars.BasePath, sFilename), false, true);
                            bRet = false;
                        }
                    }
                    else
                    {
                        Vars.Log.Append(h.cz.싁쌅() + sFilename + h.cz.싁슢());
                    }
                }
            }
            Vars.Log.Append(h.cz.싁신());
            return bRet;
        }

        /// <summary>
        /// Deletes each marked folder recursively if it still exists, is not undeleteable and not
        /// an index folder, is not empty, is not the base folder itself and lies inside it.
        /// Failures are logged and make the result false without stopping the loop.
        /// </summary>
        private bool DeleteUnusedFolders()
        {
            bool bRet = true;
            Vars.Log.Append(h.cz.싁슲());
            String sLogText = h.cz.싁싫();

            if (Vars.listDelDir.Count > 0)
            {
                foreach (string sFolder in Vars.listDelDir)
                {
                    // The base path is resolved per folder and lower-cased, so the equality and
                    // containment tests compare normalised strings.
                    string sFilePath = IOHelper.CorrectPath(Vars.gInfo.GetBasePath(sFolder, false), true).ToLowerInvariant();
                    string sFolder2 = IOHelper.CorrectPath(sFolder, true).ToLowerInvariant();

                    if ((IOHelper.DirExists(System.IO.Path.Combine(sFilePath, sFolder2))
                       && !listUndeleteable.Contains(sFolder2)
                       && !listDirRemote.Contains(sFolder2)
                       && sFolder2.Length > 0
                       && sFilePath != System.IO.Path.Combine(sFilePath, sFolder2)
                       && IsInsideFolder(sFilePath, System.IO.Path.Combine(sFilePath, sFolder2)))
                    )
                    {
                        Vars.Log.Append(h.cz.싁쌃() + System.IO.Path.Combine(sFilePath, sFolder2));
                        Vars.frmSync.lblSingle.Text = Vars.Lang.GetString(h.cz.싁싒(), System.IO.Path.Combine(sFilePath, sFolder2));
                        Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싒(), System.IO.Path.Combine(sFilePath, sFolder2)));
                        try
                        {
                            sLogText = h.cz.싁싂();
                            System.IO.Directory.Delete(System.IO.Path.Combine(sFilePath, sFolder2), true);
                            Vars.Log.Append(h.cz.싁쌁() + sFolder2 + h.cz.싁싈());
                        }
                        catch (Exception ex)
                        {
                            Vars.Log.Append(h.cz.싁쌆() + sFolder2, ex.Message + h.cz.싲슼() + sLogText + h.cz.싃());
                            Vars.frmSync.lblSingle.Text = Vars.Lang.GetString(h.cz.싁싉(), System.IO.Path.Combine(sFilePath, sFolder2)).Split('\n')[0];
                            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싉(), System.IO.Path.Combine(sFilePath, sFolder2)), false, true);
                            bRet = false;
                        }
                    }
                    else
                    {
                        Vars.Log.Append(h.cz.싮십() + System.IO.Path.Combine(sFilePath, sFolder2));
                    }
                }
            }
            Vars.Log.Append(h.cz.싮슑());
            return bRet;
        }

        /// <summary>
        /// Collects the files to delete for the selected series of ciCurrent into listFiles. Files
        /// of unselected series go into listKeepFiles, so a file shared with another series
        /// survives. Each candidate must exist locally and must not be undeleteable, whitelisted,
        /// directly in the base folder, secured or protected. The method returns the number of
        /// files, or 0 after showing why.
        /// </summary>
        private int CompileDeleteList()
        {
            Vars.Log.Append(h.cz.싮쌇());
            string sLog = h.cz.싮싲();

            // collect files from all seleceted series
            CompileProtectionList();
            // An abort between series ends the collection with 0.
            foreach (var series in ciCurrent.Series)
            {
                if (Helper.CheckAbort(h.cz.싮싾())) { return 0; }
                SeriesInfo sInfo = series.Value;

                // Selected series feed the candidate index; the others feed the whitelist checked
                // below.
                if (sInfo.Selected)
                {
                    foreach (SyncFile syncFile in sInfo.Files)
                    {
                        listFileIndex.Add(new SyncFileExt(ciCurrent.LeagueName, syncFile));
                    }
                }
                else
                {
                    foreach (SyncFile syncFile in sInfo.Files)
                    {
                        // build whitelist
                        Vars.listKeepFiles.Add(syncFile.Name.ToLowerInvariant());
                    }
                }

                // undeleteable
                if (sInfo.Undeleteable.Count > 0)
                {
                    listUndeleteable = Helper.HashSetAddRange(listUndeleteable, sInfo.Undeleteable);
                }
            }

            if (listFileIndex.Count == 0)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싇()), true);
                Vars.Log.Append(h.cz.싮싋(), h.cz.싮싽());
                MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싇()));
                return 0;
            }

            try
            {
                // get the files to delete from the file index (if they exist)
                sLog = h.cz.싮슟();
                Vars.Log.Append(h.cz.싮쌈());
                foreach (SyncFileExt syncFile in listFileIndex)
                {
                    sLog = h.cz.싮슼();
                    if (Helper.CheckAbort(h.cz.싮싾())) { return 0; }

                    // normalize path ending for correct comparison

                    string sFilePath = IOHelper.CorrectPath(System.IO.Path.GetDirectoryName(syncFile.Name), true).ToLowerInvariant();
                    // Lower-cased to match the lower-cased keys in listKeepFiles and
                    // listUndeleteableFiles.
                    string sFileName = syncFile.Name.ToLowerInvariant();

                    // check if file exists && is needed
                    if (IOHelper.FileExists(Vars.gInfo.GetBasePath(syncFile.Name, true))
                        && !listUndeleteable.Contains(sFilePath)
                        && !Vars.listKeepFiles.Contains(sFileName)
                        && sFilePath.Length > 0
                        && !listUndeleteableFiles.Contains(sFileName)
                        && !CheckLocalConfigFile(sFileName)
                        )
                    {
                        // Stored with the league name and a separator in front, and DeleteFiles
                        // takes the part after the first '|'.
                        listFiles.Add(ciCurrent.LeagueName + h.cz.슟슻() + syncFile.Name);
                    }
                }
                Vars.Log.Append(h.cz.쌊싘());
                sLog = h.cz.싮싍();
            }
            catch (Exception ex)
            {
                // sLog holds the stage reached, so the message names where the failure happened.
                Vars.Log.Append(h.cz.싮싳(), ex.Message);
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싮쌊(), sLog), true, true);
                MsgBox.Error(Vars.Lang.GetString(h.cz.싮쌊(), sLog), ex.Message);
                Vars.Log.Append(h.cz.싮싋());
                return 0;
            }

            if (listFiles.Count == 0)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.cz.쌊싇()), true);
                Vars.Log.Append(h.cz.싮싋(), h.cz.싮싽());
                MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싇()));
                return 0;
            }
            Vars.Log.Append(h.cz.싮싋());
            return listFiles.Count;
        }

        /// <summary>
        /// Deletes every file in listFiles and records the lower-cased relative folder of each
        /// processed entry whose folder still exists. A path resolving outside its base folder, or
        /// a delete that throws, is added to listFailed. A file that is already gone counts as
        /// done.
        /// </summary>
        private HashSet<string> DeleteFiles()
        {
            Vars.Log.Append(h.cz.싮싁());
            var removedDirs = new HashSet<string>();

            if (listFiles.Count > 0)
            {
                Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슎()), true);
                Vars.frmSync.progressTotal.Maximum = listFiles.Count;
                Vars.frmSync.progressTotal.Value = 0;

                foreach (string sFile in listFiles)
                {
                    string sFilename = sFile.Substring(sFile.IndexOf('|') + 1);
                    // The absolute folder comes from GetBasePath(name, true), while the
                    // containment test below resolves the base with false.
                    string AbsPath = System.IO.Path.GetDirectoryName(Vars.gInfo.GetBasePath(sFilename, true));
                    string AbsFile = System.IO.Path.GetFileName(sFilename);
                    string sCompleteFile = System.IO.Path.Combine(AbsPath, AbsFile);

                    // show progress
                    Vars.frmSync.progressTotal.Value++;

                    // try to delete
                    try
                    {
                        if (!IsInsideFolder(Vars.gInfo.GetBasePath(sFilename, false), sCompleteFile))
                        {
                            this.listFailed.Add(sFilename);
                            continue;
                        }
                        string NewDir = System.IO.Path.GetDirectoryName(sFilename).ToLowerInvariant();
                        if (IOHelper.FileExists(sCompleteFile))
                        {
                            System.IO.File.Delete(sCompleteFile);
                            Vars.Log.Append(h.cz.싮싮() + sCompleteFile);
                            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁슙(), AbsPath, AbsFile), true);
                        }
                        // The folder is recorded even when the file was already gone, so
                        // DeleteDirectories still checks whether it can be removed.
                        if (!removedDirs.Contains(NewDir) && IOHelper.DirExists(AbsPath))
                        {
                            removedDirs.Add(NewDir);
                        }

                    }
                    catch (Exception ex)
                    {
                        this.listFailed.Add(sFilename);
                        Vars.Log.Append(h.cz.싮싷() + sFilename, ex.Message);
                    }
                }
            }
            else
            {
                Vars.Log.Append(h.cz.싮싽());
            }

            Vars.Log.Append(h.cz.싮슏());
            return removedDirs;
        }

        /// <summary>
        /// Removes folders left empty. The paths are sorted and reversed so deeper paths come
        /// before their parents, for example "maps\a\b" before "maps\a", and a parent can become
        /// empty within the same pass. The first pass uses the absolute path from GetBasePath and
        /// the second the relative path as given, each deleting only folders with no files and no
        /// subfolders.
        /// </summary>
        private void DeleteDirectories(HashSet<string> listFolders)
        {
            if (listFolders.Count > 0)
            {
                Vars.Log.Append(h.cz.싮싹());
                // Two passes over the same folders, hence twice the count.
                Vars.frmSync.progressTotal.Maximum = listFolders.Count * 2;
                Vars.frmSync.progressTotal.Value = 0;

                string[] folders = new string[listFolders.Count];
                listFolders.CopyTo(folders, 0);
                // The caller's set is emptied once copied.
                listFolders.Clear();
                Array.Sort(folders);
                Array.Reverse(folders);

                // first level: remove child folders
                foreach (var dir in folders)
                {
                    var parent = Vars.gInfo.GetBasePath(dir, true);

                    // show progress
                    Vars.frmSync.progressTotal.Value++;

                    // try to delete
                    try
                    {
                        if (IOHelper.DirExists(parent) && IOHelper.GetFiles(parent).Length == 0 && IOHelper.GetDirectories(parent).Length == 0)
                        {
                            System.IO.Directory.Delete(parent);
                            Vars.Log.Append(h.cz.싮슌() + parent);
                            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싒(), parent));
                        }
                    }
                    catch (Exception ex)
                    {
                        Vars.Log.Append(h.cz.싮슗() + dir, ex.Message);
                    }
                }

                // second level: remove relative folders
                foreach (var dir in folders)
                {
                    Vars.frmSync.progressTotal.Value++;

                    // try to delete
                    try
                    {
                        // Directory.Delete resolves a relative path against the current directory,
                        // so this pass acts on folders relative to it.
                        if (IOHelper.DirExists(dir) && IOHelper.GetFiles(dir).Length == 0 && IOHelper.GetDirectories(dir).Length == 0)
                        {
                            System.IO.Directory.Delete(dir);
                            Vars.Log.Append(h.cz.싮슌() + dir);
                            Helper.WriteLog(Vars.Lang.GetString(h.cz.싁싒(), dir));
                        }
                    }
                    catch (Exception ex)
                    {
                        Vars.Log.Append(h.cz.싮슗() + dir, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Tests whether path resolves inside baseFolder, with both made absolute through
        /// GetFullPath and compared case-insensitively. An empty base means the current directory.
        /// Any exception, such as invalid path characters, returns false, so the callers skip the
        /// file.
        /// </summary>
        private bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                // The trailing separator stops "C:\Game" from matching "C:\Games\x".
                if (!root.EndsWith(DIR_SEP)) { root += DIR_SEP; }
                return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces sFailedFile under StartFolder with one line per failed path. A failure to
        /// delete the old file is only logged.
        /// </summary>
        private void SaveLogDeleteFailed()
        {
            Vars.Log.Append(h.cz.싮슛());

            // before we start, clean up file (if exists)
            try
            {
                if (IOHelper.FileExists(System.IO.Path.Combine(Vars.StartFolder, this.sFailedFile)))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Vars.StartFolder, this.sFailedFile));
                }
            }
            catch (Exception ex)
            {
                Vars.Log.Append(h.cz.싮싨(), ex.Message);
            }

            Vars.Log.Append(h.cz.싮슽());

            // export failed files to text file
            StreamWriter sw = new StreamWriter(System.IO.Path.Combine(Vars.StartFolder, this.sFailedFile));

            foreach (string sFile in listFailed)
            {
                sw.WriteLine(sFile);
            }
            sw.Close();
        }

        /// <summary>
        /// Gathers the series names from both transfer-size dictionaries, sorts them and reports
        /// each series with a non-zero size to the server. Any exception is swallowed by the empty
        /// catch, in which case IsSizeSend is not set.
        /// </summary>
        private void CollectSizeData()
        {
            try
            {
                List<string> listSeriesNames = new List<string>();
                foreach (string sSeriesName in Vars.listTransferredSeriesSize.Keys)
                {
                    if (!listSeriesNames.Contains(sSeriesName))
                    {
                        listSeriesNames.Add(sSeriesName);
                    }
                }
                foreach (string sSeriesName in Vars.listTransferredSeriesSizeZ.Keys)
                {
                    if (!listSeriesNames.Contains(sSeriesName))
                    {
                        listSeriesNames.Add(sSeriesName);
                    }
                }

                listSeriesNames.Sort();
                foreach (string sSeriesName in listSeriesNames)
                {
                    long size = Vars.listTransferredSeriesSize[sSeriesName];
                    long sizeZ = Vars.listTransferredSeriesSizeZ[sSeriesName];
                    if (size > 0 || sizeZ > 0)
                    {
                        SendTransferSize(this.ciCurrent, sSeriesName, size, sizeZ);
                    }
                }
                // Set after the loop, so SendTransferSize sends nothing more until SyncFiles
                // clears the flag for the next round with downloads.
                Vars.IsSizeSend = true;
            }
            catch { }
        }
    }
}
