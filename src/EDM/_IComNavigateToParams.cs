namespace ValroVex.EDM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Parametri di navigazione
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface _IComNavigateToParams
    {
        /// <summary>
        /// Pagina da visualizzare
        /// </summary>
        ServicePage Page { get; set; }
        /// <summary>
        /// Parametri query string
        /// </summary>
        DataStore QueryParams { get; set; }
        /// <summary>
        /// Nasconde i loghi delle aziende in basso a destra
        /// </summary>
        bool HideCompanyLogos { get; set; }
        /// <summary>
        /// Nasconde la voce 'Esci'
        /// </summary>
        bool HideQuit { get; set; }
        /// <summary>
        /// Nasconde il menu 'Vista'
        /// </summary>
        bool HideViewMenu { get; set; }
        /// <summary>
        /// Specifica il layout verticale da utilizzare per la navigazione
        /// </summary>
        UserVerticalLayout VerticalLayout { get; set; }
    }
}
