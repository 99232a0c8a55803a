using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace ValroVex.OS
{
	/// <summary>
	/// Dati di un controllo di sicurezza passati durante la verifica interattiva
	/// </summary>
	internal class ShellControlCheckEventArgs : EventArgs
	{
		/// <summary>
		/// Crea un oggetto per descrivere i dati di un controllo di sicurezza
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ShellControlCheckEventArgs()
		{
			Data = null;
			Hide = false;
		}

		/// <summary>
		/// Informazioni sul controllo di sicurezza
		/// </summary>
		public ShellControlData Data { get; set; }
		/// <summary>
		/// Specifica di nascondere il controllo di sicurezza
		/// </summary>
		public bool Hide { get; set; }
	}
	/// <summary>
	/// Informazioni sulla raccolta di dati relativi a un controllo di sicurezza
	/// </summary>
	internal class ShellControlData
	{
		/// <summary>
		/// Parametri di funzionamento corrente del controllo
		/// </summary>
		private ShellControlParams m_scp;

		/// <summary>
		/// Crea le informazioni della raccolta dati
		/// </summary>
		/// <param name="si">L'oggetto da cui ottenere i dati</param>
		/// <param name="scp">Parametri di controllo del funzionamento</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ShellControlData(ShellItem si, ShellControlParams scp = null)
		{
			Item = si;
			Params = scp;
			// se il controllo di sicurezza non può essere eseguito si lascia l'elemento informativo vuoto
			Info = Item?.GetInfo() ?? new ShellItemInfo();
			Details = new StringCollection();
		}
		/// <summary>
		/// Oggetto per la raccolta dei dati
		/// </summary>
		public ShellItem Item { get; }
		/// <summary>
		/// Informazioni sul risultato del controllo di sicurezza
		/// </summary>
		public ShellItemInfo Info { get; }
		/// <summary>
		/// Elenco delle chiavi aperte oppure in errore
		/// </summary>
		public StringCollection Details { get; }
		/// <summary>
		/// Parametri relativi all'esecuzione del controllo di sicurezza
		/// </summary>
		public ShellControlParams Params
		{
			get { return m_scp; }
			// The setter stores a copy built from the value, so later changes to the caller's
			// object do not reach this data.
			set { m_scp = new ShellControlParams(value); }
		}

		/// <summary>
		/// Confronta due dati raccolti o delle descrizioni stringa (per l'ordinamento)
		/// </summary>
		/// <param name="scdx">Il primo dato da raccogliere</param>
		/// <param name="scdy">Il secondo dato da raccogliere</param>
		/// <param name="descx">La prima descrizione da raccogliere</param>
		/// <param name="descy">La seconda descrizione da raccogliere</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.System.IComparable.CompareTo")]
		public static int Compare(ShellControlData scdx, ShellControlData scdy, string descx = null, string descy = null)
		{
			bool available1 = scdx != null;
			bool available2 = scdy != null;
			// ordina prima le informazioni mancanti
			int order = available1.CompareTo(available2);
			if (order != 0)
				return order;
			// se non ci sono informazioni ordina per descrizione
			if (!available1)
				return string.Compare(descx, descy, StringComparison.OrdinalIgnoreCase);
			// ordina per chiave shell
			return scdx.Item.CompareTo(scdy.Item);
		}
		/// <summary>
		/// Verifica se il controllo di sicurezza può essere incluso nei risultati
		/// </summary>
		/// <param name="handler">Il gestore dell'evento Check</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public bool Check(EventHandler<ShellControlCheckEventArgs> handler)
		{
			var cea = new ShellControlCheckEventArgs();
			cea.Data = this;
			// Items already listed as hidden start hidden; the handler can change that either way.
			cea.Hide = m_scp.Hidden.Contains(Item);
			// With ActionNone a fault raised by the handler does not stop the check; the Hide
			// value at that point decides the result.
			using (Fault.ActionNone())
				Fault.Invoke(handler, this, cea);
			return !cea.Hide;
		}
	}
}
