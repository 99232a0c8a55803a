using System;
using System.Data;
using System.Drawing;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Definizione di autorizzazioni utenti/gruppi
    /// </summary>
    internal sealed class AuthUsers : AuthDefinition<AuthUsers, AuthUsersAttr>
    {
        /// <summary>
        /// Guid dell'amministratore
        /// </summary>
        public static readonly Guid AdminGuid = new Guid("{120C19C6-7669-4352-89F7-A4E4B3809505}");

        /// <summary>
        /// Nome predefinito amministratore
        /// </summary>
        public const string AdminName = "ADMIN";

        /// <summary>
        /// Descrizione estesa amministratore
        /// </summary>
        public const string AdminFullName = "Amministratore Generale";

        /// <summary>
        /// Icona personale di ramo terminale
        /// </summary>
        /// <param name="type">Tipo d'icona richiesto</param>
        /// <param name="large">True per icona grande</param>
        /// <returns>Icona</returns>
        public static Image CustomIcon(ItemIconType type, bool large)
        {
            // Only leaf icons have a user image.
            if (type != ItemIconType.Leaf) return null;
            return large ? Quamezo.PNGx24.users_user : Quamezo.PNGx16.users_user;
        }

        /// <summary>
        /// Costruttore di istanze iniziali
        /// </summary>
        public AuthUsers() : base(AuthDefType.Users) { }

        /// <summary>
        /// Carica valori dell'attributo per identificatore dato
        /// </summary>
        /// <param name="config">Configurazione</param>
        /// <param name="attribute">Attributo</param>
        /// <returns>Valori dell'attributo</returns>
        protected override IItemData OnLoadAttributeValues(EDMConfig config, AuthUsersAttr attribute)
        {
            var data = ItemData.NewBranch();
            switch (attribute)
            {
                // User names come from the complete user list, not only the users the rules
                // select.
                case AuthUsersAttr.Utente:
                    return OnCollectElements(config, AuthDefCollect.All);
                // Each attribute selects its own role type: Gruppo selects groups, Ruolo registry
                // roles, Conservazione conservation roles.
                case AuthUsersAttr.Gruppo:
                case AuthUsersAttr.Ruolo:
                case AuthUsersAttr.Conservazione:
                    using (var query = new AnagRuoli(config))
                    {
                        query.Sequential = true;
                        query.SourceParams = new ParamCollection { Query.FormatName("GUID"), Query.FormatName("Ruolo") };
                        query.Filter = new QueryCondition().SetColumn("GUID_TipoRuolo", QueryOperator.Equal,
                            AnagManager.TipoRuoloGuid(attribute == AuthUsersAttr.Gruppo ? AnagTipoRuolo.Gruppi
                                : attribute == AuthUsersAttr.Ruolo ? AnagTipoRuolo.Anagrafica
                                : AnagTipoRuolo.Conservazione));
                        query.Sort = Query.FormatName("Ruolo");
                        query.Open();
                        while (query.MoveNext())
                        {
                            var row = query.Row;
                            data.Add(row.GUID, row.Ruolo);
                        }
                    }
                    break;
            }
            // Attributes with no case here return an empty branch.
            return data;
        }

        /// <summary>
        /// Elenco di un tipo di elementi compresi nella definizione di regole
        /// </summary>
        /// <param name="config">Oggetto di configurazione</param>
        /// <param name="collect">Raccoglie i valori esclusivamente definiti dalle regole, oppure tutti se nessun criterio è specificato</param>
        /// <returns>Elenco</returns>
        protected override IItemData OnCollectElements(EDMConfig config, AuthDefCollect collect)
        {
            using (var query = new AnagUsers(config))
            {
                query.Sequential = true;
                var @params = new ParamCollection { "u." + Query.FormatName("GUID"), "u." + Query.FormatName("Name"),
                    "a." + Query.FormatName("Alias") };
                var intoAnagDefined = "(" + Query.FormatName("Anag_01_Anagrafica") + " AS a INNER JOIN " 
                    + Query.FormatName("Anag_Users") + " AS u ON a." + Query.FormatName("GUID") + " = u." + Query.FormatName("GUID_Anag") + ")";
                // Defined mode joins the roles and filters by this definition. DISTINCT removes
                // the duplicate rows when a user has several roles.
                if (collect == AuthDefCollect.Defined)
                {
                    query.SourceParams = String.Format("DISTINCT {0}", @params);
                    query.Source = intoAnagDefined + " LEFT JOIN " + Query.FormatName("Anag_AnagRuoli") + " AS r ON a."
                                   + Query.FormatName("GUID") + " = r." + Query.FormatName("GUID_Anag");
                    query.Filter = ToElementsFilter();
                }
                else
                {
                    query.SourceParams = @params;
                    query.Source = intoAnagDefined;
                }
                query.Sort = "u." + Query.FormatName("Name");
                query.Open();
                var data = ItemData.NewBranch();
                while (query.MoveNext())
                {
                    var row = query.Row;
                    // The label is built as "Name (Alias)".
                    data.Add(row.Guid, String.Format("{0} ({1})", row.Name, row.GetValue("Alias")));
                }
                return data;
            }
        }

        /// <summary>
        /// Icona personale di ramo terminale
        /// </summary>
        /// <param name="attribute">Attributo</param>
        /// <param name="type">Tipo d'icona richiesto</param>
        /// <param name="large">True per icona grande</param>
        /// <returns>Icona</returns>
        protected override Image OnCustomIcon(AuthUsersAttr attribute, ItemIconType type, bool large)
        {
            return attribute == AuthUsersAttr.Utente ? CustomIcon(type, large) : null;
        }
    }
}
