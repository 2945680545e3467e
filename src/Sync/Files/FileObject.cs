/*
 * Holds one synced file's metadata: name, size, timestamp, checksum and optional customer, series
 * and download counter. It is built either by parsing a pipe-separated line or by copying a
 * SyncFile. Its properties map that record to a remote path under the series and to local paths
 * under the base folder that Vars.gInfo resolves, including temp and gzip variants. The ToString
 * methods serialize the record back to lines, with ToStringLocal reading size and time from the
 * file on disk so the two forms can be compared. The delete and move helpers swap a downloaded
 * temp file into place and report success as a bool.
 */
using System;
using System.IO;
using System.Threading;
using Sync.Utils;

namespace Sync.Files
{
    class FileObject
    {
        public string Name = "";
        public long Size = 0;
        /// <summary>
        /// Counted in units of Vars.FileTimeResolutionLocal ticks, not raw DateTime ticks; FileDate
        /// is this times that resolution.
        /// </summary>
        public long Timestamp = 0;

        public string SeriesName = "";
        public string Checksum = "";
        public string Customer = "";

        public DateTime FileDate = Vars.DATE_ZERO;

        public bool SkipFile = false;
        public string Error = "";
        public int DownloadCounter = 0;

        internal FileObject(string sFile)
        {
            ParseString(sFile);
        }

        internal FileObject(SyncFile syncFile)
        {
            // SyncFile carries no customer or series, so both stay empty and RemotePath starts
            // with two separators.
            this.Customer = "";
            this.Name = syncFile.Name.Trim();
            this.SeriesName = "";
            this.Size = syncFile.Size;
            this.Timestamp = syncFile.Timestamp;
            this.FileDate = syncFile.Date;
            this.Checksum = syncFile.Hash;
            this.DownloadCounter = 0;
        }

        /// <summary>
        /// Reads a line that may carry customer and series ahead of the name. Detection takes the
        /// first numeric field among indexes 1 to 3 as Size. "n|100|5" gives offset 0 with no
        /// customer or series. "s|n|100|5" gives offset 1, so the series is read and the customer
        /// index stays at -1. "c|s|n|100|5|abc|2" gives offset 2 and fills all seven fields.
        /// </summary>
        private void ParseString(string sFile)
        {
            int iCustomer = -2;
            int iSeries = -1;
            int iName = 0;
            int iSize = 1;
            int iTS = 2;
            int iChk = 3;
            int iDC = 4;

            string[] aFile = sFile.Split('|');

            // Used only when none of the probed fields is numeric.
            int iOffset = aFile.Length - 3;
            long l = 0;
            if (long.TryParse(aFile[1], out l))
                iOffset = 0;
            else if (long.TryParse(aFile[2], out l))
                iOffset = 1;
            else if (long.TryParse(aFile[3], out l))
                iOffset = 2;

            if (iOffset > 0)
            {
                iCustomer += iOffset;
                iSeries += iOffset;
                iName += iOffset;
                iSize += iOffset;
                iTS += iOffset;
                iChk += iOffset;
                iDC += iOffset;
            }

            Customer = iCustomer >= 0 ? aFile[iCustomer].Trim() : "";
            SeriesName = iSeries >= 0 ? aFile[iSeries].Trim() : "";
            Name = aFile[iName].Trim();
            Size = long.Parse(aFile[iSize]);
            Timestamp = long.Parse(aFile[iTS]);
            FileDate = new DateTime(Timestamp * Vars.FileTimeResolutionLocal, Vars.UseUTC ? DateTimeKind.Utc : DateTimeKind.Local);

            // Checksum and DownloadCounter are optional trailing fields, read only when the line
            // is long enough.
            if (aFile.Length > iChk)
                Checksum = aFile[iChk].Trim();

            if (aFile.Length > iDC)
                DownloadCounter = int.Parse(aFile[iDC]);
        }

        public bool IsNTFS
        {
            get
            {
                string sNTFS = LocalPath;
                // A path without the colon separator has no drive letter, so the drive is taken
                // from Vars.StartFolder.
                if (!sNTFS.Contains(Sync.Other.Consts.COLON))
                    sNTFS = Vars.StartFolder;

                try
                {
                    DriveInfo di = new DriveInfo(new DirectoryInfo(sNTFS).Root.Name);
                    return di.DriveFormat.ToLowerInvariant() == Sync.Other.Consts.NTFS;
                }
                catch { }
                // Any failure to resolve the drive or read its format counts as not NTFS.
                return false;
            }
        }

        /// <summary>
        /// Negative odd timestamps give a remainder of -1, so they count as even too.
        /// </summary>
        public bool IsEven { get { return this.Timestamp % 2 != 1; } }

        public string FileName { get { return Path.GetFileName(this.Name); } }
        public string Folder { get { return Path.GetDirectoryName(this.Name); } }

