/*
 * Serializable argument types that carry navigation and remote login or logout data.
 * NavigateToParams holds the page, query values and the show or hide options, and it is exposed to
 * COM. NavigateToArgs wraps one NavigateToParams with the access time in UTC, the database, the
 * Tsid and the user. The two config classes pair a Guid with credentials and flags, or with a
 * support switch.
 */
using System;
using System.Runtime.InteropServices;

using ValroVex.Data;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients see only the members of _IComNavigateToParams, not
    /// a class interface generated from the public members.
    /// </summary>
    [Serializable]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(_IComNavigateToParams))]
    public sealed class NavigateToParams : _IComNavigateToParams
    {
        DataStore m_queryParams;

        public ServicePage Page { get; set; }
        public DataStore QueryParams
        {
            // Creates an empty DataStore on first read, so callers can add query values without a
            // null check. Assigning null makes the next read create a fresh empty store.
            get { return m_queryParams ?? (m_queryParams = new DataStore()); }
            set { m_queryParams = value; }
        }
        public bool HideCompanyLogos { get; set; }
        public bool HideQuit { get; set; }
        public bool HideViewMenu { get; set; }
        public UserVerticalLayout VerticalLayout { get; set; }
    }

    [Serializable]
    public sealed class NavigateToArgs
    {
        public DateTime DateAccessUtc { get; set; }
        public string DbSeriale { get; set; }
        public Tsid Tsid { get; set; }
        public string User { get; set; }
        public NavigateToParams Params { get; set; }
    }

    [Serializable]
    public sealed class RemoteConfigLoginArgs
    {
        public Guid Guid { get; set; }
        public Tsid Tsid { get; set; }

        public string Name { get; set; }
        public string Password { get; set; }
        public AuthLoginFlags Flags { get; set; }

        public string Function { get; set; }
    }

    [Serializable]
    public sealed class RemoteConfigLogoutArgs
    {
        public Guid Guid { get; set; }
        public bool Support { get; set; }
    }
}
