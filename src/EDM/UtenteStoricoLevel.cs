namespace ValroVex.EDM
{
    /// <summary>
    /// Livello di un utente di storico
    /// </summary>
    internal enum UtenteStoricoLevel
    {
        /// <summary>
        /// The strings are lowercase, unlike the member names.
        /// </summary>
        [EnumString("revisore")]
        Revisore = 0,
        [EnumString("certificatore")]
        Certificatore = 1,
        [EnumString("controllore")]
        Controllore = 2
    }
}
