/*
 * Holds one file entry of an index: its relative name, its size, a Timestamp counted in units of
 * Vars.FileTimeResolutionLocal ticks, and an optional hash. Date, FileName and Folder are derived
 * from these fields on each access.
 */
using System;
using System.IO;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Files
{
    public class SyncFile
    {
        public string Name = Vars.EmptyStr;
        public long Size = 0;
        public long Timestamp = 0;
        public string Hash = Vars.EmptyStr;

        /// <summary>
        /// Create from Index Line Format = [Filename] => [Size] => [timestamp] => [optional:filehash]
        /// </summary>
        public static SyncFile FromIndexLine(string sLine)
        {
            // Fields are split on Vars.PIPE. A missing time becomes DateTime.MinValue and so
            // Timestamp 0, and a missing hash becomes an empty string. The server time is
            // multiplied by Vars.FileTimeResolutionServer to get ticks, and the constructor
            // divides those by Vars.FileTimeResolutionLocal. When the two resolutions are equal,
            // Timestamp equals the value in the index.
            string[] Parts = sLine.Replace(Vars.CR, Vars.EmptyStr).Split(Vars.PIPE);
            string name = Parts[0];
            long tmpSize = (Parts.Length > 1) ? Helper.ParseLong(Parts[1], 0) : 0;
            DateTime tmpDate = (Parts.Length > 2) ? new DateTime(Helper.ParseLong(Parts[2], 0) * Vars.FileTimeResolutionServer, System.DateTimeKind.Local) : DateTime.MinValue;
            string tmpHash = (Parts.Length > 3) ? Parts[3] : Vars.EmptyStr;

            SyncFile retData = new SyncFile(name, tmpSize, tmpDate, tmpHash);
            return retData;
        }

        public override string ToString()
        {
            return string.Format("Name='{0}', Size={1}, timestamp={2}, hash={3}", Name, Size, Timestamp, Hash);
        }

        public SyncFile()
        {

        }
        public SyncFile(string name, long size, DateTime date, string hash)
        {
            Name = name.Trim();
            Size = size;
            // Integer division drops any ticks below one local resolution unit.
            Timestamp = date.Ticks / Vars.FileTimeResolutionLocal;
            Hash = hash.Trim();
        }

        public DateTime Date
        {
            // Marks the result as UTC whatever the kind of the DateTime the Timestamp came from.
            get { return new DateTime(Timestamp * Vars.FileTimeResolutionLocal, System.DateTimeKind.Utc); }
        }
        public string FileName
        {
            get { return Path.GetFileName(Name); }
        }
        public string Folder
        {
            get { return Path.GetDirectoryName(Name); }
        }
    }
}
