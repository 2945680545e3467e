/*
 * Builds gzip and zlib archives of one 10,800-byte text and checks that FileGZip unpacks the type
 * it holds but fails with a LastError on the other. It also checks that FileHash returns the
 * lowercase hex SHA-1 of a file, or Vars.EmptyStr for a missing one.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using TalroVel.Sync;
using TalroVel.Sync.Files;
using Xunit;

namespace TalroVel.Tests
{
    // A compressed download is unpacked with the league's compression type, then its hash is
    // compared with the index.
    public class FileCompressionAndHashTests : IDisposable
    {
        /// <summary>
        /// xUnit creates an instance per test, so each test has its own GUID-named folder, made in
        /// the constructor and removed with its files in Dispose.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tv-gz-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// 12 characters times 900 gives 10,800 bytes.
        /// </summary>
        private readonly byte[] _content = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("track data\r\n", 900)));

        public FileCompressionAndHashTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { Directory.Delete(_dir, true); }

        // gzip, or zlib (RFC 1950: 2-byte header, raw deflate data, Adler-32 of the content).
        private string Archive(bool gzip)
        {
            var ms = new MemoryStream();
            // 0x78 0x9C is a zlib header for deflate; DeflateStream adds only the raw deflate data
            // after it.
            if (!gzip) { ms.WriteByte(0x78); ms.WriteByte(0x9C); }
            using (Stream z = gzip ? new GZipStream(ms, CompressionMode.Compress, true) : (Stream)new DeflateStream(ms, CompressionMode.Compress, true))
                z.Write(_content, 0, _content.Length);
            uint a = 1, b = 0;
            // Adler-32: a starts at 1 and b at 0, both taken mod 65521 after each byte; a single
            // byte 0x61 would give a = 98 and b = 98.
            foreach (byte c in _content) { a = (a + c) % 65521; b = (b + a) % 65521; }
            // The trailer is b then a, each as two big-endian bytes.
            if (!gzip) ms.Write(new[] { (byte)(b >> 8), (byte)b, (byte)(a >> 8), (byte)a }, 0, 4);
            string path = Path.Combine(_dir, gzip ? "a.gz" : "a.z");
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }

        [Theory]
        [InlineData(" GZIP ")]
        [InlineData("zlib")]
        public void ArchiveOfTheLeaguesTypeIsUnpackedAndTheOtherTypeFails(string type)
        {
            var gz = new FileGZip(type);
            gz.CompressionType = "rar";
            // Read back after the constructor and the rar assignment, so the type the object keeps
            // decides which archive must unpack.
            bool gzip = gz.CompressionType == Vars.STR_GZIP;
            string target = Path.Combine(_dir, "a.txt");

            Assert.True(gz.Decompress(Archive(gzip), target), gz.LastError);
            Assert.Equal(_content, File.ReadAllBytes(target));
            // The other archive type must fail and leave a non-empty LastError.
            Assert.False(gz.Decompress(Archive(!gzip), target));
            Assert.NotEqual(Vars.EmptyStr, gz.LastError);
        }

        [Fact]
        public void FileHashIsTheLowerCaseSha1OfTheContent()
        {
            string file = Path.Combine(_dir, "abc.txt");
            File.WriteAllText(file, "abc");

            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", FileHash.ComputeFileHash(file));
            Assert.Equal(Vars.EmptyStr, FileHash.ComputeFileHash(Path.Combine(_dir, "missing.txt")));
        }
    }
}