        public string RemotePath { get { return (Sync.Other.Consts.SLASH + this.SeriesName + Sync.Other.Consts.SLASH + this.Folder).Replace(Sync.Other.Consts.BACKSLASH, Sync.Other.Consts.SLASH); } }
        /// <summary>
        /// Collapses doubled separators, such as those left when SeriesName or Folder is empty.
        /// </summary>
        public string RemoteFile { get { return (this.RemotePath + Sync.Other.Consts.SLASH + this.FileName).Replace(Sync.Other.Consts.DOUBLE_SLASH, Sync.Other.Consts.SLASH); } }
        /// <summary>
        /// Empty string when FileGZip does not accept the extension; LocalCompressed follows the
        /// same rule.
        /// </summary>
        public string RemoteCompressed { get { return FileGZip.ValidExtension(this.FileName) ? Sync.Other.Consts.SLASH + Vars.FTP_SyncZDir + this.RemoteFile + FileGZip.ZipExtension : ""; } }
        public string LocalPath { get { return Vars.gInfo.GetBasePath(this.Folder, true); } }
        public string LocalFile { get { return Path.Combine(this.LocalPath, this.FileName); } }
        /// <summary>
        /// A missing file reports size 0 rather than throwing.
        /// </summary>
        public long LocalSize { get { return IOHelper.FileExists(this.LocalFile) ? new FileInfo(this.LocalFile).Length : 0; } }
        public string LocalTempFile { get { return Path.Combine(this.LocalPath, this.FileName + FileObject.TempExtension); } }
        public DateTime LocalTimestamp { get { return File.GetLastWriteTime(this.LocalFile); } }
        public DateTime LocalTimestampUtc { get { return File.GetLastWriteTimeUtc(this.LocalFile); } }
        public static readonly string TempExtension = Sync.Other.Consts.DOT_SYNCTMP;
        public string LocalCompressed { get { return FileGZip.ValidExtension(this.FileName) ? this.LocalFile + FileGZip.ZipExtension : ""; } }

        public override string ToString() { return ToString(false); }
        public string ToString(bool bTickUp)
        {
            // With bTickUp set, the timestamp is written one unit higher, e.g. 500 becomes 501.
            return string.Format(Sync.Other.Consts.FILE_STRING_FORMAT, this.Name, this.Size, this.Timestamp + (bTickUp ? 1 : 0));
        }

        public string ToQueueString()
        {
            // Passes the seven fields in the order ParseString reads them at offset 2.
            return string.Format(Sync.Other.Consts.QUEUE_STRING_FORMAT, this.Customer, this.SeriesName, this.Name, this.Size, this.Timestamp, this.Checksum, this.DownloadCounter);
        }

        public string ToStringLocal() { return ToStringLocal(false); }
        public string ToStringLocal(bool bTickUp)
        {
            long l = 0;

            // Dividing the on-disk ticks by the same resolution puts the value in the same units
            // as Timestamp, so its output can be compared with ToString's.
            if (Vars.UseUTC)
                l = this.LocalTimestampUtc.Ticks / Vars.FileTimeResolutionLocal;
            else
                l = this.LocalTimestamp.Ticks / Vars.FileTimeResolutionLocal;

            return string.Format(Sync.Other.Consts.FILE_STRING_FORMAT, this.Name, this.LocalSize, l + (bTickUp ? 1 : 0));
        }

        /// <summary>
        /// Makes nine delete attempts, with 100 ms between failures. It returns true at once on
        /// success, and also when the file is already absent.
        /// </summary>
        private bool DeleteFile(string sFilename)
        {
            try
            {
                int iTries = 10;
                while (IOHelper.FileExists(sFilename))
                {
                    iTries--;
                    if (iTries <= 0)
                        break;

                    try
                    {
                        File.Delete(sFilename);
                        return true;
                    }
                    catch
                    {
                        Thread.Sleep(100);
                    }
                }
                // After giving up, success still depends on whether the file has gone.
                return IOHelper.FileExists(sFilename) ? false : true;
            }
            catch (Exception ex)
            {
                Vars.Log.Append(Sync.Other.Consts.ERROR, ex.Message);
            }

            return false;
        }

        internal bool DeleteLocal() { return DeleteFile(this.LocalFile); }
        internal bool DeleteLocalCompressed() { return DeleteFile(this.LocalCompressed); }
        internal bool DeleteLocalTemp() { return DeleteFile(this.LocalTempFile); }

        internal bool MoveLocalCompressedToLocalTemp()
        {
            try
            {
                // File.Move fails if the target exists, so any old temp file is cleared first; the
                // result is not checked. Only IOException is caught and logged.
                DeleteLocalTemp();
                File.Move(this.LocalCompressed, this.LocalTempFile);
                return true;
            }
            catch (IOException ex)
            {
                Vars.Log.Append(Sync.Other.Consts.COULD_NOT_MOVE_UNZIPPED_FILE_TO_TEMP, ex.Message);
            }

            return false;
        }

        internal bool MoveLocalTemp()
        {
            if (!IOHelper.FileExists(this.LocalTempFile))
                return false;

            // DeleteLocal returns true when no local file exists, so a first download moves
            // straight in. If a local file exists and cannot be deleted, the temp file stays where
            // it is.
            if (!DeleteLocal())
                return false;

            try
            {
                File.Move(this.LocalTempFile, this.LocalFile);
                return true;
            }
            catch (IOException ex)
            {
                Vars.Log.Append(Sync.Other.Consts.COULD_NOT_MOVE_TEMP_BACK_TO_NORMAL_FILE, ex.Message);
            }

            return false;
        }
    }
}
