using System;
using System.IO;

namespace ValroVex
{
	/// <summary>
	/// Interfaccia per equivalente di Stream su un limite
	/// </summary>
	class StreamLimiter : Stream
	{
		#region fields & properties

		//--- private ---

		readonly Stream m_stream;
		readonly long m_limit;
		long m_processed;

		#endregion

		#region create

		//--- public ---

		/// <summary>
		/// Crea un'istanza nuova partendo da uno stream
		/// </summary>
		/// <param name="stream">Stream di origine dati</param>
		/// <param name="limit">Limite di byte massimi accettati prima della chiusura dello stream</param>
		public StreamLimiter(Stream stream, long limit)
		{
			stream.StreamNullException("stream");
			m_stream = stream;
			// A zero or negative limit is clamped to 0, so every read returns 0 at once.
			m_limit = limit > 0L ? limit : 0L;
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
		public override long Length { get { return m_limit; } }

		/// <summary>
		/// Posizione all'interno del flusso
		/// </summary>
		public override long Position { get { return -1; } set { } }

		/// <summary>
		/// Riduce il numero di byte richiesti al residuo consentito dal limite
		/// </summary>
		/// <param name="count">Numero di byte richiesti, eventualmente ridotto</param>
		/// <returns>Vero se restano byte da elaborare, altrimenti falso</returns>
		private bool VerifyCount(ref int count)
		{
			// This is the remaining allowance. For example, with a limit of 100, 90 bytes
			// processed and 50 requested, count drops to 10.
			long limit = m_limit - m_processed;

			// The cast is within range because limit is below an int count here.
			if (limit < count)
				count = (int)limit;

			return count > 0;
		}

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
					// Returning 0 once the limit is reached makes callers see end of stream.
					if (!VerifyCount(ref count))
						return 0;

					// Errors are reported through Fault and return -1, not the usual Stream
					// contract.
					int nr = m_stream.Read(buffer, offset, count);

					// Only bytes actually returned count toward the limit, so short reads don't
					// use up the allowance.
					m_processed += nr;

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
					if (VerifyCount(ref count))
					{
						m_stream.Write(buffer, offset, count);
						m_processed += count;
					}
				}
			}
			catch (Exception xc) { Fault.Catch(xc); }
		}
		#endregion
	}
}
