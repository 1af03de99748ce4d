/*
 * Wraps another WCF message encoder so that messages go over the wire GZip-compressed, while the
 * content type, media type and message version stay those of the inner encoder. When writing, the
 * inner encoder produces plain bytes, which are then compressed, or it writes into a compressing
 * stream. When reading, the first two bytes are checked for the GZip signature, and the data is
 * decompressed only if they match, so a peer that sends plain messages is still understood. The
 * nested PrefixedStream puts the two peeked bytes back in front of a stream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel.Channels;

namespace GARVOLIX.TaskServer.Core.NodePerimeter
{
    /// <summary>
    /// Writes messages through the inner encoder and compresses them with GZip. Incoming data is
    /// decompressed when it starts with the GZip signature; uncompressed data goes to the inner
    /// encoder as it is.
    /// </summary>
    public class GZipMessageEncoder : MessageEncoder
    {
        /// <summary>
        /// These are the two fixed bytes that open every GZip stream; both IsCompressed and the
        /// streamed ReadMessage test for them.
        /// </summary>
        private const byte GZipId1 = 0x1f;
        private const byte GZipId2 = 0x8b;

        private readonly MessageEncoder _innerEncoder;

        /// <summary>
        /// A null inner encoder is rejected immediately, because every member delegates to it.
        /// </summary>
        public GZipMessageEncoder(MessageEncoder innerEncoder)
        {
            if (innerEncoder == null)
                throw new ArgumentNullException("innerEncoder");
            _innerEncoder = innerEncoder;
        }

        /// <summary>
        /// The content type is the inner one, so compression is not announced anywhere and the
        /// receiver must detect it from the data itself.
        /// </summary>
        public override string ContentType
        {
            get { return _innerEncoder.ContentType; }
        }

        public override string MediaType
        {
            get { return _innerEncoder.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return _innerEncoder.MessageVersion; }
        }

        public override bool IsContentTypeSupported(string contentType)
        {
            return _innerEncoder.IsContentTypeSupported(contentType);
        }

        /// <summary>
        /// A segment shorter than two bytes never counts as compressed, and the test starts at the
        /// segment's Offset, not at index 0. Example: with Offset 4, it tests Array[4] and
        /// Array[5].
        /// </summary>
        public static bool IsCompressed(ArraySegment<byte> buffer)
        {
            return buffer.Count >= 2 && buffer.Array[buffer.Offset] == GZipId1 && buffer.Array[buffer.Offset + 1] == GZipId2;
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            if (IsCompressed(buffer))
            {
                // Decompress returns the incoming pooled buffer to the pool and gives back a new
                // pooled segment, so the original segment must not be touched after this line.
                buffer = Decompress(buffer, bufferManager);
            }
            Message message = _innerEncoder.ReadMessage(buffer, bufferManager, contentType);
            // Records this compressing encoder, not the inner one, as the message's encoder.
            message.Properties.Encoder = this;
            return message;
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            // Peeks at up to two bytes, looping because Read may return fewer bytes than asked; if
            // the stream ends early, read stays at 0 or 1.
            var first = new byte[2];
            int read = 0;
            while (read < first.Length)
            {
                int n = stream.Read(first, read, first.Length - read);
                if (n == 0)
                    break;
                read += n;
            }

            // The peeked bytes are put back in front, so whoever reads next sees the stream from
            // its first byte. Example: for a plain message, the two peeked bytes fail the
            // signature test and the inner encoder still reads them first.
            Stream whole = new PrefixedStream(first, read, stream);
            // Only a complete two-byte signature counts; a stream with fewer than two bytes goes
            // to the inner encoder uncompressed.
            if (read == 2 && first[0] == GZipId1 && first[1] == GZipId2)
            {
                // With leaveOpen false, disposing the GZipStream also disposes the prefixed stream
                // and, through it, the source stream.
                whole = new GZipStream(whole, CompressionMode.Decompress, false);
            }
            return _innerEncoder.ReadMessage(whole, maxSizeOfHeaders, contentType);
        }

        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            // The inner encoder writes at offset 0 into a pooled buffer; the requested
            // messageOffset is applied only to the compressed output below.
            ArraySegment<byte> plain = _innerEncoder.WriteMessage(message, maxMessageSize, bufferManager, 0);
            try
            {
                byte[] compressed;
                using (var memory = new MemoryStream())
                {
                    // leaveOpen is true so the MemoryStream stays usable after the GZipStream is
                    // disposed; disposing is what writes the GZip trailer, so ToArray must come
                    // after that.
                    using (var gzip = new GZipStream(memory, CompressionMode.Compress, true))
                    {
                        gzip.Write(plain.Array, plain.Offset, plain.Count);
                    }
                    compressed = memory.ToArray();
                }

                // The pooled buffer may be larger than asked for; the returned segment starts at
                // messageOffset and spans exactly the compressed length. Example: offset 8 and 300
                // compressed bytes need a buffer of at least 308 bytes and return bytes 8 to 307.
                byte[] buffer = bufferManager.TakeBuffer(messageOffset + compressed.Length);
                Array.Copy(compressed, 0, buffer, messageOffset, compressed.Length);
                return new ArraySegment<byte>(buffer, messageOffset, compressed.Length);
            }
            finally
            {
                // The inner encoder's buffer goes back to the pool whether compression succeeds or
                // throws.
                bufferManager.ReturnBuffer(plain.Array);
            }
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            // leaveOpen is true: disposing the GZipStream writes the trailer but leaves the
            // caller's stream open for the Flush below.
            using (var gzip = new GZipStream(stream, CompressionMode.Compress, true))
            {
                _innerEncoder.WriteMessage(message, gzip);
            }
            stream.Flush();
        }

        /// <summary>
        /// Expands a compressed segment fully in memory, then copies the plain bytes into a new
        /// pooled buffer.
        /// </summary>
        private static ArraySegment<byte> Decompress(ArraySegment<byte> buffer, BufferManager bufferManager)
        {
            byte[] plain;
            using (var input = new MemoryStream(buffer.Array, buffer.Offset, buffer.Count))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                plain = output.ToArray();
            }

            // The compressed buffer belongs to the pool and is returned here, only after it has
            // been read to the end.
            bufferManager.ReturnBuffer(buffer.Array);
            // TakeBuffer may return a larger array, so the segment limits the inner encoder to
            // plain.Length bytes. Example: 1000 plain bytes in a 1024-byte array are read as
            // offset 0, count 1000.
            byte[] result = bufferManager.TakeBuffer(plain.Length);
            Array.Copy(plain, 0, result, 0, plain.Length);
            return new ArraySegment<byte>(result, 0, plain.Length);
        }

        /// <summary>
        /// Reads the bytes already taken from the stream to look for the signature, then the rest of
        /// the stream.
        /// </summary>
        private class PrefixedStream : Stream
        {
            private readonly byte[] _prefix;
            /// <summary>
            /// May be less than the prefix array's size when the source ended early; _position
            /// counts the prefix bytes already handed out.
            /// </summary>
            private readonly int _prefixLength;
            private readonly Stream _inner;
            private int _position;

            public PrefixedStream(byte[] prefix, int prefixLength, Stream inner)
            {
                _prefix = prefix;
                _prefixLength = prefixLength;
                _inner = inner;
            }

            /// <summary>
            /// A single call never mixes the two sources: while prefix bytes remain it returns only
            /// those, possibly fewer than count, which Stream.Read allows. Example: with a two-byte
            /// prefix and count 4096, the first call returns 2 and the next reads from the inner
            /// stream.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (_position < _prefixLength)
                {
                    int n = Math.Min(count, _prefixLength - _position);
                    Array.Copy(_prefix, _position, buffer, offset, n);
                    _position += n;
                    return n;
                }
                return _inner.Read(buffer, offset, count);
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            /// <summary>
            /// A forward-only stream has no known length or position, so these members throw.
            /// </summary>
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

            /// <summary>
            /// Disposing this stream also disposes the wrapped source stream.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    _inner.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
