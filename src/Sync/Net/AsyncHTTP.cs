/*
 * Downloads a queue of file records over HTTP with one WebClient per instance, normally on a
 * worker thread started by BeginDownload. Download takes items from the shared queue through
 * GetNextItem, which also loads the customer's host and compression support. It then starts an
 * async download to a compressed or temp path and polls until DownloadFileCompleted_EventHandler
 * raises the completion flag. ProcessDownload unpacks the file, checks its size and optional
 * checksum, and moves it onto the target; when a compressed copy fails, it asks for a retry
 * without compression. Failures come back through _LastError and _ErrType, which decide whether
 * the loop retries, skips or stops, while byte counts go into shared Vars tables indexed by thread
 * number.
 */
using Sync.Customer;
using Sync.Files;
using Sync.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using static Sync.Ansi;

namespace Sync.Net {
    internal class AsyncHTTP {
        /// <summary>
        /// Matches Download's signature so BeginDownload can run Download through the delegate's
        /// BeginInvoke.
        /// </summary>
        delegate void DownloadCallback(int iThreadNr);
        /// <summary>
        /// Static, so one lock covers every instance: it serializes taking items from the queue and
        /// updates to the shared per-series size dictionaries.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// Replaced in the constructor by the caller's queue object; items leave it under _locker
        /// in GetNextItem and go back to its end when HandleError returns Retry.
        /// </summary>
        private Queue<FileObject> _FileQueue = new Queue<FileObject>();
        private int _CustomerId = 0;
        private string _User = string.Empty;
        private string _Pass = string.Empty;
        private string _Host = string.Empty;
        private string _LastError = string.Empty;
        /// <summary>
        /// Failure class of the current attempt, set by the completion handler or HandleError and
        /// read by the attempt loop and its finally block.
        /// </summary>
        private TYPE_ERROR _ErrType;
        /// <summary>
        /// Stays -1 until Download stores the caller's number; it indexes the per-thread slots in
        /// Vars.listAsyncFilesize and Vars.listAsyncFilesizeTransferred.
        /// </summary>
        private int _ThreadNr = -1;
        private int _NumRetry;
        /// <summary>
        /// One client serves every file of the run; Download attaches its completion and progress
        /// handlers once, before the loop.
        /// </summary>
        WebClient _WebRequest = new WebClient();

        /// <summary>
        /// The caller's wish for compressed transfers; per-customer support and a RetryNormal
        /// result can lower _DoCompressed below it.
        /// </summary>
        private bool _RequestCompressed;
        private bool _DoCompressed;        // <-- turns false when server returns the file uncompressed
        /// <summary>
        /// Expected uncompressed size taken from the file record.
        /// </summary>
        private long _FileSizeOriginal;
        /// <summary>
        /// Starts equal to the original size, then the progress handler replaces it with the
        /// server's reported length, which is the packed size for a compressed transfer; e.g. a 10
        /// MB file sent as 3 MB makes this 3 MB, and the stats count 3 MB transferred and 10 MB
        /// unpacked.
        /// </summary>
        private long _FileSizeCurrent;

        /// <summary>
        /// Label of the current phase, appended to error messages in HandleError so a log shows
        /// where an exception happened.
        /// </summary>
        string _Step = MOVE_FILE;
        private bool _IsSuccess;
        private bool _IsRunning;
        private bool _IsStopping;
        /// <summary>
        /// Cleared before each request and set only at the end of the completion handler; the wait
        /// loop in Download polls it.
        /// </summary>
        private bool _IsDownloadComplete;

        /// <summary>
        /// Set by the completion handler when the response's Content-Disposition file name ends in
        /// the zip extension, i.e. when the server actually sent a packed file.
        /// </summary>
        private bool _DownloadWasCompressed;

        /// <summary>
        /// Both flags stay true until a customer is loaded, then follow the customer's HTTP
        /// capabilities.
        /// </summary>
        private bool _SupportsNormalFiles = true;
        private bool _SupportsCompressedFiles = true;

        private Sync.Files.FileObject _FO;
        FileGZip zip;

        /// <summary>
        /// Customer of the last file; GetNextItem reloads it only when a file names a different
        /// customer, compared without case.
        /// </summary>
        CustomerInfo _Customer;

        /// <summary>
        /// Download's handling: Fatal reports and stops, Retry puts the file back in the queue,
        /// Next skips the file, Uncompressed restarts the attempt for the same file, Cancel leaves
        /// the whole loop.
        /// </summary>
        enum TYPE_ERROR {
            None,
            Fatal,
            Retry,
            Next,
            Uncompressed,
            Cancel
        }

