namespace ValroVex.Security {
    using System;
    using System.IO;

    /// <summary>Flusso in sola lettura dei dati cifrati o decifrati da un <see cref="IEncryptor"/>.</summary>
    /// <remarks>Riporta prima l'eventuale intestazione, poi i dati trasformati. Il flusso sorgente non viene chiuso.</remarks>
    public sealed class EncryptorStream : Stream {

        private readonly byte[] m_header;
        private readonly Stream m_stream;
        private readonly IDisposable[] m_owned;
        private readonly long m_length;
        private int m_offset;
        private long m_position;

        /// <param name="header">Intestazione riportata prima dei dati, o null.</param>
        /// <param name="stream">Flusso dei dati trasformati.</param>
        /// <param name="length">Lunghezza totale, o -1 se non nota.</param>
        /// <param name="owned">Oggetti eliminati insieme al flusso.</param>
        internal EncryptorStream(byte[] header, Stream stream, long length, params IDisposable[] owned) {
            m_header = header ?? new byte[0];
            m_stream = stream;
            m_length = length;
            m_owned = owned;
        }

        /// <summary>Vero se la lunghezza totale è nota.</summary>
        internal bool HasLength => m_length >= 0;

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override long Length => HasLength ? m_length : throw new NotSupportedException("Lunghezza del flusso non nota");

        public override long Position {
            get => m_position;
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count) {
            int read;
            if (m_offset < m_header.Length) {
                read = Math.Min(count, m_header.Length - m_offset);
                Buffer.BlockCopy(m_header, m_offset, buffer, offset, read);
                m_offset += read;
            }
            else
                read = m_stream.Read(buffer, offset, count);
            m_position += read;
            return read;
        }

        public override void Flush() { }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing) {
            if (disposing) {
                m_stream.Dispose();
                foreach (var item in m_owned)
                    item?.Dispose();
            }
            base.Dispose(disposing);
        }

    }

}
