/*
 * Base class for download workers that fetch files over FTP or HTTP from a queue of FileObject
 * items. GetNextItem dequeues and parses the next item. When that item's customer differs from the
 * current one, it reloads the host, credentials and compression support for that customer.
 * PrepareDownload settles read-only conflicts on the form's thread and clears leftover local
 * files. After a transfer, ProcessDownload decompresses if needed, checks size and checksum, moves
 * the temp file into place and records it for the customer. PrepareDownload, ProcessDownload,
 * UpdateDownloadStats and CleanupLocalFiles all work on _fileObject, so it must hold the current
 * file before any of them is called.
 */
using EnterpriseDT.Net.Ftp;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Files;
using TalroVel.Sync.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace TalroVel.Sync.Net
{
    internal class AsyncBase
    {
        public enum ClassType
        {
            FTP,
            HTTP
        }

        public enum TYPE_ERROR
        {
            None,       // no error
            Fatal,      // fatal download error - cancel
            Retry,      // temporary error - retry
            Next,       // content error - retry next file
            Uncompressed,// Retry with uncompressed
            Cancel      // Retry cancelled
        }

        /// <summary>
        /// Outcome of each download step. OK lets the caller continue, and RetryNormal asks for the
        /// same file to be fetched again. Next gives up on this file and moves to the next one.
        /// Error is returned when the user aborts at the read-only prompt, or when the worker is
        /// stopping after an error.
        /// </summary>
        public enum ProcessDownloadResult
        {
            OK,
            RetryNormal,
            Next,
            Error
        }

        protected static readonly object _locker = new object();
        // Pieces of the debug log lines: start/end marker, class name, "." and method name.
        protected const string _DBG_START = "_DBG_START";
        protected const string _DBG_END = "_DBG_END";
        protected const string _PERIOD = ".";
        /// <summary>
        /// This is only a default. The constructor replaces it with the ClassType name and then
        /// compares it with StrRes.CLASS_FTP and StrRes.CLASS_WEBCLIENT to pick the transport
        /// set-up.
        /// </summary>
        protected readonly string _className = StrRes.CLASS_WEBCLIENT;
        protected readonly ClassType _classType = ClassType.HTTP;

        // class variables
        protected Queue<FileObject> _fileQueue = new Queue<FileObject>();

        protected string _host = "";
        protected string _user = "";
        protected string _pass = "";

        protected string _lastError = "";
        /// <summary>
        /// Stays -1 until the worker is given a number. It prefixes log lines and indexes
        /// Vars.listAsyncFilesizeTransferred in UpdateDownloadStats, so it must be a valid slot
        /// before that call.
        /// </summary>
        protected int _threadNr = -1;
        /// <summary>
        /// Label of the stage the worker is in; each stage and each failure path overwrites it.
        /// </summary>
        protected string _step = "RequestingFile";

        protected FileObject _fileObject;

        protected FileGZip _fileGZip;
        protected CustomerInfo _customerInfo;

        /// <summary>
        /// Both support flags stay true until AssignCustomerConnectionDetails sets them from the
        /// current customer.
        /// </summary>
        protected bool _supportsNormalFiles = true;
        protected bool _supportsCompressedFiles = true;

        protected TYPE_ERROR _errType;

        /// <summary>
        /// Passed to FTPConnection.Timeout in ftp_connect; the constructor replaces this default
        /// with its argument.
        /// </summary>
        protected readonly int _ftpTimeout = 20000;
        protected readonly WebClient _webClient = new WebClient();
        /// <summary>
        /// Holds what the caller asked for. _doCompressed is this value ANDed with the customer's
        /// support for compressed files, and it is recomputed each time the customer changes.
        /// </summary>
        protected readonly bool _requestCompressed;
        protected bool _doCompressed;
        protected long _fileSizeOriginal;
        /// <summary>
        /// In the compressed branch of UpdateDownloadStats, this value rather than _fileObject.Size
        /// is counted as the transferred size.
        /// </summary>
        protected long _fileSizeCurrent;

        protected bool _isSuccess = false;
        protected bool _isRunning = false;
        protected bool _isStopping = false;
        protected bool _isDownloadComplete = false;
        /// <summary>
        /// ProcessDownload relies on this, not on its isCompressed argument, to decide whether the
        /// file in LocalCompressed really is an archive.
        /// </summary>
        protected bool _wasDownloadCompressed = false;

        /// <summary>
        /// Created by the constructor only on the FTP path. AssignCustomerConnectionDetails touches
        /// it only when _classType is FTP.
        /// </summary>
        protected FTPConnection _ftp = null;

        public bool FinishedWithErrors { get; protected set; }

        public bool Running
        {
            get { return _isRunning; }
        }

        public bool Success
        {
            get { return _isSuccess; }
        }

        public string LastError
        {
            get { return _lastError; }
        }

        public bool DoCompressed
        {
            get { return _doCompressed; }
        }


        /// <summary>
        /// Sets up one worker: it records the transport, keeps a reference to the caller's queue
        /// and prepares either an FTPConnection or the WebClient. Because Queue is a reference
        /// type, dequeues made here also empty the caller's queue. The HTTP branch changes
        /// ServicePointManager settings, which are static and apply to every connection in the
        /// process, not just this worker.
        /// </summary>
        public AsyncBase(Queue<FileObject> queue, int ftp_timeout, bool requestCompressed, ClassType classType)
        {
            _classType = classType;
            _className = _classType.ToString();
            Vars.Log.Append(nameof(AsyncBase) + "." + MethodBase.GetCurrentMethod().Name);
            Vars.Log.Append("fileQueue.Count={0} requestCompressed={1}", queue.Count,
                       requestCompressed.ToString());

            _fileQueue = queue;

            _ftpTimeout = ftp_timeout;

            _fileGZip = new FileGZip(StrRes.ENCODING_GZip);

            _host = string.Empty;
            _user = string.Empty;
            _pass = string.Empty;

            _requestCompressed = requestCompressed;

            // Both support flags are still true here, so this equals requestCompressed until a
            // customer's limits are applied.
            _doCompressed = _supportsCompressedFiles && _requestCompressed;

            _isSuccess = false;
            _isRunning = false;
            _threadNr = -1;
            FinishedWithErrors = false;

            if (_className == StrRes.CLASS_FTP)
            {
                _ftp = new FTPConnection();
            }
            else if (_className == StrRes.CLASS_WEBCLIENT)
            {
                // Tells the server which encodings the client accepts, so it may send a compressed
                // body.
                _webClient.Headers.Add(HttpRequestHeader.AcceptEncoding, StrRes.ENCODINGS_SUPPORTED);
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // NoCacheNoStore makes each request go to the server and keeps responses out of
                // the local cache.
                HttpRequestCachePolicy policy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                _webClient.CachePolicy = policy;
                ServicePointManager.DnsRefreshTimeout = 0;
            }
            Vars.Log.Append("{0}.FINISHED", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Post-processing after a transfer, run in a fixed order: decompress (or treat the file as
        /// plain), check size, check hash, move into place, register. Each step returns early with
        /// its own result, so a later step only sees a temp file that passed the earlier ones. When
        /// a compressed download was asked for but _wasDownloadCompressed is false, the received
        /// file is just moved to the temp path and checked as it is. Registration uses
        /// _customerInfo, which GetNextItem only leaves set when it returns an item.
        /// </summary>
        protected ProcessDownloadResult ProcessDownload(bool isCompressed, bool resumeDownload = false)
        {
            ProcessDownloadResult ret = ProcessDownloadResult.OK;
            // A stop with a recorded error skips all checks; a stop without an error still runs
            // them.
            if (_isStopping == true && _lastError.Length > 0)
            {
                return ProcessDownloadResult.Error;
            }

            if (isCompressed)
            {
                if (!_wasDownloadCompressed)
                {
                    _step = "FileWasNotAnArchive";
                    _fileObject.MoveLocalCompressedToLocalTemp();
                    isCompressed = false;
                }
                else if ((_wasDownloadCompressed && _fileObject.RemoteFullFile.Length > 0))
                {
                    ret = DecompressDownloadedFile();
                    if (ret != ProcessDownloadResult.OK)
                    {
                        return ret;
                    }
                }

            }
            // Затем проверка размера загруженного файла (после разархивирования)
            ret = CheckDownloadedFilesize();
            if (ret != ProcessDownloadResult.OK) { return ret; }

            // And the hash as well, unless checksums are not forced and its not a resume process
            ret = CheckChecksum(resumeDownload);
            if (ret != ProcessDownloadResult.OK) { return ret; }

            // and move the file to target path
            ret = ReplaceOldLocalFile();
            if (ret != ProcessDownloadResult.OK) { return ret; }

            // Иначе - все окей, большой финиш. Осталось сложить информацию о загрузке
            Vars.CReg[_customerInfo.CustomerId].AddFile(_fileObject.SeriesId, _fileObject);
            return ProcessDownloadResult.OK;
        }

        /// <summary>
        /// Calls MoveLocalTemp until it succeeds, sleeping one second between failures. After the
        /// first ten failures i counts 1 to 10, each followed by a sleep; the eleventh failure
        /// makes i 11 and throws. That gives 11 attempts over about 10 seconds. A missing temp file
        /// ends the loop with RetryNormal instead of an exception.
        /// </summary>
        private ProcessDownloadResult ReplaceOldLocalFile()
        {
            int i = 0;
            while (!_fileObject.MoveLocalTemp())
            {
                if (!IOHelper.FileExists(_fileObject.LocalTempFile))
                {
                    // temp file is gone, retry the download
                    return ProcessDownloadResult.RetryNormal;
                }

                i++;
                if (i > 10)
                {
                    // The message depends on whether the target exists. If it does, the file is
                    // taken to be in use; if not, a full drive is assumed.
                    if (IOHelper.FileExists(_fileObject.LocalFullFile))
                    {
                        throw new Exception("Datei kann nicht ersetzt werden (ist sie in Benutzung?)");
                    }
                    else
                    {
                        throw new Exception("Dateien können nicht verschoben werden (Laufwerk voll?)");
                    }
                }
                // Uses the class's own Sleep, which pumps messages only on the window's thread or
                // in CLI mode.
                Sleep(1000);
            }
            return ProcessDownloadResult.OK;
        }

        /// <summary>
        /// Hashes the temp file and compares the result with _fileObject.Hash. The check is skipped
        /// when there is no hash, or when checksums are not forced and this is not a resumed
        /// download. On a mismatch, the temp file is deleted and FinishedWithErrors is set. A
        /// decompressed file then gets RetryNormal. A plain download sets _lastError, writes the
        /// user log and returns Next.
        /// </summary>
        private ProcessDownloadResult CheckChecksum(bool resumeDownload)
        {
            if ((Vars.ForceChecksums == false && !resumeDownload) || _fileObject.Hash == string.Empty)
            {
                return ProcessDownloadResult.OK;
            }

            if (FileHash.ComputeFileHash(_fileObject.LocalTempFile) != _fileObject.Hash)
            {
                _step = (_wasDownloadCompressed ? "RedownloadingUncompressed" : "RedownloadingCompressed");
                _fileObject.DeleteLocalTemp();

                Vars.Log.Append("Снятая контрольная сумма не совпадает с " +
                                (_wasDownloadCompressed ? "распакованным " : "скачанным ") +
                                "файлом файла с удаленного сервера: " + _fileObject.Name + " => Попытка перезагрузки!");

                FinishedWithErrors = true;
                if (_wasDownloadCompressed)
                {
                    return ProcessDownloadResult.RetryNormal;
                }
                else
                {
                    _lastError = "Снятая контрольная сумма не совпадает с файлом на сервере!";
                    WriteLog(Vars.Lang.GetString(StrRes.ERROR_FILE_TRANSFER, _fileObject.Folder, _fileObject.FileName)
                        + Vars.Lang.GetStringIf(StrRes.ERROR_TRYING_DOWNLOAD_FROM_BACKUP, true, " ")
                        + Vars.Lang.GetStringIf(StrRes.ERROR_FROM_BACKUP, !Vars.ForceMasterServer, " "), true);
                    Vars.Log.Append(_lastError + " Файл: " + _fileObject.LocalFullFile);
                    return ProcessDownloadResult.Next;
                }
            }

            return ProcessDownloadResult.OK;
        }

        /// <summary>
        /// Works like CheckChecksum. A size mismatch deletes the temp file, then returns
        /// RetryNormal if the file came from an archive. Otherwise it sets _lastError, writes a
        /// user log entry and returns Next. Unlike CheckChecksum, it leaves FinishedWithErrors
        /// unchanged. The size is read from the temp file, which is the decompressed result when an
        /// archive was received.
        /// </summary>
        private ProcessDownloadResult CheckDownloadedFilesize()
        {
            if (FileGZip.FileSize(_fileObject.LocalTempFile) != _fileObject.Size)
            {
                _step = "FilesizeAbort";
                _fileObject.DeleteLocalTemp();

                Vars.Log.Append("Снятый размер файла не совпадает с " +
                                (_wasDownloadCompressed ? "распакованным " : "скачанным ") +
                                "файлом файла на удаленном сервере: " + _fileObject.Name + " => Попытка перезагрузки!");

                if (_wasDownloadCompressed)
                {
                    return ProcessDownloadResult.RetryNormal;
                }
                else
                {
                    _lastError = "Размер файла не совпадает с файлом на сервере!";
                    WriteLog(Vars.Lang.GetString(StrRes.ERROR_FILE_TRANSFER, _fileObject.Folder, _fileObject.FileName)
                        + Vars.Lang.GetStringIf(StrRes.ERROR_TRYING_DOWNLOAD_FROM_BACKUP, true, " ")
                        + Vars.Lang.GetStringIf(StrRes.ERROR_FROM_BACKUP, !Vars.ForceMasterServer, " "), true);
                    Vars.Log.Append(_lastError + " Файл: " + _fileObject.LocalFullFile);

                    return ProcessDownloadResult.Next;
                }
            }
            return ProcessDownloadResult.OK;
        }

        /// <summary>
        /// Unpacks LocalCompressed into LocalTempFile. On failure, both files are deleted and
        /// RetryNormal is returned so the file is fetched again. On success, only the archive is
        /// deleted, and the temp file is left for the size and hash checks. A failed delete is only
        /// logged.
        /// </summary>
        private ProcessDownloadResult DecompressDownloadedFile()
        {
            _step = "DecompressingFile";
            if (!_fileGZip.Decompress(_fileObject.LocalCompressed, _fileObject.LocalTempFile))
            {
                _step = "DecompressionFailed";
                if (!_fileObject.DeleteLocalCompressed())
                {
                    Vars.Log.Append(_threadNr.ToString() + ": " + "Нельзя стереть локальный временный сжатый файл: " + _fileObject.LocalCompressed);
                }

                if (!_fileObject.DeleteLocalTemp())
                {
                    Vars.Log.Append(_threadNr.ToString() + ": " + "Нельзя стереть локальный временный файл: " + _fileObject.LocalTempFile);
                }

                return ProcessDownloadResult.RetryNormal;
            }
            else
            {
                _step = "DecompressionFinished";
                // Удаление временного типизированного файла
                if (!_fileObject.DeleteLocalCompressed())
                {
                    Vars.Log.Append(_threadNr.ToString() + ": " + "Нельзя стереть локальный временный сжатый файл: " + _fileObject.LocalCompressed);
                }
                return ProcessDownloadResult.OK;
            }
        }

        protected ProcessDownloadResult PrepareDownload()
        {
            // NetHelper.CheckReadOnly may show a dialog, so it is run on the form's thread through
            // Invoke, and the worker blocks until it returns.
            NetHelper.CheckReadOnlyResult checkReadOnlyResult = (NetHelper.CheckReadOnlyResult)Vars.frmSync.Invoke((Func<NetHelper.CheckReadOnlyResult>)(() => NetHelper.CheckReadOnly(_fileObject, _threadNr, NetHelper.DialogType.Overwrite)));
            switch (checkReadOnlyResult)
            {
                // Abort and SkipError mark the run as finished with errors; Keep skips the file
                // without doing so.
                case NetHelper.CheckReadOnlyResult.Abort:
                {
                    FinishedWithErrors = true;
                    return ProcessDownloadResult.Error;
                }

                case NetHelper.CheckReadOnlyResult.SkipError:
                {
                    FinishedWithErrors = true;
                    return ProcessDownloadResult.Next;
                }

                case NetHelper.CheckReadOnlyResult.Keep:
                {
                    return ProcessDownloadResult.Next;
                }

                // This is the Overwrite case. Leftover archive and temp files from earlier runs
                // are made writable, and the archive is deleted. The temp file is not deleted
                // here.
                default:
                {
                    if (IOHelper.FileIsReadOnly(_fileObject.LocalCompressed))
                    {
                        IOHelper.FileResetReadOnly(_fileObject.LocalCompressed);
                    }

                    if (IOHelper.FileIsReadOnly(_fileObject.LocalTempFile))
                    {
                        IOHelper.FileResetReadOnly(_fileObject.LocalTempFile);
                    }

                    _step = "DeleteArchive";
                    if (!_fileObject.DeleteLocalCompressed())
                    {
                        Vars.Log.Append(_threadNr.ToString() + ": " + "Нельзя стереть локальный сжатый файл: " + _fileObject.LocalCompressed);
                    }
                    return ProcessDownloadResult.OK;
                }
            }
        }

        /// <summary>
        /// Logs the transfer rate and adds one finished file to the global counters. The compressed
        /// branch applies only when compressed files are supported, were requested and a remote
        /// file name is set. In that branch the transferred total gets _fileSizeCurrent, while the
        /// unpacked total gets _fileObject.Size. Otherwise both totals get _fileObject.Size.
        /// </summary>
        protected void UpdateDownloadStats(bool bDoCompressed, string sRemoteFile, TimeSpan tsDuration)
        {
            if (_supportsCompressedFiles && bDoCompressed && sRemoteFile.Length > 0)
            {
                // Rates divide by the duration in seconds, with 0 s treated as 1 s. For example,
                // 10,000,000 bytes in 4 s gives 2,500,000 bytes per second.
                Vars.Log.Append("Thrd: {0}, Orig Filesize: {1:s} = {2:#0.000} sec/Trans UnZIP {3:s} / sec. Zipped {4:s} Filesize",
                           _threadNr, TalroVel.Sync.Utils.Helper.FormatFilesize(_fileObject.Size), tsDuration.TotalSeconds,
                           TalroVel.Sync.Utils.Helper.FormatFilesize((long)(_fileObject.Size / (tsDuration.TotalSeconds > 0 ? tsDuration.TotalSeconds : 1))),
                           TalroVel.Sync.Utils.Helper.FormatFilesize((long)(_fileSizeCurrent / (tsDuration.TotalSeconds > 0 ? tsDuration.TotalSeconds : 1))),
                           TalroVel.Sync.Utils.Helper.FormatFilesize(_fileSizeCurrent));

                // global statistics

                // Как только файл загружен полностью - сбрасываем значение в 0
                Vars.NumFilesTransferred++;
                Vars.listAsyncFilesizeTransferred[_threadNr] = 0;
                Vars.Transferred += _fileSizeCurrent;
                Vars.TransUnzip += _fileObject.Size;

                Vars.listTransferredSeriesSize[_fileObject.SeriesId] += _fileObject.Size;
                Vars.listTransferredSeriesSizeZ[_fileObject.SeriesId] += _fileSizeCurrent;
            }
            else
            {
                Vars.Log.Append("Thrd: {0}, Orig Filesize: {1:s} = {2:#0.000} sec/Trans UnZIP {3:s} / sec.",
                                  _threadNr,
                                  TalroVel.Sync.Utils.Helper.FormatFilesize(_fileObject.Size),
                                  tsDuration.TotalSeconds,
                                  TalroVel.Sync.Utils.Helper.FormatFilesize((long)(_fileObject.Size / (tsDuration.TotalSeconds > 0 ? tsDuration.TotalSeconds : 1))));

                // global statistics

                // Как только файл загружен полностью - сбрасываем значение в 0
                Vars.NumFilesTransferred++;
                Vars.listAsyncFilesizeTransferred[_threadNr] = 0;
                Vars.Transferred += _fileObject.Size;
                Vars.TransUnzip += _fileObject.Size;

                Vars.listTransferredSeriesSize[_fileObject.SeriesId] += _fileObject.Size;
                Vars.listTransferredSeriesSizeZ[_fileObject.SeriesId] += _fileObject.Size;
            }
        }

        /// Удаление ненужных временных подкачиваемых файлов
        protected void CleanupLocalFiles(bool unsetFileObject = true)
        {
            // Nothing happens when no item is set. Failed deletes are only logged. With
            // unsetFileObject true, _fileObject becomes null, so methods that use it need a new
            // item first; with false, the item stays set.
            if (_fileObject != null)
            {
                if (!_fileObject.DeleteLocalCompressed())
                {
                    Vars.Log.Append("Поток №{0}: Нельзя стереть локальный файл: {1}", _threadNr, _fileObject.LocalCompressed);
                }

                if (!_fileObject.DeleteLocalTemp())
                {
                    Vars.Log.Append("Поток №{0}: Нельзя стереть локальный файл: {1}", _threadNr, _fileObject.LocalTempFile);
                }

                if (unsetFileObject)
                {
                    _fileObject = null;
                }
            }
        }

        /// <summary>
        /// Common routine, used by derived classes to get next file to download
        /// Returns null to tell the calling class to shut the thread.
        /// </summary>
        protected FileObject GetNextItem(bool bResumeDownload)
        {
            FileObject fileObject = null;

            /// Проверка очереди на пустоту
            if (_fileQueue.Count == 0)
            {
                Vars.Log.Append("Очередь пуста - больше файлов нема!");
                return null;
            }

            // достаем объект - структуру из очереди. Если очередь пуста - заканчиваем
            FileObject file = _fileQueue.Dequeue();
            if (file == null)
            {
                Vars.Log.Append("Очередь пуста - больше файлов нема!");
                return null;
            }
            // ParseFileObject receives the queue by ref, along with the thread number and the
            // resume flag.
            fileObject = Helper.ParseFileObject(file, _threadNr, ref _fileQueue, true, bResumeDownload);
            // The customer is switched only when the item names one that differs, ignoring case,
            // from the current customer. An item with an empty customer keeps the previous
            // customer's connection.
            if (fileObject.Customer.Length > 0)
            {
                if (_customerInfo == null || !fileObject.Customer.Equals(_customerInfo.Customer, StringComparison.OrdinalIgnoreCase))
                {
                    _customerInfo = Helper.GetCustomerInfoByCustomer(fileObject.Customer);
                    AssignCustomerConnectionDetails();
                }
            }

            // Null is returned both for an exhausted queue and here. This case also sets
            // _lastError and Vars.IsErrorStopped, which tell the two apart. The dequeued item is
            // not put back.
            if (_customerInfo == null)
            {
                Vars.Log.Append("Не найден клиент [" + fileObject.Customer + "]");
                WriteLog(Vars.Lang.GetString(StrRes.ERROR_CUSTOMER_NOT_FOUND, fileObject.Customer)
                    + Vars.Lang.GetStringIf(StrRes.TO_ADD_CUSTOMER_CALL_SUPPORT, true, " ", "из меню:"), true);
                _lastError = Vars.Lang.GetString(StrRes.ERROR_CUSTOMER_NOT_FOUND, fileObject.Customer)
                    + Vars.Lang.GetStringIf(StrRes.TO_ADD_CUSTOMER_CALL_SUPPORT, true, " ", "из меню:");
                Vars.IsErrorStopped = true;
                return null;
            }
            else
            {
                return fileObject;
            }
        }

        /// <summary>
        /// Loads host, credentials and compression support for _customerInfo. An open FTP
        /// connection is closed first, so the next ftp_connect uses the new details. With a null
        /// customer, the credentials are cleared and only uncompressed files are allowed.
        /// </summary>
        private void AssignCustomerConnectionDetails()
        {
            if (_classType == ClassType.FTP)
            {
                if (_ftp.IsConnected)
                {
                    ftp_close();
                }
            }

            if (_customerInfo == null)
            {
                _host = string.Empty;
                _user = string.Empty;
                _pass = string.Empty;
                _supportsCompressedFiles = false;
                _supportsNormalFiles = true;
                _doCompressed = false;
            }
            else
            {
                // Must come before SetHost, which picks the compressed or plain URL prefix from
                // CompressionType.
                _fileGZip.CompressionType = _customerInfo.CompressionType;
                if (_classType == ClassType.FTP)
                {
                    _host = _customerInfo.GetHost(Vars.ForceMasterServer);
                    _user = _customerInfo.GetUser(Vars.ForceMasterServer);
                    _pass = _customerInfo.FTP_Pass;
                    // For FTP, compressed files are possible only with GZip. Forcing the master
                    // server treats both kinds of file as supported.
                    if (_fileGZip.CompressionType == StrRes.ENCODING_GZip)
                    {
                        _supportsCompressedFiles = Vars.ForceMasterServer ? true : _customerInfo.CanFTPCompressed;
                        _supportsNormalFiles = Vars.ForceMasterServer ? true : _customerInfo.CanFTPUncompressed;
                    }
                    else
                    {
                        _supportsCompressedFiles = false;
                        _supportsNormalFiles = true;
                    }
                }
                else if (_classType == ClassType.HTTP)
                {
                    SetHost(_customerInfo.GetHost(Vars.ForceMasterServer));
                    _supportsCompressedFiles = Vars.ForceMasterServer ? true : _customerInfo.CanHTTPCompressed;
                    _supportsNormalFiles = Vars.ForceMasterServer ? true : _customerInfo.CanHTTPUncompressed;
                }
                // Example: a customer that supports compressed files, with nothing requested,
                // gives false. A request to a customer without that support also gives false.
                _doCompressed = _supportsCompressedFiles && _requestCompressed;
            }
        }

        // simply close ftp connection
        protected void ftp_close()
        {
            // Errors while closing are swallowed, so a broken connection does not interrupt a
            // customer switch.
            try
            {
                _ftp.Close();
            }
            catch
            {
            }
        }

        // connect to ftp
        protected bool ftp_connect(bool bShowErrorMessage)
        {
            // Configures and connects only when not connected. An existing connection is reused
            // without reapplying these settings. The method returns IsConnected.
            _lastError = string.Empty;
            if (!_ftp.IsConnected)
            {
                _ftp.ServerAddress = _host;
                _ftp.UserName = _user;
                _ftp.Password = _pass;
                _ftp.ServerDirectory = "/";
                // FTP commands, including file names, are sent in Windows-1252.
                _ftp.CommandEncoding = Encoding.GetEncoding("windows-1252");
                _ftp.Timeout = _ftpTimeout;

                // Active mode uses the configured local port range for data connections. Passive
                // mode lets the library substitute the server's reported passive address.
                if (Vars.UseFTP_Active)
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
                    Vars.Log.Append(_threadNr.ToString() + ":" + "Connecting to: " + _ftp.ServerAddress);
                    _ftp.Connect();
                    Vars.Log.Append(_threadNr.ToString() + ":" + "Connection ok.");
                }
                catch (FTPConnectionClosedException x)
                {
                    // Each catch records _lastError, logs the error, tells the user, closes the
                    // connection quietly and returns false.
                    _lastError = _threadNr.ToString() + ": " + x.Message;
                    Vars.Log.AppendError(_threadNr.ToString() + ": " + "Connection Closed: ", _lastError);
                    WriteLog(Vars.Lang.GetString(StrRes.ERROR_FTP_CONNECTION_CLOSED) + " Original-Message: " + x.Message, true);

                    try { if (_ftp.IsConnected) { _ftp.Close(); } } catch { }

                    return false;
                }
                catch (FTPException x)
                {
                    _lastError = _threadNr.ToString() + ": " + x.ReplyCode.ToString() + " Original-Message: " + x.Message;
                    Vars.Log.AppendError(_threadNr.ToString() + ": " + "FTPException: ", _lastError);
                    WriteLog(Vars.Lang.GetString(StrRes.ERROR_FTP_CONNECTION_CLOSED) + " FTPException Original[Code:" + x.ReplyCode.ToString() + "] Msg:" + x.Message, true);

                    try { if (_ftp.IsConnected) { _ftp.Close(); } } catch { }

                    return false;
                }
                catch (Exception x)
                {
                    _lastError = _threadNr.ToString() + ": " + x.Message;
                    Vars.Log.AppendError(_threadNr.ToString() + ": " + "Exception: ", _lastError + " Stack: " + (_threadNr > 1 ? "MT" : string.Empty));
                    // Only thread 1 shows the normal message; other threads get the
                    // ERROR_FTP_CONNECTION_CLOSED_MT_SILENT text.
                    if (_threadNr == 1)
                    {
                        WriteLog(Vars.Lang.GetString(StrRes.ERROR_FTP_CONNECTION_CLOSED) + " Original-Message: " + x.Message, true);
                    }
                    else
                    {
                        WriteLog(Vars.Lang.GetString(StrRes.ERROR_FTP_CONNECTION_CLOSED_MT_SILENT) + " Original-Message: " + x.Message, true);
                    }

                    try { if (_ftp.IsConnected) { _ftp.Close(); } } catch { }

                    return false;
                }
            }
            return _ftp.IsConnected;
        }

        /// <summary>
        /// Форматируем адрес сервера:
        /// убираем из него протокол и добавляем префикс и суффикс
        /// </summary>
        protected void SetHost(string host)
        {
            // Builds the HTTP base address. An empty host falls back to Vars.FTP_Master_Host, and
            // the text is lowercased. Everything up to and including "://" is removed when the
            // host starts with the HTTP or FTP prefix. Then the compressed or plain scheme prefix
            // is chosen from _fileGZip.CompressionType, the staging suffix is added when
            // Vars.UseStaging is set, and HTTP_URL_SUFFIX is appended.
            _host = host;
            if (_host.Length == 0) { _host = Vars.FTP_Master_Host; }

            _host = _host.ToLowerInvariant();

            // Далее - избавляемся от "http://" в любом случае  - и FTP, и HTTP
            if (_host.StartsWith(StrRes.PROTOCOL_HTTP) || _host.StartsWith(StrRes.PROTOCOL_FTP))
            {
                _host = _host.Substring(_host.IndexOf("://") + 3);
            }

            _host = (_fileGZip.CompressionType == StrRes.ENCODING_GZip ? StrRes.PROTOCOL_SYNCNET_COMPRESSED + _host : StrRes.PROTOCOL_SYNCNET + _host) + (Vars.UseStaging ? StrRes.STAGING_SUFFIX : string.Empty) + StrRes.HTTP_URL_SUFFIX;
        }

        protected void WriteLog(string sText, bool bError)
        {
            // Tags user log entries with this worker's thread number.
            TalroVel.Sync.Utils.Helper.WriteAsyncLog(_threadNr, sText, bError);
        }

        /// <summary>
        /// Waits in steps of up to 100 ms and pumps Windows messages between them, so the form
        /// keeps responding; only on the window's thread, as the download threads must not pump
        /// its messages. The wait can go past msec by up to one step.
        /// </summary>
        protected void Sleep(int msec)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Example: msec 250 gives three 100 ms sleeps, about 300 ms in all; msec 0 gives one
            // Sleep(0) and then returns.
            int step = Math.Min(100, msec);
            do
            {
                Thread.Sleep(step);
                // Also pumps messages in CLI mode, whatever the calling thread.
                if (Helper.IsCLI() || !Vars.frmSync.InvokeRequired) Application.DoEvents();
            }
            while (sw.ElapsedMilliseconds < msec);
        }
    }
}
