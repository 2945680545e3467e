/*
 * Static helpers for the sync program, all sharing state only through the global Vars class and
 * the one private field below. They cover logging, formatting, customer lookup, value parsing,
 * file dates and abort checks. Logging goes either to the main window's controls or to the
 * console, depending on whether Vars.frmSync is set. WriteAsyncLog queues messages while
 * Vars.listSync has entries, and otherwise writes them at once. InitCustomers fills
 * Vars.listCustomers and Vars.CReg, which the GetCustomerInfo lookups then scan. The Parse and
 * JSON readers never throw on bad numbers, and instead return the caller's default value.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TalroVel.Sync.Customer;
using System.Security.Cryptography;
using System.Text;
using TalroVel.Sync.Files;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using TalroVel.Sync.Content;
using TalroVel.Sync.Net;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Holds only static helpers apart from ClearLog, and its single field is the DoEvents
    /// timestamp used by WriteLog.
    /// </summary>
    class Helper
    {
        /// <summary>
        /// Time of the last Application.DoEvents call made by WriteLog; only WriteLog reads and
        /// sets it, to space those calls at least 0.2 s apart.
        /// </summary>
        private static DateTime LastDoEvents = Vars.DATE_ZERO;

        /** 
         * Converts a string to UTF-8 encoding
         * 
         * @param sSource 
         * @return 
         */
        public static string ConvertEncoding(string sSource)
        {
            // Takes the UTF-8 bytes of sSource and has Encoding.Convert read them as ISO-8859-1,
            // so each UTF-8 byte turns into one character. For example "é" (bytes C3 A9) comes
            // back as "Ã©", while plain ASCII text is unchanged. Any exception, such as on a null
            // input, returns sSource as given.
            try
            {
                Encoding utf8 = Encoding.UTF8;
                Encoding iso = Encoding.GetEncoding("ISO-8859-1");
                byte[] utfBytes = utf8.GetBytes(sSource);
                byte[] isoBytes = Encoding.Convert(iso, utf8, utfBytes);
                char[] chars = new char[utf8.GetCharCount(isoBytes, 0, isoBytes.Length)];
                utf8.GetChars(isoBytes, 0, isoBytes.Length, chars, 0);
                return new string(chars);
            }
            catch
            {
            }

            return sSource;
        } 

        /** 
         * Checks if a given path resides on an NTFS drive
         * 
         *
         * @param sPath
         * @return boolean
         */
        public static bool IsNTFS(string sPath)
        {
            // A path without a drive colon, such as a relative or UNC path, is replaced by
            // Vars.StartFolder, so the check then runs against the drive of the start folder.
            if (!sPath.Contains(":"))
            {
                sPath = Vars.StartFolder;
            }

            try
            {
                // Root.Name reduces a path such as "C:\data\x" to "C:\", which DriveInfo needs;
                // any failure, including a drive that is not ready, falls through to false.
                DriveInfo di = new DriveInfo(new DirectoryInfo(sPath).Root.Name);
                return (di.DriveFormat.ToLowerInvariant() == "ntfs");
            }
            catch
            {
            }

            return false;
        }

        /** 
         * Format the filesize with Binary magnitude prefixes
         *
         * @param lSize
         * @return string
         */
        public static string FormatFilesize(long lSize)
        {
            // Zero and negative sizes both give "0B". Each threshold is strictly greater-than, so
            // exactly 1024 prints "1024B" while 1536 prints 1.5KB. The decimal separator follows
            // the current thread culture.
            if (lSize > 0)
            {
                if (lSize > 1024 * 1024 * 1024)
                {
                    // Gigabytes keep three decimals, while megabytes and kilobytes below keep two.
                    return Math.Round(Convert.ToDecimal(lSize) / Convert.ToDecimal(1024 * 1024 * 1024), 3).ToString() + "GB";
                }
                else if (lSize > 1024 * 1024)
                {
                    return Math.Round(Convert.ToDecimal(lSize) / Convert.ToDecimal(1024 * 1024), 2).ToString() + "MB";
                }
                else if (lSize > 1024)
                {
                    return Math.Round(Convert.ToDecimal(lSize) / Convert.ToDecimal(1024), 2).ToString() + "KB";
                }
                else
                {
                    return lSize.ToString() + "B";
                }
            }
            return "0B";
        }

        /** 
         * Format a date (according to the current culture)
         *
         * @param date
         * @return string
         */
        public static string FormatDate(DateTime date)
        {
            // Uses the short date pattern of Vars.Lang.CurrentCulture rather than the thread
            // culture, so output follows the program's chosen language.
            return date.ToString("d", Vars.Lang.CurrentCulture);
        }

        /** 
         * Format a time (according to the current culture)
         *
         * @param date
         * @return string
         */
        public static string FormatTime(DateTime date)
        {
            // The "T" format is the culture's long time pattern, so only the time is printed.
            return date.ToString("T", Vars.Lang.CurrentCulture);
        }

        /** 
         * Format a date and time (according to the current culture)
         *
         * @param date
         * @return string
         */
        public static string FormatDateTime(DateTime date)
        {
            // Joins the same "d" and "T" patterns as FormatDate and FormatTime with a single
            // space.
            return date.ToString("d", Vars.Lang.CurrentCulture) + " " + date.ToString("T", Vars.Lang.CurrentCulture);
        }

        /** 
         * Set the last modified date
         *
         * @param file FileObject
         * @param UseUTC boolean
         * @param iThreadNr int
         * @return
         */
        public static bool SetFiledate(FileObject FO, bool bUseUTC, int iThreadNr)
        {
            // Returns false without logging when the local file does not exist. When the date is
            // written, it is read back and compared, and true is returned only if the read-back
            // value matches. Exceptions are logged with the file path and give false.
            try
            {
                if (IOHelper.FileExists(FO.LocalFullFile))
                {
                    DateTime dtLocal = new DateTime();
                    // Same ticks as FO.FileDate marked as local time; in the non-UTC branch this
                    // is the value the read-back date is compared against.
                    DateTime dt = new DateTime(FO.FileDate.Ticks, DateTimeKind.Local);

                    if (bUseUTC)
                    {
                        // due to DST calculations we need to set the LastWriteTimeUtc
                        dt = new DateTime(FO.FileDate.Ticks, DateTimeKind.Utc);
                        // The ticks of FileDate are relabelled as UTC without conversion, so the
                        // file gets exactly that clock reading as its UTC write time.
                        File.SetLastWriteTimeUtc(FO.LocalFullFile, dt);
                        dtLocal = File.GetLastWriteTimeUtc(FO.LocalFullFile);
                    }
                    else
                    {
                        // Here FileDate is passed as it is, so its own Kind decides how
                        // File.SetLastWriteTime interprets it.
                        File.SetLastWriteTime(FO.LocalFullFile, FO.FileDate);
                        dtLocal = File.GetLastWriteTime(FO.LocalFullFile);
                    }

                    // date varification: log any date differences that could not be corrected!
                    if (dtLocal != dt)
                    {
                        // DateTime equality compares ticks only, not Kind. The logged difference
                        // is dt minus the read-back value in seconds, so a read-back one second
                        // earlier logs "Current date differs (1)".
                        Vars.Log.Append(String.Format("[{0}-{1}] {2} / {3} (UTC={4})", iThreadNr, "SetFileDate", FO.Name, "Current date differs (" + (dt - dtLocal).TotalSeconds.ToString() + ")", bUseUTC ? "YES" : "NO"));
                        return false;
                    }
                    Vars.Log.Append(String.Format("[{0}-{1}] {2} / Success (UTC={3})", iThreadNr, "SetFileDate", FO.Name, bUseUTC ? "YES" : "NO"));

                    return true;
                }
            }
            catch (Exception ex)
            {
                Vars.Log.Append("[SetFileDate ERROR] " + FO.LocalFullFile + ": " + ex.Message);
            }

            return false;
        }

        /** 
         * Parse FileObject and apply NTFS and overflow time settings (Legacy software only)
         *
         * @param fo
         * @return
         */
        public static FileObject ParseFileObject(FileObject fo, int iThreadNr, ref Queue<FileObject> listQueue, bool Compressed, bool ResumeDownload)
        {
            // Records the file size for this thread, logs the copy start, and makes sure the local
            // folder exists. For non-NTFS files with IsEven false, it rewrites FileDate from the
            // timestamp. The same FileObject is always returned.
            string sLogFunc = "ParseFileObject";
            // Thread 3 gets the prefix "3 ", while thread 0 gets none, so single-thread log lines
            // carry no number.
            string sLogPrefix = (iThreadNr > 0) ? iThreadNr.ToString() + " " : "";

            // iThreadNr is used directly as an index, so it must be a valid slot in
            // Vars.listAsyncFilesize.
            Vars.listAsyncFilesize[iThreadNr] = fo.Size;
            WriteAsyncLog(iThreadNr, Vars.Lang.GetString("FILE_COPYING_START", new object[] { fo.Name }) + String.Format("({0})", FormatFilesize(fo.Size)), false);

            // sLogFunc names the current step for error text. Because it is set to DIRCREATE just
            // before the folder is created, a folder failure always ends in " (DIRCREATE)".
            sLogFunc = "DATEPARSE";

            // Create folder if non existant
            if (!IOHelper.DirExists(fo.LocalFolder))
            {
                try
                {
                    sLogFunc = "DIRCREATE";

                    // Directory.CreateDirectory also creates any missing parent folders of
                    // fo.LocalFolder.
                    Directory.CreateDirectory(fo.LocalFolder);
                    Vars.Log.Append(sLogPrefix + "Create folder: " + fo.LocalFolder + ")");
                }
                catch (Exception ex)
                {
                    fo.Error = ex.Message + " (" + sLogFunc + ")";
                    Vars.Log.AppendError(sLogPrefix + "Create folder", fo.Error + Environment.NewLine + (String.IsNullOrEmpty(ex.StackTrace) ? "NoStackTrace" : ex.StackTrace));
                    // On a folder failure the object is put into listQueue with fo.Error set and
                    // returned early, so its FileDate is left uncorrected.
                    listQueue.Enqueue(fo);
                    return fo;
                }
            }
            else
            {
                Vars.Log.Append(sLogPrefix + "Folder exists: " + fo.LocalFolder + ")");
            }

            sLogFunc = "OVERFLOWCORRECT";

            // Correct timestamp for non NTFS system
            if (!fo.IsNTFS && !fo.IsEven)
            {
                // The timestamp is raised by one unit before conversion; for example, Timestamp 7
                // becomes 8 × Vars.FileTimeResolutionLocal ticks, marked as UTC.
                fo.FileDate = new DateTime((fo.Timestamp + 1) * Vars.FileTimeResolutionLocal, DateTimeKind.Utc);
            }

            // Logs the IsNTFS flag whether or not the correction above ran.
            Vars.Log.Append(sLogPrefix + "File timestamp-overflow: " + fo.IsNTFS.ToString());

            return fo;
        }

        /** 
         * Writes a message formatted asynchronous 
         * 
         * @param sText string
         * @param bHighlite bool
         */
        public static void WriteAsyncLog(int iThreadNr, string sText, bool bHighlite)
        {
            // While Vars.listSync has entries, messages are only queued, and highlight plus thread
            // number are packed into the text. For example, thread 2 highlighted gives "12 " +
            // text, where the first character is the flag. Otherwise the text goes straight to
            // WriteLog with the status label updated. Any exception is swallowed.
            try
            {
                if (Vars.listSync.Count > 0)
                {
                    Vars.listAsyncMsg.Enqueue((bHighlite ? 1 : 0) + ((iThreadNr > 0) ? (iThreadNr.ToString() + " ") : "") + sText);
                }
                else
                {
                    WriteLog(((iThreadNr > 0) ? (iThreadNr.ToString() + " ") : "") + sText, true, bHighlite);
                }
            }
            catch
            {
            }
        }

        /** 
         * Calculate formatted remaining time 
         * 
         * @param dStart
         * @param lTotalsize
         * @param lCurrentSize 
         * @return string
         */
        public static string CalcTimeRemaining(DateTime dStart, long lTotalsize, long lCurrentSize)
        {
            // Elapsed time is measured in 100 ns ticks; an elapsed time of zero or less is forced
            // to 1 so the division below cannot fail.
            long lNow = DateTime.Now.Ticks - dStart.Ticks;

            if (lNow <= 0)
                lNow = 1;
            // Bytes × 10000 / ticks gives bytes per millisecond, because one millisecond is 10000
            // ticks. For example, 4,000,000 bytes in 2 s (20,000,000 ticks) gives 2000.
            long lBpsCurrent = (lCurrentSize * 10000) / lNow;

            // With no progress yet, the rate is forced to 1 byte/ms. In that case 1,048,576 bytes
            // still to go estimates 1048.576 s, shown as "17:28".
            if (lBpsCurrent < 1)
                lBpsCurrent = 1;

            // Remaining bytes × 10000 / (bytes per ms) is the remaining time in ticks, despite the
            // name. Continuing the example, 6,000,000 bytes left gives 30,000,000 ticks, or
            // "00:03".
            long lSecRemaining = ((lTotalsize - lCurrentSize) * 10000) / lBpsCurrent;

            if (lSecRemaining < 0)
                lSecRemaining = 0;

            TimeSpan tsTime = new TimeSpan(lSecRemaining);

            string sTime;
            // Hours appear only when at least one full hour remains. TotalHours does not wrap at
            // 24, so 26 hours prints as "26:mm:ss".
            if (Math.Floor(tsTime.TotalHours) > 0)
            {
                sTime = String.Format("{0:00}:{1:D2}:{2:D2}", Math.Floor(tsTime.TotalHours), tsTime.Minutes, tsTime.Seconds);
            }
            else
            {
                sTime = String.Format("{0:D2}:{1:D2}", tsTime.Minutes, tsTime.Seconds);
            }

            return sTime;
        }

        /**
         * Check if app if running in GUI or CLI/Scripting mode
         */
        public static bool IsCLI()
        {
            // A missing main window means console or scripting mode; WriteLog and ClearLog branch
            // on this.
            if (Vars.frmSync == null)
                return true;
            return false;
        }

        /**
         * Logging messages to debug window (textbox)
         */
        public static void WriteLog(string sText)
        {
            // Shorthand that leaves the status label untouched and the line unhighlighted.
            WriteLog(sText, false, false);
        }

        /**
         * Logging messages to debug window (textbox)
         */
        public static void WriteLog(string sText, bool bSetStatus)
        {
            // Shorthand for an unhighlighted line, with bSetStatus passed through.
            WriteLog(sText, bSetStatus, false);
        }

        /**
         * Logging messages to debug window (textbox)
         */
        public static void WriteLog(string sText, bool bSetStatus, bool bHighlite)
        {
            // Blank or whitespace-only text is replaced by one space, so an empty row is still
            // added.
            if (String.IsNullOrWhiteSpace(sText))
                sText = " ";

            // Multi-line text is split on '\n' and each part is logged through recursion. For
            // example, "a\nb" adds two rows, and a trailing "\n" adds a final " " row; a '\r'
            // before the split stays on its line.
            string[] aString = sText.Split('\n');

            if (aString.Length > 1)
            {
                foreach (string s in aString)
                {
                    WriteLog(s, bSetStatus, bHighlite);
                }
                return;
            }

            if (!(IsCLI()))
            {
                try
                {
                    if (bHighlite)
                    {
                        // "add+e" is the action string for a highlighted row, and "add" is used
                        // for a normal one.
                        Vars.frmSync.UpdateFrmSyncMain("lstLog", "add+e", sText);
                    }
                    else
                    {
                        Vars.frmSync.UpdateFrmSyncMain("lstLog", "add", sText);
                    }

                    if (bSetStatus)
                    {
                        Vars.frmSync.UpdateFrmSyncMain("lblStatus", "Text", sText);
                    }

                    // When no run is active, the Cancel button is re-enabled if it is off. Its
                    // state is read back as text and parsed with bool.Parse.
                    if (!Vars.IsRunning && !(bool.Parse(Vars.frmSync.ReadFrmSyncMain("btnCancel", "Enabled"))))
                        Vars.frmSync.UpdateFrmSyncMain("btnCancel", "Enabled", true.ToString());
                }
                catch
                {
                }

                // DoEvents runs at most once every 0.2 s, so frequent logging keeps the window
                // responsive without pumping messages on every line; only on the window's thread.
                if (!Vars.frmSync.InvokeRequired && (DateTime.Now - LastDoEvents).TotalSeconds >= 0.2)
                {
                    LastDoEvents = DateTime.Now;
                    Application.DoEvents();
                }
            }
            else
            {
                // The console timestamp uses a fixed day-first pattern, independent of any culture
                // setting.
                Console.WriteLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " " + sText);
            }
        }

        /**
         * Reset Log-Window content
         */
        private void ClearLog()
        {
            // Clears the debug text box and the status label. Its DoEvents call is not throttled
            // and does not update LastDoEvents. In console mode it only prints a timestamp.
            if (!(IsCLI()))
            {
                Vars.frmSync.UpdateFrmSyncMain("txtDebug", "Clear", "");
                Vars.frmSync.UpdateFrmSyncMain("lblStatus", "Text", "");
                Application.DoEvents();
            }
            else
            {
                Console.WriteLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " ");
            }
        }

        /**
         * Read Customer Data
         */
        public static void InitCustomers()
        {
            // Rebuilds Vars.listCustomers from scratch. Vars.CReg is not cleared, so registers
            // created by earlier calls stay and are not read again.
            Vars.Log.Append("[BEGIN] Customer Initialization /");

            // Stays true unless a file in the application folder has the same file name as
            // Vars.IniFile; true means Vars.IniFile is added to the list.
            bool bLegacyIni = true;
            string sAppPath = Application.StartupPath;

            Vars.listCustomers.Clear();

            // Collect *.ini files from App folder
            List<string> listFiles = Directory.GetFiles(sAppPath, "*.ini").ToList<string>();

            // add the ini file given as command line argument
            if (Vars.IniFile.Length > 0)
            {
                // at first we check: is there no existing file using the same name as our upcoming command line argument
                foreach (string file in listFiles)
                {
                    // Vars.IniFile is compared as a whole against bare file names, ignoring case.
                    if (Vars.IniFile.Equals(Path.GetFileName(file), StringComparison.OrdinalIgnoreCase))
                    {
                        // there is an existing file with the same name in application folder, so it is not added again
                        bLegacyIni = false;
                    }
                }

                if (bLegacyIni)
                {
                    listFiles.Add(Vars.IniFile);
                }
            }

            // if there are any inis, we read the values into a customer object (the utils ini is excluded)
            foreach (string sIni in listFiles)
            {
                // The file named Vars.SyncUtilsFile is skipped, compared by file name and ignoring
                // case.
                if (!Path.GetFileName(sIni).Equals(Vars.SyncUtilsFile, StringComparison.OrdinalIgnoreCase))
                {
                    // Each customer gets the lower-cased Sim value from Vars.gInfo before its ini
                    // is read.
                    CustomerInfo cInfo = new CustomerInfo(sIni)
                    {
                        Sim = Vars.gInfo.Sim.ToLowerInvariant()
                    };

                    // Only ini files for which ReadIni(true) returns true become customers.
                    if (cInfo.ReadIni(true))
                    {
                        // The first customer with a given IniName wins; later files with the same
                        // IniName are ignored.
                        if (!Vars.listCustomers.ContainsKey(cInfo.IniName))
                        {
                            Vars.listCustomers.Add(cInfo.IniName, cInfo);

                            // Collect CultureSLIDs & ReleaseSLIDs
                            if (!Vars.CReg.ContainsKey(cInfo.CustomerId))
                            {
                                // One ContentRegister is created per CustomerId, no matter how
                                // many ini files share that id, and ReadFile(false) runs only when
                                // it is created.
                                Vars.CReg.Add(cInfo.CustomerId, new ContentRegister(cInfo.CustomerId));
                                Vars.CReg[cInfo.CustomerId].ReadFile(false);
                            }

                            // ContentTypes
                            HttpAccess.GetUriResponse(HttpUrlBuilder.GetCultureStatsUri(cInfo), null, false);
                        }
                    }
                }
            }
            // Apart from failures inside the called methods, this marker is logged even when no
            // ini file was usable.
            Vars.Log.Append("[END] Customer Initialization");
        }

        /**
         * MD5 hash
         */
        public static string GetMD5(string TextToHash)
        {
            //Check wether data was passed
            if ((TextToHash == null) || (TextToHash.Length == 0))
            {
                // Null and empty input give an empty string rather than a hash.
                return String.Empty;
            }

            //Calculate MD5 hash. This requires that the string is splitted into a byte[].
            MD5CryptoServiceProvider myMD5 = new MD5CryptoServiceProvider();
            // Encoding.Default is the machine's default code page on .NET Framework, so the hash
            // of non-ASCII text can differ between systems.
            byte[] byteData = System.Text.Encoding.Default.GetBytes(TextToHash);
            // BitConverter.ToString gives uppercase hex pairs joined by hyphens: 16 pairs for MD5.
            return BitConverter.ToString(myMD5.ComputeHash(byteData));
        }

        /**
         * SHA1 hash
         */
        public static string GetSHA1(string TextToHash)
        {
            //Check wether data was passed
            if ((TextToHash == null) || (TextToHash.Length == 0))
            {
                // Null and empty input give an empty string, as in GetMD5.
                return String.Empty;
            }

            //Calculate SHA1 hash. This requires that the string is splitted into a byte[].
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] byteData = System.Text.Encoding.Default.GetBytes(TextToHash);
            // Same hyphenated uppercase hex form as GetMD5, with 20 pairs for SHA1.
            return BitConverter.ToString(sha1.ComputeHash(byteData));
        }

        /**
         * Get Customer info using customer Id
         */
        public static CustomerInfo GetCustomerInfoById(int customerId)
        {
            // Linear scan of Vars.listCustomers in dictionary order; the first customer with this
            // id is returned, or null when none matches.
            CustomerInfo res = null;

            foreach (CustomerInfo ci in Vars.listCustomers.Values)
            {
                if (ci.CustomerId.Equals(customerId))
                {
                    res = ci;
                    break;
                }
            }

            return res;
        }

        /**
         * Get Customer info using customer code
         */
        public static CustomerInfo GetCustomerInfoByCustomer(string sCustomer)
        {
            // Matches the customer code ignoring case; returns null when nothing matches.
            CustomerInfo res = null;

            foreach (CustomerInfo ci in Vars.listCustomers.Values)
            {
                if (ci.Customer.Equals(sCustomer, StringComparison.OrdinalIgnoreCase))
                {
                    res = ci;
                    break;
                }
            }

            return res;
        }

        /**
          * Get Customer info using ini file name
          */
        public static CustomerInfo GetCustomerInfoByIniFile(string sIniFile)
        {
            CustomerInfo res = null;

            foreach (CustomerInfo ci in Vars.listCustomers.Values)
            {
                // The argument is reduced to its file name first, so a full path to the ini
                // matches as well.
                if (ci.IniName.Equals(Path.GetFileName(sIniFile), StringComparison.OrdinalIgnoreCase))
                {
                    res = ci;
                    break;
                }
            }

            return res;
        }

        /**
         * Get League Name by customer key
         */
        public static string GetLeagueNameByCustomer(string sCustomer)
        {
            string sLeagueName = "";

            foreach (CustomerInfo ci in Vars.listCustomers.Values)
            {
                if (ci.Customer.Equals(sCustomer, StringComparison.OrdinalIgnoreCase))
                {
                    // Uses the trimmed league name, or the customer code when that is blank. An
                    // unknown customer gives an empty string.
                    sLeagueName = (ci.LeagueName.Trim().Length > 0) ? ci.LeagueName.Trim() : ci.Customer;
                    break;
                }
            }

            return sLeagueName;
        }

        /**
         * Get first customer object
         */
        public static CustomerInfo GetFirstCustomer()
        {
            // An empty customer list gives null instead of letting First() throw.
            if (Vars.listCustomers.Count == 0)
                return null;

            // Returns whichever entry the dictionary enumerates first.
            return Vars.listCustomers.First().Value;
        }

        /// <summary>
        /// Adds items to the given set and returns that same set. An item already present is
        /// skipped, since HashSet.Add returns false. With toLower, {"a"} plus ["A","b"] becomes
        /// {"a","b"}. A failure on a single item, such as a null lowered with ToLowerInvariant,
        /// skips only that item; a failure of the whole enumeration, such as null items, is
        /// swallowed too.
        /// </summary>
        public static HashSet<string> HashSetAddRange(ref HashSet<string> baseSet, IEnumerable<string> items, bool toLower = false)
        {
            try
            {
                foreach (string item in items)
                {
                    // prevent duplicate entry exceptions
                    try
                    {
                        baseSet.Add(toLower ? item.ToLowerInvariant() : item);
                    }
                    catch { }
                }
            }
            catch { }

            return baseSet;
        }

        /**
         * Convert list of strings to a string
         */
        public static string ListToString(List<string> listData)
        {
            // Each row is prefixed with ';' and the first character is then dropped, so ["a","b"]
            // gives "a;b". An empty list gives "". A list holding only one empty string stays ";",
            // because the drop needs a length above 1.
            string sData = "";

            foreach (string row in listData)
            {
                sData += ";" + row;
            }

            if (sData.Length > 1)
            {
                sData = sData.Substring(1);
            }

            return sData.Trim();
        }

        /// <summary>
        /// Each key becomes a block, so {"docs": {"a.txt"}} gives
        /// "\n[directory:docs]\na.txt\n[/directory:docs]\n". An empty dictionary gives "".
        /// </summary>
        public static string SyncDiffToString(Dictionary<string, HashSet<string>> syncDiff)
        {
            string sData = "";

            foreach (KeyValuePair<string, HashSet<string>> entry in syncDiff)
            {
                sData += "\n[directory:" + entry.Key + "]\n";

                foreach (string row in entry.Value)
                {
                    sData += row + "\n";
                }

                sData += "[/directory:" + entry.Key + "]\n";
            }

            return sData;
        }

        /// <summary>
        /// Moves each channel toward 255 by percent of the remaining distance, truncating the
        /// result. For example, R 55 at 50% becomes 55 + 100 = 155. Alpha is kept, and values
        /// outside 0..100 throw.
        /// </summary>
        public static Color LightenColor(Color colorIn, int percent)
        {
            if ((percent < 0) || (percent > 100))
            {
                throw new ArgumentOutOfRangeException("The percentage value is out of range.");
            }

            byte alpha = colorIn.A;
            int newR = colorIn.R + (int)(((255 - colorIn.R) / 100f) * percent);
            int newG = colorIn.G + (int)(((255 - colorIn.G) / 100f) * percent);
            int newB = colorIn.B + (int)(((255 - colorIn.B) / 100f) * percent);

            return Color.FromArgb(alpha, newR, newG, newB);
        }

        /// <summary>
        /// Accepts -100..100, and a negative value lightens by its absolute amount instead. Each
        /// channel loses percent of its own value, truncated, so R 200 at 25% becomes 150 and 100%
        /// gives black.
        /// </summary>
        public static Color DarkenColor(Color colorIn, int percent)
        {
            if ((percent < -100) || (percent > 100))
            {
                throw new ArgumentOutOfRangeException("The percentage value is out of range.");
            }
            if (percent < 0)
            {
                return LightenColor(colorIn, percent * -1);
            }

            byte alpha = colorIn.A;
            int newR = colorIn.R - (int)((colorIn.R / 100f) * percent);
            int newG = colorIn.G - (int)((colorIn.G / 100f) * percent);
            int newB = colorIn.B - (int)((colorIn.B / 100f) * percent);

            return Color.FromArgb(alpha, newR, newG, newB);
        }

        /** 
         * int parser 
         */
        public static int ParseInt(string val, int defaultVal = 0)
        {
            // Uses int.TryParse with the current culture, where leading and trailing whitespace is
            // allowed. Null, text such as "12abc" and out-of-range values all give defaultVal.
            int res;

            try
            {
                if (!int.TryParse(val, out res))
                {
                    res = defaultVal;
                }
            }
            catch
            {
                res = defaultVal;
            }

            return res;
        }

        /** 
         * long parser 
         */
        public static long ParseLong(string val, long defaultVal)
        {
            // Same rules as ParseInt, but defaultVal must be given.
            long res;

            try
            {
                if (!long.TryParse(val, out res))
                {
                    res = defaultVal;
                }
            }
            catch
            {
                res = defaultVal;
            }

            return res;
        }

        /** 
         * ulong parser 
         */
        public static ulong ParseUlong(string val, ulong defaultVal)
        {
            // Same rules as ParseInt; a negative number such as "-1" does not parse and gives
            // defaultVal.
            ulong res;

            try
            {
                if (!ulong.TryParse(val, out res))
                {
                    res = defaultVal;
                }
            }
            catch
            {
                res = defaultVal;
            }

            return res;
        }

        /** 
         * double parser 
         */
        public static double ParseDouble(string val, double defaultVal)
        {
            // Parses in the current thread culture, so the decimal and group separators follow
            // that culture; unparsable text gives defaultVal.
            double res;

            try
            {
                if (!double.TryParse(val, out res))
                {
                    res = defaultVal;
                }
            }
            catch
            {
                res = defaultVal;
            }

            return res;
        }

        /** 
         * datetime parser 
         */
        public static DateTime ParseDateTime(string val, DateTime defaultVal)
        {
            // Trim is called without a null check, so val must not be null.
            val = val.Trim();
            DateTime res;

            if (val.EndsWith("Z"))
            {
                // Text ending in Z must match one of the two Z-suffixed patterns exactly, with the
                // milliseconds, when present, being three digits.
                if (!DateTime.TryParseExact(val, new string[] { "yyyy-MM-dd HH:mm:ssZ", "yyyy-MM-dd HH:mm:ss.fffZ" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out res))
                {
                    res = defaultVal;
                }
            }
            else
            {
                // AssumeUniversal reads the text as UTC. Without AdjustToUniversal, the result
                // comes back converted to local time.
                if (!DateTime.TryParseExact(val, new string[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out res))
                {
                    res = defaultVal;
                }
            }

            return res;
        }

        /** 
         * timestamp parser datetime 
         */
        public static DateTime ParseTimestamp(string val, DateTime defaultVal)
        {
            // Reads val as seconds after Vars.DATE_UNIX, so "90" gives DATE_UNIX plus 1 min 30 s.
            // Zero, negative or unparsable text gives defaultVal, since ParseDouble turns failure
            // into 0.
            DateTime res = Vars.DATE_UNIX;

            if (ParseDouble(val, new double()) > 0)
            {
                res = res.AddSeconds(ParseDouble(val, new double()));
            }
            else
            {
                res = defaultVal;
            }

            return res;
        }

        /** 
         * timestamp parser 
         */
        public static DateTime ParseTimestamp(int val)
        {
            // No range check is made: 0 gives Vars.DATE_UNIX, and negative seconds go before it.
            DateTime res = Vars.DATE_UNIX;
            res = res.AddSeconds(val);
            return res;
        }

        /** 
         * JSON parser 
         */
        public static dynamic GetJsonValue(dynamic json, string key, dynamic defaultValue)
        {
            // json must offer ContainsKey and an indexer. The raw stored value is returned without
            // conversion when its text form is not empty; otherwise defaultValue is returned.
            if (json.ContainsKey(key) && !String.IsNullOrEmpty(json[key].ToString()))
            {
                return json[key];
            }

            return defaultValue;
        }

        /** 
         * DynamicJson reader: the value of key converted to the type of defaultValue
         */
        public static dynamic GetValueFromDynamicJson(dynamic json, string key, object defaultValue)
        {
            // json must offer IsDefined and an indexer. The value is converted to the type of
            // defaultValue, and any exception in the lookup or conversion also ends in
            // defaultValue.
            try
            {
                // A missing key, a null value, an empty string or a value that does not convert
                // all give defaultValue.
                if (json == null || !json.IsDefined(key))
                {
                    return defaultValue;
                }

                object value = json[key];

                if (value == null || (value is string && ((string)value).Length == 0))
                {
                    return defaultValue;
                }

                // For example, "42" with a default of 0 gives the int 42, while "abc" makes the
                // conversion throw and so returns the default.
                return ConvertDynamicValue(value, defaultValue);
            }
            catch
            {
            }

            return defaultValue;
        }

        /** 
         * DynamicJson field reader (same rules as GetValueFromDynamicJson)
         */
        public static dynamic ReadDynamicField(dynamic json, string key, object defaultValue)
        {
            return GetValueFromDynamicJson(json, key, defaultValue);
        }

        /** 
         * DynamicJson value or default (same rules as GetValueFromDynamicJson); the key stays in
         * the object
         */
        public static dynamic Pop(dynamic json, string key, object defaultValue)
        {
            return GetValueFromDynamicJson(json, key, defaultValue);
        }

        /// <summary>
        /// Chooses the conversion by the runtime type of defaultValue. A null default returns the
        /// raw value unchanged.
        /// </summary>
        private static object ConvertDynamicValue(object value, object defaultValue)
        {
            if (defaultValue == null)
            {
                return value;
            }

            Type type = defaultValue.GetType();

            if (type == typeof(string))
            {
                // A number becomes invariant text, so 1.5 gives "1.5" regardless of the thread
                // culture.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            if (type == typeof(DateTime))
            {
                return ConvertToDateTime(value, (DateTime)defaultValue);
            }

            if (type.IsEnum)
            {
                // Enums come as numbers; a name is accepted as well.
                if (value is string)
                {
                    // Enum names are matched ignoring case; a name that is not defined throws,
                    // which the caller turns into the default.
                    return Enum.Parse(type, (string)value, true);
                }
                // Any integral value is accepted, including one that names no enum member.
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }

            if (defaultValue is IList && type.IsGenericType)
            {
                // A JSON array becomes a new list of the default's item type, e.g. List<string> or
                // List<int>; anything but an array gives the default.
                if (value is string)
                {
                    // Text is refused here because a string is enumerable as characters and would
                    // otherwise be split into a list of single characters.
                    return defaultValue;
                }

                Type itemType = type.GetGenericArguments()[0];
                // A fresh list of the default's own type is filled, so the default instance is
                // never changed.
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (dynamic)value)
                {
                    // Each item is converted with the invariant culture, so [1,"2"] with a
                    // List<int> default gives {1, 2}.
                    list.Add(Convert.ChangeType(item, itemType, CultureInfo.InvariantCulture));
                }
                return list;
            }

            if (value is IConvertible)
            {
                // Handles the remaining primitive targets, such as "1.5" into a double default or
                // 1 into a bool; values that are not convertible are returned unchanged below.
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            return value;
        }

        /** 
         * DateTime converter: a DateTime stays as it is, a number (or numeric text) is read as a
         * unix timestamp in seconds, other text goes through ParseDateTime
         */
        public static DateTime ConvertToDateTime(object value, DateTime defaultVal)
        {
            if (value == null)
            {
                return defaultVal;
            }

            if (value is DateTime)
            {
                return (DateTime)value;
            }

            // Numbers are turned into invariant text first, so both numeric values and numeric
            // strings go through the same test.
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            double seconds;

            // As in ParseTimestamp, zero and negative timestamps give defaultVal.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                // "90" gives DATE_UNIX plus 90 s, while "0" gives defaultVal without trying
                // ParseDateTime.
                return (seconds > 0) ? Vars.DATE_UNIX.AddSeconds(seconds) : defaultVal;
            }

            // Non-numeric text must match one of ParseDateTime's fixed patterns, or defaultVal
            // comes back.
            return ParseDateTime(text, defaultVal);
        }

        /// <summary>
        /// Checks the stop conditions in a fixed order: error stop, then user stop, then closed
        /// app. The first one that holds is logged under funcName and returns true. An error stop
        /// also logs the current stack trace.
        /// </summary>
        public static bool CheckAbort(string funcName)
        {
            if (Vars.IsErrorStopped)
            {
                Vars.Log.Append(Environment.StackTrace);
                Vars.Log.AppendError("ABORT " + funcName, "Error-Stopped");
                return true;
            }

            if (Vars.IsUserStopped)
            {
                Vars.Log.AppendError("ABORT " + funcName, "User-Stopped");
                return true;
            }

            if (!Vars.IsAppOpen)
            {
                Vars.Log.AppendError("ABORT " + funcName, "App-Closed");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears only the two stop flags, so an app that has been closed still reports abort.
        /// </summary>
        public static void ResetAbort()
        {
            Vars.IsUserStopped = false;
            Vars.IsErrorStopped = false;
        }

        /**
         * Remove any invalid filesystem characters
         */
        public static string CleanFileName(string name, string replacement)
        {
            // Builds a character class from the platform's invalid file name characters. A run of
            // them is replaced once, so "a<>b" with "_" gives "a_b".
            string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            string regex = string.Format(@"[{0}]+", invalidChars);
            return Regex.Replace(name, regex, replacement);
        }

        /**
         * Get Stacktrace string
         */
        public static string GetStackTrace(Exception ex)
        {
            // Returns an empty string unless stack traces or debug logging are switched on.
            // Otherwise it returns a newline followed by the trace, or "NoStackTrace" when the
            // trace is empty. A null ex also ends in "".
            if (!Vars.PrintStacktrace && !Vars.Log.IsDebugging)
                return "";

            try
            {
                return Environment.NewLine + (String.IsNullOrEmpty(ex.StackTrace) ? "NoStackTrace" : ex.StackTrace);
            }
            catch 
            { 
                return ""; 
            }
        }

        /**
         * Check string matching for simple wildcard strings by using regular expression
         */
        public static bool WildcardMatch(string s, string wildcard, bool case_sensitive)
        {
            // Regex.Escape turns '*' and '?' into "\*" and "\?", which are then swapped for ".*"
            // and ".". The pattern is anchored, so "*.txt" matches "a.txt" but not "a.txt.bak".
            string re = "^" + Regex.Escape(wildcard).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            Regex regex;

            if (case_sensitive)
            {
                regex = new Regex(re);
            }
            else
            {
                regex = new Regex(re, RegexOptions.IgnoreCase);
            }

            return regex.IsMatch(s);
        }

        /**
         * Convert internal version number to external version number
         */
        public static Version ToPublicVersion(Version inVersion)
        {
            Version outVersion = inVersion;

            if (outVersion.Major < 8)
            {
                outVersion = new Version((inVersion.Major - 3), inVersion.Minor, inVersion.Build, inVersion.Revision);
            }

            return outVersion;
        }

        /// <summary>
        /// A failure to set the tooltip, for example on a disposed control, is ignored.
        /// </summary>
        public static void SetToolTip(ToolTip tt, Control control, string caption)
        {
            try
            {
                tt.SetToolTip(control, caption);
            }
            catch { }
        }

        /**
         * Open HelpUrl to provide faq and help
         */
        public static void OpenHelp(string area = "")
        {
            // area only appears in the log line, which is trimmed to "OpenHelp" when area is
            // empty; the URL opened is always Vars.HelpUrl.
            Vars.Log.Append(("OpenHelp " + area).Trim());

            try
            {
                // Disposing the Process object releases its handle only, so the started help
                // window stays open; a failure to start is logged.
                using (Process helpProcess = new Process())
                {
                    helpProcess.StartInfo.FileName = Vars.HelpUrl;
                    helpProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    helpProcess.Start();
                }
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError("OpenHelp", ex.Message);
            }
        }
    }
}
