/*
 * Downloads queued files over HTTP for one worker thread, turning the asynchronous WebClient
 * transfer into a blocking step: DoDownload starts the transfer and polls a completion flag that
 * the completed event sets. Download takes items from the shared queue under _locker, prepares
 * each one, fetches the plain or compressed copy, processes it, records statistics and restores
 * the file date. The progress event fills the per-thread size and transferred-bytes tables,
 * indexed by the thread number. Errors from the completed event and from exceptions become a
 * TYPE_ERROR, which decides whether to stop, skip the file or put it back on the queue, possibly
 * forced to the uncompressed copy. BeginDownload runs Download through a delegate so several
 * workers can share one queue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using TalroVel.Sync.Files;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Net
{
    internal class AsyncHTTP : AsyncBase
    {
        /// <summary>
        /// The handlers are attached once, here, and they write the same instance fields that
        /// Download reads, so an instance tracks only one transfer at a time.
        /// </summary>
        public AsyncHTTP(ref Queue<FileObject> queue, int ftp_timeout, bool requestCompressed) : base(queue, ftp_timeout, requestCompressed, ClassType.HTTP)
        {
            Vars.Log.Append(h.dh.bom() + _className + h.dh.aau() + MethodBase.GetCurrentMethod().Name);
            _webClient.DownloadFileCompleted += DownloadFileCompleted_EventHandler;
            _webClient.DownloadProgressChanged += DownloadProgressChanged_EventHandler;
            Vars.Log.Append(h.dh.bop() + _className + h.dh.aau() + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// The finalizer reuses Dispose, which only cancels a pending transfer and drops the file
        /// references; the web client itself is disposed at the end of Download.
        /// </summary>
        ~AsyncHTTP()
        {
            Dispose();
        }
        public void Dispose()
        {
            Vars.Log.Append(h.dh.bom() + _className + h.dh.aau() + MethodBase.GetCurrentMethod().Name);
            if (_webClient != null)
            {
                try
                {
                    // Errors from CancelAsync are swallowed so that Dispose, also called from the
                    // finalizer, does not throw.
                    _webClient.CancelAsync();
                }
                catch { }
            }
            _fileObject = null;
            _fileGZip = null;
            Vars.Log.Append(h.dh.bop() + _className + h.dh.aau() + MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Loops until GetNextItem returns null, a fatal error returns or an abort breaks out; the
        /// outer finally releases the client and cleans up on every exit.
        /// </summary>
        public void Download(int ThreadNr)
        {
            Vars.Log.Append(string.Format(h.dh.dug(), _className, MethodBase.GetCurrentMethod().Name, ThreadNr));
            _lastError = h.dh.zj();
            _isRunning = true;
            _isStopping = false;
            // Clears the global stop flags so that a stop from an earlier run does not end this
            // run at its first CheckAbort.
            Vars.IsUserStopped = false;
            Vars.IsErrorStopped = false;
            _step = h.dh.bvy();
            _threadNr = ThreadNr;
            _isSuccess = false;
            ProcessDownloadResult processDownloadResult = ProcessDownloadResult.OK;
            bool bQueueEmpty = false;
            try
            {
                while (true)
                {
                    _lastError = h.dh.zj();
                    _errType = TYPE_ERROR.None;
                    _step = h.dh.dsx();

                    // The queue is shared by all workers, so the next item is taken under _locker;
                    // null means nothing is left and leaves the loop.
                    lock (_locker)
                    {
                        if ((_fileObject = GetNextItem(false)) == null) { bQueueEmpty = true; break; }
                    }

                    _step = h.dh.dta();
                    _fileSizeOriginal = _fileObject.Size;
                    _fileSizeCurrent = _fileSizeOriginal;
                    // Seeds this thread's size slot with the expected size; the progress handler
                    // replaces it once the server reports a length.
                    Vars.listAsyncFilesize[_threadNr] = _fileSizeCurrent;

                    // Check and add happen together under the lock, so two workers starting the
                    // same series cannot both add its key, and later statistics can add to the
                    // entries without checking.
                    lock (_locker)
                    {
                        if (!Vars.listTransferredSeriesSize.ContainsKey(_fileObject.SeriesId))
                        {
                            Vars.listTransferredSeriesSize.Add(_fileObject.SeriesId, 0);
                        }
                        if (!Vars.listTransferredSeriesSizeZ.ContainsKey(_fileObject.SeriesId))
                        {
                            Vars.listTransferredSeriesSizeZ.Add(_fileObject.SeriesId, 0);
                        }
                    }

                    // Skipped files still get series entries but are not fetched; this continue is
                    // outside the try, so no cleanup runs for them.
                    if (_fileObject.SkipFile) { continue; }

                    // A file that already carries an error ends the whole worker run, not just
                    // this file.
                    if (_fileObject.Error.Length > 0)
                    {
                        _lastError = _fileObject.Error;
                        return;
                    } 

                    bool bDoCompressed = false;
                    // The compressed copy is used only if the instance asks for it and an earlier
                    // attempt has not forced this file to the plain copy.
                    bDoCompressed = !_fileObject.ForceUncompressed && _doCompressed;

                    try
                    {

                        // Next skips the file and Error ends the run; the finally below still
                        // cleans up in both cases.
                        lock (_locker) { processDownloadResult = PrepareDownload(); }
                        if (processDownloadResult == ProcessDownloadResult.Next) 
                        { 
                            continue; 
                        }
                        else if (processDownloadResult == ProcessDownloadResult.Error)
                        { 
                            return; 
                        }

                        // Replaces one separator string with another and then drops one leading
                        // character if the path starts with the replacement, so the URL builder
                        // always gets a path without that prefix.
                        string sRemoteFile = _fileObject.RemoteFullFile.Replace(h.dh.bpj(), h.dh.aav());
                        sRemoteFile = sRemoteFile.StartsWith(h.dh.aav()) ? sRemoteFile.Substring(1) : sRemoteFile.Substring(0);

                        // Times only the transfer; the elapsed time goes to UpdateDownloadStats
                        // after processing.
                        Stopwatch timer = Stopwatch.StartNew();
                        processDownloadResult = DoDownload(bDoCompressed, sRemoteFile);
                        timer.Stop();
                        TimeSpan timespan = timer.Elapsed;
                        switch (processDownloadResult)
                        {
                            case ProcessDownloadResult.Error: 
                                return;
                            case ProcessDownloadResult.Next: 
                                continue;
                            // Puts the file back at the end of the queue with ForceUncompressed
                            // set, so its next turn fetches the plain copy.
                            case ProcessDownloadResult.RetryNormal:
                                {
                                    _fileObject.ForceUncompressed = true;
                                    lock (_locker) { _fileQueue.Enqueue(_fileObject); }
                                }
                                continue;
                            default:
                                break;
                        }

                        if (Helper.CheckAbort(_className + h.dh.dtb()))
                        {
                            return;
                        }

                        // Runs only after a finished transfer and a fresh abort check; its result
                        // decides between retry, skip and recording statistics.
                        processDownloadResult = ProcessDownload(bDoCompressed, false);

                        if (Helper.CheckAbort(_className + h.dh.dtc()))
                        {
                            return;
                        }

                        switch (processDownloadResult)
                        {
                            case ProcessDownloadResult.RetryNormal:
                                {
                                    _fileObject.ForceUncompressed = true;
                                    lock (_locker) { _fileQueue.Enqueue(_fileObject); }
                                }
                                continue;
                            case ProcessDownloadResult.Next: 
                                continue;
                            default:
                                {
                                    _step = h.dh.dtd();
                                    lock (_locker)
                                    {
                                        // The statistics tables are shared by all workers, hence
                                        // the lock.
                                        UpdateDownloadStats(bDoCompressed, sRemoteFile, timespan);
                                    }
                                }
                                break;
                        }
                    } 
                    catch (Exception exep)
                    {
                        // Fatal and Cancel end the run, Next skips the file, Retry re-queues it
                        // unchanged, and Uncompressed re-queues it forced to the plain copy.
                        _errType = HandleError(exep);

                        switch (_errType)
                        {
                            case TYPE_ERROR.Fatal:
                            case TYPE_ERROR.Cancel:
                                return;
                            case TYPE_ERROR.Next:
                                { continue; }
                            case TYPE_ERROR.Retry:
                                {
                                    lock (_locker) { _fileQueue.Enqueue(_fileObject); }
                                }
                                continue;
                            case TYPE_ERROR.Uncompressed:
                                {
                                    _errType = TYPE_ERROR.None;
                                    _fileObject.ForceUncompressed = true;
                                    lock (_locker) { _fileQueue.Enqueue(_fileObject); }
                                }
                                continue;
                            default:
                                break;
                        }
                    }
                    finally
                    {
                        // Runs on every way out of the try, including continue and return, so
                        // temporary files of this attempt are always removed.
                        CleanupLocalFiles(false);

                        // Reports only when an error text exists and the file failed fatally, was
                        // skipped, or a stop was requested.
                        if (_lastError != h.dh.zj() &&
                            (_errType == TYPE_ERROR.Fatal || _errType == TYPE_ERROR.Next || _isStopping))
                        {
                            Vars.Log.Append(h.dh.duh(), _lastError, _fileObject.LocalFullFile);
                            WriteLog(Vars.Lang.GetString(h.dh.bwq(), _fileObject.LocalFolder, _fileObject.FileName)
                                     + Vars.Lang.GetStringIf(h.dh.byr(), true, h.dh.aca(), h.dh.zj(), _lastError), true);

                            // Stops the worker and sets the global error flag when no abort is
                            // pending, or always for a fatal error; the message box is skipped in
                            // silent mode or when the shown flag is already set.
                            if (!Helper.CheckAbort(_className + h.dh.dui()) || _errType == TYPE_ERROR.Fatal)
                            {
                                _isRunning = false;
                                Vars.IsErrorStopped = true;

                                if (!Vars.IsMessageShown && !Vars.Silent)
                                {
                                    MsgBox.Error(Vars.Lang.GetString(h.dh.bwq(), _fileObject.LocalFolder, _fileObject.FileName)
                                                 + Vars.Lang.GetStringIf(h.dh.byr(), true, h.dh.aca(), h.dh.aca(), _lastError)
                                                 + Vars.Lang.GetString(h.dh.dtf()));
                                }
                            }
                        }
                    }

                    // Reached only when the try finished without continue or return; _errType may
                    // have been set by the completed event handler during the transfer.
                    if (_errType == TYPE_ERROR.Uncompressed)
                    {
                        _fileObject.ForceUncompressed = true;
                        lock (_locker) { _fileQueue.Enqueue(_fileObject); }
                    }
                    else if (_errType != TYPE_ERROR.Next)
                    {
                        // A failure to restore the date is logged and written to the user log but
                        // does not stop the loop.
                        if (IOHelper.FileExists(_fileObject.LocalFullFile)
                            && !Helper.SetFiledate(_fileObject, true, _threadNr))
                        {
                            Vars.Log.Append(h.dh.duj(), Helper.FormatDateTime(_fileObject.LocalTimestampUtc), _fileObject.LocalFullFile);
                            Helper.WriteLog(Vars.Lang.GetString(h.dh.dtg()), true);
                        }

                        // Checks for an abort once per finished file, so a stop takes effect
                        // between files.
                        if (Helper.CheckAbort(_className + h.dh.duk() + LastError))
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Cancels any transfer still pending and releases the client;
                // CleanupLocalFiles(true) then removes what the per-file cleanup left.
                if (_webClient != null)
                {
                    _webClient.CancelAsync();
                    _webClient.Dispose();
                }

                CleanupLocalFiles(true);
                _isSuccess = bQueueEmpty;
                _isRunning = false;
                Vars.Log.Append(string.Format(h.dh.dul(), _className, MethodBase.GetCurrentMethod().Name, ThreadNr));
            }
        }
        /// <summary>
        /// Counts the attempt, which HandleError uses to cap retries, then starts the async
        /// download and waits in 10 ms steps. It returns OK once waiting ends, so transfer errors
        /// reach Download only through _errType and _lastError set by the completed handler.
        /// </summary>
        private ProcessDownloadResult DoDownload(bool bDoCompressed, string sRemoteFile)
        {
            _fileObject.DownloadCounter++;
            Vars.Log.Append(_threadNr.ToString() + h.dh.dtj() + _fileObject.FileName + h.dh.dtk() + _fileObject.DownloadCounter.ToString());

            _lastError = h.dh.zj();
            _webClient.Encoding = Encoding.UTF8; 

            _isDownloadComplete = false;

            // An empty remote path ends the whole run rather than skipping the file.
            if (sRemoteFile.Length == 0)
            {
                WriteLog(h.dh.dtl() + _fileObject.FileName, true);
                Vars.Log.Append(h.dh.dtl() + _fileObject.ToString());
                return ProcessDownloadResult.Error;
            }
            // A plain copy is needed but the server does not offer plain files, so nothing can be
            // fetched.
            if (!_supportsNormalFiles && !bDoCompressed)
            {
                WriteLog(h.dh.dtm(), true);
                Vars.Log.Append(h.dh.dtm());
                return ProcessDownloadResult.Error;
            }

            Uri uriFile = HttpUrlBuilder.GetFileUri(_customerInfo, _host, false, sRemoteFile);
            string sDestFile = _fileObject.LocalTempFile;

            // Both conditions are required. With bDoCompressed true but _supportsCompressedFiles
            // false, the plain URI and LocalTempFile are kept, provided plain files are supported.
            if (_supportsCompressedFiles && bDoCompressed)
            {
                _step = h.dh.dti();
                uriFile = HttpUrlBuilder.GetFileUri(_customerInfo, _host, true, sRemoteFile);
                sDestFile = sDestFile = _fileObject.LocalCompressed;
            }

            _webClient.DownloadFileAsync(uriFile, sDestFile);

            _step = h.dh.dum();
            // The wait ends when the completed handler sets the flag, an abort is requested, or
            // _isRunning is cleared, for example by AsyncClose.
            while (!_isDownloadComplete && !Helper.CheckAbort(_className + h.dh.dun()) && _isRunning)
            {
                Sleep(10);
            }

            return ProcessDownloadResult.OK;
        }

        /// <summary>
        /// Clearing _isRunning also ends the wait loop in DoDownload.
        /// </summary>
        public void AsyncClose(IAsyncResult _1)
        {
            _isRunning = false;
            return;
        }


        /// <summary>
        /// Starts from Fatal. A pending abort returns Cancel before anything is logged. Every
        /// WebException is Fatal, and other exceptions are Fatal unless their message starts with
        /// one of two prefixes.
        /// </summary>
        private TYPE_ERROR HandleError(Exception ex)
        {
            TYPE_ERROR type = TYPE_ERROR.Fatal;

            if (Helper.CheckAbort(_className + h.dh.dsy()))
            {
                return TYPE_ERROR.Cancel;
            }

            string stackTrace;
            string firstmessage;
            if (ex is WebException)
            {
                WebException wex = (WebException)ex;
                firstmessage = h.dh.duo();
                _lastError = wex.Message + h.dh.ajm() + _step + h.dh.acp();
                stackTrace = Helper.GetStackTrace(wex);
                type = TYPE_ERROR.Fatal;
            }
            else
            {
                Exception e = ex;
                firstmessage = h.dh.dtt();
                _lastError = e.Message + h.dh.ajm() + _step + h.dh.acp();
                stackTrace = Helper.GetStackTrace(e);

                if (e.Message.StartsWith(h.dh.duc()) || e.Message.StartsWith(h.dh.dud()))
                {
                    Vars.Log.Append(_threadNr.ToString() + h.dh.due() + _fileObject.LocalFullFile);
                    WriteLog(Vars.Lang.GetString(h.dh.bwq(), _fileObject.LocalFolder, _fileObject.FileName)
                             + Vars.Lang.GetStringIf(h.dh.byr(), true, h.dh.aca(), h.dh.zj(), Vars.Lang.GetString(h.dh.bys())), true);
                    type = TYPE_ERROR.Retry;
                    // Example: with FTP_MaxNumReconnect at 3, attempts 1 and 2 return Retry; the
                    // third returns Next and marks the run as finished with errors.
                    if (_fileObject.DownloadCounter >= Vars.FTP_MaxNumReconnect)
                    {
                        FinishedWithErrors = true;
                        type = TYPE_ERROR.Next;
                    }
                }
            }
            // Every error that is not a cancel is logged with its step and stack trace.
            Vars.Log.AppendError(_threadNr.ToString() + h.dh.bre() + firstmessage + h.dh.ary(), _lastError + stackTrace);
            return type;
        }
        /// <summary>
        /// BeginInvoke runs Download on a thread-pool thread and hands the IAsyncResult to the
        /// callback when the run ends.
        /// </summary>
        public IAsyncResult BeginDownload(int iThreadNr, AsyncCallback callback)
        {
            DownloadCallback method = new DownloadCallback(Download);
            return method.BeginInvoke(iThreadNr, callback, null);
        }
        void DownloadProgressChanged_EventHandler(object sender, DownloadProgressChangedEventArgs e)
        {
            // TotalBytesToReceive is -1 when the server sends no length; in that case the expected
            // size stays as seeded.
            if (e.TotalBytesToReceive > -1 && e.TotalBytesToReceive != _fileSizeCurrent)
            {
                _fileSizeCurrent = e.TotalBytesToReceive;
                Vars.listAsyncFilesize[_threadNr] = _fileSizeCurrent;
            }
            Vars.listAsyncFilesizeTransferred[_threadNr] = e.BytesReceived;            

            // On abort, cancelling the client makes the completed event fire with Cancelled, which
            // ends the wait in DoDownload.
            if (Helper.CheckAbort(h.dh.dup()))
            {
                Vars.Log.AppendError(h.dh.duq() + _threadNr.ToString(), h.dh.dur() + Helper.CheckAbort(h.dh.dus()).ToString());
                if (_isRunning)
                {
                    _isStopping = true;
                    try
                    {
                        if (_webClient != null)
                        {
                            _webClient.CancelAsync();
                        }
                    }
                    catch { }
                }
                return;
            }
        }
        void DownloadFileCompleted_EventHandler(object sender, AsyncCompletedEventArgs e)
        {
            _lastError = h.dh.zj();
            _wasDownloadCompressed = false;

            // Looks for a response header whose value contains a marker; for a value like
            // p="dataX", where X is ZipExtension, it keeps dataX after the first '=' with quotes
            // trimmed, and flags the download as compressed. Any failure here is ignored.
            try
            {
                string value = h.dh.zj();
                WebClient c = (WebClient)sender;
                if (c.ResponseHeaders != null && c.ResponseHeaders.AllKeys.Contains(h.dh.dut()))
                {
                    value = c.ResponseHeaders[h.dh.dut()].ToString();
                }

                if (value.IndexOf(h.dh.abw()) > -1)
                {
                    value = value.Split(new Char[] { '=' }, 2)[1].Trim(new Char[] { '"' });
                    if (value.EndsWith(FileGZip.ZipExtension))
                    {
                        _wasDownloadCompressed = true;
                    }
                }
            }
            catch { }

            // A cancelled transfer counts as a user stop; an abort found here stops the worker
            // without setting the user flag.
            if (e.Cancelled)
            {
                _isStopping = true;
                Vars.IsUserStopped = true;
                _errType = TYPE_ERROR.Cancel;
            }
            else if (Helper.CheckAbort(h.dh.duu()))
            {
                _isStopping = true;
                _errType = TYPE_ERROR.Cancel;
            }
            else if (e.Error != null)
            {
                _errType = TYPE_ERROR.Fatal;
                _lastError = e.Error.Message;
                // Known message fragments are replaced by fixed texts. Only one of them skips the
                // file (Next); the rest stay Fatal.
                if (_lastError.Contains(h.dh.duv()))
                {
                    _lastError = h.dh.duw();
                }
                else if (_lastError.Contains(h.dh.dux()))
                {
                    _lastError = h.dh.duy();
                }
                else if (_lastError.Contains(h.dh.duz()))
                {
                    _lastError = h.dh.dva();
                }
                else if (_lastError.Contains(h.dh.dvb()))
                {
                    _lastError = h.dh.dvc();
                }
                else if (_lastError.Contains(h.dh.dvd()))
                {
                    _lastError = h.dh.dve();
                    _errType = TYPE_ERROR.Next;
                }
                else if (_lastError.Contains(h.dh.dvf()))
                {
                    _lastError = h.dh.dvg();
                }
                else if (_lastError.Contains(h.dh.dvh()))
                {
                    _lastError = h.dh.dvi();
                }
                else if (_lastError.Contains(h.dh.dvj()))
                {
                    _lastError = h.dh.dvk();
                }
                else
                {
                    // An unknown error keeps its own message, the inner message and the stack
                    // trace, and sets the global error stop.
                    if (e.Error.InnerException != null)
                    {
                        _lastError = _lastError + h.dh.dvl() + e.Error.InnerException.Message;
                    }                    
                    _lastError += Helper.GetStackTrace(e.Error);
                      
                    _isStopping = true;
                    Vars.IsErrorStopped = true;
                }

                if (_errType == TYPE_ERROR.Fatal)
                {
                    _isStopping = true;
                }
            }
            // Set last, so that DoDownload's wait loop sees the final _errType and _lastError when
            // it resumes.
            _isDownloadComplete = true;
        }
        /// <summary>
        /// Matches Download's signature so BeginDownload can run it asynchronously.
        /// </summary>
        delegate void DownloadCallback(int iThreadNr);
    }
}
