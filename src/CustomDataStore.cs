using System;
using System.Collections;
using System.Collections.Generic;

namespace ValroVex
{
	/// <summary>
	/// Implementazione di <see cref="IDataStore"/> personalizzabile
	/// </summary>
	public abstract class CustomDataStore : IDataStore
	{
		#region fields & properties

		//--- private ---

		readonly object m_lock = new object();

		#endregion

		#region methods

		//--- protected ---

		/// <summary>
		/// Ottiene l'elenco delle chiavi
		/// </summary>
		/// <returns>Elenco delle chiavi</returns>
		protected abstract string[] OnGetKeys();

		/// <summary>
		/// Ottiene il numero di elementi
		/// </summary>
		protected abstract int OnCount { get; }

		/// <summary>
		/// Verifica l'esistenza di una chiave
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <returns>Vero se la chiave è stata trovata, altrimenti falso</returns>
		protected abstract bool OnContains(string key);

		/// <summary>
		/// Ottiene il valore associato a una chiave
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <returns>Valore</returns>
		protected abstract object OnGetValue(string key);

		/// <summary>
		/// Imposta il valore associato a una chiave
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <param name="value">Valore</param>
		protected abstract void OnSetValue(string key, object value);

		/// <summary>
		/// Rimuove un valore associato a una chiave
		/// </summary>
		/// <param name="key">Chiave</param>
		protected abstract void OnRemoveValue(string key);

		/// <summary>
		/// Svuota
		/// </summary>
		protected abstract void OnClear();

		//--- public ---

		/// <summary>
		/// Ottiene l'elenco delle chiavi
		/// </summary>
		public string[] GetKeys()
		{
			// Every On* call runs under this single lock, so subclasses need no locking of their
			// own. Any exception yields null.
			try { lock (m_lock) return OnGetKeys(); }
			catch { return null; }
		}

		/// <summary>
		/// Ottiene il numero di elementi
		/// </summary>
		public int Count
		{
			get { try { lock (m_lock) return OnCount; } catch { return 0; } }
		}

		/// <summary>
		/// Ottiene un valore booleano che indica se la chiave è presente
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <returns>Vero se la chiave è stata trovata, altrimenti falso</returns>
		public bool Contains(string key)
		{
			// Null or empty keys never reach the subclass.
			if (key.IsNullOrEmpty()) return false;
			try { lock (m_lock) return OnContains(key); }
			catch { return false; }
		}

		/// <summary>
		/// Ottiene il valore associato a una chiave
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <returns>Valore</returns>
		public Any GetValue(string key)
		{
			if (key.IsNullOrEmpty()) return Any.Null;
			// Values are normalized with ToInvariant on every read.
			try { lock (m_lock) { Any value = OnGetValue(key).ToAny(); value = value.ToInvariant(); return value; } }
			catch { return Any.Null; }
		}

		/// <summary>
		/// Ottiene il valore convertito in tipo <typeparamref name="T"/> associato a una chiave
		/// </summary>
		/// <typeparam name="T">Tipo di ritorno</typeparam>
		/// <param name="key">Chiave</param>
		/// <param name="defValue">Valore predefinito</param>
		/// <returns>Valore</returns>
		public T GetValue<T>(string key, T defValue) { return GetValue(key).To(defValue); }

		/// <summary>
		/// Imposta il valore associato a una chiave
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <param name="value">Valore</param>
		/// <param name="encryption">Criptazione</param>
		/// <returns>Vero in caso di successo, falso altrimenti</returns>
		public bool SetValue(string key, object value, DataEncrypt encryption)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					// This is thrown into the catch below, so the caller sees false, not an
					// exception.
					if (key.IsNullOrEmpty()) throw new KeyNotFoundException("Chiave del valore non specificata o non valida");

					lock (m_lock)
					{
						Any any = value.ToAny();

						// A null value removes the key instead of storing null.
						if (any.IsNull) OnRemoveValue(key);
						else OnSetValue(key, (encryption == DataEncrypt.None ? any.ToInvariant() : any.ToInvariant().Encrypt(encryption)).Value);
					}

					return true;
				}
			}
			catch (Exception xc)
			{
				Fault.Catch(xc);
				return false;
			}
		}

		/// <summary>
		/// Imposta il valore associato a una chiave
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <param name="value">Valore</param>
		/// <returns>Vero in caso di successo, falso altrimenti</returns>
		public bool SetValue(string key, object value = null) { return SetValue(key, value, DataEncrypt.None); }

		#endregion

		#region IValuesStore

		//--- public ---

		public object this[string key]
		{
			get { return GetValue(key).Value; }
			set { SetValue(key, value.ToAny()); }
		}
		#endregion

		#region IEnumerable<KeyValuePair<string, Any>>

		/// <summary>
		/// Ottiene il ciclatore di coppie chiave/valore
		/// </summary>
		/// <returns>Ciclatore</returns>
		public IEnumerator<KeyValuePair<string, Any>> GetEnumerator()
		{
			// Each value is read under its own lock after the key list is taken.
			foreach (string key in GetKeys())
				yield return new KeyValuePair<string, Any>(key, GetValue(key));
		}

		/// <summary>
		/// Ottiene il ciclatore di coppie chiave/valore
		/// </summary>
		/// <returns>Ciclatore</returns>
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		#endregion

		#region IDataStore

		/// <summary>
		/// Inizializza un valore se non esiste
		/// </summary>
		/// <typeparam name="T">Tipo del valore</typeparam>
		/// <param name="key">Chiave</param>
		/// <param name="onInit">Azione di inizializzazione</param>
		/// <returns>Valore</returns>
		public T InitValue<T>(string key, Func<T> onInit)
		{
			try
			{
				using (Fault.ActionThrow())
				
				{
					// Any stored value that is not a T is replaced by onInit's result. With a null
					// onInit the existing value is converted as it is.
					lock (m_lock)
					{
						object value = this[key];

						if (!(value is T) && onInit != null) this[key] = value = onInit();

						return value.To<T>();
					}
				}
			}
			catch (Exception xc) { Fault.Catch(xc); return default(T); }
		}

		/// <summary>
		/// Ottiene un contenitore di valori
		/// </summary>
		/// <param name="key">Chiave</param>
		/// <returns>Contenitore creato/trovato</returns>
		public DataStore Store(string key)
		{
			// The child store is created on first use and stored under key. Later calls return the
			// same object.
			return InitValue(key, () => new DataStore(this, key));
		}

		/// <summary>
		/// Svuota la memoria
		/// </summary>
		/// <param name="dispose">Chiama la funzione <see cref="IDisposable.Dispose"/> su tutti i valori posseduti</param>
		public void Clear(bool dispose = false)
		{
			lock (m_lock)
			{
				if (dispose)
				{
					// The lock is re-entrant, so the indexer calls below can take it again while
					// it is held. Each value is disposed on its own, and one failure does not stop
					// the rest.
					string[] keys = OnGetKeys();

					for (int i = keys.Length - 1; i >= 0; i--)
						try { this[keys[i]].DisposeIfValid(); }
						catch { /*Null*/ }
				}

				// Failures while clearing are ignored, so Dispose never throws from here.
				try { OnClear(); }
				catch { /*Null*/ }
			}
		}
		#endregion

		#region IDisposable

		/// <summary>
		/// Rilascia tutte le risorse
		/// </summary>
		public void Dispose() { Clear(true); }
		#endregion
	}
}
