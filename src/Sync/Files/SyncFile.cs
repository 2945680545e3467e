/*
 * Describes one file in a sync listing by name, size, timestamp and optional hash, and serializes
 * it as "Name|Size|Timestamp|Hash".
 */
using System;
using System.IO;

namespace Sync.Files
{
    public class SyncFile
    {
        public string Name = string.Empty;
        public long Size = 0;
        /// <summary>
        /// DateTime ticks divided by Vars.FileTimeResolutionLocal.
        /// </summary>
        public long Timestamp = 0;
        public string Hash = string.Empty;

        public override string ToString()
        {
            return string.Format("{0}|{1}|{2}|{3}", this.Name, this.Size, this.Timestamp, this.Hash);
        }

        public SyncFile()
        { }

        public SyncFile(string sLine)
        {
            // Tabs are removed everywhere, including inside the name. The first three fields are
            // required, and the numeric fields go through long.Parse.
            string[] fInfo = sLine.Replace("\t", string.Empty).Split('|');
            this.Name = fInfo[0].Trim();
            this.Size = long.Parse(fInfo[1]);
            // Multiplying by the server resolution gives ticks, and dividing by the local
            // resolution converts to local units; DateTimeKind does not change the ticks.
            this.Timestamp = new DateTime(long.Parse(fInfo[2]) * Vars.FileTimeResolutionServer, DateTimeKind.Local).Ticks / Vars.FileTimeResolutionLocal;
            this.Hash = string.Empty;
            if (fInfo.Length > 3)
            {
                this.Hash = fInfo[3].Trim();
            }
        }

        public SyncFile(string name, long size, DateTime date, string hash)
        {
            this.Name = name.Trim();
            this.Size = size;
            this.Timestamp = date.Ticks / Vars.FileTimeResolutionLocal;
            this.Hash = hash.Trim();
        }



        public DateTime Date
        {
            // Reverses the division in the constructors, with the kind chosen by Vars.UseUTC.
            get { return new DateTime(this.Timestamp * Vars.FileTimeResolutionLocal, Vars.UseUTC ? DateTimeKind.Utc : DateTimeKind.Local); }
        }

        public string FileName
        {
            get { return Path.GetFileName(this.Name); }
        }

        public string Folder
        {
            get { return Path.GetDirectoryName(this.Name); }
        }
    }
}
