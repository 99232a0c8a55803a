/*
 * Runs a WMI query for every instance of one class name and shows each returned ManagementObject
 * as a SystemObjectInfoItem, which reads property names and values. Init first clears earlier
 * results, then checks the name, runs "SELECT * FROM name" and keeps the objects; if nothing comes
 * back, Init fails and leaves the instance empty. Clear disposes the held objects, the collection
 * and the searcher. Dispose and the finalizer reach Clear once before marking the instance
 * disposed, and after that Init, Clear and enumeration do nothing. DumpPropertiesOf uses a
 * short-lived instance to write every property of every instance to a text file.
 */
namespace ValroVex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Management;
    using System.Text.RegularExpressions;

    using ValroVex.OS;

    internal sealed class SystemObjectInfo : IDisposable, IEnumerable<SystemObjectInfoItem>
    {
        private bool m_disposed;
        /// <summary>
        /// Holds the query results until Clear, which disposes each one; the wrapper items returned
        /// by the indexer do not own them.
        /// </summary>
        private List<ManagementObject> m_mos = new List<ManagementObject>();

        private ManagementObjectSearcher m_searcher;
        private ManagementObjectCollection m_collection;

        //  c'è il dispose ma serve ugual implementare la ~X dove richiamare il dispose con false
        ~SystemObjectInfo()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // Clear runs on both the Dispose and the finalizer paths. Dropping the list afterwards
            // leaves the instance with nothing to hand out.
            Clear();
            m_mos = null;

            m_disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);

            //  non richiamare il finalizzatore poichè già liberato
            GC.SuppressFinalize(this);
        }



        public static string NameOf(SystemObject target)
        {
            return EnumStringAttribute.FirstStringOf(target);
        }

        public string TargetName { get; private set; }
        /// <summary>
        /// False before Init, after Clear, and after a failed Init.
        /// </summary>
        public bool IsInit
        {
            get
            {
                //  implicitamente il nome non potrà mai essere null
                return TargetName != null;
            }
        }

        public bool Init(string targetName)
        {
            if (m_disposed)
                return false;

            try
            {
                // Clears before every attempt, so calling Init again replaces the previous results
                // instead of adding to them.
                Clear();

                //  l'obiettivo specificato non può essere invalido
                TargetName = targetName.ValidTrimmedString(null);
                if (TargetName == null)
                    throw new ArgumentException("Nome dell'oggetto non specificato");

                //  il nome viene inserito nella query: deve essere un nome di classe valido
                if (!Regex.IsMatch(TargetName, @"^[A-Za-z_][A-Za-z0-9_]*$"))
                    throw new ArgumentException("Nome dell'oggetto non valido");

                // The name is pasted straight into the WQL text, which is why the pattern above
                // allows only letters, digits and underscores, with no leading digit: "Win32_BIOS"
                // passes, while "Win32_BIOS WHERE 1=1" is rejected.
                m_searcher = new ManagementObjectSearcher("SELECT * FROM " + TargetName);
                // The searcher and the collection are kept in fields so that Clear can dispose
                // them together with the objects.
                m_collection = m_searcher.Get();
                if (m_collection != null)
                {
                    foreach (var item in m_collection)
                    {
                        ManagementObject mo = item as ManagementObject;
                        if (mo != null)
                            m_mos.Add(mo);
                    }
                }

                //  se non abbiamo dati non abbiamo inizializzato nulla
                if (m_mos.Count <= 0)
                    throw new InvalidOperationException("L'oggetto specificato non contiene informazioni");

                return true;
            }
            catch (Exception e)
            {
                //  cancella tutto lo stato in caso di eccezioni
                Clear();

                // Clear has already reset TargetName, so IsInit is false. The exception goes to
                // Catch with the raw name, and the caller sees false.
                e.Catch(targetName);
                return false;
            }
        }

        public bool Init(SystemObject target)
        {
            return Init(NameOf(target));
        }

        public int Count
        {
            get
            {
                return IsInit ? m_mos.Count : 0;
            }
        }

        public SystemObjectInfoItem this[int index]
        {
            get
            {
                // Builds a new wrapper on each call around the stored object; an index out of
                // range gives null instead of throwing.
                return m_mos.IsValidIndex(index) ? new SystemObjectInfoItem(m_mos[index]) : null;
            }
        }

        public static bool DumpPropertiesOf(string targetName, PathItem path)
        {
            bool res = true;
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    targetName = targetName.ValidTrimmedString(null);
                    if (targetName == null)
                        throw new ArgumentException("Nome dell'oggetto non specificato");

                    if (!path.DirectoryExists())
                        throw new DirectoryNotFoundException("Il percorso specificato non esiste");

                    path = path.Append(targetName).NewExtension("txt");

                    // The file is created before Init runs. Init catches its own failures and
                    // returns false, so an unknown class leaves an empty file rather than an
                    // exception.
                    using (StreamWriter sw = new StreamWriter(path))
                    {
                        using (SystemObjectInfo soi = new SystemObjectInfo())
                        {
                            if (soi.Init(targetName))
                            {
                                foreach (SystemObjectInfoItem soii in soi)
                                {
                                    //  intestazione
                                    sw.WriteLine("-------------------------------------------------------------------");
                                    sw.WriteLine(soii.RelativePath);
                                    sw.WriteLine("-------------------------------------------------------------------");

                                    //  ricerca lunghezza massima dei nomi di proprieta' disponibili
                                    string[] pnames = soii.GetProperties();
                                    // l becomes the longest property name, and PadRight lines up
                                    // the values in one column: with "Name" and "Caption", l is 7
                                    // and "Name" becomes "Name   ".
                                    int l = 0;
                                    foreach (string n in pnames)
                                    {
                                        if (n.Length > l)
                                            l = n.Length;
                                    }

                                    //  stampa delle proprietà
                                    foreach (string n in pnames)
                                    {
                                        sw.WriteLine("{0} '{1}'", n.PadRight(l), soii.GetProperty(n));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure here, such as an empty name, a missing directory or a write error,
                // makes the result false and passes the name and path to Catch.
                res = false;
                e.Catch(targetName, path);
            }

            return res;
        }

        public static bool DumpPropertiesOf(SystemObject target, PathItem path)
        {
            return DumpPropertiesOf(NameOf(target), path);
        }

        public IEnumerator<SystemObjectInfoItem> GetEnumerator()
        {
            if (!m_disposed)
            {
                // The count is read once at the start; each step goes through the indexer, so
                // every item yielded is a new wrapper.
                int l = m_mos.Count;
                for(int i = 0; i < l; i++)
                {
                    yield return this[i];
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Clear()
        {
            if (m_disposed)
                return;

            // Nulling TargetName first is what makes IsInit and Count report an empty instance.
            TargetName = null;

            foreach(ManagementObject mo in m_mos)
            {
                mo.Dispose();
            }

            m_mos.Clear();
            Any.DisposeAndNull(ref m_collection);
            Any.DisposeAndNull(ref m_searcher);
        }
    }

    /// <summary>
    /// A read-only view over one ManagementObject that it does not dispose. With a null object it
    /// gives an empty path, no property names and null values.
    /// </summary>
    internal sealed class SystemObjectInfoItem
    {
        private readonly ManagementObject m_mo;

        internal SystemObjectInfoItem(ManagementObject mo)
        {
            m_mo = mo;
        }

        public bool IsSet
        {
            get
            {
                return m_mo != null;
            }
        }

        public string RelativePath
        {
            get
            {
                return IsSet ? m_mo.Path.RelativePath : "";
            }
        }

        public string[] GetProperties()
        {
            List<string> propNames = new List<string>();
            if (IsSet)
            {
                foreach (PropertyData p in m_mo.Properties)
                {
                    propNames.Add(p.Name);
                }
            }
            return propNames.ToArray();
        }

        public Any GetProperty(string name)
        {
            // In DumpPropertiesOf the names passed in come from GetProperties; without an object,
            // the value wrapped is null.
            return new Any(IsSet ? m_mo.Properties[name].Value : null);
        }
    }
}
