// Stand-in for the EnterpriseDT FTP library (EnterpriseDT.Net.Ftp) over FluentFTP: FTPConnection
// keeps the settings the program sets and hands connecting, listing and downloading to FluentFTP's
// FtpClient, turning FluentFTP's progress reports and errors into this library's events and
// exceptions.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FluentFTP;
using FluentFTP.Exceptions;

namespace EnterpriseDT.Net.Ftp
{
    public class FTPConnection : IDisposable
    {
        // With SynchronizePassiveConnections set, only one connection of the process at a time
        // opens a passive data connection; the gate is held from the start of a download until
        // its first bytes arrive (or until a listing ends).
        private static readonly SemaphoreSlim PassiveGate = new SemaphoreSlim(1, 1);

        private readonly object _sync = new object();
        private FtpClient _client;
        private Thread _busyThread;          // thread inside a listing or download, or null
        private volatile bool _cancel;       // set by CancelTransfer/Close, checked per chunk
        private bool _closePending;          // Close called from inside an event handler
        private bool _closeAbrupt;
        private string _serverDirectory = "";

        public string ServerAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>Encoding of commands and file names on the control connection.</summary>
        public Encoding CommandEncoding { get; set; }

        /// <summary>Timeout in milliseconds for connecting and for reading replies and data;
        /// 0 keeps FluentFTP's defaults.</summary>
        public int Timeout { get; set; }

        public FTPConnectMode ConnectMode { get; set; } = FTPConnectMode.PASV;

        /// <summary>Local ports offered to the server in active mode.</summary>
        public PortRange ActivePortRange { get; set; }

        /// <summary>Open passive data connections one at a time across all connections.</summary>
        public bool SynchronizePassiveConnections { get; set; }

        /// <summary>In passive mode, ignore the address in the PASV reply and connect to the
        /// control connection's server address.</summary>
        public bool AutoPassiveIPSubstitution { get; set; } = true;

