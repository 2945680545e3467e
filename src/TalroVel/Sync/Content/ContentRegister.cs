using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Files;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Content
{
    /// <summary>
    /// The register of one customer: which files each series has put into the game folder.
    /// A sync adds the files it checked or downloaded, marks the outdated ones as obsolete, and
    /// removes the ones it deleted; a series is dropped from the register once none of its files
    /// are left. The register is kept in a text file in the start folder, one line per series
    /// ("S|id|name") and per file ("F|series id|obsolete 0/1|size|timestamp|hash|name").
    /// Downloads add files from their own threads, so every access is locked.
    /// </summary>
    class ContentRegister
    {
        private const char SEP = '|';
        private const string LINE_SERIES = "S";
        private const string LINE_FILE = "F";

        private readonly object _lock = new object();
        private readonly Dictionary<int, string> _series = new Dictionary<int, string>();
        // series id -> (lower-case file name -> file)
        private readonly Dictionary<int, Dictionary<string, ContentRegisterFile>> _files = new Dictionary<int, Dictionary<string, ContentRegisterFile>>();

        public int CustomerId { get; private set; }

        public string FileName
        {
            get { return Path.Combine(Vars.StartFolder, string.Format("ContentRegister{0}.txt", CustomerId)); }
        }

        public ContentRegister(int customerId)
        {
            CustomerId = customerId;
        }

        /// <summary>
        /// Loads the register file, replacing what is held. With reset the register starts empty
        /// and the file is left as it is until the next SaveFile. A missing file gives an empty
        /// register; a file that cannot be read is logged and gives false.
        /// </summary>
        public bool ReadFile(bool reset)
        {
            lock (_lock)
            {
                _series.Clear();
                _files.Clear();

                if (reset || !File.Exists(FileName))
                {
                    return true;
                }

                try
                {
                    foreach (string line in File.ReadAllLines(FileName, Encoding.UTF8))
                    {
                        // The name comes last, so a series name may hold the separator.
                        string[] parts = line.Split(new[] { SEP }, 3);
                        int seriesId;
                        if (parts.Length < 3 || !int.TryParse(parts[1], out seriesId))
                        {
                            continue;
                        }

                        if (parts[0] == LINE_SERIES)
                        {
                            _series[seriesId] = parts[2];
                            GetSeriesFiles(seriesId);
                        }
                        else if (parts[0] == LINE_FILE)
                        {
                            string[] fields = parts[2].Split(new[] { SEP }, 5);
                            if (fields.Length == 5)
                            {
                                ContentRegisterFile file = new ContentRegisterFile(fields[4], Helper.ParseLong(fields[1], 0), Helper.ParseLong(fields[2], 0), fields[3], fields[0] == "1");
                                GetSeriesFiles(seriesId)[file.Name.ToLowerInvariant()] = file;
                            }
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Vars.Log.AppendError("ContentRegister.ReadFile " + FileName, ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes the register file; a failure is logged and gives false.
        /// </summary>
        public bool SaveFile()
        {
            lock (_lock)
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<int, Dictionary<string, ContentRegisterFile>> series in _files)
                {
                    string name;
                    _series.TryGetValue(series.Key, out name);
                    lines.Add(string.Join(SEP.ToString(), LINE_SERIES, series.Key.ToString(), name ?? string.Empty));

                    foreach (ContentRegisterFile file in series.Value.Values)
                    {
                        lines.Add(string.Join(SEP.ToString(), LINE_FILE, series.Key.ToString(), file.Obsolete ? "1" : "0",
                            file.Size.ToString(), file.Timestamp.ToString(), file.Hash, file.Name));
                    }
                }

                try
                {
                    File.WriteAllLines(FileName, lines, Encoding.UTF8);
                    return true;
                }
                catch (Exception ex)
                {
                    Vars.Log.AppendError("ContentRegister.SaveFile " + FileName, ex.Message);
                    return false;
                }
            }
        }

        public void AddSeries(int seriesId, string name)
        {
            lock (_lock)
            {
                _series[seriesId] = name;
                GetSeriesFiles(seriesId);
            }
        }

        public void RemoveSeries(int seriesId)
        {
            lock (_lock)
            {
                _series.Remove(seriesId);
                _files.Remove(seriesId);
            }
        }

        /// <summary>
        /// Registers a file that is current for the series.
        /// </summary>
        public void AddFile(int seriesId, FileBase file)
        {
            Register(seriesId, new ContentRegisterFile(file.Name, file.Size, file.Timestamp, file.Hash, false));
        }

        /// <summary>
        /// Registers a file of the series that is no longer current.
        /// </summary>
        public void AddObsoleteFile(int seriesId, SyncFile file)
        {
            Register(seriesId, new ContentRegisterFile(file.Name, file.Size, file.Timestamp, file.Hash, true));
        }

        public void RemoveFile(int seriesId, SyncFile file)
        {
            lock (_lock)
            {
                Dictionary<string, ContentRegisterFile> files;
                if (_files.TryGetValue(seriesId, out files))
                {
                    files.Remove(file.Name.ToLowerInvariant());
                }
            }
        }

        public int GetSeriesFilesCount(int seriesId)
        {
            lock (_lock)
            {
                Dictionary<string, ContentRegisterFile> files;
                return _files.TryGetValue(seriesId, out files) ? files.Count : 0;
            }
        }

        /// <summary>
        /// The first series that has the file registered, as (series id, file); the name is
        /// compared without case. Not found gives (0, null).
        /// </summary>
        public KeyValuePair<int, ContentRegisterFile> FindByName(string name)
        {
            string key = name.ToLowerInvariant();
            lock (_lock)
            {
                foreach (KeyValuePair<int, Dictionary<string, ContentRegisterFile>> series in _files)
                {
                    ContentRegisterFile file;
                    if (series.Value.TryGetValue(key, out file))
                    {
                        return new KeyValuePair<int, ContentRegisterFile>(series.Key, file);
                    }
                }
            }
            return new KeyValuePair<int, ContentRegisterFile>(0, null);
        }

        /// <summary>
        /// Marks as obsolete every registered file that the customer's index no longer lists for
        /// its series. Series the customer does not know or whose index holds no files are left
        /// alone.
        /// </summary>
        public void CheckSeriesForRemovedFiles(CustomerInfo customerInfo)
        {
            lock (_lock)
            {
                foreach (KeyValuePair<int, Dictionary<string, ContentRegisterFile>> series in _files)
                {
                    SeriesInfo seriesInfo;
                    if (!customerInfo.Series.TryGetValue(series.Key, out seriesInfo) || seriesInfo.Files.Count == 0)
                    {
                        continue;
                    }

                    HashSet<string> listed = new HashSet<string>(seriesInfo.Files.Select(f => f.Name.ToLowerInvariant()));
                    foreach (KeyValuePair<string, ContentRegisterFile> file in series.Value)
                    {
                        if (!listed.Contains(file.Key))
                        {
                            file.Value.Obsolete = true;
                        }
                    }
                }
            }
        }

        private void Register(int seriesId, ContentRegisterFile file)
        {
            lock (_lock)
            {
                GetSeriesFiles(seriesId)[file.Name.ToLowerInvariant()] = file;
            }
        }

        private Dictionary<string, ContentRegisterFile> GetSeriesFiles(int seriesId)
        {
            Dictionary<string, ContentRegisterFile> files;
            if (!_files.TryGetValue(seriesId, out files))
            {
                files = new Dictionary<string, ContentRegisterFile>();
                _files.Add(seriesId, files);
            }
            return files;
        }
    }
}
