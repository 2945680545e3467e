/*
 * Gathers shared static helpers for the sync program: logging to the main form or the console,
 * formatting and parsing of sizes, dates and numbers, per-file preparation before a transfer, and
 * loading the customer list from the .ini files beside the executable. Most methods read or change
 * global state held in Vars, such as the customer dictionary, the async message queue, the stop
 * flags and the main form reference. That form reference decides throughout whether output goes to
 * GUI controls or to Console. W32IniFile is a small wrapper that reads and writes .ini keys
 * through Win32 profile-string calls, one call per access.
 */
using Sync.Commons;
using Sync.Customer;
using Sync.Ext;
using Sync.Files;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Sync.Utils {
    class Helper {
        /// <summary>
        /// Time of the last Application.DoEvents call from WriteLog; it lets WriteLog pump the
        /// message loop at most once every 0.2 seconds.
        /// </summary>
        private static DateTime LastDoEvents = Vars.DATE_ZERO;

        /// <summary>
        /// Encodes the string as UTF-8 and then treats those bytes as text in the encoding named by
        /// TR.Windows1252, converting them back to UTF-8 and decoding. Any exception, such as an
        /// unknown encoding name, returns the input unchanged.
        /// </summary>
        public static string ConvertEncoding(string sSource) {
            try {
                Encoding targetEncoding = Encoding.UTF8, sourceEncoding = Encoding.GetEncoding(TR.Windows1252);
                byte[] sourceBytes = targetEncoding.GetBytes(sSource);
                byte[] destinationBytes = Encoding.Convert(sourceEncoding, targetEncoding, sourceBytes);
                char[] destinationChars = new Char[targetEncoding.GetCharCount(destinationBytes, 0, destinationBytes.Length)];
                targetEncoding.GetChars(destinationBytes, 0, destinationBytes.Length, destinationChars, 0);
                return new string(destinationChars);                
            } catch { }
            return sSource;
        }

        /// <summary>
        /// A path without a ':' has no drive to inspect, so the application's start folder is
        /// checked instead. Any failure, such as a missing drive or an invalid path, reports false.
        /// </summary>
        public static bool IsNTFS(string sPath) {
            if (!sPath.Contains(":")) sPath = Vars.StartFolder;

            try {
                DriveInfo di = new DriveInfo(new DirectoryInfo(sPath).Root.Name);
                return di.DriveFormat.ToLowerInvariant() == "ntfs";
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Thresholds are strictly greater than, so exactly 1024 stays "1024 Byte" while 1536 gives
        /// "1.5 KB", formatted in the current culture. GB is rounded to three decimals and MB or KB
        /// to two. Zero and negative sizes both give "0 Byte".
        /// </summary>
        public static string FormatFilesize(long lSize) {
            if (lSize > 0) {
                if (lSize > 1024 * 1024 * 1024)         return Math.Round(Convert.ToDecimal(lSize) / Convert.ToDecimal(1024 * 1024 * 1024), 3).ToString() + " GB";
                else if (lSize > 1024 * 1024)           return Math.Round(Convert.ToDecimal(lSize) / Convert.ToDecimal(1024 * 1024), 2).ToString() + " MB";
                else if (lSize > 1024)                  return Math.Round(Convert.ToDecimal(lSize) / Convert.ToDecimal(1024), 2).ToString() + " KB";
                else                                    return lSize.ToString() + " Byte";
            }
            return "0 Byte";
        }

        public static string FormatDate(DateTime date) {
            // The '-' in the pattern is literal, so the date shape is fixed while the digits come
            // from the given culture.
            return date.ToString("yyyy-MM-dd", Vars.Lang.CurrentCulture);
        }

        public static string FormatTime(DateTime date) {
            // In a .NET custom format the ':' is the culture's time separator, so the separator
            // can differ from a colon under some cultures.
            return date.ToString("HH:mm:ss", Vars.Lang.CurrentCulture);
        }

        public static string FormatDateTime(DateTime date) {
            return date.ToString("yyyy-MM-dd", Vars.Lang.CurrentCulture) + " " + date.ToString("HH:mm:ss", Vars.Lang.CurrentCulture);
        }

        /// <summary>
        /// Writes FO.FileDate as the last write time and then reads it back to check it. Equality
        /// of DateTime compares ticks only, so the local branch matches when the read-back local
        /// time has the same ticks. A mismatch, for example one caused by the file system's time
        /// resolution, logs the difference in seconds and returns false. A missing file or any
        /// exception also returns false.
        /// </summary>
        public static bool SetFiledate(FileObject FO, bool bUseUTC, int iThreadNr) {
            try {
                if (IOHelper.FileExists(FO.LocalFile)) {
                    DateTime dActual = default(DateTime);

                    DateTime dTarget = new DateTime(FO.FileDate.Ticks, DateTimeKind.Local);
                    if (bUseUTC) {                        
                        dTarget = new DateTime(FO.FileDate.Ticks, DateTimeKind.Utc);
                        File.SetLastWriteTimeUtc(FO.LocalFile, dTarget);
                        dActual = File.GetLastWriteTimeUtc(FO.LocalFile);
                    } else {
                        File.SetLastWriteTime(FO.LocalFile, FO.FileDate);
                        dActual = File.GetLastWriteTime(FO.LocalFile);
                    }

                    if (dActual != dTarget) {
                        Vars.Log.Append(string.Format("T{0}) " + TR.LastAccessSetFailed, iThreadNr, TR.LastAccessAttributes, FO.Name, "{" + (dTarget - dActual).TotalSeconds.ToString() + " s}", (bUseUTC ? "UTC" : "local")));
                        return false;
                    } else {
                        Vars.Log.Append(string.Format("T{0}) " + TR.LastAccessSetToDate, iThreadNr, TR.LastAccessAttributes, FO.Name, (bUseUTC ? "UTC" : "local")));
                        return true;
                    }
                }
            } catch (Exception e) {
                Vars.Log.Append(TR.ErrorSetFiledate + FO.LocalFile + ": " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Prepares one queued file before it is processed. It records the file's size in the
        /// per-thread slot, announces it on the async log and makes sure the target directory
        /// exists. If the directory cannot be created, the file gets an error text, is put into
        /// listQueue and is returned at once. Otherwise the file date may be adjusted for non-NTFS
        /// targets, and the same object is returned.
        /// </summary>
        public static FileObject ParseFileObject(FileObject fo, int iThreadNr, ref Queue<FileObject> listQueue, bool Compressed, bool ResumeDownload) {
            string sNextStep = "";
            // Thread 0 logs without a prefix, while thread 3 logs as "3) ".
            string sLogPrefix = iThreadNr > 0 ? iThreadNr.ToString() + ") " : "";
            
            Vars.listAsyncFilesize[iThreadNr] = fo.Size;
            WriteAsyncLog(iThreadNr, Vars.Lang.GetString(TR.FileProcessing, fo.Name) + string.Format(" ({0})", FormatFilesize(fo.Size)), false);

            sNextStep = "Probiere Verzeichnis zu erstellen..";
            if (!IOHelper.DirExists(fo.LocalPath)) {
                try {
                    sNextStep = "Aktion x";
                    Directory.CreateDirectory(fo.LocalPath);
                    Vars.Log.Append(sLogPrefix + TR.DirCreated + fo.LocalPath + ")");
                } catch (Exception e) {
                    // At this point sNextStep holds the text set just before CreateDirectory, so
                    // the error records the step that failed.
                    fo.Error = e.Message + "." + Environment.NewLine + sNextStep + ".";
                    Vars.Log.Append(sLogPrefix + TR.DirCreateFailed, fo.Error + Environment.NewLine + (string.IsNullOrEmpty(e.StackTrace) ? Environment.StackTrace : e.StackTrace));
                    listQueue.Enqueue(fo); // Lade die Datei in die Fehlerdatei-Liste
                    return fo;
                }
            } else {
                Vars.Log.Append(sLogPrefix + TR.DirExists + fo.LocalPath + ")");
            }

            sNextStep = "Verarbeitung der Datei..";

            // NTFS hat Timestamps mit Sekundenauflösung, FAT16 und FAT32 haben die mit 2 Sekunden, darum das hier
            if (!fo.IsNTFS && !fo.IsEven) {
                // Odd timestamps are rounded up to the next even unit. For example, a Timestamp of
                // 7 becomes 8 × Vars.FileTimeResolutionLocal ticks, with the kind taken from
                // Vars.UseUTC.
                fo.FileDate = new DateTime((fo.Timestamp + 1) * Vars.FileTimeResolutionLocal, (Vars.UseUTC ? DateTimeKind.Utc : DateTimeKind.Local));
            }

            Vars.Log.Append(sLogPrefix + TR.FatDetection + fo.IsNTFS.ToString());

            return fo;
        }

        /// <summary>
        /// The first character of the queued message carries the highlight flag, "1" or "0", ahead
        /// of the thread prefix and the text. Queue failures are swallowed so that logging never
        /// stops a transfer.
        /// </summary>
        public static void WriteAsyncLog(int iThreadNr, string sText, bool bHighlite) {
            try {
                Vars.listAsyncMsg.Enqueue((bHighlite ? "1" : "0") + (iThreadNr > 0 ? iThreadNr.ToString() + ") " : "") + sText);
            } catch { }
        }

        /// <summary>
        /// Estimates remaining time from the average rate so far, measured in bytes per millisecond
        /// (10,000 ticks each). For example, 1,000,000 bytes in 2 s gives 500 bytes/ms, so
        /// 3,000,000 remaining bytes give 60,000,000 ticks, which is 6 s. The rate is floored at 1
        /// so that no progress does not divide by zero, and a negative remainder is clamped to 0.
        /// </summary>
        public static string CalcTimeRemaining(DateTime dStart, long lTotalsize, long lCurrentSize) {
            long elapsedTicks = DateTime.Now.Ticks - dStart.Ticks;
            if (elapsedTicks <= 0) elapsedTicks = 1;
            string sResult = "~";

            long bytesPerTicks = ((lCurrentSize * 10000L) / elapsedTicks);
            if (bytesPerTicks < 1) bytesPerTicks = 1;

            long remainingBytes = lTotalsize - lCurrentSize;
            long remainingTicks = (remainingBytes * 10000L) / bytesPerTicks;
            if (remainingTicks < 0) remainingTicks = 0;

            TimeSpan t = new TimeSpan(remainingTicks);
            // The hours format is used only from one full hour upward, so below that t.Minutes is
            // the whole minute count.
            if (Math.Floor(t.TotalHours) > 0) sResult = String.Format(TR.HoursMinutesSecondsAbbreviation, Math.Floor(t.TotalHours), t.Minutes, t.Seconds);
            else sResult = String.Format(TR.MinutesSecondsAbbreviation, t.Minutes, t.Seconds);
            return sResult;
        }

        /// <summary>
        /// The program counts as running in console mode whenever no main form has been set.
        /// </summary>
        public static bool IsCLI() {
            if (Vars.frmSync != null) return false;
            return true;
        }

        public static void WriteLog(string sText) {
            WriteLog(sText, false, false);
        }

        public static void WriteLog(string sText, bool bSetStatus) {
            WriteLog(sText, bSetStatus, false);
        }

        /// <summary>
        /// Multi-line text is split on '\n' and each part is logged by a recursive call, so every
        /// line becomes its own list entry and status update. GUI errors are swallowed, and console
        /// output gets a timestamp prefix instead.
        /// </summary>
        public static void WriteLog(string sText, bool bSetStatus, bool bHighlite) {
            string[] sLines = sText.Split('\n');
            if (sLines.Length > 1) {
                foreach (string s in sLines) {
                    WriteLog(s, bSetStatus, bHighlite);
                }
                return;
            }

            if (!IsCLI()) {
                try {
                    if (bHighlite) {
                        Vars.frmSync.UpdateFrmSyncMain("lstLog", "AddForeColor", sText);
                    } else {
                        Vars.frmSync.UpdateFrmSyncMain("lstLog", "Add", sText);
                    }

                    // Scrolls the list to its last entry, whose index is the current count minus
                    // one.
                    Vars.frmSync.UpdateFrmSyncMain("lstLog", "SetTopIndex", (Int32.Parse(Vars.frmSync.ReadFrmSyncMain("lstLog", "GetCount")) - 1).ToString());

                    if (bSetStatus) {
                        Vars.frmSync.UpdateFrmSyncMain("txtStatus", "SetText", sText);
                    }

                    // Once no run is active, the simulated-update button is enabled again if a run
                    // had disabled it.
                    if (!Vars.IsRunning && Boolean.Parse(Vars.frmSync.ReadFrmSyncMain("btnUpdateListSimulated", "GetEnabled")) == false) {
                        Vars.frmSync.UpdateFrmSyncMain("btnUpdateListSimulated", "SetEnabled", true.ToString());
                    }
                } catch { }

                // Nicht jedes Mal ein OH für Errors..
                if ((DateTime.Now - LastDoEvents).TotalSeconds >= 0.2) {
                    LastDoEvents = DateTime.Now;
                    Application.DoEvents();
                }
            } else {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sText);
            }
        }        

        /// <summary>
        /// Empties the log list and status box in the GUI; in console mode it only prints a
        /// timestamp line.
        /// </summary>
        private void ClearLog() {
            if (!IsCLI()) {
                Vars.frmSync.UpdateFrmSyncMain("lstLog", "Clear", "");
                Vars.frmSync.UpdateFrmSyncMain("txtStatus", "Clear", "");
                Application.DoEvents();
            } else {
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ");
            }
        }

        /// <summary>
        /// Rebuilds Vars.listCustomers from every .ini file in the startup folder, plus
        /// Vars.IniFile when that name is set and not already present there. The utilities file is
        /// skipped. Each file becomes a CustomerInfo carrying the lower-cased global Sim value, is
        /// kept only if ReadIni(true) succeeds, and is stored under its IniName. After that, the
        /// URL from GetCultureStatsUri is requested for it.
        /// </summary>
        public static void InitCustomers() {
            Vars.Log.Append(TR.CustomerProcessing);
            bool bIniPossible = true;
            string AppPath = Application.StartupPath;
            Vars.listCustomers.Clear();

            List<string> listIniFiles = Directory.GetFiles(AppPath, "*.ini").ToList();

            foreach (string sIni in listIniFiles) {
                // Only file names are compared, case-insensitively, so a configured "Cust.INI"
                // matches "cust.ini" found in the folder.
                if (Vars.IniFile.Equals(Path.GetFileName(sIni), StringComparison.OrdinalIgnoreCase)) bIniPossible = false;
            }

            if (bIniPossible && Vars.IniFile.Length > 0) {
                listIniFiles.Add(Vars.IniFile);
            }

            foreach (string sIniFile in listIniFiles) {
                if (Path.GetFileName(sIniFile).Equals(Vars.SyncUtilsFile, StringComparison.OrdinalIgnoreCase)) continue;
                
                CustomerInfo info = new CustomerInfo(sIniFile);
                info.Sim = Vars.gInfo.Sim.ToLowerInvariant();
                if (info.ReadIni(true)) {
                    Vars.listCustomers.Add(info.IniName, info);
                    Net.HttpAccess.GetUrlResponse(Net.HttpUrlBuilder.GetCultureStatsUri(info), null, false);
                }
            }            
            Vars.Log.Append(TR.CustomerProcessed);
        }        

        /// <summary>
        /// Hashes the bytes of the system default ANSI encoding, so the same text can hash
        /// differently on machines with other code pages. BitConverter.ToString gives upper-case
        /// hex pairs joined by hyphens, such as "0A-1B-…". Null or empty input returns an empty
        /// string.
        /// </summary>
        public static string GetMD5(string TextToHash) {
            if ((TextToHash == null) || (TextToHash.Length == 0)) {
                return String.Empty;
            }

            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] bs = System.Text.Encoding.Default.GetBytes(TextToHash);
            return BitConverter.ToString(x.ComputeHash(bs));
        }

        /// <summary>
        /// Works like GetMD5, with the same encoding, the same hyphenated output and the same
        /// empty-input rule, but uses SHA-1.
        /// </summary>
        public static string GetSHA1(string TextToHash) {
            if ((TextToHash == null) || (TextToHash.Length == 0)) {
                return String.Empty;
            }

            SHA1CryptoServiceProvider x = new SHA1CryptoServiceProvider();
            byte[] bs = System.Text.Encoding.Default.GetBytes(TextToHash);
            return BitConverter.ToString(x.ComputeHash(bs));
        }

        /// <summary>
        /// Returns the first customer, in dictionary order, whose name matches case-insensitively,
        /// or null if none does.
        /// </summary>
        public static CustomerInfo GetCustomerInfoByCustomer(string sCustomer) {
            CustomerInfo ci = null;
            foreach (CustomerInfo c in Vars.listCustomers.Values) {
                if (c.Customer.Equals(sCustomer, StringComparison.OrdinalIgnoreCase)) {
                    ci = c;
                    break;
                }
            }
            return ci;
        }

        public static CustomerInfo GetCustomerInfoByIniFile(string sIniFile) {
            CustomerInfo csi = null;

            foreach (CustomerInfo c in Vars.listCustomers.Values) {
                // Only the file name of the argument is compared, so a full path and a bare name
                // find the same customer.
                if (c.IniName.Equals(Path.GetFileName(sIniFile), StringComparison.OrdinalIgnoreCase)) {
                    csi = c;
                    break;
                }
            }
            return csi;
        }

        public static string GetLeagueNameByCustomer(string sCustomer) {
            string sLeague = "";
            foreach (CustomerInfo c in Vars.listCustomers.Values) {
                if (c.Customer.Equals(sCustomer, StringComparison.OrdinalIgnoreCase)) {
                    // A blank or whitespace league name falls back to the customer name. An
                    // unknown customer yields an empty string.
                    sLeague = c.LeagueName.Trim().Length > 0 ? c.LeagueName.Trim() : c.Customer;
                    break;
                }
            }
            return sLeague;
        }

        public static CustomerInfo GetFirstCustomer() {
            if (Vars.listCustomers.Count == 0) return null;
            return Vars.listCustomers.First().Value;
        }

        /// <summary>
        /// Adds into baseSet itself and returns that same instance. Duplicates are ignored by
        /// HashSet, and exceptions from the set or the enumeration are swallowed, so a failure
        /// leaves the items added so far.
        /// </summary>
        public static HashSet<string> HashSetAddRange(HashSet<string> baseSet, IEnumerable<string> items) {
            try {
                foreach (string sItem in items) {
                    try {
                        baseSet.Add(sItem);
                    } catch { };
                }
            } catch { };
            return baseSet;
        }

        /// <summary>
        /// For ["a","b"] this builds ", a, b". Substring drops the first comma and Trim drops the
        /// space, giving "a, b". An empty list gives "".
        /// </summary>
        public static string ListToString(List<string> listData) {
            string sTemp = "";
            foreach (string sItem in listData) {
                sTemp += ", " + sItem;
            }
            if (sTemp.Length > 1) sTemp = sTemp.Substring(1);
            return sTemp.Trim();
        }

        /// <summary>
        /// Each key opens a block after a blank line as "Key:", lists its entries as "entry;" lines
        /// and closes with "Key.". The first entry follows the colon on the same line.
        /// </summary>
        public static string SyncDiffToString(Dictionary<string, HashSet<string>> syncDiff) {
            string sTemp = "";
            foreach (var entry in syncDiff) {
                sTemp += Environment.NewLine + Environment.NewLine + entry.Key + ":";
                foreach (string f in entry.Value) {
                    sTemp += f + ";" + Environment.NewLine;
                }
                sTemp += Environment.NewLine + entry.Key + ".";
            }
            return sTemp;
        }

        /// <summary>
        /// Moves each RGB channel toward 255 by the given percentage of the remaining distance,
        /// truncating the result, and keeps alpha. For example, R=100 at 50% gives 100 + 77 = 177.
        /// 0% leaves the color unchanged and 100% gives white.
        /// </summary>
        public static Color LightenColor(Color colorIn, int percent) {
            if (percent < 0 || percent > 100) throw new ArgumentOutOfRangeException(TR.ArgumentOutOfRangeException);
            
            return Color.FromArgb(
                colorIn.A, 
                colorIn.R + (int)(((255f - colorIn.R) / 100f) * percent), 
                colorIn.G + (int)(((255f - colorIn.G) / 100f) * percent), 
                colorIn.B + (int)(((255f - colorIn.B) / 100f) * percent)
            );
        }

        /// <summary>
        /// Scales each channel toward 0, so R=200 at 25% gives 150. A negative percent lightens by
        /// its absolute value instead, which makes -100..100 a single brightness range.
        /// </summary>
        public static Color DarkenColor(Color colorIn, int percent) {
            if (percent < -100 || percent > 100) throw new ArgumentOutOfRangeException(TR.ArgumentOutOfRangeException);
            if (percent < 0) return LightenColor(colorIn, (percent * -1));
            
            return Color.FromArgb(
                colorIn.A, 
                colorIn.R - (int)((colorIn.R / 100f) * percent), 
                colorIn.G - (int)((colorIn.G / 100f) * percent), 
                colorIn.B - (int)((colorIn.B / 100f) * percent)
            );
        }

        /// <summary>
        /// TryParse already reports failure through its return value, so defaultVal is returned for
        /// null, malformed or out-of-range text.
        /// </summary>
        public static int ParseInt(string val, int defaultVal) {
            int iReturn = 0;
            try {
                if (!Int32.TryParse(val, out iReturn)) iReturn = defaultVal;
            } catch {
                iReturn = defaultVal;
            }
            return iReturn;
        }

        public static ulong ParseUlong(string val, ulong defaultVal) {
            ulong returnVal = 0;
            try {
                if (!UInt64.TryParse(val, out returnVal)) returnVal = defaultVal;
            } catch {
                returnVal = defaultVal;
            }
            return returnVal;
        }

        /// <summary>
        /// Parsing uses the current culture, so the decimal separator depends on the machine
        /// settings.
        /// </summary>
        public static double ParseDouble(string val, double defaultVal) {
            double dReturn = 0;
            try {
                if (!double.TryParse(val, out dReturn)) dReturn = defaultVal;
            } catch {
                dReturn = defaultVal;
            }
            return dReturn;
        }

        /// <summary>
        /// Accepts only the two listed layouts, parsed with the invariant culture. Text without a
        /// zone is treated as UTC. Any other input returns Vars.DATE_ZERO.
        /// </summary>
        public static DateTime ParseDateTime(string val, DateTime defaultVal) {
            DateTime date = Vars.DATE_ZERO;
            if (!DateTime.TryParseExact(val.Trim(), new string[2] { "dd.MM.yyyy HH:mm:ss", "yyyy-MM-dd HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date)) date = Vars.DATE_ZERO;
            return date;
        }

        /// <summary>
        /// Interprets the value as seconds, fractions allowed, added to Vars.DATE_UNIX. Zero,
        /// negative or unparsable input returns defaultVal.
        /// </summary>
        public static DateTime ParseTimestamp(string val, DateTime defaultVal) {
            DateTime date = Vars.DATE_UNIX;
            if (ParseDouble(val, 0) > 0) date = date.AddSeconds(ParseDouble(val, 0));
            else date = defaultVal;
            return date;
        }

        /// <summary>
        /// Negative values give dates before Vars.DATE_UNIX.
        /// </summary>
        public static DateTime ParseTimestamp(int val) {
            DateTime date = Vars.DATE_UNIX;
            date = date.AddSeconds(val);
            return date;
        }

        // Abfrage einer Bool-Variable ob weitergelaufen werden soll, bei Stop endet die Funktion sofort, da der Methodenaufruf wohl von vorne anfängt
        public static bool CheckAbort(string funcName) {
            // Flags are checked in a fixed priority order: error stop, then user stop, then
            // application closing. Only the error stop also logs the current stack trace.
            if (Vars.IsErrorStopped) {
                Vars.Log.Append(Environment.StackTrace);
                Vars.Log.Append("Abbruch in Funktion " + funcName, TR.ProcessErrorStop);
                return true;
            } else if (Vars.IsUserStopped) {
                Vars.Log.Append("Abbruch in Funktion " + funcName, TR.ProcessUserStop);
                return true;
            } else if (!Vars.IsAppOpen) {
                Vars.Log.Append("Abbruch in Funktion " + funcName, TR.ProcessAppClose);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears only the two stop flags; the application-open flag stays as it is.
        /// </summary>
        public static void ResetAbort() {
            Vars.IsUserStopped = false;
            Vars.IsErrorStopped = false;
        }

        /// <summary>
        /// The first alternative replaces any trailing dots, together with invalid characters
        /// directly before them, with one replacement. The second replaces each run of invalid
        /// characters with one replacement. For example, "a&lt;&gt;b." with "_" becomes "a_b_".
        /// </summary>
        public static string CleanFileName(string name, string replacement) {
            string invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
            string invalidRegStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);

            return System.Text.RegularExpressions.Regex.Replace(name, invalidRegStr, replacement);
        }

        /// <summary>
        /// Returns nothing unless stack-trace printing is enabled. An empty argument is replaced by
        /// the current call stack.
        /// </summary>
        public static string GetStackTrace(string stacktrace) {
            if (!Vars.PrintStacktrace) return "";
            return Environment.NewLine + (string.IsNullOrEmpty(stacktrace) ? Environment.StackTrace : stacktrace.ToString());
        }

        /// <summary>
        /// Escapes the pattern and then turns "*" into ".*" and "?" into ".". The ^…$ anchors
        /// require a whole-string match, so "*.txt" matches "a.txt" but not "a.txt.bak".
        /// </summary>
        public static bool WildcardMatch(string s, string wildcard, bool case_sensitive) {
            string convert = "^" + System.Text.RegularExpressions.Regex.Escape(wildcard).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            System.Text.RegularExpressions.Regex cr;
            if (case_sensitive) {
                cr = new System.Text.RegularExpressions.Regex(convert);
            } else {
                cr = new System.Text.RegularExpressions.Regex(convert,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return cr.IsMatch(s);
        }

        public static Version ToPublicVersion(Version inVersion) {
            Version outVersion = inVersion;
            if (outVersion.Major < 8) outVersion = new Version(inVersion.Major - 3, inVersion.Minor, inVersion.Build, inVersion.Revision);
            return outVersion;
        }

        /// <summary>
        /// Any exception from setting the tooltip is swallowed, so a failure leaves the control
        /// without a tooltip.
        /// </summary>
        public static void SetToolTip(ToolTip tt, Control control, string caption) {
            try {
                tt.SetToolTip(control, caption);
            } catch { }
        }

        /// <summary>
        /// Starts a process with Vars.HelpUrl as its file name. A failure to start is logged rather
        /// than thrown.
        /// </summary>
        public static void OpenHelp(string area = "") {
            Vars.Log.Append((TR.CallForHelp + area).Trim());
            try {
                using (Process p = new Process()) {
                p.StartInfo.FileName = Vars.HelpUrl;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                p.Start();
                }
            } catch (Exception e) {
                Vars.Log.Append(TR.HelpFailure, e.Message);
            }
        }
    }

    /// <summary>
    /// Each read and each write goes straight to the file at path through the Win32 profile-string
    /// functions, with no caching.
    /// </summary>
    public class W32IniFile {
        private readonly string path;

        public class Section {
            private readonly W32IniFile File;
            private readonly string Name;

            public Section(string name, W32IniFile file) {
                Name = name;
                File = file;
            }

            /// <summary>
            /// The setter reads the current value first and writes only when it differs, which
            /// avoids rewriting the file when nothing changed.
            /// </summary>
            public string this[string Key] {
                get { return File.IniReadValue(Name, Key); }
                set {
                    if (value != this[Key]) File.IniWriteValue(Name, Key, value);
                }
            }
        }

        public Section this[string Section] {
            // Returns a new lightweight view on every access; it only holds the section name and
            // this file.
            get { return new Section(Section, this); }
        }

        protected void IniWriteValue(string Section, string Key, string Value) {
            Win32.WritePrivateProfileString(Section, Key, Value, path);
        }

        protected string IniReadValue(string Section, string Key) {
            // Values longer than the 255-character buffer come back cut short. A missing key
            // returns the empty default.
            StringBuilder sb = new StringBuilder(255);
            Win32.GetPrivateProfileString(Section, Key, "", sb, 255, path);
            return sb.ToString();
        }

        public W32IniFile(string INIPath) {
            path = INIPath;
        }
    }
}
