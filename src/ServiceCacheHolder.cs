/*
 * Exposes one static Hashtable shared across the program.
 */
#pragma warning disable CS1591 

using System.Collections;

internal class ServiceCacheHolder
{
    /// <summary>
    /// Starts null until some code assigns it.
    /// </summary>
    internal static Hashtable Cache;
}
