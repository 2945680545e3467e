/*
 * Turns a parsed index entry into a FileBase that carries its customer, series id, series base
 * folder and read-only mode. It also holds per-download state such as SkipFile, Error,
 * ForceUncompressed and DownloadCounter, which both constructors start from their defaults.
 */
using TalroVel.Sync.Customer;
using TalroVel.Sync.Files;
using TalroVel.Sync.Net;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Files
{
    public class FileObject : FileBase
    {
        public string Customer = Vars.EmptyStr;
        public int SeriesId = 0;
        public bool SkipFile = false;
        public string Error = Vars.EmptyStr;
        public int DownloadCounter = 0;
        public bool ForceUncompressed = false;
        public readonly NetHelper.ReadOnlyModes ReadOnlyMode;

        /// <summary>
        /// When the entry has no customer or no series, this falls back to the current customer, to
        /// series id 0, to an empty series name and to the global read-only mode.
        /// </summary>
        internal FileObject(SyncFileExt syncFile)
        {
            if (syncFile.Customer != null)
                this.Customer = syncFile.Customer.Customer;
            else
                this.Customer = Vars.CurrentCustomer.Customer;

            if (syncFile.Series != null)
            {
                this.SeriesId = syncFile.Series.ID;
                this.SeriesName = syncFile.Series.BaseDir;
                this.ReadOnlyMode = syncFile.Series.ReadOnlyMode;
            }
            else
            {
                this.SeriesId = 0;
                this.SeriesName = Vars.EmptyStr;
                this.ReadOnlyMode = Vars.ReadOnlyMode;
            }

            // Name is trimmed because it feeds all the cached path getters in FileBase. FileDate
            // comes from SyncFile.Date, which is the Timestamp rebuilt as a UTC DateTime.
            this.Name = syncFile.Name.Trim();
            this.Size = syncFile.Size;
            this.Timestamp = syncFile.Timestamp;
            this.FileDate = syncFile.Date;
            this.Hash = syncFile.Hash;
            this.DownloadCounter = 0;
        }

        /// <summary>
        /// Requires non-null cInfo and sInfo; no fallback is applied in this constructor.
        /// </summary>
        internal FileObject(SyncFile syncFile, CustomerInfo cInfo, SeriesInfo sInfo)
        {
            this.Customer = cInfo.Customer;

            this.SeriesId = sInfo.ID;
            this.SeriesName = sInfo.BaseDir;
            this.ReadOnlyMode = sInfo.ReadOnlyMode;

            this.Name = syncFile.Name.Trim();
            this.Size = syncFile.Size;
            this.Timestamp = syncFile.Timestamp;
            this.FileDate = syncFile.Date;
            this.Hash = syncFile.Hash;
            this.DownloadCounter = 0;
        }
    }
}
