/*
 * Decompresses a file to a target path with zlib or gzip, chosen by CompressionType, and offers
 * static helpers for the .gz extension, for deleting files and for reading file sizes. Decompress
 * dispatches to DecompressZLib or DecompressGZip. Both return false on failure and leave the
 * message in LastError instead of throwing.
 */
using System;
using System.IO;
using System.IO.Compression;
using ComponentAce.Compression.Libs.zlib;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Files
{
    internal class FileGZip
    {
        public static readonly string ZipExtension = ".gz";
        internal FileGZip(string compressionType)
        {
            this.CompressionType = compressionType;
        }

        public string LastError = Vars.EmptyStr;
        /// <summary>
        /// Defaults to zlib. The setter lowercases and trims its value and ignores anything other
        /// than Vars.STR_ZLIB or Vars.STR_GZIP, so an unknown type keeps the previous one.
        /// </summary>
        private string _CompressionType = Vars.STR_ZLIB;
        internal string CompressionType
        {
            get { return _CompressionType; }
            set
            {
                value = value.ToLowerInvariant().Trim();
                if (value == Vars.STR_ZLIB || value == Vars.STR_GZIP)
                    _CompressionType = value;
            }
        }

        /// <summary>
        /// True when the name is not already gzip-named and so may be compressed. "a.txt" gives
        /// true, and "a.GZ" gives false because the extension is compared in lowercase.
        /// </summary>
        public static bool ValidExtension(string sFilename)
        {
            var fi = new FileInfo(sFilename);
            return (ZipExtension != fi.Extension.ToLowerInvariant());
        }

        /// <summary>
        /// Any exception is swallowed and reported as false.
        /// </summary>
        public static bool DeleteFile(string sFilename)
        {
            try
            {
                File.Delete(sFilename);
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns 0 for a missing file as well as for an empty one.
        /// </summary>
        public static long FileSize(string sFilename)
        {
            var fi = new FileInfo(sFilename);
            if (!fi.Exists) return 0;
            return fi.Length;
        }

        public bool Decompress(string sSource, string sTarget)
        {
            // Every assignment goes through the setter or the default, which keep _CompressionType
            // at one of the two accepted values.
            if (_CompressionType == Vars.STR_ZLIB)
                return DecompressZLib(sSource, sTarget);
            else if (_CompressionType == Vars.STR_GZIP)
                return DecompressGZip(sSource, sTarget);
            else
                return false;
        }

        public bool DecompressGZip(string sSource, string sTarget)
        {
            bool retValue = false;
            try
            {
                using (FileStream sourceStream = File.OpenRead(sSource))
                {
                    using (FileStream targetStream = File.Create(sTarget))
                    {
                        using (GZipStream gzipStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                        {
                            // Copies in chunks of 0x80000 bytes (512 KiB). A Read that returns 0
                            // marks the end of the decompressed data.
                            int bufferSize = 0x80000;
                            int totalBytes = 0;
                            byte[] buffer = new byte[bufferSize];
                            while (true)
                            {
                                bufferSize = gzipStream.Read(buffer, 0, buffer.Length);
                                if (bufferSize <= 0) break;
                                totalBytes += bufferSize;
                                targetStream.Write(buffer, 0, bufferSize);
                            }
                            retValue = true;
                            gzipStream.Close();
                        }
                        targetStream.Close();
                    }
                    sourceStream.Close();
                }
            }
            catch (Exception ex)
            {
                LastError = "DecompressFile() " + ex.Message;
                retValue = false;
            }
            finally
            {
                // Runs after both success and failure. A missing target overrides any earlier
                // result and message, for example when the source could not be opened and
                // File.Create was never reached.
                if (!File.Exists(sTarget))
                {
                    LastError = "DecompressFile() File Not Written!";
                    retValue = false;
                }
            }

            return retValue;
        }

        public bool DecompressZLib(string sSource, string sTarget)
        {
            bool ret = false;
            FileStream inFile = null;
            FileStream outFile = null;
            ZOutputStream outZStream = null;

            try
            {
                inFile = new FileStream(sSource, FileMode.Open, FileAccess.Read, FileShare.Read);
                outFile = new FileStream(sTarget, FileMode.Create, FileAccess.Write);
                // A ZOutputStream built without a compression level inflates what is written to
                // it. The raw compressed bytes from the source are copied into it and come out
                // decompressed in the target file.
                outZStream = new ZOutputStream(outFile);
                WriteStream(inFile, outZStream);
                ret = true;
            }
            catch (Exception ex)
            {
                LastError = "DecompressZLib() " + ex.Message;
            }
            finally
            {
                // Closing the zlib stream before the file lets it write its remaining output into
                // the file while the file is still open.
                if (inFile != null) inFile.Close();
                if (outZStream != null) outZStream.Close();
                if (outFile != null) outFile.Close();
            }

            return ret;
        }


        private void WriteStream(Stream input, Stream output)
        {
            // Reads in 64 MiB blocks (67108864 bytes), with a new buffer allocated on each call.
            // Flush pushes any buffered output through before the caller closes the streams.
            int bufferSize = 67108864;
            byte[] buffer = new byte[bufferSize];
            int len;
            while ((len = input.Read(buffer, 0, bufferSize)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }
    }
}
