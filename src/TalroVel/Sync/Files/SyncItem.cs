/*
 * Describes one file or folder action for a sync run, built from an index line, from a folder name
 * or from a local FileInfo. Timestamp uses the same Vars.FileTimeResolutionLocal units as
 * SyncFile, so values from index lines and from local files are on one scale.
 */
using System;
using System.IO;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Files
{
    public class SyncItem
    {
        public SyncAction Action;
        /// <summary>
        /// Computed on each access by resolving Folder through the global base-path lookup; AbsFile
        /// joins the result with FileName.
        /// </summary>
        public string AbsFolder
        {
            get { return Vars.gInfo.GetBasePath(Folder, true); }
        }

        public string AbsFile
        {
            get { return Path.Combine(AbsFolder, FileName); }
        }

        public string FullName = Vars.EmptyStr;
        public string FileName = Vars.EmptyStr;
        public string Folder = Vars.EmptyStr;
        public long Size = 0;
        public long Timestamp = 0;
        public string Hash = Vars.EmptyStr;
        /// <summary>
        /// Set to the creation time of each instance; FromFolder leaves it at that value.
        /// </summary>
        public DateTime Date = System.DateTime.Now;
        public SyncType Type;

        /// <summary>
        /// Create from Index Line Format = [Filename] => [Size] => [timestamp]
        /// </summary>
        public static SyncItem FromLine(string sLine, SyncAction action = SyncAction.None)
        {
            // Needs at least three pipe fields, because Parts[1] and Parts[2] are read without a
            // length check; the hash field is optional.
            string[] Parts = sLine.Replace(Vars.CR, Vars.EmptyStr).Split(Vars.PIPE);
            string tmpFilename = Parts[0].Trim();
            // The name is resolved to a local absolute path at once, so FullName and Folder hold
            // absolute paths, not index-relative ones.
            tmpFilename = Vars.gInfo.GetBasePath(tmpFilename, true);

            string tmpHash = (Parts.Length > 3) ? Parts[3].Trim() : Vars.EmptyStr;
            long tmpSize = Helper.ParseLong(Parts[1], 0);
            // The server time multiplied by Vars.FileTimeResolutionServer gives ticks, which are
            // read as UTC. Timestamp below divides them back by Vars.FileTimeResolutionLocal.
            DateTime dt = new DateTime(Helper.ParseLong(Parts[2], 0) * Vars.FileTimeResolutionServer, DateTimeKind.Utc);



            SyncItem retData = new SyncItem()
            {
                Action = action,
                Date = dt,
                FileName = Path.GetFileName(tmpFilename),
                Folder = Path.GetDirectoryName(tmpFilename),
                Hash = tmpHash,
                FullName = tmpFilename,
                Size = tmpSize,
                Timestamp = dt.Ticks / Vars.FileTimeResolutionLocal,
                Type = SyncType.File,
            };

            return retData;
        }

        public static SyncItem FromFolder(string sFoldername, SyncAction action = SyncAction.Delete)
        {

            // Only Action, Type and Folder are set; size, timestamp, hash and names keep their
            // defaults.
            SyncItem retData = new SyncItem()
            {
                Action = action,
                Type = SyncType.Folder,
                Folder = sFoldername.Trim(),
            };

            return retData;
        }

        public static SyncItem FromFileInfo(FileInfo fi, SyncAction action = SyncAction.Delete)
        {
            // Uses the UTC last-write time, so Date and Timestamp are UTC-based like those from
            // FromLine. Hash is left empty.
            System.DateTime localDate = fi.LastWriteTimeUtc;

            SyncItem retData = new SyncItem()
            {
                Action = action,
                Date = localDate,
                FileName = fi.Name,
                Folder = fi.DirectoryName,
                FullName = fi.FullName,
                Size = fi.Length,
                Timestamp = localDate.Ticks / Vars.FileTimeResolutionLocal,
                Type = SyncType.File,
            };

            return retData;
        }

        public override string ToString()
        {
            return string.Format("Name='{0}', Size={1}, timestamp={2}, hash={3}", FullName, Size, Timestamp, Hash);
        }
    }
}