        /// <summary>
        /// RetryNormal turns compression off for this instance, not just for the current file.
        /// </summary>
        enum ProcessDownloadResult {
            OK,             // < all good
            RetryNormal,    // < retry this download but DO NOT request a compressed version of the file
            Next,           // < skip to next file (for any reason)
            Error           // < oops!
        }

        /// <summary>
        /// Keeps the caller's queue reference and sets both compression flags from
        /// requestCompressed; the compression type starts from the global setting until GetNextItem
        /// loads a customer's own.
        /// </summary>
        public AsyncHTTP(ref Queue<FileObject> Queue, int Timeout, bool requestCompressed) {
            _FileQueue = Queue;
            
            zip = new FileGZip(Sync.Vars.CompressionType);

            _Host = string.Empty;
            _CustomerId = 0;
            _User = string.Empty;
            _Pass = string.Empty;

            _DoCompressed =
                _RequestCompressed =
                    requestCompressed;
            _IsSuccess = false;
            _IsRunning = false;
            _ThreadNr = -1;

            this.FinishedWithErrors = false;

            _WebRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");

            // NoCacheNoStore makes every file come from the server rather than from a local HTTP
            // cache.
            System.Net.Cache.HttpRequestCachePolicy requestPolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
            _WebRequest.CachePolicy = requestPolicy;

            // A zero refresh timeout makes service points look up the host's address again instead
            // of reusing a cached one; the setting applies to the whole process, not only to this
            // client.
            System.Net.ServicePointManager.DnsRefreshTimeout = 0;     // See https://docs.microsoft.com/en-us/dotnet/framework/configure-apps/file-schema/runtime/dnsrefreshtimeout-element-servicepointmanager
        }

        ~AsyncHTTP() {
            Dispose();
        }

        /// <summary>
        /// Cancels any running transfer (errors ignored) and drops the client, so a second call
        /// leaves the client alone; the finalizer also calls this.
        /// </summary>
        public void Dispose() {
            if(_WebRequest != null) {
                try {
                    _WebRequest.CancelAsync();
                } catch { }

                _WebRequest.Dispose();
                _WebRequest = null;
            }
            _FO = null;
            zip = null;
        }


        /// <summary>
        /// Works through the queue until it is empty, GetNextItem returns null, or a stop or abort
        /// ends the run. Each file gets an inner attempt loop that may repeat without compression.
        /// The global stop flags are reset here at the start of each run.
        /// </summary>
        public void Download(int ThreadNr) {
            _LastError = string.Empty;

            _IsRunning = true;
            _IsStopping = false;
            Vars.IsUserStopped = false;
            Vars.IsErrorStopped = false;
            Vars.Log.Append("=== HTTP.Download ===");

            _ThreadNr = ThreadNr;
            _IsSuccess = false;

            try {
                _WebRequest.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompleted_EventHandler);
                _WebRequest.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged_EventHandler);

