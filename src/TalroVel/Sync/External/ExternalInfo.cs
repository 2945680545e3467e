/*
 * Holds one external utility entry: its trigger, delay, command line and window style, plus the
 * process it last started. ParseFromIni and ToIniString convert between the object and an
 * eight-field pipe-separated INI line in the same field order, clamping each number into range
 * while parsing. Run checks the file exists, starts it from the base folder and keeps the Process
 * without waiting for it. ToString builds a localized label from the trigger, delay and whether
 * that process is still running, and Compare tests whether two entries describe the same command.
 * Init resets every field and is called by the constructor, by ParseFromIni and by the finalizer.
 */
using System;
using System.Diagnostics;
using TalroVel.Sync;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.External
{
    class ExternalInfo
    {
        /// <summary>
        /// Values 0 to 4 are stored as integers in the INI line; parsing clamps into this range.
        /// </summary>
        public enum AutoRunType
        {
            Manual = 0,
            BeforeGame,
            AfterGame,
            BeforeSync,
            AfterSync
        }
        /// <summary>
        /// Position in the run and save order, starting at 1 once the handler renumbers.
        /// </summary>
        public int Sequence;
        public Process ProcessInfo { get; private set; }
        /// <summary>
        /// Delay in milliseconds, 0 or 100..10000 after parsing, slept before or after starting
        /// depending on the trigger.
        /// </summary>
        public int Waittime;
        public AutoRunType AutoRun;
        /// <summary>
        /// Set to true only by code outside this class; it changes the label in ToString and is not
        /// saved in the INI line.
        /// </summary>
        public bool IsStartupUtil;

        public bool Enabled = true;
        public string Name = Globals.String.Empty;
        public string FullFilename = Globals.String.Empty;
        public string Arguments = Globals.String.Empty;
        /// <summary>
        /// The constructor calls Init, which sets Normal, so new instances start with Normal rather
        /// than this value.
        /// </summary>
        public ProcessWindowStyle WindowStyle = ProcessWindowStyle.Minimized;

        public ExternalInfo()
        {
            Init();
        }

        ~ExternalInfo()
        {
            // just in case, for garbage
            Init();
        }

        public bool ParseFromIni(string fromIni)
        {
            Vars.Log.Append("ExternalInfo.cs/ParseFromIni");

            if (ProcessInfo != null) { ProcessInfo.Dispose(); }
            Init();
            // Fields are split on every pipe, so a name, path or argument containing '|' gives
            // more than eight parts and the line is rejected.
            string[] fromArray = fromIni.Split(new char[] { '|' });
            if (fromArray.Length != 8)
            {
                Vars.Log.Append("%WZ: " + fromIni);
                Vars.Log.Append("ExternalInfo.cs/ParseFromIni finished.");
                return false;
            }

            // If an exception occurs, fields after the failing one keep their Init values and the
            // method still returns true.
            try
            {
                int seq = 0;
                foreach (string value in fromArray)
                {
                    seq++;
                    int intValue = 0;

                    switch (seq)
                    {
                        case 1:
                            {
                                intValue = value.ParseInt(0);
                                // Any nonzero number enables the entry; unparsable text gives 0
                                // and disables it.
                                Enabled = (intValue == 0) ? false : true;
                                Vars.Log.Append("Enabled: " + Enabled.ToString());
                            }
                            break;
                        case 2:
                            {
                                intValue = value.ParseInt(0);
                                if (intValue < 0) { intValue = 0; }
                                Sequence = intValue;
                                Vars.Log.Append("Sequence: " + Sequence.ToString());
                            }
                            break;
                        case 3:
                            Name = value.Trim();
                            Vars.Log.Append("Name: " + Name);
                            break;
                        case 4:
                            FullFilename = value.Trim();
                            Vars.Log.Append("Filename: " + FullFilename);
                            break;
                        case 5:
                            Arguments = value.Trim();
                            Vars.Log.Append("Arguments: " + Arguments);
                            break;
                        case 6:
                            {
                                intValue = value.ParseInt(0);
                                if (intValue < 0) { intValue = 0; }
                                // Clamping example: -5 becomes 0, 50 becomes 100, 20000 becomes
                                // 10000; 0 means no delay.
                                if (intValue > 0 && intValue < 100) { intValue = 100; }
                                if (intValue > 10000) { intValue = 10000; } // 10 seconds
                                Waittime = intValue;
                            }
                            break;
                        case 7:
                            {
                                intValue = value.ParseInt(0);
                                if (intValue < 0) { intValue = 0; }
                                // For example 7 becomes 4 (AfterSync) and -1 becomes 0 (Manual).
                                if (intValue > 4) { intValue = 4; }
                                AutoRun = (AutoRunType)intValue;
                            }
                            break;
                        case 8:
                            {
                                intValue = value.ParseInt(0);
                                if (intValue < 0) { intValue = 0; }
                                // Limits the value to 0..3, which covers Normal, Hidden, Minimized
                                // and Maximized.
                                if (intValue > 3) { intValue = 3; }
                                WindowStyle = (ProcessWindowStyle)intValue;
                            }
                            break;
                    }
                }
            }
            catch { }

            Vars.Log.Append("ExternalInfo.cs/ParseFromIni finished.");
            return true;
        }

        public void Run()
        {
            Vars.Log.Append("%EXT.Run");

            // Check if file exists:
            if (!IOHelper.FileExists(FullFilename))
            {
                Helper.WriteLog(Vars.Lang.GetString("missingutility", FullFilename), true, true);
                MsgBox.Error(Vars.Lang.GetString("missingutility", FullFilename));
                Vars.IsErrorStopped = true;
                return;
            }

            // Only the latest started process is tracked; the previous Process object is disposed
            // first.
            if (ProcessInfo != null) { ProcessInfo.Dispose(); }
            ProcessInfo = new Process();
            ProcessInfo.StartInfo.FileName = FullFilename;
            ProcessInfo.StartInfo.Arguments = Arguments;
            // Relative paths inside the utility resolve against the program's base folder.
            ProcessInfo.StartInfo.WorkingDirectory = Vars.BaseFolder;
            ProcessInfo.StartInfo.WindowStyle = WindowStyle;

            try
            {
                if (ProcessInfo.Start())
                {
                    Vars.Log.Append(string.Format("Started '{0}' with '{1}'.", FullFilename, Arguments));
                    // we don't need to wait for the process exited.
                }
                else
                {
                    Vars.Log.Append(string.Format("Couldn't execute '{0}' with '{1}'.", FullFilename, Arguments));
                    ProcessInfo.Dispose();
                    ProcessInfo = null;
                }
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError(string.Format("Couldn't execute '{0}' with '{1}'.", FullFilename, Arguments), ex.Message);
                ProcessInfo.Dispose();
                ProcessInfo = null;
            }

            Vars.Log.Append("%EXT.Run SUCCESS.");
        }

        public string ToIniString()
        {
            // Writes the fields in the order ParseFromIni reads them, so a line written here
            // parses back to the same values.
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", Enabled ? 1 : 0, Sequence, Name, FullFilename, Arguments, Waittime, (int)AutoRun, (int)WindowStyle);
        }

        public override string ToString()
        {
            string autoTypeName = AutoRun.ToString().ToLowerInvariant();
            // Example: Waittime 1500 with AfterGame gives 1.5s; Manual or a zero delay adds no
            // time.
            string sleepTime = (Waittime == 0 || AutoRun == AutoRunType.Manual) ? Globals.String.Empty : (Math.Round(Waittime / (decimal)1000, 2)).ToString() + "s";  // milliseconds

            autoTypeName = Vars.Lang.GetString(autoTypeName);

            if (sleepTime.Length > 0)
            {
                autoTypeName += " " + sleepTime;
            }

            if (IsStartupUtil)
            {
                // For a startup utility this replaces the trigger and delay text rather than
                // appending to it.
                autoTypeName = " " + Vars.Lang.GetString("startup");
            }

            if (ProcessInfo != null)
            {
                // HasExited needs a process that actually started. Run clears ProcessInfo when
                // Start fails, so only a started process reaches this property.
                if (ProcessInfo.HasExited)
                {
                    return string.Format("{0} ({1}, {2})", Name, autoTypeName.Trim(), Vars.Lang.GetString("extprognotrunning"));
                }
                else
                {
                    return string.Format("{0} ({1}, {2})", Name, autoTypeName.Trim(), Vars.Lang.GetString("extprogrunning"));
                }
            }
            else
            {
                return string.Format("{0} ({1})", Name, autoTypeName.Trim());
            }
        }

        /// <summary>
        /// Enabled, Sequence and IsStartupUtil are ignored; strings compare without case.
        /// </summary>
        public bool Compare(object obj)
        { 
            if (obj == null)
            {
                return false;
            }

            // A non-ExternalInfo argument throws InvalidCastException here.
            ExternalInfo em = (ExternalInfo)obj;
            if (
                Name.Equals(em.Name, StringComparison.OrdinalIgnoreCase) &&
                FullFilename.Equals(em.FullFilename, StringComparison.OrdinalIgnoreCase) &&
                Arguments.Equals(em.Arguments, StringComparison.OrdinalIgnoreCase) &&
                Waittime.Equals(em.Waittime) &&
                AutoRun.Equals(em.AutoRun) &&
                WindowStyle.Equals(em.WindowStyle)
                )
            {
                return true;
            }

            return false;
        }

        private void Init()
        {
            Enabled = true;
            Sequence = 0;
            Name = Globals.String.Empty;
            FullFilename = Globals.String.Empty;
            Arguments = Globals.String.Empty;
            Waittime = 0;
            IsStartupUtil = false;
            AutoRun = AutoRunType.Manual;
            WindowStyle = ProcessWindowStyle.Normal;
            // Drops the reference without disposing; ParseFromIni and Run dispose before reaching
            // this.
            ProcessInfo = null;
        }
    } // end ExternalInfo.cs
} // end TalroVel namespace
