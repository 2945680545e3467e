/*
 * Downloads files from an FTP server. It takes FileObject entries off a queue that other instances
 * may share and writes each file to its local path. Download runs the per-file loop: GetNextItem
 * dequeues an entry and switches FTP credentials and compression support when the customer
 * changes, and ftp_connect opens the connection. Each file is then fetched either as a compressed
 * copy that ProcessDownload decompresses, or as the plain file; it is checked for size and
 * optionally checksum, then moved into place. Exceptions go to HandleError, whose TYPE_ERROR
 * result decides whether to retry uncompressed, re-queue, skip or stop, while shared Vars totals
 * are updated under the static _locker.
 */
using EnterpriseDT.Net.Ftp;
using Sync.Customer;
using Sync.Files;
using Sync.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Sync.Net
{
    class AsyncFTP2
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it guards dequeuing and re-enqueuing on
        /// the file queue and all updates to the shared Vars transfer counters and series
        /// dictionaries.
        /// </summary>
        private static readonly Object _locker = new object();

        // Private Delegate
        private delegate void DownloadCallback(int iThreadNr);

        /// <summary>
        /// Result of HandleError that Download's catch block acts on. Cancel ends the queue loop,
        /// Next skips the file, Retry re-enqueues it, Uncompressed repeats the attempt without
        /// compression, and Fatal also skips but marks the sync as error-stopped.
        /// </summary>
        private enum TYPE_ERROR
        {
             None = 0
            ,Fatal = 1
            ,Retry = 2
            ,Next = 3
            ,Uncompressed = 4
            ,Cancel = 5
        }

        /// <summary>
        /// Outcome of ProcessDownload; the method itself returns only OK, RetryNormal or Next, so
        /// Download treats every other value as success.
        /// </summary>
        private enum ProcessDownloadResult
        {
            OK = 0
           ,RetryNormal = 1
           ,Next = 2
           ,Error = 3
        }

        /// <summary>
        /// Whether the /.compressed directory probe has run for the current customer; GetNextItem
        /// clears it on a customer change so the probe repeats against the new server.
        /// </summary>
        private bool _DidCheckCompressFolder;
        /// <summary>
        /// Byte count of the current file as transferred. It starts as the uncompressed size and is
        /// replaced by the remote or downloaded compressed size in compressed mode, so compressed
        /// and uncompressed totals can differ.
        /// </summary>
        private long _FileSizeCurrent;
        public bool FinishedWithErrors { get; private set; }
        private FTPConnection _ftp = new FTPConnection();
        private FileObject _FO;
        /// <summary>
        /// Index into the Vars per-thread progress lists and prefix for log lines; -1 until
        /// Download assigns it.
        /// </summary>
        private int _ThreadNr = -1;
        private string _LastError = "";
        private string _Host = "";
        private string _User = "";
        private string _Pass = "";
        private int _FTP_Timeout = 20000;
        private FileGZip zip;
        private CustomerInfo _Customer;
        private FTPFile[] _FileInfo;
        /// <summary>
        /// _RequestCompressed is the caller's wish. _IsCompressed is that wish limited by the
        /// customer's support, and _DoCompressed is the per-attempt mode that fallbacks switch off
        /// during a file.
        /// </summary>
        private bool _RequestCompressed = false;
        private bool _DoCompressed = false;
        private bool _IsCompressed = false;
        /// <summary>
        /// True only around the DownloadFile calls, so BytesTransferred_EventHandler reports
        /// progress only for real file transfers.
        /// </summary>
        private bool _IsDownloading = false;
        private bool _IsSuccess = false;
        private bool _IsRunning = false;
        private bool _SupportsCompressedFiles;
        private bool _SupportsNormalFiles = true;
        /// <summary>
        /// Holds the caller's queue object, so several instances drain one queue; entries are
        /// removed only in GetNextItem and re-added only on Retry, both under _locker.
        /// </summary>
        private Queue<FileObject> _FileQueue = new Queue<FileObject>();
        /// <summary>
        /// Label of the current stage, used in error messages. HandleError compares it to the exact
        /// strings "FTP Download GZ" and "FTP Download" to allow timeout retries, so those labels
        /// must stay in step.
        /// </summary>
        private string _Step = "Begin";
        /// <summary>
        /// Remote directory whose listing is cached in _FileInfo; GetRemoteFileSize lists a
        /// directory again only when the file's RemotePath differs.
        /// </summary>
        private string _CWD = "";

        public bool Running { get { return _IsRunning; } }
        public bool Success { get { return _IsSuccess; } }
        public string LastError { get { return _LastError; } }
        public bool DoCompressed { get { return _DoCompressed; } }

        /// <summary>
        /// _SupportsCompressedFiles is still false here, so _IsCompressed and _DoCompressed start
        /// false until GetNextItem loads a customer and recomputes them. The two FTP event handlers
        /// are attached once for the life of the connection object.
        /// </summary>
        public AsyncFTP2(ref Queue<FileObject> queue, int Timeout, bool requestCompressed)
        {
            _FileQueue = queue;
            zip = new FileGZip("GZip");
            _Host = "";
            _User = "";
            _Pass = "";
            _FTP_Timeout = Timeout;
            _RequestCompressed = requestCompressed;
            _IsCompressed = _SupportsCompressedFiles && _RequestCompressed;
            _DoCompressed = _IsCompressed;
            _IsSuccess = false;
            _IsRunning = false;
            _ThreadNr = -1;
            FinishedWithErrors = false;
            _ftp.BytesTransferred += new BytesTransferredHandler(BytesTransferred_EventHandler);
            _ftp.Downloaded += new FTPFileTransferEventHandler(Downloaded_EventHandler);
       }

        /// <summary>
        /// Drains the queue one file at a time on the connection held by this instance. It sets
        /// _IsSuccess only if the loop ends without a return, and it closes and disposes the
        /// connection in the finally block, so Download can run once per instance.
        /// </summary>
        public void Download(int ThreadNr)
        {
            Vars.Log.Append(ThreadNr.ToString() + "[AsyncFTP2][Download] Starting Thread...");

            _IsRunning = true;
            // Restores the compression mode chosen for the customer, undoing any fallback from an
            // earlier run.
            _DoCompressed = _IsCompressed;
            _Step = "Begin";
            _ThreadNr = ThreadNr;
            _IsSuccess = false;
            try
            {
                while (_FileQueue.Count > 0)
                {
                    _LastError = "";
                    TYPE_ERROR te = TYPE_ERROR.None;
                    _IsDownloading = false;
                    _Step = "GetNextItem";
                    // GetNextItem may close the connection and load new credentials when the
                    // customer changes, so ftp_connect below always uses the current customer's
                    // host.
                    _FO = GetNextItem();
                    if (_FO == null)
                    {
                        // no more files in queue
                        break;
                    }
                    // GetNextItem leaves _Customer null when the customer lookup fails; with no
                    // host or credentials the whole download stops and sets the shared error-stop
                    // flag.
                    if (_Customer == null)
                    {
                        // customer does not exist
                        Vars.Log.Append("Kunde " + _FO.Customer + " nicht gefunden. Breche Download ab...");
                        WriteLog(Vars.Lang.GetString("customer_not_found", _FO.Customer) + Vars.Lang.GetStringIf("sync_ending", true), true);
                        _LastError = Vars.Lang.GetString("customer_not_found", _FO.Customer) + Vars.Lang.GetStringIf("sync_ending", true);
                        Vars.IsErrorStopped = true;
                        break;
                    }
                    if (Helper.CheckAbort("1"))
                    {
                        return;
                    }
                    _Step = "FTP_Connect";
                    // ftp_connect returns at once when a connection is already open, so
                    // consecutive files of one customer reuse a single session; on failure the
                    // thread ends with _LastError set.
                    if (!ftp_connect(false))
                    {
                        // Connect Error
                        return;
                    }

                    // Reset byte counter
                    _Step = "Reset Bytecounter";
                    // Default for the transfer counters; compressed mode later replaces it with
                    // the compressed size.
                    _FileSizeCurrent = _FO.Size;
                    // Both series dictionaries are shared across threads, so the keys are created
                    // under the lock before the success paths add to them with +=.
                    lock (_locker)
                    {
                        if (!Vars.listTransferredSeriesSize.ContainsKey(_FO.SeriesName))
                            Vars.listTransferredSeriesSize.Add(_FO.SeriesName, 0);
                        if (!Vars.listTransferredSeriesSizeZ.ContainsKey(_FO.SeriesName))
                            Vars.listTransferredSeriesSizeZ.Add(_FO.SeriesName, 0);
                    }

                    // check if SkipFile
                    if (_FO.SkipFile)
                        continue;

                    // check if Error
                    if (_FO.Error.Length > 0)
                    {
                        // An error attached to the entry ends the thread with that message and
                        // leaves _IsSuccess false.
                        _LastError = _FO.Error;
                        return;
                    }

                    // Abbruchanforderung vorhanden?
                    if (Helper.CheckAbort("1"))
                    {
                        return;
                    }

                    // Probes the server once per customer; if the /.compressed directory is
                    // missing, this and later files use plain downloads.
                    CheckCompressedFolder();

                    bool bNextFile = false;
                    bool bCancelled = false;
                    // Runs one download attempt per pass. A continue starts a new attempt, usually
                    // after _DoCompressed was switched off; every other path reaches a break, so
                    // the plain-mode fallback ends the repeats.
                    while (true)
                    {
                        if (Helper.CheckAbort("1"))
                        {
                            return;
                        }

                        // A read-only destination cannot be overwritten by the final move, so the
                        // file is skipped and logged, and the run is marked as finished with
                        // errors.
                        if (IOHelper.FileIsReadOnly(_FO.LocalFile))
                        {
                            Vars.Log.Append(_ThreadNr + "[AsyncFTP2] Local File is ReadOnly: " + _FO.LocalFile);
                            WriteLog(Vars.Lang.GetString("download_write_error", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("error_message", true, ") ", "", Vars.Lang.GetString("file_is_readonly")), true);
                            FinishedWithErrors = true;
                            bNextFile = true;
                            break;
                        }
                        // The cache and temp files are only working copies, so their read-only
                        // flag is cleared to let the delete calls below succeed.
                        if (IOHelper.FileIsReadOnly(_FO.LocalCompressed))
                        {
                            IOHelper.FileResetReadOnly(_FO.LocalCompressed);
                        }
                        if (IOHelper.FileIsReadOnly(_FO.LocalTempFile))
                        {
                            IOHelper.FileResetReadOnly(_FO.LocalTempFile);
                        }

                        try
                        {
                            _Step = "Delete Cache";
                            // Removes a compressed copy left over from an earlier attempt so the
                            // new download starts from an empty file.
                            if (!_FO.DeleteLocalCompressed())
                                Vars.Log.Append(_ThreadNr + "[AsyncFTP2.Download] Error deleting cache file: " + _FO.LocalCompressed);
                            _Step = "Reset Error";
                            _LastError = "";

                            Vars.Log.Append(_ThreadNr + "[AsyncFTP2.Download] Download: " + _FO.FileName+" Counter:"+_FO.DownloadCounter.ToString());
                            DateTime start = DateTime.Now;

                            // Request compressed file
                            if (_DoCompressed 
                                && _FO.RemoteCompressed.Length > 0
                                )
                            {
                                // On a listing failure GetRemoteFileSize has already switched
                                // _DoCompressed off, so the continue retries the same file in
                                // plain mode.
                                if (!GetRemoteFileSize())
                                {
                                    // error, retry normal
                                    continue;
                                }

                                if (!_SupportsCompressedFiles)
                                {
                                    Vars.Log.Append("FTP-Server supports no compressed files. Fallback to normal mode.");
                                    _DoCompressed = false;
                                    continue;
                                }

                                _Step = "FTP Download GZ";
                                _IsDownloading = true;
                                // The compressed copy goes to LocalCompressed, and ProcessDownload
                                // then decompresses it into LocalTempFile.
                                _ftp.DownloadFile(_FO.LocalCompressed, Helper.ConvertEncoding(_FO.RemoteCompressed));
                                // This short pause uses the local sleep helper, which keeps
                                // pumping window messages while it waits.
                                sleep(100);
                                _IsDownloading = false;

                                // Processing file
                                ProcessDownloadResult pdr = ProcessDownload(/*isCompressed*/true, /*resumeDownload*/false);
                                // RetryNormal means the decompression, size or checksum check
                                // failed for the compressed copy, so the same file is fetched
                                // again uncompressed.
                                if (pdr == ProcessDownloadResult.RetryNormal)
                                {
                                    _DoCompressed = false;
                                    continue;
                                }
                                else if (pdr == ProcessDownloadResult.Next)
                                {
                                    // Abbruchanforderung vorhanden?
                                    if (Helper.CheckAbort("1"))
                                    {
                                        return;
                                    }
                                    bNextFile = true;
                                    break;
                                }
                                else
                                {
                                    // Success
                                    lock (_locker)
                                    {
                                        // Transferred counts wire bytes and TransUnzip counts file
                                        // bytes. For example, a 1000-byte file sent as 400
                                        // compressed bytes adds 400 to Transferred and the series
                                        // Z total, and 1000 to TransUnzip and the series total.
                                        Vars.NumFilesTransferred++;

                                        // reset temporary filesize counter for current file to 0
                                        Vars.listAsyncFilesizeTransferred[_ThreadNr] = 0;

                                        // increase global filesize counter
                                        Vars.Transferred += _FileSizeCurrent;

                                        Vars.TransUnzip += _FO.Size;

                                        // Statistik nach Tvnr
                                        Vars.listTransferredSeriesSize[_FO.SeriesName] += _FO.Size;
                                        Vars.listTransferredSeriesSizeZ[_FO.SeriesName] += _FileSizeCurrent;
                                    }
                                }
                            }
                            else
                            {
                                // When the customer disallows uncompressed transfers there is no
                                // fallback, so the thread ends without setting _IsSuccess.
                                if (!_SupportsNormalFiles)
                                {
                                    WriteLog("Das Hochladen von unkomprimierten Dateien ist seitens des Servers nicht erlaubt.", true);
                                    Vars.Log.Append("Das Hochladen von unkomprimierten Dateien ist seitens des Servers nicht erlaubt.");
                                    return;
                                }

                                // Request normal file
                                _Step = "FTP Download";
                                _IsDownloading = true;
                                // A plain download writes to LocalTempFile first, so a partial
                                // transfer never replaces the existing local file.
                                _ftp.DownloadFile(_FO.LocalTempFile, Helper.ConvertEncoding(_FO.RemoteFile));
                                sleep(100);
                                _IsDownloading = false;

                                // Processing file
                                ProcessDownloadResult pdr = ProcessDownload(/*isCompressed*/false, /*resumeDownload*/false);
                                if (pdr == ProcessDownloadResult.RetryNormal)
                                {
                                    _DoCompressed = false;
                                    continue;
                                }
                                else if (pdr == ProcessDownloadResult.Next)
                                {
                                    // Abbruchanforderung vorhanden?
                                    if (Helper.CheckAbort("1"))
                                    {
                                        return;
                                    }
                                    bNextFile = true;
                                    break;
                                }
                                else
                                {
                                    // Success
                                    lock (_locker)
                                    {
                                        // With no compression, wire bytes equal file bytes, so
                                        // every counter grows by _FO.Size.
                                        Vars.NumFilesTransferred++;
                                        Vars.listAsyncFilesizeTransferred[_ThreadNr] = 0;
                                        Vars.Transferred += _FO.Size;
                                        Vars.TransUnzip += _FO.Size;
                                        // Statistik nach Tvnr
                                        Vars.listTransferredSeriesSize[_FO.SeriesName] += _FO.Size;
                                        Vars.listTransferredSeriesSizeZ[_FO.SeriesName] += _FO.Size;
                                    }
                                }
                            }

                            _Step = "Successful";
                            // mit ftp verbunden und Datei erfolgreich heruntergeladen
                            TimeSpan diff = DateTime.Now - start;
                            // The rate divides by elapsed seconds, with 1 used when the elapsed
                            // time is zero. For example, 5,000,000 bytes in 2.5 seconds logs
                            // 2,000,000 bytes per second.
                            if (_DoCompressed && _FO.RemoteCompressed.Length > 0)
                            {
                                Vars.Log.Append(string.Format("[{0}][AsyncFTP.Download] Downloaded {1} (comp {5}) in {2:0.00} seconds -> {3}/second (Gzipped with {4}/second)", _ThreadNr, Helper.FormatFilesize(_FO.Size), diff.TotalSeconds, Helper.FormatFilesize((long)(_FO.Size / ((diff.TotalSeconds > 0 ? diff.TotalSeconds : 1)))), Helper.FormatFilesize((long)(_FileSizeCurrent / ((diff.TotalSeconds > 0 ? diff.TotalSeconds : 1)))), Helper.FormatFilesize(_FileSizeCurrent)));
                            }
                            else
                            {
                                Vars.Log.Append(string.Format("[{0}][AsyncFTP.Download] Downloaded {1} in {2:0.00} seconds -> {3}/second", _ThreadNr, Helper.FormatFilesize(_FO.Size), diff.TotalSeconds, Helper.FormatFilesize((long)(_FO.Size / ((diff.TotalSeconds > 0 ? diff.TotalSeconds : 1))))));
                            }

                            break;
                        }
                        catch (Exception ex)
                        {
                            // HandleError also increments the entry's DownloadCounter, which
                            // limits how many timeout retries a file gets.
                            te = HandleError(ex);

                            switch (te)
                            {
                                case TYPE_ERROR.Cancel: { bCancelled = true; break; }
                                case TYPE_ERROR.Next: { bNextFile = true; break; }
                                // The entry goes back to the end of the shared queue, which keeps
                                // the outer loop running until it is picked up again by this or
                                // another thread.
                                case TYPE_ERROR.Retry: { lock (_locker) { _FileQueue.Enqueue(_FO); } bNextFile = true; break; }
                                // Resetting te keeps the finally block from reporting this 550
                                // error; the continue still runs that finally, then retries in
                                // plain mode.
                                case TYPE_ERROR.Uncompressed: { te = TYPE_ERROR.None; continue; }
                                default:
                                    {
                                        bNextFile = true;
                                        break;
                                    }
                            }
                        }
                        finally
                        {
                            // Runs after every attempt, including continue passes, so cache and
                            // temp files never carry over into the next attempt or the next file.
                            if (!_FO.DeleteLocalCompressed())
                                Vars.Log.Append(_ThreadNr + "[AsyncFTP] Error deleting cache file: " + _FO.LocalCompressed);
                            if (!_FO.DeleteLocalTemp())
                                Vars.Log.Append(_ThreadNr + "[AsyncFTP] Error deleting temporary file: " + _FO.LocalTempFile);
                            // Only real failures are reported. Cancel stays quiet, and the None
                            // check skips the success path and the Uncompressed fallback.
                            if (_LastError != "" && te != TYPE_ERROR.None && te != TYPE_ERROR.Cancel)
                            {
                                Vars.Log.Append(_ThreadNr + "[AsyncFTP.Download.Error]", _LastError);
                                WriteLog(Vars.Lang.GetString("download_write_error", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("error_message", true, ") ", "", _LastError), true);
                                // Only a Fatal error outside a user abort sets the shared stop
                                // flag and shows a message box, and the box is skipped when a
                                // message is already shown or the run is silent.
                                if (!Helper.CheckAbort("1") && te == TYPE_ERROR.Fatal)
                                {
                                    Vars.IsErrorStopped = true;

                                    if (!Vars.IsMessageShown && !Vars.Silent)
                                    {
                                        MsgBox.Error(Vars.Lang.GetString("download_write_error", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("error_message", true, ") ", ") ", _LastError) + Vars.Lang.GetString("sync_ending"));
                                    }
                                }
                            }
                        }
                        // Ends the attempt loop after one pass; only the continue statements above
                        // lead to another attempt.
                        break;
                    }

                    if (bCancelled)
                        break;
                    if (bNextFile)
                        continue;

                    // Files fertig bearbeitet - nun noch Datum setzen
                    if (IOHelper.FileExists(_FO.LocalFile))
                    {
                        // The timestamp is applied only after a successful move, because the move
                        // creates the final local file.
                        if (!Helper.SetFiledate(_FO, Vars.UseUTC, _ThreadNr))
                        {
                            Helper.WriteLog(Vars.Lang.GetString("sync_fail_setdate"), true);
                        }
                    }

                    // Abbruchanforderung vorhanden?
                    if (Helper.CheckAbort("1"))
                    {
                        return;
                    }
                }

                // Reached when the queue empties or a break leaves the loop; every return inside
                // the loop skips it.
                _IsSuccess = true;
            }
            finally
            {
                // The connection is closed and disposed even when the loop exits by return or
                // exception; setting it to null lets AsyncClose see that it is already gone.
                if (_ftp != null)
                {
                    ftp_close();
                    _ftp.Dispose();
                    _ftp = null;
                }

                if (_FO != null)
                {
                    _FO = null;
                }
            }

            Vars.Log.Append(_ThreadNr + "[AsyncFTP2] Ende der FTP Sitzung");
        }

        /// <summary>
        /// Waits at least msec milliseconds in 100 ms steps and calls Application.DoEvents after
        /// each step. For example, msec 100 sleeps once for 100 ms and then pumps messages; zero or
        /// less returns at once.
        /// </summary>
        private void sleep(int msec)
        {
            DateTime start = DateTime.Now;
            int steps = 100;

            TimeSpan diff = DateTime.Now - start;
            while (diff.TotalMilliseconds < msec)
            {
                System.Threading.Thread.Sleep(steps);
                diff = DateTime.Now - start;
                Application.DoEvents();
            }
        }
        
        /// <summary>
        /// Close failures are ignored, because callers use this only to make sure the connection is
        /// gone.
        /// </summary>
        private void ftp_close()
        {
            try
            {
                _ftp.Close();
            }
            catch { }
        }

        /// <summary>
        /// Applies the stored host, credentials, timeout and transfer mode only while disconnected,
        /// then connects. Each failure is logged, any half-open connection is closed, and false is
        /// returned with _LastError set. The bShowErrorMessage argument is not read.
        /// </summary>
        private bool ftp_connect(bool bShowErrorMessage)
        {
            _LastError = "";
            if (!_ftp.IsConnected)
            {
                _ftp.ServerAddress = _Host;
                _ftp.UserName = _User;
                _ftp.Password = _Pass;
                _ftp.ServerDirectory = "/";
                // FTP commands, including file names, are sent as Windows-1252 text.
                _ftp.CommandEncoding = Encoding.GetEncoding("windows-1252");
                _ftp.Timeout = _FTP_Timeout;

                // Active mode opens data ports from the configured range. Passive mode
                // synchronises passive connections and substitutes the server's control address
                // for the address it announces.
                if (Vars.FTP_Active)
                {
                    _ftp.ConnectMode = FTPConnectMode.ACTIVE;
                    _ftp.ActivePortRange = new PortRange(Vars.FTP_MinPort, Vars.FTP_MaxPort);
                }
                else
                {
                    _ftp.ConnectMode = FTPConnectMode.PASV;
                    _ftp.SynchronizePassiveConnections = true;
                    _ftp.AutoPassiveIPSubstitution = true;
                }

                try
                {
                    Vars.Log.Append(_ThreadNr + "[AsyncFTP.ftp_connect] Connecting to " + _ftp.ServerAddress);
                    _ftp.Connect();
                    Vars.Log.Append(_ThreadNr + "[AsyncFTP.ftp_connect] Successfully connected...");
                }
                catch (FTPConnectionClosedException ex)
                {
                    _LastError = _ThreadNr + ".[ftp_connect]: " + ex.Message;
                    Vars.Log.Append(_ThreadNr + ".[ftp_connect] Connection closed: ", _LastError);
                    WriteLog(Vars.Lang.GetString("connection_failed") + " (FTPConnectionClosedException) " + ex.Message, true);
                    try
                    {
                        if (_ftp.IsConnected)
                            _ftp.Close();
                    }
                    catch { }
                    return false;
                }
                catch (FTPException ex)
                {
                    _LastError = _ThreadNr + ".[ftp_connect]: " + ex.ReplyCode.ToString() + " / " + ex.Message;
                    Vars.Log.Append(_ThreadNr + ".[ftp_connect] FTP Error: ", _LastError);
                    WriteLog(Vars.Lang.GetString("connection_failed") + " (FTPException " + ex.ReplyCode.ToString() + ") " + ex.Message, true);
                    try
                    {
                        if (_ftp.IsConnected)
                            _ftp.Close();
                    }
                    catch { }
                    return false;
                }
                catch (Exception ex)
                {
                    _LastError = _ThreadNr + ".[ftp_connect]: " + ex.Message;
                    // The log and message differ by thread number: thread 1 reports a plain
                    // connection failure, while higher numbers use the master-server message.
                    Vars.Log.Append(_ThreadNr + ".[ftp_connect.FTPMasterConnect] Connect Error: ", _LastError + " -> try Master:" + (_ThreadNr > 1 ? "Yes" : ""));
                    if (_ThreadNr == 1)
                        WriteLog(Vars.Lang.GetString("connection_failed") + " -> " + ex.Message, true);
                    else
                        WriteLog(Vars.Lang.GetString("connection_failed_master") + " -> " + ex.Message, true);

                    try
                    {
                        if (_ftp.IsConnected)
                            _ftp.Close();
                    }
                    catch { }
                    return false;
                }
            }
            // Also reports an existing connection as success without touching the settings, so
            // changed credentials need an earlier ftp_close, as GetNextItem does.
            return _ftp.IsConnected;
        }

        public void WriteLog(string sText, bool bError)
        {
            Helper.WriteAsyncLog(_ThreadNr, sText, bError);
        }

        /// <summary>
        /// Fits the AsyncCallback signature so it can be passed to BeginDownload. It closes the
        /// connection if Download left it open, then clears the running flag.
        /// </summary>
        public void AsyncClose(IAsyncResult result)
        {
            if (_ftp != null && _ftp.IsConnected)
            {
                ftp_close();
            }
            _IsRunning = false;
        }

        /// <summary>
        /// Replaces _DoCompressed with whether the server has /.compressed, and treats any probe
        /// error as absent. The checked flag is set even when compression was already off, so the
        /// probe runs at most once per customer.
        /// </summary>
        private bool CheckCompressedFolder()
        {
            if (_DoCompressed && !_DidCheckCompressFolder)
            {
                try
                {
                    _DoCompressed = _ftp.DirectoryExists("/.compressed");
                }
                catch
                {
                    _DoCompressed = false;
                }
            }
            _DidCheckCompressFolder = true;
            return _DoCompressed;
        }

        /// <summary>
        /// Sets _FileSizeCurrent to the compressed file's listed size, using one cached directory
        /// listing per remote path. It returns false, with compression switched off, only when that
        /// listing fails.
        /// </summary>
        private bool GetRemoteFileSize()
        {
            if (_CWD != _FO.RemotePath)
            {
                // Anderer Path, nun mit GetFileInfos neu einlesen
                _CWD = _FO.RemotePath;
                _Step = "FTP-GetFileInfos";

                try
                {
                    _FileInfo = _ftp.GetFileInfos("*" + _CWD);
                }
                catch (Exception ex)
                {
                    Vars.Log.Append(_ThreadNr + " Error on GetFileInfos for Path (" + _Step + "): " + _CWD + " -> Retrying without caching...", ex.Message + Helper.GetStackTrace(ex.StackTrace));
                    _FileInfo = null;
                    _DoCompressed = false;
                    return false;
                }
            }

            // Searches the listing only for files with a known size. For example, a listing entry
            // for RemoteCompressed of 400 bytes sets the counter to 400 and publishes it as this
            // thread's expected size.
            if (_FO.Size > 0 && _FileInfo != null)
            {
                foreach (FTPFile f in _FileInfo)
                {
                    if (f.Path.Equals(_FO.RemoteCompressed))
                    {
                        _FileSizeCurrent = f.Size;
                        Vars.listAsyncFilesize[_ThreadNr] = _FileSizeCurrent;
                        break;
                    }
                }
            }

            if (_FileSizeCurrent < 1)
            {
                // Falls die Remote-Dateigröße nicht aktiviert wurde, ist die compressed-Größe = unkomprimierte Größe
                _FileSizeCurrent = _FO.Size;
            }

            return true;
        }

        /// <summary>
        /// Turns a finished download into the final file. It decompresses if needed, checks the
        /// temp file's size against _FO.Size and, when required, its checksum, then moves it into
        /// place. Compressed failures ask for a plain retry, while plain failures skip the file.
        /// </summary>
        private ProcessDownloadResult ProcessDownload(bool isCompressed, bool resumeDownload)
        {
            if (isCompressed)
            {
                _Step = "Unzipping GZ";
                // From here on the counters use the size of the downloaded compressed file rather
                // than the listed size.
                _FileSizeCurrent = FileGZip.FileSize(_FO.LocalCompressed);
                _Step = "Unzipping";
                if (zip.Decompress(_FO.LocalCompressed, _FO.LocalTempFile))
                {
                    _Step = "Delete after success";
                    if (!_FO.DeleteLocalCompressed())
                        Vars.Log.Append(_ThreadNr + "[AsyncFTP.Download.ProcessDownload] Error deleting cache file: " + _FO.LocalCompressed);
                }
                else
                {
                    _Step = "Delete after success";
                    if (!_FO.DeleteLocalCompressed())
                        Vars.Log.Append(_ThreadNr + "[AsyncFTP.Download.ProcessDownload] Error deleting cache file: " + _FO.LocalCompressed);
                    if (!_FO.DeleteLocalTemp())
                        Vars.Log.Append(_ThreadNr + "[AsyncFTP.Download.ProcessDownload] Error deleting temporary file: " + _FO.LocalTempFile);

                    // A failed decompression deletes both working files, and Download repeats the
                    // file without compression.
                    return ProcessDownloadResult.RetryNormal;
                }
            }

            // check dlFilesize
            if (FileGZip.FileSize(_FO.LocalTempFile) != _FO.Size)
            {
                _Step = "Delete Wrong DL";
                _FO.DeleteLocalTemp();
                Vars.Log.Append("µµµµµµµµ Filesize (" + (isCompressed ? "compressed" : "normal") + ")  is not correct: " + _FO.Name + " µµµµµµµµ");
                if (isCompressed)
                {
                    // try normal download afterwards
                    return ProcessDownloadResult.RetryNormal;
                }
                else
                {
                    _LastError = "FileSize (" + (isCompressed ? "compressed" : "normal") + ") is Wrong";
                    WriteLog(Vars.Lang.GetString("download_write_error", _FO.Folder, _FO.FileName) + Vars.Lang.GetStringIf("error_message", true) + Vars.Lang.GetStringIf("sync_ending", !Vars.ForceMasterServer), true);
                    Vars.Log.Append(_LastError + " on " + _FO.LocalFile);
                    return ProcessDownloadResult.Next;
                }
                
            }

            // check dlMD5
            if (Vars.ForceChecksums || resumeDownload)
            {
                if (_FO.Checksum != "" && Files.FileHash.ComputeFileHash(_FO.LocalTempFile) != _FO.Checksum)
                {
                    _Step = (isCompressed ? "Download_GZ_MD5_FAIL" : "Download_MD5_FAIL");
                    _FO.DeleteLocalTemp();
                    Vars.Log.Append("µµµµµµµµ Checksum (" + (isCompressed ? "compressed" : "normal") + ")  is not correct: " + _FO.Name + " µµµµµµµµ");
                    if (isCompressed)
                    {
                        // try normal download afterwards
                        return ProcessDownloadResult.RetryNormal;
                    }
                    else
                    {
                        _LastError = "Checksum (" + (isCompressed ? "compressed" : "normal") + ") is Wrong";
                        WriteLog(Vars.Lang.GetString("download_write_error", _FO.Folder, _FO.FileName) + Vars.Lang.GetStringIf("error_message", true) + Vars.Lang.GetStringIf("sync_ending", !Vars.ForceMasterServer), true);
                        Vars.Log.Append(_LastError + " on " + _FO.LocalFile);
                        return ProcessDownloadResult.Next;
                    }

                }
            }
                        
            // Kopieren der temporären DL-Datei
            int iCount = 0;
            // Tries the move up to 11 times with a one-second pause after each failure; the
            // eleventh failure throws, and Download's catch passes that to HandleError. A vanished
            // temp file means nothing is left to move, so the file is downloaded again plainly.
            while (!_FO.MoveLocalTemp())
            {
                if (!IOHelper.FileExists(_FO.LocalTempFile))
                {
                    return ProcessDownloadResult.RetryNormal;
                }
                else
                {
                    iCount++;
                    if (iCount > 10)
                    {
                        if (IOHelper.FileExists(_FO.LocalFile))
                            throw new Exception("Copy failed (File not overwritable)");
                        else
                            throw new Exception("Copy failed (Reason not detectable)");
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            }

            return ProcessDownloadResult.OK;
        }

        /// <summary>
        /// Dequeues under _locker and passes the entry through Helper.ParseFileObject, which also
        /// receives the queue by reference. A null dequeued entry yields null, which ends
        /// Download's loop.
        /// </summary>
        private FileObject GetNextItem()
        {
            FileObject _NextFO = null;
            lock (_locker)
            {
                if (_FileQueue.Count > 0)
                {
                    FileObject tmpFO = _FileQueue.Dequeue();

                    if (tmpFO != null)
                    {
                        _NextFO = Helper.ParseFileObject(tmpFO, _ThreadNr, ref _FileQueue, /*doSort*/true, /*bOnlyCalc*/false);

                        // Check if Kunde is different, make new ftp_connect if true
                        if (_NextFO.Customer.Length > 0
                            && (_Customer == null || _NextFO.Customer.ToLowerInvariant() != _Customer.Customer.ToLowerInvariant())
                            )
                        {
                            // Closing here makes the next ftp_connect configure itself with the
                            // new customer's host and credentials.
                            if (_ftp.IsConnected)
                                ftp_close();

                            _Customer = Helper.GetCustomerInfoByCustomer(_NextFO.Customer);
                            if (_Customer != null)
                            {
                                // Kunde neu, ftp_connect wenn nötig
                                zip.CompressionType = _Customer.CompressionType;
                                _Host = _Customer.GetHost(Vars.ForceMasterServer);
                                _User = _Customer.GetUser(Vars.ForceMasterServer);
                                _Pass = _Customer.FTP_Pass;

                                // Compressed transfers are possible only with GZip. Forcing the
                                // master server allows both modes, and any other compression type
                                // allows plain files only.
                                if (zip.CompressionType == "GZip")
                                {
                                    _SupportsCompressedFiles = Vars.ForceMasterServer || _Customer.CanFTPCompressed;
                                    _SupportsNormalFiles = Vars.ForceMasterServer || _Customer.CanFTPUncompressed;
                                }
                                else
                                {
                                    _SupportsCompressedFiles = false;
                                    _SupportsNormalFiles = true;
                                }
                                _IsCompressed = _SupportsCompressedFiles && _RequestCompressed;
                                _DoCompressed = _IsCompressed;

                                // Makes CheckCompressedFolder probe the new customer's server.
                                _DidCheckCompressFolder = false;
                            }
                            else
                            {
                                // Blank credentials go with a null _Customer, which makes Download
                                // stop before connecting.
                                _Host = "";
                                _User = "";
                                _Pass = "";
                            }
                        }
                    }
                }
            }
            return _NextFO;
        }

        /// <summary>
        /// Classifies a download exception into a TYPE_ERROR and records a readable _LastError. It
        /// starts from Fatal, and a user abort wins over every other case. The entry's
        /// DownloadCounter rises on every call, so the retry limits below count all failed attempts
        /// of that file.
        /// </summary>
        private TYPE_ERROR HandleError(System.Exception ex)
        {
            string sErrorLabel = "Download.Error";
            string sStackTrace = "";
            TYPE_ERROR te = TYPE_ERROR.Fatal;
            _IsDownloading = false;

            // Incr. DownloadCounter ever
            _FO.DownloadCounter++;

            // Cancel Error due to Abort Request
            if (Helper.CheckAbort("1"))
                return TYPE_ERROR.Cancel;

            // FTP-Error
            if (ex is FTPTransferCancelledException)
            {
                FTPTransferCancelledException exc = (FTPTransferCancelledException)ex;
                sErrorLabel = "Download.FTPTransferCancelledException";
                _LastError = "FTPTransferCancelledException Error DL: " + exc.Message + " after '" + _Step + "'";
                sStackTrace = Helper.GetStackTrace(exc.StackTrace);
                te = TYPE_ERROR.Cancel;
            }
            else if (ex is FTPException)
            {
                FTPException exc = (FTPException)ex;
                sErrorLabel = "Download.FTPException";
                _LastError = "FTPException Error " + exc.ReplyCode + ": " + exc.Message + " after '" + _Step + "'";
                sStackTrace = Helper.GetStackTrace(exc.StackTrace);
                // Reply codes 421 to 449 count as timeouts, and 550 as file not found.
                bool bTimeout = exc.ReplyCode > 420 && exc.ReplyCode < 450; // 421 Timeout
                bool bFileNotFound = exc.ReplyCode == 550;

                // A reply code below 100 or a refused explicit TLS login switches the shared
                // Vars.FTP_Active flag to active mode and reconnects. Retry follows only if that
                // reconnect succeeds; otherwise, or if active mode was already on, the error stays
                // Fatal.
                if (exc.ReplyCode < 100 || exc.Message.ToLowerInvariant().Contains("explicit tls authentication is not permitted"))
                {
                    // Connection lost...proceed in active mode
                    ftp_close();
                    if (!Vars.FTP_Active)
                    {
                        Vars.FTP_Active = true;
                        if (ftp_connect(false))
                            te = TYPE_ERROR.Retry;
                    }
                    else
                    {
                        // error even in active mode (fail: no active connection)
                        te = TYPE_ERROR.Fatal;
                    }
                }
                else if (bFileNotFound)
                {
                    // A missing compressed copy leads to a plain retry of the same file, while a
                    // missing plain file is skipped and the run is marked as finished with errors.
                    if (_DoCompressed)
                    {
                        _DoCompressed = false;
                        te = TYPE_ERROR.Uncompressed;
                    }
                    else
                    {
                        Vars.Log.Append(_ThreadNr.ToString() + "[AsyncFTP.handleError] " + Vars.Lang.GetString("download_file_not_found", _FO.RemoteFile));
                        WriteLog(Vars.Lang.GetString("download_file_not_found", _FO.RemoteFile), true);
                        FinishedWithErrors = true;
                        te = TYPE_ERROR.Next;
                    }

                }
                else
                {
                    // Only timeouts during the actual transfer steps are retried. For example,
                    // with FTP_MaxNumReconnect 3, the first and second failures retry, and the
                    // third is Fatal.
                    if (bTimeout
                        && (_Step == "FTP Download GZ" || _Step == "FTP Download")
                        && !Helper.CheckAbort("1"))
                    {
                        ftp_close();
                        if (_FO.DownloadCounter < Vars.FTP_MaxNumReconnect)
                        {
                            te = TYPE_ERROR.Retry;
                        }
                        else
                        {
                            FinishedWithErrors = true;
                            te = TYPE_ERROR.Fatal;
                        }
                    }
                    else
                    {
                        te = TYPE_ERROR.Fatal;
                    }
                }
            }
            else
            {
                Exception exc = ex;
                sErrorLabel = "Download.Error";
                _LastError = exc.Message + " after '" + _Step + "'";
                sStackTrace = Helper.GetStackTrace(exc.StackTrace);
                // These messages, in English and German, come from the abort path. They are
                // retried under the same DownloadCounter limit as timeouts and otherwise skip the
                // file; any other exception stays Fatal.
                if (exc.Message.StartsWith("A task was canceled.") || exc.Message.StartsWith("Eine Aufgabe wurde abgebrochen."))
                {
                    // Ignore: due to hard abort via btn_Abort.Click Event                  
                    Vars.Log.Append(_ThreadNr.ToString() + "[AsyncFTP] Local File is ReadOnly: " + _FO.LocalFile);
                    WriteLog(Vars.Lang.GetString("download_write_error", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("error_message", true, ") ", "", Vars.Lang.GetString("file_is_readonly")), true);
                    if (_FO.DownloadCounter < Vars.FTP_MaxNumReconnect)
                    {
                        te = TYPE_ERROR.Retry;
                    }
                    else
                    {
                        FinishedWithErrors = true;
                        te = TYPE_ERROR.Next;
                    }
                }
            }

            // Logs the error with its stack trace, except when the user has aborted.
            if (!Helper.CheckAbort("1"))
            {
                Vars.Log.Append(_ThreadNr.ToString() + "[AsyncFTP.handleError] " + sErrorLabel + ": " + _LastError + sStackTrace);
            }
            return te;
        }

        /// <summary>
        /// Runs Download asynchronously through the delegate's BeginInvoke, passing the thread
        /// number. The callback, such as AsyncClose, runs when Download ends.
        /// </summary>
        public IAsyncResult BeginDownload(int iThreadNr, AsyncCallback callback)
        {
            // Create the Delegate
            DownloadCallback ftp = new DownloadCallback(Download);

            // Begin the download process Asynchronously
            return ftp.BeginInvoke(iThreadNr, callback, null);
        }

        #region Events

        /// <summary>
        /// Publishes this thread's byte progress, adding ResumeOffset so resumed transfers count
        /// from the start of the file. It also watches for a user abort on every progress event.
        /// </summary>
        private void BytesTransferred_EventHandler(object sender, BytesTransferredEventArgs e)
        {
            if (_IsDownloading)
            {
                Vars.listAsyncFilesizeTransferred[_ThreadNr] = e.ResumeOffset + e.ByteCount;
            }

            // Cancel download / transfer upon user request (BtnAbortClick)
            if (Helper.CheckAbort("1"))
            {
                Vars.Log.Append(_ThreadNr + ".[AsyncFTP.BytesTransferred_EventHandler] ", "USER-CANCEL");
                // Cancels the running transfer and closes the connection at once. Clearing
                // _IsRunning makes this happen only once per run, even though further progress
                // events may still arrive.
                if (_IsRunning)
                {
                    _ftp.CancelTransfer();
                    _ftp.Close(true);
                    _IsRunning = false;
                }
                return;
            }
        }

        /// <summary>
        /// A failed transfer that was cancelled sets the shared user-stop flag.
        /// </summary>
        private void Downloaded_EventHandler(object sender, FTPFileTransferEventArgs e)
        {
            if (!e.Succeeded)
            {
                if (e.Cancel)
                    Vars.IsUserStopped = true;
            }
        }

        #endregion Events
    }
}
