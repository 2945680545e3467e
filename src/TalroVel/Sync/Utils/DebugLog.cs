/*
 * Collects timestamped diagnostic lines in an in-memory queue and appends them to a log file
 * beside the executable. Lines are written in batches: when 20 are queued, on Flush, on StopDebug,
 * or when the object is finalized. StartDebug deletes any earlier log and queues a header of
 * environment details, and the constructor calls it when debugging is requested. Every Append call
 * is ignored while logging is disabled. The collection helpers turn their items into indented
 * lines and log them as a single message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using TalroVel.Sync.Files;

namespace TalroVel.Sync.Utils
{
    public class DebugLog
    {
        /// <summary>
        /// This is a public field, so a caller can change the log path before StartDebug deletes
        /// and recreates the file.
        /// </summary>
        public string DebugFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath),
            Vars.SyncDebugLogFile);

        /// <summary>
        /// Append flushes as soon as the queue reaches this count, so at most 20 lines wait in
        /// memory.
        /// </summary>
        private readonly int _MaxEntriesInQueue = 20;
        private readonly Queue _MessageQueue = new Queue();
        private bool _Enabled;

        public DebugLog(bool Debug)
        {
            _Enabled = false;
            if (Debug)
                StartDebug();
        }

        /// <summary>
        /// Writes out any lines still queued when the object is collected, because nothing else
        /// would flush them.
        /// </summary>
        ~DebugLog()
        {
            Flush();
        }

        /// <summary>
        /// Flush runs before disabling because Flush does nothing while disabled, so the reverse
        /// order would drop the queued lines.
        /// </summary>
        public void StopDebug()
        {
            Flush();
            _Enabled = false;
        }

        /// <summary>
        /// Returns whether logging is active. A second call while already enabled does nothing, so
        /// it doesn't wipe the current log.
        /// </summary>
        public bool StartDebug()
        {
            if (!_Enabled)
            {
                // Enabled is set before the header is written because Append ignores messages
                // while disabled.
                _Enabled = true;

                try
                {
                    if (IOHelper.FileExists(DebugFile))
                    {
                        // Removes the previous session's log, so each session starts a fresh file.
                        File.Delete(DebugFile);
                    }

                    Append("========================================");
                    Append(Vars.AppCaption);
                    Append("App Path: " + Application.StartupPath);
                    Append("Start Folder: " + Vars.StartFolder);
                    if (!string.IsNullOrEmpty(Vars.BaseFolder))
                    {
                        Append("Base Folder: " + Vars.BaseFolder);
                    }

                    if (Vars.gInfo != null)
                    {
                        Append("Sim: " + Vars.gInfo.Sim);
                    }

                    if(Vars.UserCulture != null)
                    {
                        Append("User Culture: " + Vars.UserCulture.EnglishName + " [" + Vars.UserCulture.Name + "]");
                    }

                    if(Vars.UserRegion != null)
                    {
                        Append("User Region: " + Vars.UserRegion.EnglishName + " [" + Vars.UserRegion.Name + "]");
                    }

                    Append("OS: " + Environment.OSVersion.VersionString);
                    // The null-conditional turns a missing version into empty text instead of
                    // throwing.
                    Append(".net: " + DotNetVersion.GetDotNetVersion()?.ToString());
                    Append("Running as Admin: " + (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator) ? "TRUE" : "FALSE"));
                    Append("----------------------------------------");
                }
                catch
                {
                    // Any failure, such as a locked log file, turns logging off and makes
                    // StartDebug return false. Header lines already queued stay unwritten, because
                    // Flush skips work while disabled.
                    _Enabled = false;
                }
            }

            return _Enabled;
        }

        public bool IsDebugging => _Enabled;

        /// <summary>
        /// Logs each item on its own line, indented by four spaces, with a line break inserted
        /// between items. For the items {a, b}, the message is "    a", a blank line, then "    b".
        /// An empty set logs nothing.
        /// </summary>
        public void AppendHashSet(HashSet<string> data, bool toLower = false)
        {
            if (data.Count == 0)
                return;

            var sb = new StringBuilder();
            sb.AppendLine();

            // nTabs holds the length of one line break (2 on Windows), which is used later to trim
            // the trailing break left by the last AppendLine.
            int nTabs = sb.Length;
            sb = new StringBuilder();

            foreach (var s in data)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }

                if (toLower)
                {
                    sb.AppendLine("    " + s.ToLowerInvariant());
                }
                else
                {
                    sb.AppendLine("    " + s);
                }
            }

            if (sb.Length > 0)
            {
                if (nTabs > 0)
                {
                    sb.Remove(sb.Length - nTabs, nTabs);
                }

                Append(sb.ToString());
            }
        }

        /// <summary>
        /// Works the same way as the string overload, using each SyncFile's ToString text.
        /// </summary>
        public void AppendHashSet(HashSet<SyncFile> data, bool toLower = false)
        {
            if (data.Count == 0)
                return;

            var sb = new StringBuilder();
            sb.AppendLine();

            int nTabs = sb.Length;
            sb = new StringBuilder();

            foreach (var f in data)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }

                if (toLower)
                {
                    sb.AppendLine("    " + f.ToString().ToLowerInvariant());
                }
                else
                {
                    sb.AppendLine("    " + f);
                }
            }

            if (sb.Length > 0)
            {
                if (nTabs > 0)
                {
                    sb.Remove(sb.Length - nTabs, nTabs);
                }

                Append(sb.ToString());
            }
        }

        /// <summary>
        /// Works the same way as the HashSet overloads, but accepts any array and formats each
        /// element with ToString.
        /// </summary>
        public void AppendArray(Array data, bool toLower = false)
        {
            if (data.Length == 0)
                return;

            var sb = new StringBuilder();
            sb.AppendLine();

            int nTabs = sb.Length;
            sb = new StringBuilder();

            foreach (var a in data)
            {
                string s = a.ToString();
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }

                if (toLower)
                {
                    sb.AppendLine("    " + s.ToLowerInvariant());
                }
                else
                {
                    sb.AppendLine("    " + s);
                }
            }

            if (sb.Length > 0)
            {
                if (nTabs > 0)
                {
                    sb.Remove(sb.Length - nTabs, nTabs);
                }

                Append(sb.ToString());
            }
        }

        public void Append(string sMessage, params object[] args)
        {
            if (!_Enabled)
                return;

            // Formatting runs only when arguments are supplied, so a message containing braces and
            // no arguments passes through unchanged.
            if (args.Length > 0)
            {
                sMessage = string.Format(sMessage, args);
            }

            Append(sMessage);
        }

        public void Append(string sMessage)
        {
            if (!_Enabled)
                return;

            // Timestamps use local time to the millisecond, followed by four spaces before the
            // message.
            var sPrefix = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "    ";
            _MessageQueue.Enqueue(sPrefix + sMessage);
            if (_MessageQueue.Count >= _MaxEntriesInQueue)
                Flush();
        }

        public void AppendError(string sMessage, string sError)
        {
            if (_Enabled)
            {
                Append(sMessage);
                // The error line is added only when an error text is present.
                if (sError.Length > 0)
                {
                    Append("Error: " + sError);
                }
            }
        }

        /// <summary>
        /// Opens the file in append mode for each batch and drains the whole queue, skipping empty
        /// entries.
        /// </summary>
        public void Flush()
        {
            if (!_Enabled)
                return;

            if (_MessageQueue.Count == 0)
                return;

            StreamWriter stream = null;
            try
            {
                stream = new StreamWriter(DebugFile, true);
                while (_MessageQueue.Count > 0)
                {
                    var s = (string)_MessageQueue.Dequeue();
                    if (!string.IsNullOrEmpty(s))
                    {
                        // Trim removes the trailing line breaks of multi-line messages; the
                        // leading indentation survives because the timestamp comes first.
                        stream.WriteLine(s.Trim());
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // All errors are swallowed, so logging never throws to its caller. If the file
                // can't be opened, the queue stays intact for the next attempt.
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
        }
    }
}
