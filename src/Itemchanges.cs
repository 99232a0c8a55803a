using System;
using System.Collections.Generic;

namespace ValroVex
{
	/// <summary>
	/// Costruttore delle differenze tra elementi di tipo <typeparamref name="TItem"/> con informazioni di tipo <typeparamref name="TChanges"/>
	/// </summary>
	public abstract class ItemChanges<TItem, TChanges> where TItem : class where TChanges : ItemChanges<TItem, TChanges>, new()
	{
		#region fields & properties

		/// <summary>
		/// Elemento X
		/// </summary>
		public TItem X { get; private set; }

		/// <summary>
		/// Elemento Y
		/// </summary>
		public TItem Y { get; private set; }

		#endregion

		#region methods

		/// <summary>
		/// Calcola la differenza
		/// </summary>
		/// <returns>Verificare se le proprietà differiscono oppure no</returns>
		protected virtual bool OnCompare() { return true; }
		#endregion

		#region methods

		//--- public static ---

		/// <summary>
		/// Calcola la differenza tra due elementi
		/// </summary>
		/// <param name="x">Elemento X</param>
		/// <param name="y">Elemento Y</param>
		/// <returns>Informazione di differenza calcolata in caso di differenza, oppure null</returns>
		public static TChanges Compare(TItem x, TItem y)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					// Both null means no difference. Exactly one null is always a difference. With
					// both present, OnCompare returning false marks them as different.
					bool cx = x != null;
					bool cy = y != null;

					if (cx || cy)
					{
						// TChanges is created only when at least one side exists, so OnCompare can
						// rely on both X and Y being set.
						TChanges changes = new TChanges();

						changes.X = x;
						changes.Y = y;

						if (!cx || !cy || !changes.OnCompare())
							return changes;
					}

					return null;
				}
			}
			catch (Exception xc) { Fault.Catch(xc); return null; }
		}

		/// <summary>
		/// Calcola la differenza tra due collezioni di elementi
		/// </summary>
		/// <param name="x">Collezione di elementi X</param>
		/// <param name="y">Collezione di elementi Y</param>
		/// <returns>Informazioni elencate sulle differenze in caso di differenze, oppure null</returns>
		public static TChanges[] CompareCollections(IComparableCollection<TItem> x, IComparableCollection<TItem> y)
		{
			try
			{
				using (Fault.ActionThrow())
				
				{
					List<TChanges> changes = new List<TChanges>();

					bool cx = x != null;
					bool cy = y != null;

					// First each x item is compared with its match in y (null if missing), then y
					// items with no match in x are added. Matched pairs are not compared twice.
					if (cx & cy)
					{
						foreach (TItem ix in x)
						{
							TChanges ch = Compare(ix, y.MatchingItem(ix));

							if (ch != null)
								changes.Add(ch);
						}

						foreach (TItem iy in y)
							if (x.MatchingItem(iy) == null)
								changes.Add(Compare(null, iy));
					}
					else if (cx)
						foreach (TItem xi in x)
							changes.Add(Compare(xi, null));
					else if (cy)
						foreach (TItem yi in y)
							changes.Add(Compare(null, yi));

					return changes.ToArray();
				}
			}
			catch (Exception xc) { Fault.Catch(xc); return null; }
		}

		/// <summary>
		/// Rimuove eventuali duplicati da una lista enumerabile
		/// </summary>
		/// <param name="collection">Lista enumerabile</param>
		/// <returns>Elementi duplicati rimossi</returns>
		public static TItem[] RemoveDuplicatesFrom(IList<TItem> collection)
		{
			List<TItem> removed = new List<TItem>();

			// Scans from the end, down to index 1. Removing at i leaves lower indices in place, so
			// the first occurrence is kept. For example [A,B,A] becomes [A,B] and returns [A].
			for (int i = collection.Count - 1; i > 0; i--)
			{
				TItem xi = collection[i];

				// Compare returns null when items are equal, so a null result marks a duplicate.
				for (int k = 0; k < i; k++)
					if (Compare(xi, collection[k]) == null)
					{
						collection.RemoveAt(i);
						removed.Add(xi);
						break;
					}
			}

			return removed.ToArray();
		}
		#endregion
	}
}
