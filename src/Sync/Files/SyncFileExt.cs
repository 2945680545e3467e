/*
 * Adds a league name to a SyncFile by copying its fields and writes the league name as an extra
 * leading field in ToString.
 */
using System;

namespace Sync.Files
{
    public class SyncFileExt : SyncFile
    {
        public string LeagueName = string.Empty;

        public SyncFileExt(string leagueName, SyncFile syncFile)
        {
            // Name and Hash are copied without trimming them again.
            this.LeagueName = leagueName.Trim();
            this.Name = syncFile.Name;
            this.Size = syncFile.Size;
            this.Timestamp = syncFile.Timestamp;
            this.Hash = syncFile.Hash;
        }

        public override string ToString()
        {
            return string.Format("{0}|{1}|{2}|{3}|{4}", this.LeagueName, this.Name, this.Size, this.Timestamp, this.Hash);
        }
    }
}
