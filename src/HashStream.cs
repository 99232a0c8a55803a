using System;
using System.IO;
using System.Security.Cryptography;
using ValroVex.Security;

namespace ValroVex
{
	/// <summary>
	/// Interfaccia per equivalente di Stream su cui calcolare l'hash
	/// </summary>
	class HashStream : Stream
	{
		#region fields & properties

		//--- private ---

		readonly Stream m_stream;
		/// <summary>
		/// This is null after Close. Reads and writes then pass through without being hashed.
		/// </summary>
		HashAlgorithm m_ha;
		/// <summary>
		/// This stays null until Close has finished the hash. It also stays null if finishing
		/// failed.
		/// </summary>
		byte[] m_hash;

		#endregion

		#region create

		//--- public ---

		/// <summary>
		/// Crea un'istanza nuova partendo da uno stream
		/// </summary>
		/// <param name="stream">Stream di origine dati</param>
		/// <param name="type">Tipo Hash</param>
		public HashStream(Stream stream, HashAlgorithmType type)
		{
			stream.StreamNullException("stream");
			m_stream = stream;
			// Only the wrapped stream is owned by the caller. This stream never closes it.
			m_ha = Any.NewHashAlgorithm(type);
		}
		#endregion

		#region methods

		//--- public ---

		/// <summary>
		///  Hash
		/// </summary>
		public BinaryData Hash { get { return m_hash; } }

		/// <summary>
		/// Lunghezza hash
		/// </summary>
		public int HashLength { get { return m_ha.GetHashLength(); } }

		/// <summary>
		/// Conclude il calcolo dell'hash
		/// </summary>
		public override void Close()
		{
			// The hash is available only after Close. A second Close skips this block because m_ha
			// is already null.
			if (m_ha != null)
				try
				{
					// An empty final block completes the computation without adding data.
					m_ha.TransformFinalBlock(new byte[] { }, 0, 0);
					m_hash = m_ha.Hash;
				}
				catch
				{/*empty*/}
				finally
				{
					// The algorithm is released even when finishing threw, so Hash then stays
					// null.
					m_ha.DisposeIfValid();
					m_ha = null;
				}

			base.Close();
		}
		#endregion

		#region overrides

		//--- public ---

		/// <summary>
		/// Determina se il flusso supporta la lettura
		/// </summary>
		public override bool CanRead { get { return m_stream.CanRead; } }

		/// <summary>
		/// Determina se lo spostamento all'interno del flusso e' supportato
		/// </summary>
		public override bool CanSeek { get { return false; } }

		/// <summary>
		/// Determina se il flusso supporta la scrittura
		/// </summary>
		public override bool CanWrite { get { return m_stream.CanWrite; } }

		/// <summary>
		/// Effettua lo scarico dei dati del flusso
		/// </summary>
		public override void Flush() { }

		/// <summary>
		/// Lunghezza del flusso
		/// </summary>
		public override long Length { get { return m_stream.GetSafeLength(); } }

		/// <summary>
		/// Posizione all'interno del flusso
		/// </summary>
		public override long Position { get { return -1; } set { } }

		/// <summary>
		/// Legge una sequenza di byte dal flusso attuale e avanza la relativa posizione all'interno del flusso del numero di byte letti
		/// </summary>
		/// <param name="buffer">Buffer in cui sostituire il contenuto con i byte letti dal flusso</param>
		/// <param name="offset">Posizione di <paramref name="buffer"/> da cui iniziare la lettura</param>
		/// <param name="count">Numero massimo di byte da leggere dal flusso</param>
		/// <returns>Numero di byte letti, oppure -1 in caso di errore</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					// Errors are reported through Fault and the method returns -1, which differs
					// from the usual Stream contract.
					int nr = m_stream.Read(buffer, offset, count);

					// Only the nr bytes actually read are hashed, so short reads are counted
					// correctly and a read of 0 bytes at the end adds nothing.
					m_ha?.TransformBlock(buffer, offset, nr, null, 0);

					return nr;
				}
			}
			catch (Exception xc) { Fault.Catch(xc); return -1; }
		}

		/// <summary>
		/// Imposta la posizione all'interno del flusso attuale
		/// </summary>
		/// <param name="offset">Byte rispetto a <paramref name="origin"/> da utilizzare per impostare la posizione all'interno del flusso</param>
		/// <param name="origin">Campo di riferimento per l'impostazione della posizione</param>
		/// <returns>Posizione all'interno del flusso</returns>
		public override long Seek(long offset, SeekOrigin origin) { return -1; }

		/// <summary>
		/// Imposta la lunghezza del flusso attuale
		/// </summary>
		/// <param name="value">Lunghezza desiderata del flusso attuale in byte</param>
		public override void SetLength(long value) { }

		/// <summary>
		/// Scrive una sequenza di byte nel flusso attuale e consente di avanzare all'interno del flusso del numero di byte scritti
		/// </summary>
		/// <param name="buffer">Matrice di byte. Questo metodo copia <paramref name="count"/> byte da <paramref name="buffer"/> nel flusso attuale</param>
		/// <param name="offset">Posizione all'interno di <paramref name="buffer"/> da cui iniziare la copia dei byte nel flusso attuale</param>
		/// <param name="count">Numero di byte da scrivere nel flusso attuale</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					m_stream.Write(buffer, offset, count);

					// Bytes are hashed only after the inner write succeeds. A failed write is not
					// included in the hash.
					m_ha?.TransformBlock(buffer, offset, count, null, 0);
				}
			}
			catch (Exception xc) { Fault.Catch(xc); }
		}
		#endregion
	}
}
