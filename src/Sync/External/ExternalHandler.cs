/*
 * Keeps the configured external programs, loads them from and saves them to the "Externals"
 * section of an ini file, and starts the enabled ones whose trigger matches a given phase. Read
 * fills the list from numbered EXT1..EXTn keys, then appends entries from
 * Vars.gInfo.ExternalPrograms whose file name is not already listed, and renumbers them. Save
 * renumbers through SortExternals and writes each entry back under consecutive keys. RunByType
 * walks the list in its current order, so the Sequence order set by SortExternals is the launch
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Sync.Utils;

namespace Sync.External
{
    internal class ExternalHandler
    {
        /// <summary>
        /// Settings store given to the constructor; Read only reads it, and Save rewrites the
        /// section and then saves the file.
        /// </summary>
        internal IniFile Ini;
        /// <summary>
        /// List order is the run order; after SortExternals the Sequence values are 1..n with no
        /// gaps.
        /// </summary>
        internal List<ExternalInfo> ExternalPrograms = new List<ExternalInfo>();

        internal ExternalHandler(IniFile ini)
        {
            this.Ini = ini;
        }

        internal void RunByType(ExternalInfo.AutoRunType autoRunType)
        {
            if (this.ExternalPrograms.Count == 0)
            {
                return;
            }

            Vars.Log.Append("[External.RunByType] Running...");

            // The trigger's name prefix decides where the wait goes: BeforeGame and BeforeSync
            // sleep before starting, AfterGame and AfterSync sleep after it, and Manual matches
            // neither, so it gets no wait.
            bool isBefore = autoRunType.ToString().StartsWith("before", StringComparison.OrdinalIgnoreCase);
            bool isAfter = autoRunType.ToString().StartsWith("after", StringComparison.OrdinalIgnoreCase);
            Vars.Log.Append("   isBefore = " + isBefore.ToString());
            Vars.Log.Append("   isAfter  = " + isAfter.ToString());

            int count = 0;
            foreach (ExternalInfo ext in this.ExternalPrograms)
            {
                // Only enabled entries with exactly this trigger are started; the others are
                // skipped without a log line.
                if (ext.Enabled && ext.AutoRun == autoRunType)
                {
                    Helper.WriteLog(Vars.Lang.GetString("external-run", ext.Name), true, false);
                    count++;
                    if (isBefore)
                    {
                        Thread.Sleep(ext.Waittime);
                    }
                    // Run starts the process and returns without waiting for it to exit, so the
                    // sleeps are the only spacing between programs.
                    ext.Run();
                    // An abort after a launch stops the remaining programs, skips this program's
                    // after-wait and skips the closing log line.
                    if (Helper.CheckAbort("ExecExternal.RunBeforeSync"))
                    {
                        return;
                    }
                    if (isAfter)
                    {
                        Thread.Sleep(ext.Waittime);
                    }
                }
            }
            Vars.Log.Append(string.Format("[External.RunByType] OK (Total: {0}).", count));
        }

        /// <summary>
        /// Uses the same filter as RunByType, so the count equals the number of programs that call
        /// would start if not aborted.
        /// </summary>
        internal int CountByType(ExternalInfo.AutoRunType autoRunType)
        {
            if (this.ExternalPrograms.Count == 0)
            {
                return 0;
            }

            Vars.Log.Append("[External.CountByType] Count...");
            int count = 0;
            foreach (ExternalInfo ext in this.ExternalPrograms)
            {
                if (ext.Enabled && ext.AutoRun == autoRunType)
                {
                    count++;
                }
            }
            Vars.Log.Append(string.Format("[External.CountByType] OK (Total: {0}).", count));
            return count;
        }

        /// <summary>
        /// True as soon as one enabled entry is tied to game start or end; disabled entries never
        /// count.
        /// </summary>
        internal bool HasGamePrograms()
        {
            if (this.ExternalPrograms.Count == 0)
            {
                return false;
            }

            foreach (ExternalInfo ext in this.ExternalPrograms)
            {
                if (ext.Enabled)
                {
                    if (ext.AutoRun == ExternalInfo.AutoRunType.AfterGame
                        || ext.AutoRun == ExternalInfo.AutoRunType.BeforeGame)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as HasGamePrograms, but for the two sync triggers.
        /// </summary>
        internal bool HasSyncPrograms()
        {
            if (this.ExternalPrograms.Count == 0)
            {
                return false;
            }

            foreach (ExternalInfo ext in this.ExternalPrograms)
            {
                if (ext.Enabled)
                {
                    if (ext.AutoRun == ExternalInfo.AutoRunType.AfterSync
                        || ext.AutoRun == ExternalInfo.AutoRunType.BeforeSync)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void SortExternals()
        {
            if (this.ExternalPrograms.Count == 0)
            {
                return;
            }

            Vars.Log.Append("[External.SortExternals] Sorting...");

            // List.Sort is not stable, so entries with equal Sequence values can end up in either
            // order.
            this.ExternalPrograms.Sort(
                (x, y) => x.Sequence.CompareTo(y.Sequence)
             );

            // Renumbers in sorted order to close gaps, e.g. sequences 2, 5, 9 become 1, 2, 3.
            int count = 0;
            foreach (ExternalInfo ext in this.ExternalPrograms)
            {
                ext.Sequence = ++count;
            }
            Vars.Log.Append("[External.SortExternals] OK.");
        }

        internal void Read()
        {
            Vars.Log.Append("[External.Read] Reading...");
            // Cleared first so a second Read does not duplicate entries.
            this.ExternalPrograms.Clear();
            int i = 0;
            if (this.Ini.KeyExists("Externals", "Count"))
            {
                i = this.Ini.ReadInt("Externals", "Count");
                if (i > 0)
                {
                    // Keys are numbered from 1. A blank or unparseable key is skipped but its
                    // number is still used, e.g. if EXT2 fails, the loaded sequences are 1 and 3.
                    for (int j = 1; j <= i; j++)
                    {
                        string iniValue = this.Ini.ReadString("Externals", string.Format("EXT{0}", j));
                        if (iniValue.Length > 0)
                        {
                            ExternalInfo ext = new ExternalInfo();
                            if (ext.ParseFromIni(iniValue))
                            {
                                // The key index replaces any Sequence value parsed from the
                                // string.
                                ext.Sequence = j;
                                this.ExternalPrograms.Add(ext);
                            }
                        }
                    }
                }
            }

            // Extra entries are matched by file name only, so a program with the same name in
            // another folder counts as already present. The same objects are added, not copies,
            // and Enabled is forced on each added entry.
            if (Vars.gInfo.ExternalPrograms.Count > 0)
            {
                foreach (ExternalInfo ext in Vars.gInfo.ExternalPrograms)
                {
                    if (!this.HasFilename(Path.GetFileName(ext.FullFilename)))
                    {
                        ext.Enabled = true;
                        ext.Sequence = this.ExternalPrograms.Count + 1;
                        this.ExternalPrograms.Add(ext);
                    }
                }
                // Renumbering happens only on this branch, so without extra entries any gaps left
                // by skipped keys remain.
                this.SortExternals();
            }

            // Logs the Count read from the ini, not how many entries were actually loaded.
            Vars.Log.Append(string.Format("[External.Read] OK (Total: {0}).", i));
        }

        internal void Save()
        {
            int count = 0;
            Vars.Log.Append("[External.Save] Saving...");
            try
            {
                // Both sections are deleted first so that EXTn keys beyond the new count do not
                // linger.
                this.Ini.DeleteSection(IniFile.OLD_EXTERNAL_SECTION);
                this.Ini.DeleteSection("Externals");
                this.Ini.Write("Externals", "Count", this.ExternalPrograms.Count);
                if (this.ExternalPrograms.Count > 0)
                {
                    // Renumbering before writing makes the Sequence inside each string equal its
                    // EXT key number.
                    this.SortExternals();
                    foreach (ExternalInfo ext in this.ExternalPrograms)
                    {
                        count++;
                        this.Ini.Write("Externals", string.Format("EXT{0}", count), ext.ToIniString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the finally block still saves whatever was written.
                Vars.Log.Append("[External.Save] Error: ", ex.Message);
            }
            finally
            {
                this.Ini.Save();
            }

            Vars.Log.Append(string.Format("[External.Save] OK (Total: {0}).", count));
        }

        /// <summary>
        /// Compares full paths without regard to case.
        /// </summary>
        internal bool HasFullFilename(string fullFilename)
        {
            if (this.ExternalPrograms.Count == 0)
            {
                return false;
            }

            foreach (ExternalInfo ext in this.ExternalPrograms)
            {
                if (ext.FullFilename.Equals(fullFilename, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares only the file-name part without regard to case, ignoring folders.
        /// </summary>
        internal bool HasFilename(string filename)
        {
            if (this.ExternalPrograms.Count == 0)
            {
                return false;
            }

            foreach (ExternalInfo ext in this.ExternalPrograms)
            {
                if (Path.GetFileName(ext.FullFilename).Equals(filename, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
