/*
 * Pairs a series name with a set of sync file entries. Both are public fields that callers read
 * and fill directly; the class has no checks or logic of its own.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using TalroVel.Sync.Files;
using TalroVel.Sync.Locale;

namespace TalroVel.Sync.Series
{
    [SuppressMessage("Minor Code Smell", "S3459:Unassigned members should be removed", Justification = "Causes lint to try to change [SerializedAttribute] classes, not going to fix this now")]
    [SuppressMessage("Minor Code Smell", "S3903:Types should be defined in named namespaces", Justification = "Original code, not going to change")]
    class SeriesIndex
    {
        /// <summary>
        /// A hash set, so equal SyncFile entries appear only once.
        /// </summary>
        public HashSet<SyncFile> Files = new HashSet<SyncFile>();
        /// <summary>
        /// Filled through Vars.Lang when the object is built, so Vars.Lang must already exist
        /// before any SeriesIndex is created.
        /// </summary>
        public string SeriesName = Vars.Lang.GetString("phrEmptyString");
    }
}
