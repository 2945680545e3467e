// Stand-in for the EnterpriseDT FTP library (EnterpriseDT.Net.Ftp) over FluentFTP: the small
// types the program uses besides FTPConnection (file entries, event data, exceptions, modes).
using System;

namespace EnterpriseDT.Net.Ftp
{
    /// <summary>How the data connection is opened: the server connects back (ACTIVE) or the
    /// client connects to a port the server opens (PASV).</summary>
    public enum FTPConnectMode
    {
        ACTIVE,
        PASV
    }

    /// <summary>Local port range used for active-mode data connections.</summary>
    public class PortRange
    {
        public PortRange(int lowPort, int highPort)
        {
            LowPort = Math.Min(lowPort, highPort);
            HighPort = Math.Max(lowPort, highPort);
        }

        public int LowPort { get; }
        public int HighPort { get; }

        /// <summary>True when no real range is set (0..0), so any free local port is used.</summary>
        internal bool IsAny => HighPort <= 0;
    }

    /// <summary>One entry of a server directory listing.</summary>
    public class FTPFile
    {
        public FTPFile(string path, long size)
        {
            Path = path;
            Size = size;
        }

        /// <summary>Directory and name, as the listed directory was given plus "/" and the name.</summary>
        public string Path { get; }

        public long Size { get; }
    }

    /// <summary>Progress of a running transfer.</summary>
    public class BytesTransferredEventArgs : EventArgs
    {
        public BytesTransferredEventArgs(long byteCount, long resumeOffset)
        {
            ByteCount = byteCount;
            ResumeOffset = resumeOffset;
        }

        /// <summary>Bytes moved so far in this transfer.</summary>
        public long ByteCount { get; }

        /// <summary>Position the transfer started from (0 unless resumed).</summary>
        public long ResumeOffset { get; }
    }

    public delegate void BytesTransferredHandler(object sender, BytesTransferredEventArgs e);

    /// <summary>Outcome of a finished, failed or cancelled file transfer.</summary>
    public class FTPFileTransferEventArgs : EventArgs
    {
        public FTPFileTransferEventArgs(bool succeeded, bool cancelled)
        {
            Succeeded = succeeded;
            Cancel = cancelled;
        }

        /// <summary>True when the whole file arrived and the server confirmed it.</summary>
        public bool Succeeded { get; }

        /// <summary>True when the transfer was stopped by CancelTransfer or Close.</summary>
        public bool Cancel { get; }
    }

    public delegate void FTPFileTransferEventHandler(object sender, FTPFileTransferEventArgs e);

    /// <summary>An FTP failure. ReplyCode is the server's reply code, or -1 when there was no
    /// reply (lost connection, protocol trouble).</summary>
    public class FTPException : Exception
    {
        public FTPException(string message) : this(message, -1, null) { }

        public FTPException(string message, int replyCode) : this(message, replyCode, null) { }

        public FTPException(string message, int replyCode, Exception inner) : base(message, inner)
        {
            ReplyCode = replyCode;
        }

        public int ReplyCode { get; }
    }

    /// <summary>The control connection was closed or lost (reply 421, socket error, timeout).</summary>
    public class FTPConnectionClosedException : FTPException
    {
        public FTPConnectionClosedException(string message, int replyCode, Exception inner)
            : base(message, replyCode, inner) { }
    }

    /// <summary>A transfer ended because CancelTransfer (or Close) was called while it ran.</summary>
    public class FTPTransferCancelledException : FTPException
    {
        public FTPTransferCancelledException(string message) : base(message) { }
    }
}
