#pragma warning disable 1591
namespace ValroVex.EDM
{
    /// <summary>
    /// Layout orizzontale delle pagine utente
    /// </summary>
    public enum UserHorizontalLayout
    {
        /// <summary>
        /// Unlike UserVerticalLayout, this enum is not marked ComVisible.
        /// </summary>
        TwoPanels       = 0,
        ThreePanels     = 1
    }
}
