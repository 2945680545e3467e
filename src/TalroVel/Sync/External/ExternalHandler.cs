/*
 * Keeps the list of external utilities configured for the sync tool and runs, counts, sorts and
 * persists them. Read rebuilds the list from the INTEGRATED section of the INI file, then appends
 * startup utilities whose file name is not already listed. SortExternals puts the list in Sequence
 * order and renumbers it 1..n; Save calls it and then writes the entries back. RunByType starts
 * the enabled entries for one trigger in list order, so reading or sorting first sets the run
 * order. Every method works on the shared ExternalPrograms list and the IniFile passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.External
{
    class ExternalHandler
    {
        internal IniFile Ini;
        /// <summary>
        /// Order here is the run and save order; Sequence values become 1..n after SortExternals.
        /// </summary>
        internal List<ExternalInfo> ExternalPrograms = new List<ExternalInfo>();

        internal ExternalHandler( IniFile ini )
        {
            Ini = ini;
        }

        internal void RunByType( ExternalInfo.AutoRunType autoRunType )
        {
            if (ExternalPrograms.Count == 0)
            {
                return;
            }

            Vars.Log.Append("%RunByType - Run *in-game* utilities.");

            // Only BeforeGame makes this true and only AfterGame makes the next flag true, so
            // Manual, BeforeSync and AfterSync entries run with no delay.
            bool isToRunInGame = autoRunType.ToString().StartsWith("BeforeGame", StringComparison.OrdinalIgnoreCase);
            bool isAfterRunInGame = autoRunType.ToString().StartsWith("AfterGame", StringComparison.OrdinalIgnoreCase);
            Vars.Log.Append("isToRunInGame: " + isToRunInGame.ToString());
            Vars.Log.Append("isAfterRunInGame: " + isAfterRunInGame.ToString());

            int count = 0;

            foreach (ExternalInfo external in ExternalPrograms)
            {
                // Disabled entries and entries of another trigger are skipped and not counted.
                if (external.Enabled && external.AutoRun == autoRunType)
                {
                    Helper.WriteLog(Vars.Lang.GetString("runningexternal", external.Name), true, false);
                    count++;

                    // BeforeGame waits before starting the program, for example 1500 ms with
                    // Waittime 1500; AfterGame waits after starting it instead.
                    if (isToRunInGame)
                    {
                        System.Threading.Thread.Sleep(external.Waittime);
                    }

                    external.Run();

                    // On abort the remaining programs are not started and the found count below is
                    // not logged.
                    if (Helper.CheckAbort("_UTILITIES_RUN_CANCEL_"))
                    {
                        return;     // do not continue, since it will cancel Sim run
                    }

                    if (isAfterRunInGame)
                    {
                        System.Threading.Thread.Sleep(external.Waittime);
                    }
                }
            }

            Vars.Log.Append("%RunByType found " + count.ToString() + " enabled external programs to run.");
        }

        /// <summary>
        /// Counts the same entries RunByType would start for this trigger, without running them.
        /// </summary>
        internal int CountByType( ExternalInfo.AutoRunType autoRunType )
        {
            if (ExternalPrograms.Count == 0)
            {
                return 0;
            }

            Vars.Log.Append("%CountByType");

            int count = 0;

            foreach (ExternalInfo external in ExternalPrograms)
            {
                if (external.Enabled && external.AutoRun == autoRunType)
                {
                    count++;
                }
            }

            Vars.Log.Append("%CountByType(): " + count.ToString() + " by-type utilities found.");
            return count;
        }

        /// <summary>
        /// Returns true as soon as one enabled entry has a BeforeGame or AfterGame trigger; Manual
        /// and sync triggers do not count.
        /// </summary>
        internal bool HasGamePrograms()
        {
            if (ExternalPrograms.Count == 0)
            {
                return false;
            }

            Vars.Log.Append("%HasGamePrograms");

            foreach (ExternalInfo external in ExternalPrograms)
            {
                if (external.Enabled)
                {
                    if (external.AutoRun == ExternalInfo.AutoRunType.AfterGame ||
                        external.AutoRun == ExternalInfo.AutoRunType.BeforeGame)
                    {
                        Vars.Log.Append("%HasGamePrograms(): game-related utility found.");
                        return true;
                    }
                }
            }
            Vars.Log.Append("%HasGamePrograms(): No game-related utilities found.");
            return false;
        }

        /// <summary>
        /// Same test as HasGamePrograms but for BeforeSync or AfterSync.
        /// </summary>
        internal bool HasSyncPrograms()
        {
            if (ExternalPrograms.Count == 0)
            {
                return false;
            }

            Vars.Log.Append("%HasSyncPrograms");

            foreach (ExternalInfo external in ExternalPrograms)
            {
                if (external.Enabled)
                {
                    if (external.AutoRun == ExternalInfo.AutoRunType.AfterSync ||
                        external.AutoRun == ExternalInfo.AutoRunType.BeforeSync)
                    {
                        Vars.Log.Append("%HasSyncPrograms(): sync-related utility found.");
                        return true;
                    }
                }
            }
            Vars.Log.Append("%HasSyncPrograms(): No sync-related utilities found.");
            return false;
        }

        internal void SortExternals()
        {
            if (ExternalPrograms.Count == 0)
            {
                return;
            }

            Vars.Log.Append("%SortExternals");

            // sort
            ExternalPrograms.Sort(delegate (ExternalInfo x, ExternalInfo y)
            {
                return x.Sequence.CompareTo(y.Sequence);
            });

            // re-sequence with appropriate order
            int seq = 0;
            // Renumbering closes gaps and duplicates: sequences 2, 5, 9 become 1, 2, 3.
            foreach (ExternalInfo external in ExternalPrograms)
            {
                external.Sequence = ++seq;
            }

            Vars.Log.Append("%SortExternals re-sorted by sequence.");
        }

        internal void Read()
        {
            Vars.Log.Append("%ExternalHandler.Read");

            // The list is rebuilt from scratch, so entries added in memory but not saved are lost.
            ExternalPrograms.Clear();
            int itemCount = 0;
            if (Ini.KeyExists("INTEGRATED", "ExternalPrograms"))
            {
                itemCount = Ini.ReadInt("INTEGRATED", "ExternalPrograms");
                Vars.Log.Append("%ReadExternals - count is " + itemCount.ToString());
                if (itemCount > 0)
                {
                    // Keys are read as ExternalPrograms_1 up to the stored count; an empty value
                    // or a line that fails ParseFromIni is skipped, leaving a gap in numbering.
                    for (int i = 1; i <= itemCount; i++)
                    {
                        string content = Ini.ReadString("INTEGRATED", string.Format("ExternalPrograms_{0}", i));
                        if (content.Length > 0)
                        {
                            ExternalInfo external = new ExternalInfo();
                            if (external.ParseFromIni(content))
                            {
                                // The key index replaces the sequence parsed from the line.
                                external.Sequence = i;
                                ExternalPrograms.Add(external);
                            }
                        }
                    }
                }
            }

            // Add utilities from the Startup.Txt file, starting from the end of the array

            if (Vars.gInfo.ExternalPrograms.Count > 0)
            {
                foreach (var gInfoUtility in Vars.gInfo.ExternalPrograms)
                {
                    // The match is on file name only, so a startup entry for C:\a\tool.exe is
                    // skipped when any listed entry ends in tool.exe, whatever its folder.
                    if (!HasFilename(Path.GetFileName(gInfoUtility.FullFilename)))
                    {
                        // Startup utilities are forced enabled and placed after all INI entries,
                        // e.g. with three INI entries it gets Sequence 4.
                        gInfoUtility.Enabled = true;
                        gInfoUtility.Sequence = ExternalPrograms.Count + 1;

                        // send to collection's end
                        ExternalPrograms.Add(gInfoUtility);
                    }
                }

                // resort by sequence and save
                SortExternals();
            }

            // Logs the count stored in the INI, not the number of entries kept or added.
            Vars.Log.Append("%ReadExternals found " + itemCount.ToString() + " utilities.");
        }

        internal void Save()
        {
            int itemCount = 0;
            Vars.Log.Append("%ExternalHandler.Save");
            try
            {
                // Both sections are removed first so keys from a longer earlier list do not
                // survive; FLYOUT is dropped and not rewritten.
                Ini.DeleteSection("FLYOUT");
                Ini.DeleteSection("INTEGRATED");
                // The count is written before sorting, which does not change the number of
                // entries.
                Ini.Write("INTEGRATED", "ExternalPrograms", ExternalPrograms.Count);
                if (ExternalPrograms.Count > 0)
                {
                    SortExternals();    // let's resort before!
                    // Keys are numbered by position after sorting, so three entries are written as
                    // ExternalPrograms_1 to ExternalPrograms_3 and match the renumbered Sequence.
                    foreach (ExternalInfo external in ExternalPrograms)
                    {
                        itemCount++;
                        Ini.Write("INTEGRATED", string.Format("ExternalPrograms_{0}", itemCount), external.ToIniString());
                    }
                }
            }
            catch (Exception ex)
            {
                Vars.Log.AppendError("%ExternalHandler.Save", ex.Message);
            }
            finally
            {
                // Runs even after an exception, so a partly rewritten section can be saved.
                Ini.Save();
            }
            Vars.Log.Append("%ExternalHandler.Save found " + itemCount.ToString() + " utilities.");
        }

        /// <summary>
        /// Compares the whole path, ignoring case.
        /// </summary>
        internal bool HasFullFilename(string fullFilename)
        {
            if (ExternalPrograms.Count == 0)
            {
                return false;
            }

            foreach (ExternalInfo external in ExternalPrograms)
            {
                if (external.FullFilename.Equals(fullFilename, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares only the file name part of each stored path, ignoring case, against the given
        /// name.
        /// </summary>
        internal bool HasFilename(string filename)
        {
            if (ExternalPrograms.Count == 0)
            {
                return false;
            }

            foreach (ExternalInfo external in ExternalPrograms)
            {
                if (Path.GetFileName(external.FullFilename).Equals(filename, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

    } // end ExternalHandler.cs class
} // end TalroVel namespace
