// Stands in for ComponentAce.Compression.Libs.zlib.ZOutputStream (the zlib port ZLIB.NET), used only
// as a decompressing stream: zlib data (RFC 1950) written to it comes out inflated into the wrapped
// stream. The 2-byte header is checked here, the raw deflate data in between is inflated by
// System.IO.Compression.DeflateStream on a worker thread, and the Adler-32 trailer is checked
// against the inflated bytes when the stream is closed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZOutputStream : Stream
    {
        private const int ADLER_BASE = 65521;
        private const int ADLER_NMAX = 5552;

        private readonly Stream output;
        private readonly byte[] header = new byte[2];
        private int headerCount;
        private readonly byte[] lastBytes = new byte[4];
        private long dataCount;
        private DeflatePipe pipe;
        private Thread worker;
        private Exception workerError;
        private uint adlerA = 1;
        private uint adlerB;
        private bool closed;
        // Set once an error has been thrown from Write or Flush; Close then only closes.
        private bool failed;

        /// <summary>
        /// FileGZip.DecompressZLib: new ZOutputStream(outFile) inflates into outFile.
        /// </summary>
        public ZOutputStream(Stream output)
        {
            if (output == null) throw new ArgumentNullException("output");
            this.output = output;
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !closed; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        /// <summary>
        /// FileGZip.WriteStream: output.Write(buffer, 0, len) with the compressed bytes.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (closed) throw new ObjectDisposedException("ZOutputStream");
            if (buffer == null) throw new ArgumentNullException("buffer");
            if (offset < 0 || count < 0 || offset + count > buffer.Length) throw new ArgumentOutOfRangeException("count");
            if (failed) throw new IOException("zlib stream has failed.");
            ThrowWorkerError();

            while (count > 0 && headerCount < 2)
            {
                header[headerCount++] = buffer[offset++];
                count--;
                if (headerCount == 2)
                {
                    try
                    {
                        StartInflate();
                    }
                    catch
                    {
                        failed = true;
                        throw;
                    }
                }
            }
            if (count == 0) return;

            // The last four bytes of everything after the header are the Adler-32 trailer. The
            // inflater reads past the end of the deflate data, so they are kept here.
            for (int i = Math.Max(0, count - 4); i < count; i++)
            {
                Buffer.BlockCopy(lastBytes, 1, lastBytes, 0, 3);
                lastBytes[3] = buffer[offset + i];
            }
            dataCount += count;

            byte[] chunk = new byte[count];
            Buffer.BlockCopy(buffer, offset, chunk, 0, count);
            pipe.Push(chunk);
            ThrowWorkerError();
        }

        /// <summary>
        /// FileGZip.WriteStream: output.Flush() after the last write. Waits until everything written
        /// so far has been inflated into the wrapped stream, so a data error shows up here.
        /// </summary>
        public override void Flush()
        {
            if (closed) return;
            if (pipe != null) pipe.WaitUntilIdle();
            ThrowWorkerError();
            output.Flush();
        }

        /// <summary>
        /// FileGZip.DecompressZLib: outZStream.Close(). Ends the input, checks the Adler-32
        /// trailer and closes the wrapped stream. An error already thrown from Write or Flush is not
        /// thrown again here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing || closed)
            {
                base.Dispose(disposing);
                return;
            }
            closed = true;

            try
            {
                if (pipe != null)
                {
                    pipe.End();
                    worker.Join();
                }
                if (failed) return;
                ThrowWorkerError();

                if (headerCount < 2 || dataCount < 4)
                    throw new InvalidDataException("zlib stream is incomplete.");

                uint expected = ((uint)lastBytes[0] << 24) | ((uint)lastBytes[1] << 16) | ((uint)lastBytes[2] << 8) | lastBytes[3];
                uint actual = (adlerB << 16) | adlerA;
                if (expected != actual)
                    throw new InvalidDataException("zlib data check failed (Adler-32).");

                output.Flush();
            }
            finally
            {
                output.Close();
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Checks the zlib header (RFC 1950: method 8 = deflate, window up to 32K, check bits, no
        /// preset dictionary) and starts inflating.
        /// </summary>
        private void StartInflate()
        {
            int cmf = header[0];
            int flg = header[1];
            if ((cmf & 0x0F) != 8 || (cmf >> 4) > 7)
                throw new InvalidDataException("Not zlib data (unknown compression method).");
            if (((cmf << 8) | flg) % 31 != 0)
                throw new InvalidDataException("Not zlib data (incorrect header check).");
            if ((flg & 0x20) != 0)
                throw new InvalidDataException("zlib data needs a preset dictionary.");

            pipe = new DeflatePipe();
            worker = new Thread(Inflate);
            worker.IsBackground = true;
            worker.Name = "ZOutputStream";
            worker.Start();
        }

        private void Inflate()
        {
            try
            {
                using (DeflateStream inflater = new DeflateStream(pipe, CompressionMode.Decompress, true))
                {
                    byte[] buffer = new byte[81920];
                    int n;
                    while ((n = inflater.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        UpdateAdler(buffer, n);
                        output.Write(buffer, 0, n);
                    }
                }
            }
            catch (Exception ex)
            {
                workerError = ex;
            }
            finally
            {
                pipe.ReaderDone();
            }
        }

        private void UpdateAdler(byte[] buffer, int count)
        {
            uint a = adlerA;
            uint b = adlerB;
            int i = 0;
            while (count > 0)
            {
                int block = Math.Min(count, ADLER_NMAX);
                count -= block;
                while (block-- > 0)
                {
                    a += buffer[i++];
                    b += a;
                }
                a %= ADLER_BASE;
                b %= ADLER_BASE;
            }
            adlerA = a;
            adlerB = b;
        }

        private void ThrowWorkerError()
        {
            Exception ex = workerError;
            if (ex != null)
            {
                failed = true;
                throw new IOException("zlib inflate failed: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The read side handed to DeflateStream: chunks pushed by Write are read in order; Read
        /// blocks until more is pushed or the input is ended.
        /// </summary>
        private sealed class DeflatePipe : Stream
        {
            // Write waits while this much is queued and not yet read.
            private const long MAX_QUEUED = 16 * 1024 * 1024;

            private readonly object sync = new object();
            private readonly Queue<byte[]> chunks = new Queue<byte[]>();
            private int chunkOffset;
            private long queued;
            private bool ended;
            private bool readerWaiting;
            private bool readerDone;

            public void Push(byte[] chunk)
            {
                lock (sync)
                {
                    while (!readerDone && queued > 0 && queued + chunk.Length > MAX_QUEUED)
                        Monitor.Wait(sync);
                    // Nobody reads any more (deflate end reached or an error): the rest is the
                    // trailer or garbage, which is not inflated.
                    if (readerDone) return;
                    chunks.Enqueue(chunk);
                    queued += chunk.Length;
                    readerWaiting = false;
                    Monitor.PulseAll(sync);
                }
            }

            public void End()
            {
                lock (sync)
                {
                    ended = true;
                    Monitor.PulseAll(sync);
                }
            }

            public void ReaderDone()
            {
                lock (sync)
                {
                    readerDone = true;
                    chunks.Clear();
                    chunkOffset = 0;
                    queued = 0;
                    Monitor.PulseAll(sync);
                }
            }

            /// <summary>
            /// Returns when every pushed byte has been taken and the inflater asks for more input
            /// (so all output for it has been written), or when the inflater has stopped.
            /// </summary>
            public void WaitUntilIdle()
            {
                lock (sync)
                {
                    while (!readerDone && !(readerWaiting && chunks.Count == 0))
                        Monitor.Wait(sync);
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (sync)
                {
                    while (chunks.Count == 0 && !ended)
                    {
                        readerWaiting = true;
                        Monitor.PulseAll(sync);
                        Monitor.Wait(sync);
                    }
                    readerWaiting = false;
                    if (chunks.Count == 0) return 0;

                    byte[] chunk = chunks.Peek();
                    int n = Math.Min(count, chunk.Length - chunkOffset);
                    Buffer.BlockCopy(chunk, chunkOffset, buffer, offset, n);
                    chunkOffset += n;
                    queued -= n;
                    if (chunkOffset == chunk.Length)
                    {
                        chunks.Dequeue();
                        chunkOffset = 0;
                    }
                    Monitor.PulseAll(sync);
                    return n;
                }
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }
    }
}
