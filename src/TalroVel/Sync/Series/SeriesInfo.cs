/*
 * Holds the settings and state of one series as public fields with defaults and no behaviour. Text
 * fields start from the phrEmptyString lookup, flags start false, numbers start at zero, dates
 * start at DATE_ZERO, and the lists and the file set start empty. The string initialisers call
 * Vars.Lang, so the language object must be set up before any SeriesInfo is constructed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using TalroVel.Sync.Files;
using TalroVel.Sync.Locale;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Series
{
    [SuppressMessage("Major Code Smell", "S1104:Fields should not have public accessibility")]
    [SuppressMessage("Minor Code Smell", "S2365:Properties should not make collection or array copies", Justification = "This collection is meant to store data, leaving as-is. Maybe change to IReadOnlyX in .NET Standard?")]
    [SuppressMessage("Minor Code Smell", "S3459:Unassigned members should be removed", Justification = "Causes lint to try changing [SerializedAttribute] classes, not going to fix this now")]
    [SuppressMessage("Minor Code Smell", "S3903:Types should be defined in named namespaces", Justification = "Original code, not going to change")]
    public class SeriesInfo
    {
        /// <summary>
        /// Negative values mark non-user states: Manual is -2 and None is -1; Off, After and Before
        /// are 0 to 2.
        /// </summary>
        public enum ShowMode { Manual = -2, None = -1, Off = 0, After = 1, Before = 2 };

        public string BaseDir = Vars.Lang.GetString("phrEmptyString");
        /// <summary>
        /// Starts at None, one of the negative non-user states, rather than Off; ReadmeMode has the
        /// same default.
        /// </summary>
        public ShowMode ChangeLogMode = ShowMode.None;
        public HashSet<SyncFile> Files = new HashSet<SyncFile>();
        /// <summary>
        /// ID and Revision both start at zero.
        /// </summary>
        public int ID = 0;
        public List<string> ForceCleanUpFiles = new List<string>();
        public List<string> ForceCleanUpSubDirs = new List<string>();
        /// <summary>
        /// DATE_ZERO means the series has not been indexed yet.
        /// </summary>
        public DateTime LastIndexed = Vars.DATE_ZERO;
        public List<string> LocalConfigFiles = new List<string>();
        public string Name = Vars.Lang.GetString("phrEmptyString");
        public string Password = Vars.Lang.GetString("phrEmptyString");
        /// <summary>
        /// Starts false, and nothing in this class updates it when Password changes.
        /// </summary>
        public bool PasswordConfirmed = false;
        /// <summary>
        /// DATE_ZERO means no readme index has been recorded.
        /// </summary>
        public DateTime ReadmeIndex = Vars.DATE_ZERO;
        public ShowMode ReadmeMode = ShowMode.None;
        /// <summary>
        /// Read-only handling defaults to Ask rather than a fixed choice.
        /// </summary>
        public NetHelper.ReadOnlyModes ReadOnlyMode = NetHelper.ReadOnlyModes.Ask;
        public bool RemoveUnusedFiles = false;
        public List<string> RemoveUnusedSubDirs = new List<string>();
        public int Revision = 0;
        public bool Selected = false;
        public string Sim = Vars.Lang.GetString("phrEmptyString");
        public List<string> SteamIDs = new List<string>();
        /// <summary>
        /// Starts false, and nothing in this class changes it when SteamIDs is filled.
        /// </summary>
        public bool SteamIDConfirmed = false;
        public List<string> Undeleteable = new List<string>();
    }
}
