/*
 * Holds one external program's settings, converts them to and from a pipe-separated ini string of
 * eight fields, and tracks the Process that Run last started. Init resets every field and runs
 * from the constructor, the finalizer and the start of ParseFromIni, so a rejected string leaves
 * defaults. ToString builds a localized display line that includes the process state, and Compare
 * tests whether two entries have the same settings.
 */
using System;
using System.Diagnostics;
using Sync.Utils;

namespace Sync.External
{
    internal class ExternalInfo
    {
        /// <summary>
        /// Init runs in the constructor and overwrites these initializers, so a new instance starts
        /// with WindowStyle Normal rather than Minimized.
        /// </summary>
        public bool Enabled = true;
        public int Sequence = 0;
        public string Name = string.Empty;
        public string FullFilename = string.Empty;
        public string Arguments = string.Empty;
        /// <summary>
        /// ParseFromIni keeps this at 0 or within 100..10000.
        /// </summary>
        public int Waittime = 0;  // milliseconds
        public AutoRunType AutoRun = AutoRunType.Manual;
        public ProcessWindowStyle WindowStyle = ProcessWindowStyle.Minimized;
        /// <summary>
        /// Not part of the ini string; it only affects ToString.
        /// </summary>
        public bool IsStartupUtil = false;

        /// <summary>
        /// Set by Run; it is null until the first start and again after a start throws.
        /// </summary>
        public Process ProcessInfo
        { get; private set; }

        /// <summary>
        /// The numeric values are what the ini stores, and RunByType depends on the names starting
        /// with "Before" or "After".
        /// </summary>
        public enum AutoRunType
        {
            Manual = 0,
            BeforeGame,
            AfterGame,
            BeforeSync,
            AfterSync
        }

        public ExternalInfo()
        {
            this.Init();
        }

        ~ExternalInfo()
        {
            this.Init();
        }

        /// <summary>
        /// Returns false only when the field count is wrong. Each field goes to the member matching
        /// its position, from 1 to 8.
        /// </summary>
        public bool ParseFromIni(string fromIni)
        {
            Vars.Log.Append("[ExternalInfo.ParseFromIni()] Parsing ini...");
            this.Init();

            // ToIniString does not escape '|', so a name or argument containing one splits into
            // more than eight parts and is rejected here.
            string[] info = fromIni.Split('|');
            if (info.Length != 8)
            {
                Vars.Log.Append("   (!) Bad ini string: " + fromIni);
                Vars.Log.Append("[ExternalInfo.ParseFromIni()] Fail.");
                return false;
            }

            // Any exception ends the loop silently, and the method still returns true with the
            // fields set so far.
            try
            {
                int i = 0;
                foreach (string value in info)
                {
                    i++;
                    int y = 0;
                    switch (i)
                    {
                        case 1:  // Active
                            y = Helper.ParseInt(value, 0);
                            // Any nonzero number counts as enabled.
                            this.Enabled = y != 0;
                            break;

                        case 2:  // Sequence
                            y = Helper.ParseInt(value, 0);
                            if (y < 0)
                            {
                                y = 0;
                            }
                            this.Sequence = y;
                            break;

                        case 3:  // Name
                            this.Name = value.Trim();
                            break;

                        case 4:  // FullFileName
                            this.FullFilename = value.Trim();
                            break;

                        case 5:  // Arguments
                            this.Arguments = value.Trim();
                            break;

                        case 6:  // Wait Time
                            y = Helper.ParseInt(value, 0);
                            if (y < 0)
                            {
                                y = 0;
                            }
                            // Clamping examples: 0 stays 0 (no wait), 50 becomes 100, and 25000
                            // becomes 10000.
                            if (y > 0 && y < 100)
                            {
                                y = 100;
                            }
                            if (y > 10000)
                            {
                                y = 10000;
                            }
                            this.Waittime = y;
                            break;

                        case 7:  // AutoRun
                            y = Helper.ParseInt(value, 0);
                            if (y < 0)
                            {
                                y = 0;
                            }
                            // Out-of-range values are clamped, e.g. 9 becomes AfterSync and -1
                            // becomes Manual.
                            if (y > (int)AutoRunType.AfterSync)
                            {
                                y = (int)AutoRunType.AfterSync;
                            }
                            this.AutoRun = (AutoRunType)y;
                            break;

                        case 8:  // WindowStyle
                            y = Helper.ParseInt(value, 0);
                            if (y < 0)
                            {
                                y = 0;
                            }
                            // ProcessWindowStyle runs from Normal (0) to Maximized (3), so 7
                            // becomes Maximized.
                            if (y > (int)ProcessWindowStyle.Maximized)
                            {
                                y = (int)ProcessWindowStyle.Maximized;
                            }
                            this.WindowStyle = (ProcessWindowStyle)y;
                            break;
                    }
                }
            }
            catch
            {
            }
            Vars.Log.Append("[ExternalInfo.ParseFromIni()] OK.");
            return true;
        }

