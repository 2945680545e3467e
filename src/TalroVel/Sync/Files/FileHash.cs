/*
 * Computes a file's SHA-1 as a lowercase hex string, reading through a 150000-byte buffer and
 * removing the Vars.DASH separators that BitConverter inserts. A missing file or any read failure
 * gives an empty string instead of an exception, so an empty result means no hash could be
 * computed.
 */
using ComponentAce.Compression.Libs.zlib;
using System;
using System.IO;
using System.Security.Cryptography;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Files
{
    class FileHash
    {
        public static string ComputeFileHash(string filename)
        {
            string result = Vars.EmptyStr;
            if (!IOHelper.FileExists(filename)) return result;
            try
            {                
                using (Stream fs = new BufferedStream(File.OpenRead(filename), 150000))
                {
                    var sha = SHA1.Create();
                    result = BitConverter.ToString(sha.ComputeHash(fs)).Replace(Vars.DASH, string.Empty).ToLowerInvariant();
                }
            }
            catch (IOException)
            {
                // ignore file IO exceptions
            }
            catch
            {

            }

            return result;
        }
    }
}
