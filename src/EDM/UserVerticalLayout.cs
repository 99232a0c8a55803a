#pragma warning disable 1591
namespace ValroVex.EDM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Layout verticale dell'area contenutistica delle pagine utente
    /// </summary>
    [ComVisible(true)]
    public enum UserVerticalLayout
    {
        /// <summary>
        /// Zero, so an unset field or default(UserVerticalLayout) yields Default.
        /// </summary>
        Default                 = 0,
        Iconless                = 1,
        Headerless              = 2,
        Maximized               = 3,
        LeftCommandsMaximized   = 4,
        RightCommandsMaximized  = 5
    }
}