        public void Run()
        {
            Vars.Log.Append("[ExternalInfo.Run()] Running...");
            // A missing file shows an error, sets Vars.IsErrorStopped and returns before any
            // Process is created.
            if (!IOHelper.FileExists(this.FullFilename))
            {
                Helper.WriteLog(Vars.Lang.GetString("external-notfound", this.FullFilename), true, true);
                MsgBox.Error(Vars.Lang.GetString("external-notfound", this.FullFilename));
                Vars.IsErrorStopped = true;
                return;
            }

            // The previous Process is disposed before it is replaced, so only the latest launch is
            // tracked.
            if (this.ProcessInfo != null)
            {
                this.ProcessInfo.Dispose();
            }
            this.ProcessInfo = new Process();
            this.ProcessInfo.StartInfo.FileName = this.FullFilename;
            this.ProcessInfo.StartInfo.Arguments = this.Arguments;
            // Runs from Vars.BaseFolder rather than the program's own folder, so relative paths in
            // Arguments resolve against it.
            this.ProcessInfo.StartInfo.WorkingDirectory = Vars.BaseFolder;
            this.ProcessInfo.StartInfo.WindowStyle = this.WindowStyle;

            try
            {
                if (this.ProcessInfo.Start())
                {
                    Vars.Log.Append(string.Format("   Started: {0} {1}", this.FullFilename, this.Arguments));
                }
                else
                {
                    // A false result is logged, but ProcessInfo is kept.
                    Vars.Log.Append(string.Format("   (!) Couldn't start [External.Run()]: {0} {1}", this.FullFilename, this.Arguments));
                }
            }
            catch (Exception e)
            {
                Vars.Log.Append(string.Format("   (!) Couldn't start [External.Run()]: {0} {1}", this.FullFilename, this.Arguments), e.Message);
                // Cleared so that ToString shows no running or completed state.
                this.ProcessInfo.Dispose();
                this.ProcessInfo = null;
            }
            Vars.Log.Append("[ExternalInfo.Run()] OK.");
        }

        public string ToIniString()
        {
            // The field order must match the case numbers in ParseFromIni. For example,
            // "1|2|Tool|tool.exe|-q|500|3|2" means enabled, sequence 2, a 500 ms wait, BeforeSync
            // and Minimized.
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}",
                this.Enabled ? 1 : 0,
                this.Sequence,
                this.Name,
                this.FullFilename,
                this.Arguments,
                this.Waittime,
                (int)this.AutoRun,
                (int)this.WindowStyle
            );
        }

        public override string ToString()
        {
            string when = this.AutoRun.ToString().ToLowerInvariant();
            // The wait is shown only when it is nonzero and the trigger is not Manual; for
            // example, 1500 ms is shown as "1.5 seconds".
            string wait = this.Waittime == 0 || (int)this.AutoRun == 0 ? string.Empty : Math.Round((decimal)this.Waittime / (decimal)1000.0, 2) + " " + "seconds";
            // The lowercased trigger name, such as "beforesync", is used as the language key.
            when = Vars.Lang.GetString(when);
            if (wait.Length > 0)
            {
                when += " | " + wait;
            }
            if (this.IsStartupUtil)
            {
                when += " | " + Vars.Lang.GetString("external-startuputil");
            }

            // The status reflects only the most recently started process.
            if (this.ProcessInfo != null)
            {
                if (this.ProcessInfo.HasExited)
                {
                    return string.Format("{0} [{1}] ({2})", this.Name, when.Trim(), Vars.Lang.GetString("external-completed"));
                }
                else
                {
                    return string.Format("{0} [{1}] ({2})", this.Name, when.Trim(), Vars.Lang.GetString("external-running"));
                }
            }
            return string.Format("{0} [{1}]", this.Name, when.Trim());
        }

        /// <summary>
        /// Ignores Enabled, Sequence and IsStartupUtil, and compares strings without regard to
        /// case. The cast throws if obj is not an ExternalInfo.
        /// </summary>
        public bool Compare(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ExternalInfo ext = (ExternalInfo)obj;
            if (
                this.Name.Equals(ext.Name, StringComparison.OrdinalIgnoreCase)
                && this.FullFilename.Equals(ext.FullFilename, StringComparison.OrdinalIgnoreCase)
                && this.Arguments.Equals(ext.Arguments, StringComparison.OrdinalIgnoreCase)
                && this.Waittime.Equals(ext.Waittime)
                && this.AutoRun.Equals(ext.AutoRun)
                && this.WindowStyle.Equals(ext.WindowStyle)
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets every field, including ProcessInfo, without disposing any Process.
        /// </summary>
        private void Init()
        {
            this.Enabled = true;
            this.Sequence = 0;
            this.Name = string.Empty;
            this.FullFilename = string.Empty;
            this.Arguments = string.Empty;
            this.Waittime = 0;
            this.IsStartupUtil = false;
            this.AutoRun = AutoRunType.Manual;
            this.WindowStyle = ProcessWindowStyle.Normal;
            this.ProcessInfo = null;
        }
    }
}
