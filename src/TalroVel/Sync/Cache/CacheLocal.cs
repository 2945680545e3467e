/*
 * Maps string keys to compressed files in a cache folder and answers whether an entry exists,
 * matches a given data date or is too old. Every method turns the key into a path through
 * CacheFile, so keys that differ only in case or outer spaces share one file. Save stores two
 * times on each file. The last-write time holds the caller's data date, which CacheDate reads and
 * IsValid compares. The creation time records when the file was written, which CreationDate reads
 * and IsExpired ages.
 */
using System;
using System.IO;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Cache
{
    class CacheLocal
    {
        /// <summary>
        /// Copied from Vars.CacheFolder once, when the type is first used; later changes to
        /// Vars.CacheFolder do not move the cache.
        /// </summary>
        private static string CacheFolder = Vars.CacheFolder;
        private static string CacheExtension = h.cz.싷싖();
        /// <summary>
        /// Default age limit for IsExpired(string): entries older than this many whole days count
        /// as expired.
        /// </summary>
        private static int CacheExpireDays = 7;

        /// <summary>
        /// When false, Save writes nothing, IsValid returns false and IsExpired returns true, so
        /// every entry is treated as stale; Read, Delete and Exists ignore this flag.
        /// </summary>
        public static bool CacheEnabled = true;

        /// <summary>
        /// Returns the decompressed contents, or null for a blank key or for any non-IO exception
        /// such as a decompression failure. An IOException yields the same value as a missing file.
        /// sCache must not be null, since Trim is called on it.
        /// </summary>
        public static string Read(string sCache) {
            Vars.Log.Append(h.cz.싷슧() + sCache + h.cz.싃());

            if (sCache.Trim().Length == 0) { 
                return null; 
            }

            string sValue = null;
            string FileName = CacheFile(sCache);
            if (!IOHelper.FileExists(FileName)) { 
                return h.cz.싲(); 
            }

            StreamReader reader = null;
            try {                
                reader = new StreamReader(FileName);
                sValue = StringCompressor.DecompressString(reader.ReadToEnd());
                Vars.Log.Append(h.cz.싷슞());
            } catch (IOException) {
                sValue = h.cz.싲();
            } catch (Exception Ex) {
                Vars.Log.Append(h.cz.싷슦() + Ex.Message);
            }
            finally { if (reader != null) { reader.Close(); reader.Dispose(); reader = null; } }

            Vars.Log.Append(h.cz.싷슘());
            return sValue;
        }
        /// <summary>
        /// Stamps the entry with the current UTC time, so IsValid will later match only that exact
        /// moment.
        /// </summary>
        public static bool Save(string sCache, string sContent) {
            return Save(sCache, sContent, DateTime.UtcNow);
        }
        /// <summary>
        /// Compresses sContent, writes it over any existing file and returns true only when the
        /// write and both timestamp updates succeed; any exception is logged and yields false.
        /// </summary>
        public static bool Save(string sCache, string sContent, DateTime CacheDate) {

            Vars.Log.Append(h.cz.싷싛() + sCache + h.cz.싃());

            if (sCache.Trim().Length == 0) { 
                return false; 
            }
            if (!CacheEnabled) {
                return false;
            }

            bool result = false;
            StreamWriter writer = null;

            string FileName = CacheFile(sCache);
            try {
                
                sContent = StringCompressor.CompressString(sContent);

                // check cache folder existence
                if (!IOHelper.DirExists(Path.GetDirectoryName(FileName))) {
                    Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                } else if (IOHelper.DirectoryIsReadOnly(Path.GetDirectoryName(FileName))) {
                    IOHelper.DirectoryResetReadOnly(Path.GetDirectoryName(FileName));
                }
                
                // check if a file with the same name exists, so try deleting it
                if (IOHelper.FileExists(FileName)) {
                    if (IOHelper.FileIsReadOnly(FileName)) {
                        IOHelper.FileResetReadOnly(FileName);
                    }
                    File.Delete(FileName);
                }


                writer = new StreamWriter(FileName, false /*overwrite*/);
                writer.Write(sContent);
                writer.Close();

                // The data date becomes the file's last-write time, and a zero or future date is
                // replaced by now. For example, a server date one hour ahead is stored as the
                // current time, so IsValid will not match that server date afterwards.
                if (CacheDate == Vars.DATE_ZERO || CacheDate > DateTime.UtcNow) {
                    CacheDate = DateTime.UtcNow;
                }
                File.SetLastWriteTimeUtc(FileName, CacheDate);
                // Creation time is always the moment of saving, and IsExpired measures age from it
                // regardless of CacheDate.
                File.SetCreationTimeUtc(FileName, DateTime.UtcNow);

                result = true;
                Vars.Log.Append(h.cz.싷슞());
            } catch (Exception Ex) {
                Vars.Log.Append(h.cz.싷슦() + Ex.Message);
            }
            finally { if (writer != null) { writer.Close(); writer.Dispose(); writer = null; } }

            Vars.Log.Append(h.cz.싷싸());
            return result;
        }

        /// <summary>
        /// Returns true for a blank key and for a key with no file, because File.Delete does not
        /// throw when the file is absent; it returns false only when an exception is swallowed.
        /// </summary>
        public static bool Delete(string sCache) {

            Vars.Log.Append(h.cz.싷싆() + sCache + h.cz.싃());

            if (sCache.Trim().Length == 0) { 
                return true; 
            }

            bool result = false;
            try {
                string FileName = CacheFile(sCache);

                // check if the file is readonly
                if (IOHelper.FileExists(FileName) && IOHelper.FileIsReadOnly(FileName)) {
                    IOHelper.FileResetReadOnly(FileName);
                }

                File.Delete(FileName);
                result = true;
            }
            catch { }

            Vars.Log.Append(h.cz.싷싴() + result.ToString() + h.cz.싃());
            return result;
        }

        /// <summary>
        /// Reports when Save last wrote the entry, or DATE_ZERO for a blank key or a missing file.
        /// </summary>
        public static DateTime CreationDate(string sCache) {

            Vars.Log.Append(h.cz.싷슐() + sCache + h.cz.싃());

            if (sCache.Trim().Length == 0) { 
                return Vars.DATE_ZERO; 
            }

            string FileName = CacheFile(sCache);
            if (IOHelper.FileExists(FileName)) {
                DateTime Date = File.GetCreationTimeUtc(FileName);
                Vars.Log.Append(h.cz.싷싟() + Helper.FormatDateTime(Date) + h.cz.싃());
                return Date;
            } else {
                Vars.Log.Append(h.cz.싷싓());
                return Vars.DATE_ZERO;
            }
        }

        /// <summary>
        /// Reads the last-write time, which Save set from the caller's data date.
        /// </summary>
        public static DateTime CacheDate(string sCache) {

            Vars.Log.Append(h.cz.싷슷() + sCache + h.cz.싃());

            if (sCache.Trim().Length == 0) { 
                return Vars.DATE_ZERO; 
            }

            string FileName = CacheFile(sCache);
            if (IOHelper.FileExists(FileName)) {
                DateTime Date = File.GetLastWriteTimeUtc(FileName);
                Vars.Log.Append(h.cz.싷싱() + Helper.FormatDateTime(Date) + h.cz.싃());
                return Date;
            }
            else {
                Vars.Log.Append(h.cz.싷슭());
                return Vars.DATE_ZERO;
            }
        }

        /// <summary>
        /// The entry is valid only when the stored data date equals validDate exactly, to the tick.
        /// A missing file gives DATE_ZERO from CacheDate, but a DATE_ZERO validDate is rejected
        /// first, so a missing entry never counts as a match.
        /// </summary>
        public static bool IsValid(string sCache, DateTime validDate) {
            Vars.Log.Append(h.cz.싷싘() + sCache + h.cz.슬() + Helper.FormatDateTime(validDate) + h.cz.싃());

            if (!CacheEnabled) {
                Vars.Log.Append(h.cz.싷싗());
                return false;
            }

            if (validDate == Vars.DATE_ZERO) { 
                Vars.Log.Append(h.cz.싷싃());
                return false; 
            }

            if (CacheDate(sCache) == validDate) {
                Vars.Log.Append(h.cz.싷슝());
                return true;
            } else {
                Vars.Log.Append(h.cz.싷싃());
                return false;
            }
        }

        /// <summary>
        /// Any exception, including the NullReferenceException from a null key, becomes false.
        /// </summary>
        public static bool Exists(string sCache) {
            try {
                return IOHelper.FileExists(CacheFile(sCache));
            } catch { }

            return false;
        }

        public static bool IsExpired(string sCache) {
            return IsExpired(sCache, CacheExpireDays);
        }
        /// <summary>
        /// An ExpireDays of zero or less turns off the age test, leaving only the missing-file and
        /// future-date checks; values above 365 are capped at 365.
        /// </summary>
        public static bool IsExpired(string sCache, int ExpireDays) {

            Vars.Log.Append(h.cz.싷싀() + sCache + h.cz.슬() + ExpireDays.ToString() + h.cz.싃());

            if (!CacheEnabled) {
                Vars.Log.Append(h.cz.싷슳());
                return true;
            }

            if (ExpireDays > 365) { 
                ExpireDays = 365; 
            }

            DateTime Created = CreationDate(sCache);
			if (Created.Ticks == 0) {
                Vars.Log.Append(h.cz.싷싎());
                return true;
            }

            if (Created > DateTime.UtcNow) {
                Vars.Log.Append(h.cz.싷슫());
                return true; // may be to a cache saved in the future
            }

            // Whole days, truncated: a file 7.9 days old gives 7 and is not expired at the default
            // limit of 7, while one 8.1 days old gives 8 and is expired.
            int Days = (int)(DateTime.UtcNow - Created).TotalDays;
            if (ExpireDays > 0 && Days > ExpireDays) {
                Vars.Log.Append(h.cz.싷슜());
                return true;
            }

            Vars.Log.Append(h.cz.싷싇());
            return false;
        }
        /// <summary>
        /// Deletes the matching cache files under StartFolder plus CacheFolder one by one, leaving
        /// non-matching files and subfolders alone. The first failure stops the loop and returns
        /// false: files already deleted stay gone and the rest stay in place.
        /// </summary>
        public static bool Clear() {

            Vars.Log.Append(h.cz.싷슮());

            try {
                #region delete cache folder
                string sFolder = IOHelper.CorrectPath(IOHelper.CorrectPath(Vars.StartFolder, true)
                                                    + CacheFolder, true);
                if (IOHelper.DirExists(sFolder)) {
                    foreach (string FullPath in Array.FindAll(Directory.GetFiles(sFolder), f => f.EndsWith(CacheExtension))) {
                        Vars.Log.Append(h.cz.싷싧() + FullPath);

                        // check if the file is readonly
                        if (IOHelper.FileIsReadOnly(FullPath)) {
                            IOHelper.FileResetReadOnly(FullPath);
                        }

                        File.Delete(FullPath);
                    }
                }
                #endregion

                return true;
            }
            catch {
                return false;
            }
            finally {
                Vars.Log.Append(h.cz.싷시());
            }
        }

        /// <summary>
        /// the returned file contains the FullPath to the file
        /// </summary>
        /// <param name="sCache"></param>
        /// <returns></returns>
        private static string CacheFile(string sCache) {
            // Keys are normalised here so that lookups ignore case and outer spaces; for example,
            // " Foo " and "foo" map to one file.
            sCache = sCache.Trim().ToLowerInvariant();
            if (sCache.Length == 0) {
                return h.cz.싲();
            }

            // The file name is the key's result from Helper.GetMD5 with one substring removed,
            // lowercased, with CacheExtension appended.
            string FileName = Helper.GetMD5(sCache).Replace(h.cz.싲심(), h.cz.싲()).ToLowerInvariant();
            FileName += CacheExtension;

            return IOHelper.CorrectPath(Path.Combine(Vars.StartFolder
                                                     , CacheFolder
                                                     , FileName));
        }
    }
}
