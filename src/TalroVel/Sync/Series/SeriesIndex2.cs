/*
 * Keeps an in-memory index of sync items grouped first by folder and then by file name, with Count
 * tracking how many folder/file pairs are stored. Items come in through AddSyncItem, either
 * directly or parsed from a text line by AddFromLine. A later item with the same pair replaces the
 * earlier one without changing Count. GetSyncItem and Contains look items up by a path that is
 * lower-cased before matching, and the list methods flatten the nested dictionaries into sets.
 * Clear empties the index and resets Count together.
 */
using TalroVel.Sync.Files;
using System;
using System.Collections.Generic;
using System.Linq;

using Vars = TalroVel.Sync.Vars;

namespace TalroVel.Sync.Series
{
    public class SeriesIndex2
    {
        /// <summary>
        /// Used as the folder key in GetSyncItem when the path gives an empty directory name.
        /// </summary>
        private readonly string EmptyFolder = h.dh.bnc();
        public int Count { get; private set; }

        public Dictionary<string /* Directory */, Dictionary<string /* FileName */, SyncItem>> Index = new Dictionary<string, Dictionary<string, SyncItem>>();

        public bool AddSyncItem(SyncItem item)
        {
            // Any exception, such as one from a null item, is caught and returned as false; true
            // means the item was either added or replaced an existing entry.
            try
            {
                string checkkey = item.AbsFolder;
                if (Index.ContainsKey(checkkey))
                {
                    // Replacing an entry leaves Count unchanged, so Count grows only when a new
                    // folder/file pair appears.
                    if (Index[checkkey].ContainsKey(item.FileName))
                    {
                        // sync update
                        Index[checkkey][item.FileName] = item;
                    }
                    else
                    {
                        Index[checkkey].Add(item.FileName, item);
                        Count++;
                    }
                }
                else
                {
                    // Sync add
                    Index.Add(checkkey, new Dictionary<string, SyncItem>());
                    Index[checkkey].Add(item.FileName, item);
                    Count++;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool AddFromLine(string indexline)
        {
            return AddSyncItem(SyncItem.FromLine(indexline));
        }

        /// <summary>
        /// Gets the element from the dictionary
        /// </summary>
        /// <param name="fullFilename">must have full physical path</param>
        /// <returns></returns>
        public SyncItem GetSyncItem(string fullFilename)
        {
            // A path with no colon is treated as relative and resolved through GetBasePath before
            // it is split.
            if (fullFilename.IndexOf(':') == -1)
                fullFilename = Vars.gInfo.GetBasePath(fullFilename);

            // Both keys are lower-cased, so C:\Data\A.TXT looks up folder c:\data and file a.txt.
            string directoryName = System.IO.Path.GetDirectoryName(fullFilename).ToLowerInvariant();
            directoryName = directoryName.Length > 0 ? directoryName : EmptyFolder;
            string fileName = System.IO.Path.GetFileName(fullFilename).ToLowerInvariant();

            if (Index.ContainsKey(directoryName) && Index[directoryName].ContainsKey(fileName))
            {
                return Index[directoryName][fileName];
            }
            return null;
        }

        #region Get List

        /// <summary>
        /// This will return an list of all folders in the index;
        /// </summary>
        /// <returns>list of all folders</returns>
        public HashSet<string> GetFolderList()
        {
            return new HashSet<string>(Index.Keys.ToArray());
        }

        public HashSet<SyncItem> GetSyncItemList()
        {
            List<SyncItem> fullSyncItemList = new List<SyncItem>();
            foreach (Dictionary<string, SyncItem> FileDictionary in Index.Values)
            {
                fullSyncItemList.AddRange(FileDictionary.Values);
            }
            // The set drops items that compare equal, so it can hold fewer entries than Count.
            return new HashSet<SyncItem>(fullSyncItemList.ToArray());
        }

        public HashSet<string> GetIndexList()
        {
            var indexList = new HashSet<string>();
            foreach (var folderIndex in Index.Values)
            {
                foreach (var syncItem in folderIndex.Values)
                {
                    // Each item's string form is stored, so items with identical strings collapse
                    // into one entry.
                    indexList.Add(syncItem.ToString());
                }
            }
            return indexList;
        }

        #endregion

        #region Get filtered List
        public HashSet<SyncItem> GetFilteredSyncItemList(SyncAction action)
        {
            var syncItemList = new HashSet<SyncItem>();
            foreach (var folder in Index.Values)
            {
                foreach (var syncItem in folder.Values)
                {
                    // Only items whose Action equals the requested one are kept, gathered across
                    // every folder.
                    if (syncItem.Action == action)
                        syncItemList.Add(syncItem);
                }
            }
            return syncItemList;
        }
        #endregion

        public bool Contains(string fullFilename)
        {
            return GetSyncItem(fullFilename) != null;
        }

        public void Clear()
        {
            Index.Clear();
            // Count is reset here because it is kept separately from the dictionary and would
            // otherwise stay at its old value.
            Count = 0;
        }
    }
}
