using System;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    static class CollectionsExtender
    {
        public static bool RemoveOne<TSource>(this ICollection<TSource> collection, Func<TSource, bool> predicate)
        {
            // SingleOrDefault throws if more than one item matches, so this removes at most one
            // and fails on duplicates.
            var item = collection.SingleOrDefault(predicate);
            // For value types a match equal to the default value is told apart from no match
            // by checking that some item matches.
            if (item != null && collection.Any(predicate))
                return collection.Remove(item);
            return false;
        }
    }
}