        /// <summary>Working directory; set after login, or at once when already connected.</summary>
        public string ServerDirectory
        {
            get { return _serverDirectory; }
            set
            {
                _serverDirectory = value ?? "";
                FtpClient c = _client;
                if (c != null && c.IsConnected && _serverDirectory.Length > 0)
                {
                    try { c.SetWorkingDirectory(_serverDirectory); }
                    catch (Exception ex) { throw Translate(ex); }
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                FtpClient c = _client;
                return c != null && c.IsConnected;
            }
        }

        /// <summary>Raised on the downloading thread after each chunk that arrives.</summary>
        public event BytesTransferredHandler BytesTransferred;

        /// <summary>Raised when DownloadFile ends, whether it succeeded, failed or was cancelled.</summary>
        public event FTPFileTransferEventHandler Downloaded;

        public void Connect()
        {
            if (IsConnected)
                throw new FTPException("Already connected to " + ServerAddress);
            if (string.IsNullOrEmpty(ServerAddress))
                throw new FTPException("No server address set");
            Close(true); // drop a dead client left from a lost connection

            var client = new FtpClient(ServerAddress, UserName ?? "", Password ?? "");
            if (CommandEncoding != null)
                client.Encoding = CommandEncoding;
            if (Timeout > 0)
            {
                client.Config.ConnectTimeout = Timeout;
                client.Config.ReadTimeout = Timeout;
                client.Config.DataConnectionConnectTimeout = Timeout;
                client.Config.DataConnectionReadTimeout = Timeout;
            }
            if (ConnectMode == FTPConnectMode.ACTIVE)
            {
                // EPRT, falling back to PORT; the server connects to a listener on one of our ports.
                client.Config.DataConnectionType = FtpDataConnectionType.AutoActive;
                PortRange r = ActivePortRange;
                if (r != null && !r.IsAny)
                    client.Config.ActivePorts = Enumerable.Range(Math.Max(1, r.LowPort), r.HighPort - Math.Max(1, r.LowPort) + 1).ToList();
            }
            else
            {
                // PASVEX sends PASV but connects to the control connection's address (the IP
                // substitution); FluentFTP uses EPSV instead on IPv6.
                client.Config.DataConnectionType = AutoPassiveIPSubstitution
                    ? FtpDataConnectionType.PASVEX
                    : FtpDataConnectionType.PASV;
            }

            try
            {
                client.Connect();
                if (_serverDirectory.Length > 0)
                    client.SetWorkingDirectory(_serverDirectory);
            }
            catch (Exception ex)
            {
                Shut(client, true);
                throw Translate(ex);
            }
            lock (_sync)
            {
                _client = client;
                _closePending = false;
                _closeAbrupt = false;
            }
        }

        public void Close()
        {
            Close(false);
        }

        /// <summary>Closes the connection; abruptClose skips the QUIT command. Called from an
        /// event handler during a transfer, it cancels the transfer and closes once it unwinds.</summary>
        public void Close(bool abruptClose)
        {
            FtpClient c;
            lock (_sync)
            {
                c = _client;
                if (c == null)
                    return;
                if (_busyThread != null)
                {
                    _cancel = true;
                    if (_busyThread == Thread.CurrentThread)
                    {
                        _closePending = true;
                        _closeAbrupt |= abruptClose;
                        return;
                    }
                    // Another thread is using the control connection: no QUIT on top of it.
                    abruptClose = true;
                }
                _client = null;
            }
            Shut(c, abruptClose);
        }

        /// <summary>Asks the running transfer to stop; it ends with FTPTransferCancelledException
        /// when the next chunk arrives.</summary>
        public void CancelTransfer()
        {
            _cancel = true;
        }

        public bool DirectoryExists(string remoteDirectory)
        {
            FtpClient c = RequireClient();
            try
            {
                return c.DirectoryExists(remoteDirectory);
            }
            catch (Exception ex)
            {
                throw Translate(ex);
            }
        }

        /// <summary>Lists a server directory; each FTPFile.Path is the directory plus the name.</summary>
        public FTPFile[] GetFileInfos(string directory)
        {
            FtpClient c = BeginOperation();
            bool gateHeld = false;
            try
            {
                gateHeld = EnterPassiveGate();
                FtpListItem[] items = c.GetListing(directory);
                string prefix = string.IsNullOrEmpty(directory) ? "" : directory.TrimEnd('/') + "/";
                return items.Select(i => new FTPFile(prefix + i.Name, i.Size)).ToArray();
            }
            catch (Exception ex)
            {
                if (_cancel)
                    throw new FTPTransferCancelledException("Listing of " + directory + " cancelled");
                throw Translate(ex);
            }
            finally
            {
                if (gateHeld)
                    PassiveGate.Release();
                EndOperation();
            }
        }

        /// <summary>Downloads remoteFile into localPath (overwriting it), raising BytesTransferred
        /// as data arrives and Downloaded at the end.</summary>
        public void DownloadFile(string localPath, string remoteFile)
        {
            FtpClient c = BeginOperation();
            bool gateHeld = false;
            bool cancelled = false;
            Exception error = null;
            try
            {
                gateHeld = EnterPassiveGate();
                Action<FtpProgress> progress = p =>
                {
                    if (gateHeld)
                    {
                        gateHeld = false;
                        PassiveGate.Release();
                    }
                    if (_cancel)
                        throw new CancelSignal();
                    BytesTransferred?.Invoke(this, new BytesTransferredEventArgs(p.TransferredBytes, 0));
                    if (_cancel)
                        throw new CancelSignal();
                };
                FtpStatus status = c.DownloadFile(localPath, remoteFile, FtpLocalExists.Overwrite, FtpVerify.None, progress);
                if (status != FtpStatus.Success)
                {
                    if (_cancel)
                        throw new CancelSignal();
                    throw FailedTransfer(c, remoteFile);
                }
            }
            catch (Exception ex)
            {
                if (_cancel || IsCancelSignal(ex))
                {
                    cancelled = true;
                    error = new FTPTransferCancelledException("Download of " + remoteFile + " cancelled");
                }
                else
                {
                    error = Translate(ex);
                }
            }
            finally
            {
                if (gateHeld)
                    PassiveGate.Release();
                EndOperation();
            }

            Downloaded?.Invoke(this, new FTPFileTransferEventArgs(error == null, cancelled));
            if (error != null)
                throw error;
        }

        public void Dispose()
        {
            Close(false);
        }

        // ---- helpers ----

        /// <summary>Thrown out of the progress callback to stop FluentFTP's download loop.</summary>
        private sealed class CancelSignal : Exception
        {
            public CancelSignal() : base("Transfer cancelled") { }
        }

        private static bool IsCancelSignal(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
                if (e is CancelSignal)
                    return true;
            return false;
        }

        private FtpClient RequireClient()
        {
            FtpClient c = _client;
            if (c == null || !c.IsConnected)
                throw new FTPConnectionClosedException("Not connected to the server", -1, null);
            return c;
        }

        private FtpClient BeginOperation()
        {
            lock (_sync)
            {
                FtpClient c = RequireClient();
                if (_busyThread != null)
                    throw new FTPException("Another transfer is already running on this connection");
                _busyThread = Thread.CurrentThread;
                _cancel = false;
                return c;
            }
        }

        private void EndOperation()
        {
            FtpClient toClose = null;
            bool abrupt = false;
            lock (_sync)
            {
                _busyThread = null;
                if (_closePending)
                {
                    toClose = _client;
                    abrupt = _closeAbrupt;
                    _client = null;
                    _closePending = false;
                    _closeAbrupt = false;
                }
            }
            if (toClose != null)
                Shut(toClose, abrupt);
        }

        private bool EnterPassiveGate()
        {
            if (!SynchronizePassiveConnections || ConnectMode != FTPConnectMode.PASV)
                return false;
            while (!PassiveGate.Wait(100))
            {
                if (_cancel)
                    throw new CancelSignal();
            }
            return true;
        }

        private static void Shut(FtpClient c, bool abrupt)
        {
            try
            {
                c.Config.DisconnectWithQuit = !abrupt;
                c.Dispose();
            }
            catch
            {
                // closing: nothing more to do
            }
        }

        private static int ParseCode(string code)
        {
            return int.TryParse(code, out int n) ? n : -1;
        }

        /// <summary>DownloadFile reported failure without an exception (lost data connection,
        /// or a negative reply after the data).</summary>
        private static Exception FailedTransfer(FtpClient c, string remoteFile)
        {
            FtpReply reply = c.LastReply;
            int code = ParseCode(reply.Code);
            string text = "Download of " + remoteFile + " failed" + (reply.Message != null ? ": " + reply.Message : "");
            if (!c.IsConnected)
                return new FTPConnectionClosedException(text, code, null);
            return new FTPException(text, code >= 400 ? code : -1);
        }

        /// <summary>FluentFTP and socket errors to this library's exceptions; other errors (local
        /// file errors) pass unchanged.</summary>
        internal static Exception Translate(Exception ex)
        {
            switch (ex)
            {
                case FTPException _:
                    return ex;
                case FtpCommandException cmd:
                    {
                        int code = ParseCode(cmd.CompletionCode);
                        return code == 421
                            ? new FTPConnectionClosedException(cmd.Message, code, cmd)
                            : new FTPException(cmd.Message, code, cmd);
                    }
                case FtpMissingObjectException missing:
                    return missing.InnerException != null && Translate(missing.InnerException) is FTPException inner
                        ? inner
                        : new FTPException(missing.Message, 550, missing);
                case AggregateException agg when agg.InnerExceptions.Count > 0:
                    return Translate(agg.InnerExceptions[agg.InnerExceptions.Count - 1]);
                case FluentFTP.Exceptions.FtpException wrapper when wrapper.InnerException != null:
                    return Translate(wrapper.InnerException);
                case FluentFTP.Exceptions.FtpException plain:
                    return new FTPException(plain.Message, -1, plain);
                case SocketException _:
                case TimeoutException _:
                case IOException _ when ex.InnerException is SocketException:
                    return new FTPConnectionClosedException(ex.Message, -1, ex);
                default:
                    return ex;
            }
        }
    }
}
