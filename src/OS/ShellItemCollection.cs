namespace ValroVex.OS
{
	/// <summary>
	/// Collezione di <see cref="ShellItem"/>
	/// </summary>
	internal sealed class ShellItemCollection : System.Collections.ObjectModel.Collection<ShellItem>
	{
		/// <summary>
		/// Crea una collezione vuota
		/// </summary>
		public ShellItemCollection()
		{
		}

		/// <summary>
		/// Crea una collezione a partire da un'altra
		/// </summary>
		public ShellItemCollection(ShellItemCollection sic)
		{
			// Items are added one by one, so the new collection does not share storage with the
			// source; a null source gives an empty collection.
			Add(sic);
		}

		/// <summary>
		/// Crea una collezione a partire da una collezione di percorsi
		/// </summary>
		public ShellItemCollection(PathItemCollection pc)
		{
			// A null path collection gives an empty collection.
			Add(pc);
		}

		/// <summary>
		/// Converte una collezione di percorsi in una collezione di shell item
		/// </summary>
		public static implicit operator ShellItemCollection(PathItemCollection pc)
		{
			return new ShellItemCollection(pc);
		}

		/// <summary>
		/// Converte una collezione di shell item in una collezione di percorsi
		/// </summary>
		public static implicit operator PathItemCollection(ShellItemCollection sic)
		{
			// A null source converts to an empty path collection rather than null, so callers can
			// enumerate the result without a null check.
			if (sic == null)
				return new PathItemCollection();
			else
				return sic.ToPaths();
		}

		/// <summary>
		/// Aggiunge alla collezione tutti gli elementi presenti nella collezione di shell item specificata
		/// </summary>
		/// <param name="sic">La collezione di shell item da aggiungere</param>
		public void Add(ShellItemCollection sic)
		{
			if (sic != null)
				for (int i = 0; i < sic.Count; i++)
					Add(sic[i]);
		}

		/// <summary>
		/// Aggiunge alla collezione tutti gli elementi presenti nella collezione di percorsi specificata
		/// </summary>
		/// <param name="pc">La collezione di percorsi da aggiungere</param>
		public void Add(PathItemCollection pc)
		{
			if (pc != null)
				for (int i = 0; i < pc.Count; i++)
					Add(pc[i]);
		}

		/// <summary>
		/// Crea una collezione di percorsi a partire da questa
		/// </summary>
		public PathItemCollection ToPaths()
		{
			var pc = new PathItemCollection();
			// Each shell item is added to the path collection through the conversion that
			// PathItemCollection.Add accepts for it.
			for (int i = 0; i < Items.Count; i++)
				pc.Add(Items[i]);
			return pc;
		}
	}
}
