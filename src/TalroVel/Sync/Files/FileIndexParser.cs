/*
 * Reads a text file index made of series blocks. Each block is a Vars.START line naming the
 * series, then pipe-separated file lines, then a Vars.END line. Parse walks the lines once and
 * collects file lines into a SeriesIndex2. At each end marker it looks the series up by name on
 * the customer and clears the collection. Both parsing loops pump the Windows Forms message loop
 * every half second, so a long index does not freeze the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalroVel.Sync.Customer;
using TalroVel.Sync.Series;

namespace TalroVel.Sync.Files
{
    class FileIndexParser
    {
        private readonly CustomerInfo _customerInfo;
        private readonly string _fileIndex;
        private string _lastError = string.Empty;

        public FileIndexParser(CustomerInfo customerInfo, string fileindex)
        {
            _customerInfo = customerInfo;
            // Carriage returns are removed up front, so splitting on Vars.LF alone yields clean
            // lines.
            _fileIndex = fileindex.Replace(Vars.CR, Vars.EmptyStr).Trim();
        }

        public bool Parse()
        {
            _lastError = Vars.EmptyStr;
            // An empty index, or one that does not open with Vars.START, fails with a localized
            // message available from GetLastError.
            if (string.IsNullOrEmpty(_fileIndex) || !_fileIndex.StartsWith(Vars.START))
            {
                _lastError = Vars.Lang.GetString("FileIndexParser.InvalidFileIndex");
                return false;
            }
            DateTime dtLastDoEvent = DateTime.Now;
            string currentSeriesName = Vars.EmptyStr;
            var seriesIndex = new SeriesIndex2();
            string[] FileIndexLines = _fileIndex.Split(Vars.LF);
            string lineSTART = Vars.START;
            string lineEND = Vars.END;
            foreach (string str in FileIndexLines)
            {
                if (str.StartsWith(lineSTART))
                {
                    // The series name starts one character after the marker, which skips its
                    // separator. A START line with nothing after the marker makes Substring throw.
                    currentSeriesName = str.Substring(lineSTART.Length + 1).Trim();
                    seriesIndex = new SeriesIndex2();
                }
                else if (str.StartsWith(lineEND))
                {
                    _customerInfo.GetSeriesIdByName(currentSeriesName);
                    seriesIndex.Clear();
                }
                else if (str.Trim().Length > 0 && str.IndexOf(Vars.PIPE) >= 0)
                {
                    // Only non-blank lines containing Vars.PIPE count as file lines; any other
                    // text between the markers is ignored.
                    seriesIndex.AddFromLine(str);
                }

                if ((DateTime.Now - dtLastDoEvent).TotalSeconds >= 0.5)
                { System.Windows.Forms.Application.DoEvents(); dtLastDoEvent = DateTime.Now; }
            }

            return true;
        }

        public string GetLastError()
        {
            return _lastError;
        }

        /// <summary>
        /// Builds one SeriesIndex per START...END block, with file lines parsed by
        /// SyncFile.FromIndexLine. A block is added to the list only when its END line is reached.
        /// A START line clears any files gathered since the last END.
        /// </summary>
        private List<SeriesIndex> parseFileIndex(string sIndex)
        {
            string[] FileIndexLines = sIndex.Split(Vars.LF);
            var currentSeriesIndex = new SeriesIndex();
            var completeFileIndex = new List<SeriesIndex>();
            System.Windows.Forms.Application.DoEvents();

            DateTime dtLastDoEvent = DateTime.Now;
            string lineSTART = Vars.START;
            string lineEND = Vars.END;

            foreach (string line in FileIndexLines)
            {
                if (line.StartsWith(lineSTART))
                { currentSeriesIndex.SeriesName = line.Substring(lineSTART.Length + 1).Trim(); currentSeriesIndex.Files.Clear(); }
                else if (line.StartsWith(lineEND))
                { completeFileIndex.Add(currentSeriesIndex); currentSeriesIndex = new SeriesIndex(); }
                else if (line.Trim().Length > 0 && line.IndexOf(Vars.PIPE) >= 0)
                { currentSeriesIndex.Files.Add(SyncFile.FromIndexLine(line)); }

                if ((DateTime.Now - dtLastDoEvent).TotalSeconds >= 0.5)
                { System.Windows.Forms.Application.DoEvents(); dtLastDoEvent = DateTime.Now; }
            }

            return completeFileIndex;
        }
    }
}
