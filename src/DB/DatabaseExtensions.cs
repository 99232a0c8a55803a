/*
 * Guard that throws InvalidOperationException when a database is null or unset.
 */
using System;

namespace ValroVex.DB
{
	internal static class DatabaseExtensions
	{
		public static void IsNotSetException(this Database database)
		{
			if (database == null || !database.IsSet) { throw new InvalidOperationException("Database non impostato"); }
		}
	}
}
