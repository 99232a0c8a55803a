#pragma warning disable 1591
namespace ValroVex.EDM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Pagine di navigazione dell'applicazione
    /// </summary>
    [ComVisible(true)]
    public enum ServicePage
    {
        /// <summary>
        /// Paths are application-relative ("~/") and split between the Admin and Secure folders, so
        /// moving a page means updating its string here.
        /// </summary>
        [EnumString("~/Admin/AnagInsertEdit.aspx")]
        AnagraficaEdit = 0, // Inserimento/modifica di un'anagrafica
        [EnumString("~/Secure/Home.aspx")]
        Home = 1, // Pannello principale
        [EnumString("~/Admin/Config.aspx")]
        Config = 2, // Pannello configurazioni
        [EnumString("~/Secure/DbBrowse.aspx")]
        DbBrowse = 3, // Visualizzazione dei record di una banca dati
        [EnumString("~/Secure/Downloads.aspx")]
        Downloads = 4, // Pannello per il download dei file generati in fase di esportazione/stampa
        [EnumString("~/Secure/Mail.aspx")]
        Mail = 5, // Invio di emails
        [EnumString("~/Admin/RuleMonitor.aspx")]
        RuleMonitor = 6, // Registro degli controlli effettuati (solo admin)
        [EnumString("~/Secure/Search.aspx")]
        Search = 7, // Ricerca di record in una banca dati
        [EnumString("~/Secure/ShowArchivio.aspx")]
        ShowArchivio = 8, // Visualizzazione documentata di una pratica
    }
}
