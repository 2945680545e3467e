/*
 * Collects timestamped diagnostic lines in an in-memory queue and appends them to a log file
 * beside the executable when the queue fills, on Flush, on StopDebug or at finalization.
 * StartDebug deletes any earlier log and queues a startup header with folders, culture, OS,
 * runtime and administrator rights. The collection helpers turn a whole set or array into one
 * multi-line message, so it gets a single timestamp. Every entry point shares the _Enabled flag:
 * while it is false, appends are dropped and Flush writes nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Principal;
using Sync.Files;

namespace Sync.Utils
{
    public class DebugLog
    {
        private bool _Enabled;                                                  // true if we are logging debug messages

        /// <summary>
        /// Computed once from the executable's folder; as a public field, a value assigned later is
        /// used by the next StartDebug and Flush.
        /// </summary>
        public String DebugFile = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), Vars.SyncDebugLogFile);

        // Track debug messages
        private int _MaxEntriesInQueue = 20;
        private Queue _MessageQueue = new Queue();                              // Debug messages go here until flushed to disk

        //-----------------------
        // Starts debugging if requested; the logfile is reset to empty.
        public DebugLog(bool Debug)
        {
            _Enabled = false;
            if (Debug)
            {
                StartDebug();
            }
        }

        //-----------------------
        // Class destructor.
        ~DebugLog()
        {
            // Writes any lines still queued below the threshold when the object is finalized.
            Flush();
        }

        //-----------------------
        // public function to stop debug.	
        public void StopDebug()
        {
            // Must run before _Enabled is cleared, because Flush returns early while logging is
            // disabled and the queued lines would stay unwritten.
            Flush();
            _Enabled = false;
        }

        //-----------------------
        // public function to start debug.
        public bool StartDebug()
        {
            // Turn our debugging on.  Clear logfile
            if (!_Enabled)
            {
                // Set before the header is queued, because Append ignores messages while _Enabled
                // is false.
                _Enabled = true;
                try
                {
                    // Removing the previous log gives each session a fresh file; Flush recreates
                    // it on its next append.
                    if (IOHelper.FileExists(DebugFile))
                        File.Delete(DebugFile);

                    // The header is at most twelve queued lines, below the threshold of 20, so it
                    // reaches disk only on a later flush.
                    Append(L.dbgStartupHeader0);
                    Append(Vars.AppCaption);
                    Append(L.dbgStartupHeader1 + System.Windows.Forms.Application.StartupPath);
                    Append(L.dbgStartupHeader2 + Vars.StartFolder);
                    if (!String.IsNullOrEmpty(Vars.BaseFolder))
                        Append(L.dbgStartupHeader3 + Vars.BaseFolder);

                    if (Vars.gInfo != null)
                        Append(L.dbgStartupHeader4 + Vars.gInfo.Sim);

                    if (Vars.UserCulture != null)
                        Append(L.dbgStartupHeader5 + Vars.UserCulture.EnglishName + L.dbgUICulture + Vars.UserCulture.Name + L.dbgCultureFooter);

                    if (Vars.UserRegion != null)
                        Append(L.dbgStartupHeader6 + Vars.UserRegion.EnglishName + L.dbgUICulture + Vars.UserRegion.Name + L.dbgCultureFooter);

                    Append(L.dbgStartupHeader7 + System.Environment.OSVersion.VersionString);
                    Append(L.dbgStartupHeader8 + System.Environment.Version.ToString());

                    // IsInRole checks the current process token, so under UAC an unelevated run
                    // reports not-administrator even for an admin account.
                    Append(L.dbgStartupHeader9 + (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator) ? L.dbgAdministrator : L.dbgNotAdministrator));
                    Append(L.dbgEndOfHeader);
                }
                catch
                {
                    // Any failure, such as a log file that cannot be deleted, leaves logging off,
                    // and the method returns false.
                    _Enabled = false;
                }
            }
            return _Enabled;
        }

        //-----------------------
        // public function to return true or false
        // indicating whether or not debug is on
        public bool IsDebugging
        {
            get
            {
                return _Enabled;
            }
        }

        //-----------------------
        public void AppendHashSet(HashSet<string> data)
        {
            AppendHashSet(data, false);
        }

        //-----------------------
        public void AppendHashSet(HashSet<string> data, bool toLower)
        {
            // An empty set logs nothing; a null set throws here.
            if (data.Count == 0)
                return;

            // Measures the newline that AppendLine adds (two characters on Windows), so exactly
            // one trailing newline can be cut later.
            StringBuilder sbLineFeed = new StringBuilder();
            sbLineFeed.AppendLine();
            int LineFeedLen = sbLineFeed.Length;

            StringBuilder sbData = new StringBuilder();
            foreach (string str in data)
            {
                // Every entry ends with a newline, so the length is zero only before the first
                // entry and the separator lands between entries.
                if (sbData.Length > 0)
                    sbData.Append(L.dbgInterFileSep);

                if (toLower)
                    sbData.AppendLine(L.dbgInterFileSepEOL + str.ToLowerInvariant());
                else
                    sbData.AppendLine(L.dbgInterFileSepEOL + str);
            }

            if (sbData.Length > 0)
            {
                // Example: for entries a and b the text is dbgInterFileSepEOL+a, newline,
                // dbgInterFileSep, dbgInterFileSepEOL+b, newline; cutting the last newline lets
                // the whole set be queued as one timestamped message.
                if (LineFeedLen > 0) sbData.Remove(sbData.Length - LineFeedLen, LineFeedLen);
                Append(sbData.ToString());
            }
            sbData = null;
        }

        //-----------------------
        public void AppendHashSet(HashSet<SyncFile> data)
        {
            AppendHashSet(data, false);
        }

        //-----------------------
        public void AppendHashSet(HashSet<SyncFile> data, bool toLower)
        {
            // Same layout as the string overload, using each SyncFile's ToString text.
            if (data.Count == 0)
                return;

            StringBuilder sbLineFeed = new StringBuilder();
            sbLineFeed.AppendLine();
            int LineFeedLen = sbLineFeed.Length;

            StringBuilder sbData = new StringBuilder();
            foreach (SyncFile sfile in data)
            {
                if (sbData.Length > 0)
                    sbData.Append(L.dbgInterFileSep);

                if (toLower)
                    sbData.AppendLine(L.dbgInterFileSepEOL + sfile.ToString().ToLowerInvariant());
                else
                    sbData.AppendLine(L.dbgInterFileSepEOL + sfile);
            }

            if (sbData.Length > 0)
            {
                if (LineFeedLen > 0) sbData.Remove(sbData.Length - LineFeedLen, LineFeedLen);
                Append(sbData.ToString());
            }
            sbData = null;
        }

        //-----------------------
        public void AppendArray(Array data)
        {
            AppendArray(data, false);
        }

        //-----------------------
        public void AppendArray(Array data, bool toLower)
        {
            // Elements are converted with ToString, so a null element throws; a multi-dimensional
            // array is walked through all its elements in row-major order.
            if (data.Length == 0)
                return;

            StringBuilder sbLineFeed = new StringBuilder();
            sbLineFeed.AppendLine();
            int LineFeedLen = sbLineFeed.Length;

            StringBuilder sbData = new StringBuilder();
            foreach (object obj in data)
            {
                string str = obj.ToString();

                if (sbData.Length > 0)
                    sbData.Append(L.dbgInterFileSep);

                if (toLower)
                    sbData.AppendLine(L.dbgInterFileSepEOL + str.ToLowerInvariant());
                else
                    sbData.AppendLine(L.dbgInterFileSepEOL + str);
            }

            if (sbData.Length > 0)
            {
                if (LineFeedLen > 0) sbData.Remove(sbData.Length - LineFeedLen, LineFeedLen);
                Append(sbData.ToString());
            }
            sbData = null;
        }

        //-----------------------
        // public function used to append single line of debug output.
        public void Append(String sMessage)
        {
            if (_Enabled)
            {
                Append(sMessage, L.dbgEmptyString);
            }
        }

        //-----------------------
        // public function used to append up to two lines of debug output.
        public void Append(String sMessage, String sError)
        {
            if (!_Enabled)
                return;

            // Both queued lines share one local-time stamp, so an error line stays paired with its
            // message.
            DateTime TimeNow = DateTime.Now;
            string TimeStamp = TimeNow.ToString(L.dbgDTCurrTime) + L.dbgInterFileSepEOL;
            _MessageQueue.Enqueue(TimeStamp + sMessage);        // Queue the message
            // A null sError throws here; only non-empty error text adds a second line.
            if (sError.Length > 0)
                _MessageQueue.Enqueue(TimeStamp + L.dbgError + sError);

            // If we have too many output messages in the queue, dump to disk
            if (_MessageQueue.Count >= _MaxEntriesInQueue)
                Flush();            // write message queue to disk
        }

        //-----------------------
        // write message queue to disk file.
        public void Flush()
        {
            // Because of this check, lines queued before logging was turned off stay in memory,
            // which is why StopDebug flushes first.
            if (!_Enabled)                  // Do nothing if we are not debugging
                return;
            if (_MessageQueue.Count == 0)   // ...or if there is nothing to process
                return;

            StreamWriter FileStream = null;
            // Opening with append set to true creates the file if StartDebug deleted it, and
            // otherwise adds to its end.
            try
            {
                // Open the file for appending.
                FileStream = new StreamWriter(DebugFile, true);

                // Lines are removed one by one as they are written; if opening the file fails they
                // all stay queued for the next Flush, but a line whose write fails is lost.
                while (_MessageQueue.Count > 0)
                {
                    string Message = (string) _MessageQueue.Dequeue();
                    // Trim removes whitespace only at the ends of each queued string, so newlines
                    // inside a multi-line set message are kept.
                    FileStream.WriteLine(Message.Trim());
                }
            }
            catch
            { }
            finally
            {
                if (FileStream != null)
                {
                    FileStream.Close();
                    FileStream.Dispose();
                    FileStream = null;
                }
            }
        }
    }
}
