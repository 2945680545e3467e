/*
 * Describes one synced file by its series-relative Name and derives, on demand, its remote path,
 * its local path and the temp and .gz paths next to it. Most path getters compute their value once
 * and cache it in a backing field, so Name and SeriesName must be set before the first access, and
 * later changes are not picked up. The delete and move helpers work on those derived paths.
 * MoveLocalCompressedToLocalTemp and MoveLocalTemp together let a local .gz file be renamed to the
 * temp name and then take the place of the local file.
 */
using System;
using System.IO;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Files
{
    public class FileBase
    {
        public string SeriesName = Vars.EmptyStr;
        public string Name = Vars.EmptyStr;
        public long Size = 0;
        public long Timestamp = 0;
        public string Hash = Vars.EmptyStr;
        public DateTime FileDate = Vars.DATE_ZERO;

        /// <summary>
        /// Reports whether the drive holding the local folder is formatted NTFS, by comparing the
        /// lowercase DriveFormat with Vars.STR_NTFS. A local folder without Vars.STR_DOOTS is
        /// replaced by Vars.StartFolder before the lookup. Any exception, such as a drive that is
        /// not ready, gives false.
        /// </summary>
        public bool IsNTFS
        {
            get
            {
                string sFolder = LocalFolder;
                if (!sFolder.Contains(Vars.STR_DOOTS)) sFolder = Vars.StartFolder;

                try
                {
                    var di = new DriveInfo((new DirectoryInfo(sFolder)).Root.Name);
                    return di.DriveFormat.ToLowerInvariant() == Vars.STR_NTFS;
                }
                catch { }

                return false;
            }
        }

        /// <summary>
        /// True for any Timestamp whose remainder by 2 is not 1: 8 gives true and 7 gives false.
        /// </summary>
        public bool IsEven
        {
            get { return (Timestamp % 2) != 1; }
        }

        #region Specific Getter

        /// <summary>
        /// Each cached getter below uses IsNullOrEmpty as its "not yet computed" test. A result
        /// that is itself empty is therefore recomputed on every call, and a cached value is never
        /// refreshed if Name or SeriesName change later.
        /// </summary>
        private string _FileName = Vars.EmptyStr;
        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(_FileName)) _FileName = Path.GetFileName(Name);
                return _FileName;
            }
        }

        private string _Folder = Vars.EmptyStr;
        public string Folder
        {
            get
            {
                if (string.IsNullOrEmpty(_Folder)) _Folder = Path.GetDirectoryName(Name);
                return _Folder;
            }
        }

        private string _RemoteFolder = Vars.EmptyStr;
        public string RemoteFolder
        {
            get
            {
                // Builds separator, series, separator and folder, then collapses each
                // Vars.STR_DOUBLE_SLASH into one Vars.SEP.
                if (string.IsNullOrEmpty(_RemoteFolder)) _RemoteFolder = (Vars.SEP + SeriesName + Vars.SEP + Folder).Replace(Vars.STR_DOUBLE_SLASH, Vars.SEP);
                return _RemoteFolder;
            }
        }

        private string _RemoteFileName = Vars.EmptyStr;
        public string RemoteFullFile
        {
            get
            {
                // Appends the file name to RemoteFolder and turns any Vars.BACKSLASH coming from
                // the Windows-style Folder into Vars.SEP.
                if (string.IsNullOrEmpty(_RemoteFileName)) _RemoteFileName = (RemoteFolder + Vars.SEP + FileName).Replace(Vars.BACKSLASH, Vars.SEP);
                return _RemoteFileName;
            }
        }

        private string _RemoteCompressedFileName = Vars.EmptyStr;
        public string RemoteCompressedFullFile
        {
            get
            {
                if (string.IsNullOrEmpty(_RemoteCompressedFileName))
                {
                    // Only files not already ending in .gz get a compressed remote name under
                    // Vars.FTP_SyncZDir. For a .gz file the result stays empty and, being empty,
                    // is evaluated again on every call.
                    if (FileGZip.ValidExtension(FileName))
                        _RemoteCompressedFileName = Vars.SEP + Vars.FTP_SyncZDir + RemoteFullFile + FileGZip.ZipExtension;
                    else
                        _RemoteCompressedFileName = Vars.EmptyStr;
                }

                return _RemoteCompressedFileName;
            }
        }

        private string _LocalFolder = Vars.EmptyStr;
        public string LocalFolder
        {
            get
            {
                // Resolves the series-relative folder into a local absolute folder through the
                // global base-path lookup.
                if (string.IsNullOrEmpty(_LocalFolder)) _LocalFolder = Vars.gInfo.GetBasePath(Folder, true);
                return _LocalFolder;
            }
        }

        private string _LocalFullFile = Vars.EmptyStr;
        public string LocalFullFile
        {
            get
            {
                if (string.IsNullOrEmpty(_LocalFullFile)) _LocalFullFile = Path.Combine(LocalFolder, FileName);
                return _LocalFullFile;
            }
        }

        /// <summary>
        /// Read fresh on every call; gives 0 when the local file does not exist.
        /// </summary>
        public long LocalSize
        {
            get
            {
                if (IOHelper.FileExists(LocalFullFile))
                    return new FileInfo(LocalFullFile).Length;

                return 0;
            }
        }

        private string _LocalTempFile = Vars.EmptyStr;
        public string LocalTempFile
        {
            get
            {
                if (string.IsNullOrEmpty(_LocalTempFile)) _LocalTempFile = Path.Combine(LocalFolder, FileName + Vars.TempExtension);
                return _LocalTempFile;
            }
        }

        /// <summary>
        /// Not cached: reads the file system on each access, in local time. LocalTimestampUtc gives
        /// the same instant in UTC.
        /// </summary>
        public DateTime LocalTimestamp
        {
            get { return File.GetLastWriteTime(LocalFullFile); }
        }

        public DateTime LocalTimestampUtc
        {
            get { return File.GetLastWriteTimeUtc(LocalFullFile); }
        }

        private string _LocalCompressedFullFile = Vars.EmptyStr;
        public string LocalCompressed
        {
            get
            {
                if (string.IsNullOrEmpty(_LocalCompressedFullFile))
                {
                    // Uses the same rule as RemoteCompressedFullFile: a .gz path next to the local
                    // file, or empty when the name already ends in .gz.
                    if (FileGZip.ValidExtension(FileName))
                        _LocalCompressedFullFile = LocalFullFile + FileGZip.ZipExtension;
                    else
                        _LocalCompressedFullFile = Vars.EmptyStr;
                }

                return _LocalCompressedFullFile;
            }
        }
        #endregion

        public const string TempExtension = ".sync_temp";

        /// <summary>
        /// delete the local file
        /// </summary>
        public bool DeleteLocal()
        {
            return DeleteFile(LocalFullFile);
        }

        /// <summary>
        /// delete the compressed local file
        /// </summary>
        public bool DeleteLocalCompressed()
        {
            return DeleteFile(LocalCompressed);
        }

        /// <summary>
        /// delete the temp local file
        /// </summary>
        public bool DeleteLocalTemp()
        {
            return DeleteFile(LocalTempFile);
        }

        /// <summary>
        /// Renames the local .gz file to the temp name. The existing temp file is removed first
        /// because File.Move fails when the target exists. Only an IOException is logged and turned
        /// into false; other exceptions reach the caller.
        /// </summary>
        public bool MoveLocalCompressedToLocalTemp()
        {
            try
            {
                DeleteLocalTemp();
                File.Move(LocalCompressed, LocalTempFile);
                return true;
            }
            catch (IOException ex)
            {
                Vars.Log.AppendError("File.MoveLocalCompressedToLocalTemp()", ex.Message);
            }

            return false;
        }

        public bool MoveLocalTemp()
        {
            // Nothing is installed without a temp file. The current local file is removed first,
            // and false is returned if that fails, so the temp file stays in place instead of
            // being moved over an existing file.
            if (!IOHelper.FileExists(LocalTempFile)) return false;
            if (!DeleteLocal()) return false;

            try
            {
                File.Move(LocalTempFile, LocalFullFile);
                return true;
            }
            catch (IOException ex)
            {
                Vars.Log.AppendError("File.MoveLocalTemp()", ex.Message);
            }

            return false;
        }

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// bTickUp only changes the printed value: a Timestamp of 8 prints as timestamp=9, and the
        /// field itself is left unchanged.
        /// </summary>
        public string ToString(bool bTickUp)
        {
            return string.Format("Name='{0}' Size={1} timestamp={2}", Name, Size, (Timestamp + (bTickUp ? 1 : 0)));
        }

        /// <summary>
        /// Copies only Name, Size, Timestamp and Hash; SeriesName and FileDate are not carried
        /// over.
        /// </summary>
        public SyncFile ToSyncFile()
        {
            return new SyncFile
            {
                Name = Name,
                Size = Size,
                Timestamp = Timestamp,
                Hash = Hash,
            };
        }


        /// <summary>
        /// deletes the given file
        /// </summary>
        public bool DeleteFile(string sFilename)
        {
            try
            {
                // maxtries is decremented before each attempt, and the loop stops when it reaches
                // 0. That allows at most 9 delete attempts: the count goes from 10 to 9 before the
                // first attempt, down to 1 before the ninth, and 0 then breaks the loop. A 100 ms
                // pause follows only an attempt that throws; a false return retries at once.
                int maxtries = 10;
                while (IOHelper.FileExists(sFilename))
                {
                    maxtries--;
                    if (maxtries <= 0) break;

                    try
                    {
                        // A reported success returns immediately without checking the file again.
                        if (IOHelper.FileDelete(sFilename))
                            return true;
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }

                // The result is whether the file is gone, so a file that never existed counts as
                // deleted.
                return !IOHelper.FileExists(sFilename);
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError("File.DeleteFile() Unable to delete File " + sFilename + "", ex.Message);
            }

            return false;
        }
    }
}
