using System;
using System.Collections.Generic;
using ValroVex.OS;
using ValroVex.Remote;

namespace ValroVex.EDM
{
    /// <summary>
    ///     Server esterno
    /// </summary>
    internal sealed class EDMServer
    {
        // impostazioni
        private string m_name, m_url;
        private const string _Name = "Name";
        private const string _Url = "Url";

        /// <summary>
        ///     Costruttore
        /// </summary>
        public EDMServer(string id = null)
        {
            Id = id.ValidTrimmedString(null) ?? NewId();
        }

        /// <summary>
        ///     Aggiunge alcuni controlli di validazione per tutti i servizi
        /// </summary>
        public static void AttachToService(IRemoteService service)
        {
            //-- necessario per TryConnection ---
            service?.AttachMethod(_TryConnection);
        }

        /// <summary>
        ///     Nuovo id
        /// </summary>
        private static string NewId()
        {
            return Rnd.NextId(20);
        }

        /// <summary>
        ///     La chiave di ricerca nelle impostazioni
        /// </summary>
        public string Id { get; }

        /// <summary>
        ///     Nome utente
        /// </summary>
        public string Name
        {
            get => m_name ?? "";
            set => m_name = value.ValidTrimmedString(null);
        }

        /// <summary>
        ///     Url del server
        /// </summary>
        public string Url
        {
            get => m_url ?? "";
            set => m_url = value.ValidTrimmedString(null);
        }

        /// <summary>
        ///     Indica se la migrazione delle impostazioni è già stata eseguita
        /// </summary>
        private static bool m_fixed;

        /// <summary>
        ///     Ottiene la sezione della root nelle impostazioni
        /// </summary>
        private static IConfigSection GetRoot(EDMSettings settings)
        {
            var section = settings.General.Server;
            if (m_fixed || section == null)
                return section;

            //-- migrazione da formato <2020.1.0 a =>2020.1.0
            m_fixed = true;
            var keys = section.GetKeys();
            if (keys.Length == 0)
                return section;

            using (Fault.ActionDebug())
            {
                var list = new _Indexed(section);
                foreach (var server in list.ReadAll())
                    server.Save(section);

                foreach (var key in keys)
                    section.SetValue(key, null);
            }

            return section;
        }

        /// <summary>
        ///     Carica il server dato il suo id
        /// </summary>
        private static EDMServer Load(IConfigSection root, string id)
        {
            id = id.ValidTrimmedString(null);
            if (root == null || id == null || !root.SectionExists(id))
                return null;
            
            var section = root.Section(id);
            return new EDMServer(id) { Name = (string)section.GetValue(_Name), Url = (string)section.GetValue(_Url) };
        }

        /// <summary>
        ///     Aggiorna le impostazioni con i valori attuali
        /// </summary>
        private void Save(IConfigSection root)
        {
            var section = root?.Section(Id);
            if (section == null)
                return;

            section.SetValue(_Name, m_name);
            section.SetValue(_Url, m_url);
        }

        /// <summary>
        ///     Ottiene il server associato all'id
        /// </summary>
        public static EDMServer GetServer(string id)
        {
            using (var settings = EDMCore.Settings)
                return Load(GetRoot(settings), id);
        }

        /// <summary>
        ///     Restituisce il nome utente associato all'id, o l'url
        /// </summary>
        public static string GetName(string id)
        {
            using (Fault.ActionNone())
            {
                var server = GetServer(id);
                return (server?.Name.ValidTrimmedString(null) ?? server?.Url.ValidTrimmedString(null)) ?? id;
            }
        }

        /// <summary>
        ///     Ottiene le impostazioni dei server
        /// </summary>
        public static EDMServer[] GetServers()
        {
            using (var settings = EDMCore.Settings)
            {
                var list = new List<EDMServer>();
                var root = GetRoot(settings);
                if (root != null)
                {
                    foreach (var name in root.GetSectionNames())
                        list.Add(Load(root, name));
                }

                return list.ToArray();
            }
        }

        /// <summary>
        ///     Restituisce il server per un dato url
        /// </summary>
        public static EDMServer FindServer(string url)
        {
            url = url.ValidTrimmedString(null);
            if (url == null)
                return null;

            var servers = GetServers();
            url = url.TrimEnd('/');
            return Array.Find(servers, _server => _server.Url.TrimEnd('/').EqualsNoCase(url));
        }

        /// <summary>
        ///     Aggiorna il client remoto associato in base ai dati utente
        /// </summary>
        private static bool RegisterClient(EDMServer server)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    RemoteClient.Dispose(server.Id);
                    RemoteClient.Register(server.Id, server.Url, default(Any));
                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        /// <summary>
        ///     Inizializza tutti i client per gli impostati dalle impostazioni
        /// </summary>
        public static void RegisterClients()
        {
            foreach (var server in GetServers())
            {
                using (Fault.ActionNone())
                    RegisterClient(server);
            }
        }

        /// <summary>
        ///     Aggiorna le impostazioni del client per il server
        /// </summary>
        public bool Update()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    RegisterClient(this);
                    using (var settings = EDMCore.Settings)
                        Save(GetRoot(settings));

                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        /// <summary>
        ///     Metodo dummy da passare a TryConnection
        /// </summary>
        [ServiceMethod("TryConnection")]
        private static void _TryConnection(IServiceMethod method)
        {
        }

        /// <summary>
        ///     Verifica se è possibile connettersi al server
        /// </summary>
        public bool TryConnection()
        {
            try
            {
                using (Fault.ActionThrow())
                using (var client = RemoteClient.Register(NewId(), Url, default(Any)))
                {
                    client.BeginSession(false);
                    return client.Invoke(_TryConnection);
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        /// <summary>
        ///     Rimuove la sezione da impostazioni
        /// </summary>
        public static bool Remove(string id)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    RemoteClient.Dispose(id);
                    using (var settings = EDMCore.Settings)
                        return GetRoot(settings).RemoveSection(id);
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        /// <summary>
        ///     Accesso indicizzato alle impostazioni dei server nel formato precedente
        /// </summary>
        private class _Indexed : IndexedSettings<EDMServer, string>
        {
            public _Indexed(IConfigSection section) : base(section, "Server")
            {
            }

            protected override string KeyOf(EDMServer item)
            {
                return item.Id;
            }

            protected override bool OnCheckKey(string key)
            {
                return !key.IsNullOrEmpty(true);
            }

            protected override void InvalidKeyException()
            {
                throw new ArgumentException("ID remoto non valido");
            }

            protected override bool OnCompareKeys(string a, string b)
            {
                return a.EqualsNoCase(b);
            }

            protected override EDMServer OnRead(int index)
            {
                return new EDMServer((string)GetKey(index))
                {
                    Url = (string)GetSubValue(index, _Url)
                };
            }
        }
    }
}