                while(_FileQueue.Count > 0) {
                    _LastError = string.Empty;
                    _ErrType = TYPE_ERROR.None;
                    _Step = GET_LINE;

                    // Also switches _Customer, host and compression flags when this file belongs
                    // to a different customer.
                    _FO = GetNextItem(false);    // false == new download
                    if(_FO == null) {
                        break;
                    }

                    // A customer that cannot be resolved ends the whole run, not just this file,
                    // and raises the global error stop.
                    if(_Customer == null) {
                        Vars.Log.Append("Buffered: " + _FO.Customer + " | No customer object! -- skipping download of ");
                        WriteLog(Vars.Lang.GetString("customerExistsnot", _FO.Customer) + Vars.Lang.GetStringIf("settingsSkipMissingCustomers", true, "| --", string.Empty), true);

                        _LastError = Vars.Lang.GetString("customerExistsnot", _FO.Customer) + Vars.Lang.GetStringIf("settingsSkipMissingCustomers", true, "| --", string.Empty);
                        Vars.IsErrorStopped = true;

                        break;
                    }

                    _Step = MOVE_FILE;

                    _FileSizeOriginal = _FO.Size;
                    _FileSizeCurrent = _FileSizeOriginal;

                    // Publishes the expected size in this thread's slot so progress can be shown
                    // before the first progress event.
                    Vars.listAsyncFilesize[_ThreadNr] = _FileSizeCurrent;

                    // Adds the series keys under the shared lock so the later += updates find
                    // them; skipped files still get their keys.
                    lock(_locker) {
                        if(!Vars.listTransferredSeriesSize.ContainsKey(_FO.SeriesName)) {
                            Vars.listTransferredSeriesSize.Add(_FO.SeriesName, 0);
                        }
                        if(!Vars.listTransferredSeriesSizeZ.ContainsKey(_FO.SeriesName)) {
                            Vars.listTransferredSeriesSizeZ.Add(_FO.SeriesName, 0);
                        }
                    }

                    if(_FO.SkipFile) {
                        continue;
                    }

                    // A file record carrying an error returns through the outer finally without
                    // reaching the closing lines, so Success stays false.
                    if(_FO.Error.Length > 0) {
                        _LastError = _FO.Error;
                        return;
                    }

                    bool skipToNext = false;
                    bool isCancelled = false;
                    // Per-file copy of the compression choice; a RetryNormal result lowers both
                    // this and _DoCompressed before the next pass.
                    bool localDoCompressed = _DoCompressed;

                    // Each pass is one download attempt for the same file: continue tries again,
                    // break leaves, and the finally block deletes the compressed and temp
                    // leftovers on every exit, including continue.
                    while(true) {
                        try {
                            // A read-only target is never overwritten: the file is skipped and the
                            // run is marked as finished with errors. Read-only flags on the
                            // scratch files are only cleared.
                            if(IOHelper.FileIsReadOnly(_FO.LocalFile)) {
                                Vars.Log.Append(_ThreadNr + ":: Cannot overwrite a read only file: " + _FO.LocalFile);
                                WriteLog(Vars.Lang.GetString("cannotOverwriteFile", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("errorMessage", true, "| --", string.Empty, Vars.Lang.GetString("cannotOverwriteFile3")), true);
                                this.FinishedWithErrors = true;
                                skipToNext = true;
                                break;
                            }
                            if(IOHelper.FileIsReadOnly(_FO.LocalCompressed)) {
                                IOHelper.FileResetReadOnly(_FO.LocalCompressed);
                            }
                            if(IOHelper.FileIsReadOnly(_FO.LocalTempFile)) {
                                IOHelper.FileResetReadOnly(_FO.LocalTempFile);
                            }

                            // Removes any compressed leftover from an earlier run before the new
                            // download writes to that path.
                            _Step = DEL_LOCAL_COMPRESSED;
                            if(_FO.DeleteLocalCompressed() == false) {
                                Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalCompressed);
                            }

                            Vars.Log.Append(_ThreadNr + ":: Downloading " + _FO.FileName + ", Retry #" + _NumRetry);

                            DateTime tsStart = DateTime.Now;

                            // Turns backslashes into slashes and drops one leading slash, e.g.
                            // "\data\a.txt" becomes "data/a.txt", because the URL builder is given
                            // a relative path.
                            string RemoteFile = _FO.RemoteFile.Replace(@"\", "/");
                            RemoteFile = RemoteFile.StartsWith("/") ? RemoteFile.Substring(1) : RemoteFile.Substring(0);

                            _LastError = string.Empty;
                            _WebRequest.Encoding = System.Text.Encoding.UTF8;

                            _IsDownloadComplete = false;

                            // A compressed request needs customer support, the current attempt's
                            // flag and a non-empty path; anything else falls through to a plain
                            // download into the temp file.
                            if(_SupportsCompressedFiles && localDoCompressed && RemoteFile.Length > 0) {
                                _Step = DOWNLOAD_ASYNC_COMPRESSED;
                                var url = HttpUrlBuilder.GetFileUrl(_Customer, _Host, true, RemoteFile);
                                _WebRequest.DownloadFileAsync(url, _FO.LocalCompressed);
                            }
                            else {
                                // A customer that supports neither path here ends the whole run
                                // after logging.
                                if(!_SupportsNormalFiles) {
                                    WriteLog("cannotHttpUncompressed", true);
                                    Vars.Log.Append("cannotHttpUncompressed");
                                    return;
                                }
                                _Step = DOWNLOAD_ASYNC_UNCOMPRESSED;
                                var url = HttpUrlBuilder.GetFileUrl(_Customer, _Host, false, RemoteFile);
                                _WebRequest.DownloadFileAsync(url, _FO.LocalTempFile);
                            }

                            // Sleeps 10 ms and pumps the message loop each pass, so completion and
                            // progress events can be delivered. It exits on completion, on abort,
                            // or when AsyncClose clears _IsRunning.
                            _Step = DOWNLOAD_WAIT;
                            while(!_IsDownloadComplete && !Helper.CheckAbort("AsyncHTTP.Download, Wait") && _IsRunning) {
                                System.Threading.Thread.Sleep(10);
                                Application.DoEvents();
                            }

                            TimeSpan tsEnd = DateTime.Now - tsStart;

                            if(Helper.CheckAbort("AsyncHTTP.DownloadFile.Done")) {
                                return;
                            }

                            // The completion handler fills _LastError; only a Next classification
                            // (e.g. a 404) skips the file, and every other error is treated as
                            // cancelling the run.
                            if(_LastError != string.Empty) {
                                if(_ErrType == TYPE_ERROR.Next) {
                                    skipToNext = true;
                                }
                                else {
                                    isCancelled = true;
                                }
                                break;
                            }

                            ProcessDownloadResult r = ProcessDownload(localDoCompressed);
                            // After an abort check, compression is turned off for this and later
                            // files, and the loop repeats the attempt once the finally block has
                            // removed the leftovers.
                            if(r == ProcessDownloadResult.RetryNormal) {
                                if(Helper.CheckAbort("AsyncHTTP.DownloadFile.GZ_Error")) {
                                    return;
                                }
                                _DoCompressed = localDoCompressed = false;
                                continue;
                            }
                            else if(r == ProcessDownloadResult.Next) {
                                if(Helper.CheckAbort("AsyncHTTP.DownloadFile.GZ_Error")) {
                                    return;
                                }
                                skipToNext = true;
                                break;
                            }

                            _Step = SET_DATE_LOCALFILE;
                            lock(_locker) {
                                // The compressed branch counts bytes on the wire
                                // (_FileSizeCurrent) as transferred and the full size as unpacked.
                                // Rates divide by the elapsed seconds, or by 1 when that is zero;
                                // e.g. 10 MB in 2 s logs 5 MB/s.
                                if(_SupportsCompressedFiles && localDoCompressed && RemoteFile.Length > 0) {
                                    Vars.Log.Append(string.Format(Vars.Lang.GetString("logTransfer"), new object[] { _ThreadNr, Helper.FormatFilesize(_FO.Size), tsEnd.TotalSeconds, Helper.FormatFilesize((long)(_FO.Size / (tsEnd.TotalSeconds > 0 ? tsEnd.TotalSeconds : 1))), Helper.FormatFilesize((long)(_FileSizeCurrent / (tsEnd.TotalSeconds > 0 ? tsEnd.TotalSeconds : 1))), Helper.FormatFilesize(_FileSizeCurrent) }));

                                    Vars.NumFilesTransferred++;
                                    Vars.listAsyncFilesizeTransferred[_ThreadNr] = 0;
                                    Vars.Transferred += _FileSizeCurrent;
                                    Vars.TransUnzip += _FO.Size;

                                    Vars.listTransferredSeriesSize[_FO.SeriesName] += _FO.Size;
                                    Vars.listTransferredSeriesSizeZ[_FO.SeriesName] += _FileSizeCurrent;
                                }
                                else {
                                    Vars.Log.Append(string.Format(Vars.Lang.GetString("logTransfer2"), new object[] { _ThreadNr, Helper.FormatFilesize(_FO.Size), tsEnd.TotalSeconds, Helper.FormatFilesize((long)(_FO.Size / (tsEnd.TotalSeconds > 0 ? tsEnd.TotalSeconds : 1))) }));

                                    Vars.NumFilesTransferred++;
                                    Vars.listAsyncFilesizeTransferred[_ThreadNr] = 0;
                                    Vars.Transferred += _FO.Size;
                                    Vars.TransUnzip += _FO.Size;

                                    Vars.listTransferredSeriesSize[_FO.SeriesName] += _FO.Size;
                                    Vars.listTransferredSeriesSizeZ[_FO.SeriesName] += _FO.Size;
                                }
                            }

                            break;  // <-- jumps to finally, then ends loop
                        }
                        catch(Exception ex) {
                            // HandleError sets _LastError and sorts exceptions thrown in the
                            // attempt, including the move failure raised by ProcessDownload.
                            _ErrType = HandleError(ex);
                            switch(_ErrType) {
                                case TYPE_ERROR.Cancel:
                                    isCancelled = true;
                                    break;
                                case TYPE_ERROR.Next:
                                    skipToNext = true;
                                    break;
                                case TYPE_ERROR.Retry:
                                    // The record goes back to the end of the queue to be parsed
                                    // again later, and this run moves on to the next item.
                                    _FileQueue.Enqueue(_FO);
                                    skipToNext = true;
                                    break;
                                case TYPE_ERROR.Uncompressed:
                                    _ErrType = TYPE_ERROR.None;
                                    continue;
                            }
                            // Fatal and None leave the attempt loop with neither flag set; for
                            // Fatal the finally block then reports the error and clears
                            // _IsRunning.
                            break;
                        }
                        finally {
                            // Runs after every pass, so scratch files never outlive an attempt,
                            // whether it succeeded, failed or is about to retry.
                            if(_FO.DeleteLocalCompressed() == false) {
                                Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalCompressed);
                            }
                            if(_FO.DeleteLocalTemp() == false) {
                                Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalTempFile);
                            }

                            if(_LastError != string.Empty) {

                                // Only fatal errors, skips and stops are reported here; a Retry
                                // re-queue is not reported.
                                if(_ErrType == TYPE_ERROR.Fatal || _ErrType == TYPE_ERROR.Next || _IsStopping) {
                                    Vars.Log.Append(_LastError + " | " + _FO.LocalFile);
                                    WriteLog(Vars.Lang.GetString("cannotOverwriteFile", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("errorMessage", true, "| --", string.Empty, _LastError), true);

                                    // Sets the stop flags when no abort is pending or the error is
                                    // fatal. The message box appears only once, and not in silent
                                    // mode.
                                    if(!Helper.CheckAbort("AsyncHTTP.DownloadFileOp.CheckAbortError") || _ErrType == TYPE_ERROR.Fatal) {
                                        _IsRunning = false;
                                        Vars.IsErrorStopped = true;

                                        if(Vars.IsMessageShown == false && Vars.Silent == false) {
                                            MsgBox.Error(Vars.Lang.GetString("cannotOverwriteFile", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("errorMessage", true, "| --", "| --", _LastError) + Vars.Lang.GetString("abortAborted"));
                                        }
                                    }
                                }
                            }
                        }
                    } // while(true)

                    // A cancel leaves the queue loop; a skip or a Next error goes on to the next
                    // item without touching the local file.
                    if(isCancelled) {
                        break;
                    }

                    if(skipToNext) {
                        continue;
                    }

                    if(_ErrType == TYPE_ERROR.Next) {
                        continue;
                    }

                    // After a successful move, the local file's timestamp is set from the record;
                    // a failure is only logged.
                    if(IOHelper.FileExists(_FO.LocalFile)) {
                        if(Helper.SetFiledate(_FO, Vars.UseUTC, _ThreadNr) == false) {
                            Helper.WriteLog(Vars.Lang.GetString("cannotSyncTimestamp"), true);
                        }
                    }

                    if(Helper.CheckAbort("AsyncHTTP.DownloadFile." + this.LastError)) {
                        return;
                    }
                } // while
            } finally {
                // Disposes and drops the shared client, so an instance runs Download only once.
                if(_WebRequest != null) {
                    _WebRequest.CancelAsync();
                    _WebRequest.Dispose();
                    _WebRequest = null;
                }

                // Clears scratch files of a file interrupted by a return or an exception.
                if(_FO != null) {
                    if(_FO.DeleteLocalCompressed() == false) {
                        Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalCompressed);
                    }
                    if(_FO.DeleteLocalTemp() == false) {
                        Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalTempFile);
                    }
                    _FO = null;
                }
            }

            // Reached only when the queue loop ends through its condition or a break, not through
            // a return.
            _IsSuccess = true;
            _IsRunning = false;
            Vars.Log.Append("=== HTTP.Download done ===");
        }


        /// <summary>
        /// Runs in this order: unpack, handle a response the server left unpacked, check size,
        /// check checksum, move temp onto target. Failures after a compressed transfer ask for
        /// RetryNormal, because the packed copy may be at fault. Failures after a plain transfer
        /// set _LastError and return Next.
        /// </summary>
        private ProcessDownloadResult ProcessDownload(bool isCompressed) {
            // Unpacks only when compression was both requested and reported by the server; a
            // failed unpack deletes both scratch files and asks for a plain retry.
            if(isCompressed && _DownloadWasCompressed && _FO.RemoteFile.Length > 0) {
                _Step = DECOMPRESS;
                if(zip.Decompress(_FO.LocalCompressed, _FO.LocalTempFile)) {
                    _Step = DEL_LOCAL_COMPRESSED;
                    if(_FO.DeleteLocalCompressed() == false) {
                        Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalCompressed);
                    }
                }
                else {
                    _Step = DEL_LOCAL_COMPRESSED;
                    if(_FO.DeleteLocalCompressed() == false) {
                        Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalCompressed);
                    }
                    if(_FO.DeleteLocalTemp() == false) {
                        Vars.Log.Append(_ThreadNr + ":: Cannot do in-place delete of " + _FO.LocalTempFile);
                    }
                    return ProcessDownloadResult.RetryNormal;
                }
            }

            // the download wasn't compressed even though compression was
            // requested by us (rarely occurring scenario)
            if(isCompressed && !_DownloadWasCompressed) {
                // The server sent plain bytes to the compressed path, so they are moved to the
                // temp path where the checks below look.
                _Step = DOWNLOAD_COMPRESSED_WAS_UNCOMPRESSED;
                _FO.MoveLocalCompressedToLocalTemp();
            }

            // Compares the temp file's length with the record's expected size; e.g. 9,500 bytes
            // against 10,000 fails and deletes the temp file.
            if(FileGZip.FileSize(_FO.LocalTempFile) != _FO.Size) {
                _Step = DOWNLOAD_SIZE_CHECK;
                _FO.DeleteLocalTemp();
                Vars.Log.Append("File size check failed, compressed=" + (_DownloadWasCompressed ? "y" : "n") + ": " + _FO.Name + " size mismatch");

                if(_DownloadWasCompressed) {
                    return ProcessDownloadResult.RetryNormal;
                }

                _LastError = "httpDownloadFileSizeMismatch";
                WriteLog(Vars.Lang.GetString("cannotOverwriteFile", _FO.Folder, _FO.FileName) + Vars.Lang.GetStringIf("errorMessage", true, "| --") + Vars.Lang.GetStringIf("abortServernoChecksum", !Vars.ForceMasterServer, "| --"), true);
                Vars.Log.Append(_LastError + " | " + _FO.LocalFile);

                return ProcessDownloadResult.Next;
            }

            // The hash check runs only when checksums are forced and the record carries a value;
            // an empty checksum passes.
            if(Vars.ForceChecksums) {

                if(_FO.Checksum != string.Empty) {

                    if(Sync.Files.FileHash.ComputeFileHash(_FO.LocalTempFile) != _FO.Checksum) {
                        _Step = _DownloadWasCompressed ? DOWNLOAD_HASH_CHECK2 : DOWNLOAD_HASH_CHECK1;
                        _FO.DeleteLocalTemp();
                        Vars.Log.Append("Hash value check failed, compressed=" + (_DownloadWasCompressed ? "y" : "n") + ": " + _FO.Name + " hash mismatch");

                        this.FinishedWithErrors = true;

                        if(_DownloadWasCompressed) {
                            return ProcessDownloadResult.RetryNormal;
                        }

                        _LastError = "httpChecksumMismatch";
                        WriteLog(Vars.Lang.GetString("cannotOverwriteFile", _FO.Folder, _FO.FileName) + Vars.Lang.GetStringIf("errorMessage", true, "| --") + Vars.Lang.GetStringIf("abortServernoChecksum", !Vars.ForceMasterServer, "| --"), true);
                        Vars.Log.Append(_LastError + " | " + _FO.LocalFile);

                        return ProcessDownloadResult.Next;
                    }
                }
            }

            // move temp to actual target file; this may fail if write permissios to target dir are missing
            int numRetry = 0;

            // Tries the move up to 11 times with a one-second pause after each failure, about ten
            // seconds in all. If the temp file has disappeared, it asks for a plain retry. The
            // exception thrown after that does not start with HandleError's retry prefixes, so it
            // becomes Fatal.
            while(_FO.MoveLocalTemp() == false) {

                if(IOHelper.FileExists(_FO.LocalTempFile) == false) {
                    return ProcessDownloadResult.RetryNormal;
                }

                numRetry++;
                if(numRetry > 10) {
                    if(IOHelper.FileExists(_FO.LocalFile)) {
                        throw new Exception("ERR: Cannot overwrite the local file. | Also dont forget to check the file permissions");
                    }
                    throw new Exception("ERR: Cannot overwrite the local file. | Most likely there are insufficient file permissions for this folder");
                }

                System.Threading.Thread.Sleep(1000);
            }

            return ProcessDownloadResult.OK;
        }

        /// <summary>
        /// Sends the text to the per-thread async log under this thread's number.
        /// </summary>
        private void WriteLog(string sText, bool bError) {
            Helper.WriteAsyncLog(_ThreadNr, sText, bError);
        }

        /// <summary>
        /// Clearing _IsRunning ends Download's wait loop on its next check.
        /// </summary>
        public void AsyncClose(IAsyncResult result) {
            _IsRunning = false;
        }

        /// <summary>
        /// Takes one record under the shared lock and parses it; the parser is given the queue by
        /// reference as well. When the record names a new customer, credentials, host, compression
        /// type and support flags are reloaded. A forced master server counts as supporting both
        /// transfer kinds. _DoCompressed is recomputed on such a switch, so an earlier RetryNormal
        /// downgrade lasts only until the customer changes.
        /// </summary>
        private FileObject GetNextItem(bool bResumeDownload) {
            FileObject RetVal = null;

            lock(_locker) {
                if(_FileQueue.Count > 0) {
                    FileObject p = _FileQueue.Dequeue();

                    if(p != null) {
                        RetVal = Helper.ParseFileObject(p, _ThreadNr, ref _FileQueue, true, bResumeDownload);
                        if(RetVal.Customer.Length > 0) {
                            if(_Customer == null || RetVal.Customer.ToLowerInvariant() != _Customer.Customer.ToLowerInvariant()) {
                                _Customer = Helper.GetCustomerInfoByCustomer(RetVal.Customer);

                                if(_Customer != null) {
                                    zip.CompressionType = _Customer.CompressionType;
                                    SetHost(_Customer.GetHost(Vars.ForceMasterServer));
                                    _CustomerId = _Customer.CustomerId;
                                    _User = _Customer.GetUser(Vars.ForceMasterServer);
                                    _Pass = _Customer.FTP_Pass;
                                    _SupportsCompressedFiles = Vars.ForceMasterServer || _Customer.CanHTTPCompressed;
                                    _SupportsNormalFiles = Vars.ForceMasterServer || _Customer.CanHTTPUncompressed;
                                    // (Scenario: client: compressed, server: uncompressed only)
                                    _DoCompressed = _SupportsCompressedFiles && _RequestCompressed;
                                }
                                else {
                                    // The connection fields are cleared and _Customer stays null,
                                    // which makes Download stop.
                                    _Host = string.Empty;
                                    _CustomerId = 0;
                                    _User = string.Empty;
                                    _Pass = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
            return RetVal;
        }

        private void SetHost(string host) {
            _Host = host;
            if(_Host.Length == 0) {
                _Host = Sync.Vars.FTP_Master_Host;
            }
            _Host = _Host.ToLowerInvariant();
            if(_Host.StartsWith("http://") || _Host.StartsWith("https://")) {
                _Host = _Host.Substring(_Host.IndexOf("//") + 2);
            }

            _Host = (zip.CompressionType == FileGZip.CompressionTypes.MicrosoftGZip ? "https://" : "http://") + _Host + (Vars.UseStaging ? "-stage" : string.Empty) + ".hostedftp.com";
        }

        /// <summary>
        /// Counts the failure on the record first, so the counter grows across re-queues. A pending
        /// abort yields Cancel and a WebException yields Fatal. Other exceptions are Fatal unless
        /// their message starts with one of the two prefixes. Those retry while the counter is
        /// below FTP_MaxNumReconnect: with a limit of 3, counts 1 and 2 retry and count 3 skips
        /// with FinishedWithErrors set.
        /// </summary>
        private TYPE_ERROR HandleError(Exception ex) {
            string sHeader = "ERR(gen)";
            string sDetails = string.Empty;
            TYPE_ERROR RetVal = TYPE_ERROR.Fatal;

            _FO.DownloadCounter++;

            if(Helper.CheckAbort("AsyncHTTP.HandleError")) {
                return TYPE_ERROR.Cancel;
            }

            if(ex is WebException) {
                WebException e = (WebException)ex;
                sHeader = "ERR(web)";
                _LastError = e.Message + " | " + _Step + ")";
                sDetails = Helper.GetStackTrace(e.StackTrace);
                RetVal = TYPE_ERROR.Fatal;
            }
            else {
                Exception e = ex;
                sHeader = "ERR(gen)";
                _LastError = e.Message + " | " + _Step + ")";
                sDetails = Helper.GetStackTrace(e.StackTrace);

                if(e.Message.StartsWith("ERR~2 |") || e.Message.StartsWith("401 |")) {
                    Vars.Log.Append(_ThreadNr + ":: Cannot overwrite a read only file: " + _FO.LocalFile);
                    WriteLog(Vars.Lang.GetString("cannotOverwriteFile", _FO.LocalPath, _FO.FileName) + Vars.Lang.GetStringIf("errorMessage", true, "| --", string.Empty, Vars.Lang.GetString("cannotOverwriteFile3")), true);

                    if(_FO.DownloadCounter < Sync.Vars.FTP_MaxNumReconnect) {
                        RetVal = TYPE_ERROR.Retry;
                    }
                    else {
                        this.FinishedWithErrors = true;
                        RetVal = TYPE_ERROR.Next;
                    }
                }
            }

            Vars.Log.Append(_ThreadNr + ":: " + sHeader + ": ", _LastError + sDetails);
            return RetVal;
        }

        /// <summary>
        /// Runs Download asynchronously through the delegate; callback receives the IAsyncResult
        /// when it returns.
        /// </summary>
        public IAsyncResult BeginDownload(int iThreadNr, AsyncCallback callback) {
            DownloadCallback c = new DownloadCallback(Download);
            return c.BeginInvoke(iThreadNr, callback, null);
        }

        #region Properties

        public bool FinishedWithErrors { get; private set; }

        public bool Running {
            get {
                return _IsRunning;
            }
        }
        public bool Success {
            get {
                return _IsSuccess;
            }
        }
        public string LastError {
            get {
                return _LastError;
            }
        }

        #endregion

        /// <summary>
        /// TotalBytesToReceive is -1 when the server gives no length, so the expected size is
        /// replaced only by a known, different value. On abort it cancels the transfer, which ends
        /// in the completion handler with Cancelled set.
        /// </summary>
        private void DownloadProgressChanged_EventHandler(object sender, DownloadProgressChangedEventArgs e) {
            // This event handler deals with the download progress of a file.
            if(e.TotalBytesToReceive > -1 && e.TotalBytesToReceive != _FileSizeCurrent) {
                _FileSizeCurrent = e.TotalBytesToReceive;

                Vars.listAsyncFilesize[_ThreadNr] = _FileSizeCurrent;
            }

            Vars.listAsyncFilesizeTransferred[_ThreadNr] = e.BytesReceived;

            if(Helper.CheckAbort("AsyncHTTP.DownloadProgress")) {
                Vars.Log.Append("DownloadProgress, async Thread#" + _ThreadNr.ToString(), "DownloadProgress, async Thread#result=" + Helper.CheckAbort("AsyncHTTP.DownloadProgressIsAborted").ToString());
                if(_IsRunning) {
                    _IsStopping = true;
                    try {
                        if(_WebRequest != null) {
                            _WebRequest.CancelAsync();
                        }
                    }
                    catch {
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Runs once per request and fills _LastError and _ErrType before raising the completion
        /// flag last, so the waiting loop reads the results of this request.
        /// </summary>
        private void DownloadFileCompleted_EventHandler(object sender, AsyncCompletedEventArgs e) {

            _LastError = string.Empty;
            _DownloadWasCompressed = false;

            try {
                // A missing header throws here and the empty catch leaves the download marked as
                // uncompressed.
                string contentDisposition = ((WebClient)sender).ResponseHeaders["Content-Disposition"].ToString();
                if(contentDisposition.IndexOf("filename") > -1) {
                    // Keeps the text after the first '=' and trims quotes, e.g. attachment;
                    // filename="a.txt" yields a.txt, which is then checked for the zip extension.
                    contentDisposition = contentDisposition.Split(new char[] { '=' }, 2)[1].Trim(new char[] { '"' });
                    if(contentDisposition.EndsWith(FileGZip.ZipExtension)) {
                        _DownloadWasCompressed = true;
                    }
                }
            }
            catch {
            }

            // A cancelled transfer counts as a user stop; an abort seen here only marks this
            // instance as stopping.
            if(e.Cancelled) {
                _IsStopping = true;
                Vars.IsUserStopped = true;
                _ErrType = TYPE_ERROR.Cancel;
            }
            else if(Helper.CheckAbort("AsyncHTTP.DownloadCompleted")) {
                _IsStopping = true;
                _ErrType = TYPE_ERROR.Cancel;
            }
            else if(e.Error != null) {
                _ErrType = TYPE_ERROR.Fatal;
                _LastError = e.Error.Message;

                if(_LastError.Contains("has been cancelled")) {
                    _LastError = "err_WC_cancelled";
                }
                else if(_LastError.Contains("The remote name could not be resolved")) {
                    _LastError = "err_WC_nameNotResolved";
                }
                else if(_LastError.Contains("A connection attempt failed")) {
                    _LastError = "err_WC_connectAttemptFailed";
                }
                else if(_LastError.Contains("A retry operation took too long")) {
                    _LastError = "err_WC_retryOpTimedOut";
                }
                else if(_LastError.Contains("404 Not Found")) {
                    _LastError = "err_WC_404";
                    _ErrType = TYPE_ERROR.Next;
                }
                else if(_LastError.Contains("400 Bad Request")) {
                    _LastError = "err_WC_400";
                }
                else if(_LastError.Contains("401 Forbidden")) {
                    _LastError = "err_WC_401";
                }
                else if(_LastError.Contains("(404) Not Found")) {
                    _LastError = "err_WC_404";
                    _ErrType = TYPE_ERROR.Next;
                }
                else {
                    if(e.Error.InnerException != null) {
                        _LastError += " | " + e.Error.InnerException.Message;
                        Vars.IsErrorStopped = true;
                    }

                    _LastError += Helper.GetStackTrace(e.Error.StackTrace);
                }

                // Stopping makes the attempt's finally block report the error and clear the run
                // flags.
                if(_ErrType == TYPE_ERROR.Fatal) {
                    _IsStopping = true;
                }
            }

            _IsDownloadComplete = true;
        }
    }
}
