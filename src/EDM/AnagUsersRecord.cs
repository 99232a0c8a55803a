/*
 * Wraps one row of the users table as a typed record: each property reads or writes one column
 * through GetValue/SetValue using the name constants below. Passwords are stored as SHA1 hashes
 * and compared against them. Date columns drive the password-expiry, lock and account-expiry
 * checks. The class links and unlinks a Tsid and lazily loads and saves a certificate record keyed
 * by the user's Guid. Permissions come from AuthRules loaded per AuthType, cached, then narrowed
 * to rules naming this user. Explicit IComAuthUser members turn Guids into strings and forward COM
 * calls to the base-class helpers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ValroVex.Data;
using ValroVex.Interop;
using ValroVex.Security;

namespace ValroVex.EDM
{
#region AnagUsersRecord

/*>>>===----------------------------------------------------------------<<<*/

    [Serializable, ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IComAuthUser))]
    public sealed class AnagUsersRecord : AuthUser<AnagUsers, AnagUsersRecord>, IAuthUser, IComAuthUser
    {
        /// <summary>
        /// Column keys of the users row; every accessor below passes one of these to GetValue or
        /// SetValue, so renaming a column means changing only its constant.
        /// </summary>
        public const string _ID_Rec_ = "ID_Rec";
        public const string _GUID_ = "GUID";
        public const string _GUID_Anag_ = "GUID_Anag";
        public const string _Enabled_ = "Enabled";
        public const string _Web_Enabled_ = "Web_Enabled";
        public const string _Name_ = "Name";
        public const string _Password_ = "Password";
        public const string _Password_Expire_ = "Password_Expire";
        public const string _Password_Time_ = "Password_Time";
        public const string _TSID_Code_ = "TSID_Code";
        public const string _TSID_Token_ = "TSID_Token";
        public const string _TSID_Info_ = "TSID_Info";
        public const string _Login_Retries_ = "Login_Retries";
        public const string _Locked_Until_ = "Locked_Until";
        public const string _Is_Admin_ = "Is_Admin";
        public const string _Login_Time_ = "Login_Time";
        public const string _Security_Level_ = "Security_Level";
        public const string _Secret_Key_ = "Secret_Key";
        public const string _Edit_Time_ = "Edit_Time";

        public AnagUsersRecord()
        {
            // m_user points back at this record, so members written against m_user (password
            // expiry, user rules) read this record's own values.
            m_user = this;
        }

        /// <summary>
        /// -1 is handed to GetValue as the fallback, so a record without a stored ID reports -1.
        /// </summary>
        public int Id => GetValue(_ID_Rec_, -1);

        public Guid Guid => (Guid)GetValue(_GUID_);

        /// <summary>
        /// COM callers get the Guid as text in the "B" format, with braces around the hyphenated
        /// digits.
        /// </summary>
        string IComAuthUser.Guid => Guid.ToString("B");

        public Guid GuidAnag
        {
            get => (Guid)GetValue(_GUID_Anag_);
            set => SetValue(_GUID_Anag_, value);
        }

        string IComAuthUser.GuidAnag => GuidAnag.ToString("B");

        public bool Enabled
        {
            get => (bool)GetValue(_Enabled_);
            set => SetValue(_Enabled_, value);
        }

        public bool WebEnabled
        {
            get => (bool)GetValue(_Web_Enabled_);
            set => SetValue(_Web_Enabled_, value);
        }

        public string Name
        {
            get => (string)GetValue(_Name_);
            // Names are stored upper-cased, so "rossi" and "ROSSI" end up as the same value; null
            // passes through as null.
            set => SetValue(_Name_, value?.ToUpper());
        }

        /// <summary>
        /// Falls back in order: the attached Tsid's full name, then the anagrafica alias, then the
        /// bare GuidAnag text.
        /// </summary>
        public string FullName => Tsid?.FullName(false)
                               ?? Anagrafica?.Alias
                               ?? GuidAnag.ToString();

        //--

        public override bool CheckPassword(string password)
        {
            // Hashes the candidate with SHA1 and compares it to the stored hash without regard to
            // case, so stored hex in upper or lower case still matches.
            return password.ComputeHash(HashAlgorithmType.SHA1).EqualsNoCase((string)GetValue(_Password_));
        }

        protected override void OnSetPassword(string password)
        {
            // Only the hash is written, never the clear text; the password time is stamped as
            // well, because IsPasswordExpired counts days from it.
            SetValue(_Password_, password.ComputeHash(HashAlgorithmType.SHA1));
            SetValue(_Password_Time_, DateTime.Now);
        }

        public bool PasswordExpire
        {
            get => (bool)GetValue(_Password_Expire_);
            set => SetValue(_Password_Expire_, value);
        }

        public DateTime PasswordTime => (DateTime)GetValue(_Password_Time_);

        /// <summary>
        /// All three must hold: the global setting, this user's flag, and elapsed days strictly
        /// above the limit. With a limit of 90, a password set 91 days ago is expired and one set
        /// 90 days ago is not.
        /// </summary>
        public bool IsPasswordExpired => Config.Settings.PasswordExpire && m_user.PasswordExpire
                                      && m_user.PasswordTime.ElapsedDays() > Config.Settings.PasswordExpiryDays;

        //--

        public string TsidInfo => (string)GetValue(_TSID_Info_);

        public int LoginRetries
        {
            get => (int)GetValue(_Login_Retries_);
            set => SetValue(_Login_Retries_, value);
        }

        public Any LockedUntil
        {
            get => GetValue(_Locked_Until_);
            set => SetValue(_Locked_Until_, value);
        }

        /// <summary>
        /// Suspended only while LockedUntil is in the future; once that moment passes the
        /// difference is no longer positive and the user is free again.
        /// </summary>
        public bool IsSupended => (DateTime)LockedUntil - DateTime.Now > TimeSpan.Zero;

        public bool IsAdmin
        {
            get => (bool)GetValue(_Is_Admin_);
            set => SetValue(_Is_Admin_, value);
        }

        /// <summary>
        /// The super-user is recognised solely by matching the fixed administrator Guid, not by the
        /// IsAdmin flag.
        /// </summary>
        public bool IsSU => this.Guid.Equals(AuthUsers.AdminGuid);

        /// <summary>
        /// When no current user record is loaded, Equals receives null and the result is false.
        /// </summary>
        public bool IsCurrent => this.Guid.Equals(Config.UserRecord?.Guid);

        public DateTime LoginTime
        {
            get => (DateTime)GetValue(_Login_Time_);
            set => SetValue(_Login_Time_, value);
        }

        /// <summary>
        /// The super-user account never expires; any other account expires when the days since its
        /// last login exceed AccountExpiryDays.
        /// </summary>
        public bool IsExpired => !IsSU && LoginTime.ElapsedDays() > Config.Settings.AccountExpiryDays;

        public int SecurityLevel
        {
            get => (int)GetValue(_Security_Level_);
            set => SetValue(_Security_Level_, value);
        }

        public int SecretKey
        {
            // A missing secret key reads as SecretLev.Tutte through the default-taking GetValue
            // overload.
            get => GetValue(_Secret_Key_, SecretLev.Tutte);
            set => SetValue(_Secret_Key_, value);
        }
        public DateTime EditTime
        {
            get => (DateTime)GetValue(_Edit_Time_);
            set => SetValue(_Edit_Time_, value);
        }
        //--

        public bool IsTsidLinked => !GetValue(_TSID_Code_).IsDBNull
                                 && !GetValue(_TSID_Token_).IsDBNull;

        /// <summary>
        /// Holds the Tsid object attached in memory; IsTsid tests this object, while IsTsidLinked
        /// tests the stored code and token columns, and the two can differ.
        /// </summary>
        public ITsid Tsid { get; internal set; }

        public bool IsTsid => this.Tsid != null;

        /// <summary>
        /// With check on and a non-null tsid, refuses a user already linked or a tsid used by
        /// another user. It then writes code, token and info (all null when unlinking), saves, and
        /// attaches the object. Exceptions inside the ActionThrow scope go to Fault.Catch and yield
        /// false.
        /// </summary>
        public bool LinkTsid(ITsid tsid, bool check = true)
        {
            try
            { 
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (check && tsid != null)
                    {
                        if (IsTsidLinked)
                        {
                            throw new AuthException(AuthExceptionCode.LinkedUser);
                        }
                        if (AnagUsers.GetUser(Config, tsid) != null)
                        {
                            throw new AuthException(AuthExceptionCode.UsedTsid);
                        }
                    }

                    // Passing null clears all three columns through the null-conditional access,
                    // which is how unlinking works.
                    SetValue(_TSID_Code_, tsid?.UserCode);
                    SetValue(_TSID_Token_, tsid?.Token);
                    SetValue(_TSID_Info_, tsid?.FullName(true));

                    // Saving happens before Tsid is assigned, so a failed save leaves the
                    // in-memory Tsid as it was.
                    Update();
                    
                    this.Tsid = tsid;

                    // Only checked calls are logged; a caller passing check=false links or unlinks
                    // without a log entry.
                    if (check)
                    {
                        Config.Log(AlbenixLogAction.ChangeMode, AlbenixLogOperation.Update, tsid == null
                            ? "Eliminazione collegamento SolraDex ID dall'utente " + Name
                            : "Collegamento SolraDex ID all'utente " + Name);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true at once when nothing is stored; otherwise LinkTsid(null) skips the
        /// duplicate checks, since tsid is null, but still logs because check defaults to true.
        /// </summary>
        public bool UnlinkTsid() => !IsTsidLinked || LinkTsid(null);

        //--

        public Anag01AnagraficaRecord Anagrafica
        {
            get
            {
                using (Fault.ActionNone())
                {
                    // The record's Source gets the first chance to supply the anagrafica; if it is
                    // absent or yields null, the anagrafica is loaded by GuidAnag.
                    return Source?.GetUserAnagrafica(this) ?? Anag01Anagrafica.GetAnagrafica(Config, GuidAnag);
                }
            }
        }

        IAuthUserAnagrafica IAuthUser.Anagrafica => this.Anagrafica;
        IAuthUserAnagrafica IComAuthUser.Anagrafica => this.Anagrafica;

        //--

        private AnagCertRecord m_agid;

        /// <summary>
        /// Loaded once and cached in m_agid. When no certificate row exists, an unsaved record
        /// carrying this user's Guid is cached, so a later UpdateAgID inserts it. With an empty
        /// Guid nothing is loaded and m_agid is returned as it stands.
        /// </summary>
        public AnagCertRecord AgID
        {
            get
            {
                if (m_agid != null || Guid.IsEmpty()) return m_agid;

                using (Fault.ActionNone())
                {
                    using (AnagCert anag = new AnagCert(Config))
                    {
                        // The row is copied because the AnagCert rowset is disposed when the using
                        // block ends.
                        m_agid = anag.OpenByParentId(Guid) && anag.Count > 0
                                ? anag[0].Copy()
                                : new AnagCertRecord { GUID_User = Guid };

                        return m_agid;
                    }
                }
            }
        }

        IAuthUserAgID IAuthUser.AgID => AgID;
        IAuthUserAgID IComAuthUser.AgID => AgID;

        //--
        public bool UpdateAgID()
        {
            // An empty Guid cannot be saved, so the result is false; if AgID was never read there
            // are no changes to save, so the result is true.
            if (Guid.IsEmpty()) return false;
            if (m_agid == null) return true;
            
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (AnagCert anag = new AnagCert(Config))
                    {
                        anag.Access  = DataAccess.Updatable;

                        anag.OpenByParentId(Guid);
            
                        // An existing row receives the cached values and is re-copied so the cache
                        // reflects the saved row; otherwise the cached record is added as a new
                        // row. The rowset's Update result is returned.
                        if (anag.Count > 0)
                        {
                            m_agid.CopyValuesTo(anag[0]);
                            m_agid = anag[0].Copy();
                        }
                        else
                        {
                            m_agid = anag.AddNewRow(m_agid);
                        }

                        return anag.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Reopens this user's row by Guid in a separate updatable rowset, throws UserNotFound when
        /// the row is gone, then copies every value across and saves.
        /// </summary>
        protected override void OnUpdate(EDMConfig config)
        {
            using (AnagUsers users = new AnagUsers(config))
            {
                users.Access = DataAccess.Updatable;

                users.OpenRowByGuid(this.Guid);

                if (users.IsEmpty)
                {
                    throw new AuthException(AuthExceptionCode.UserNotFound);
                }

                this.CopyValuesTo(users.Row);

                users.Update();
            }
        }

        //--

        private AuthRulesRecord[] Rules(AuthType type) => Cache.InitValue("Rules_" + type,
                                                    () => AuthRules.LoadRules(type, Config));

        /// <summary>
        /// Narrows the cached rules of a type to those whose users definition names this user, and
        /// caches that subset under its own key.
        /// </summary>
        private AuthRulesRecord[] UserRules(AuthType type) => Cache.InitValue("UserRules_" + type,
                                () => Rules(type)?.SelectByElement(AuthElementsType.Users, m_user.Guid));

        protected override IItemData OnObjects<TPerms>(AuthType type, TPerms perms)
        {
            AuthRulesRecord[] rules = UserRules(type);

            // Returns null when no rules apply; otherwise the objects those rules grant with the
            // requested permissions.
            return rules?.CollectElements(AuthElementsType.Objects, perms);
        }

        protected override TPerms OnPermissions<TPerms>(AuthType type, Any value)
        {
            // Combines the permissions of this user's rules that match the object; with no
            // matching rule the result is default(TPerms), the zero value.
            return UserRules(type)?.SelectByElement(AuthElementsType.Objects, value)?.ComputePermissions<TPerms>() ?? default(TPerms);
        }

        //--

        protected override IItemData OnCollectRules(string seriale)
        {
            // Uses all archive rules, not only this user's. A non-null seriale keeps just the
            // rules whose objects include that archive.
            ItemData data = ItemData.NewBranch();

            AuthRulesRecord[] rules = Rules(AuthType.Archivi);
            if (seriale != null)
            {
                rules = rules.SelectByElement(AuthElementsType.Objects, seriale);
            }

            foreach (var rule in rules)
            {
                // Each entry is keyed by the rule Guid and labelled with the rule name.
                data.Add(rule.Guid, rule.Name);
            }

            return data;
        }

        IComItemData IComAuthUser.CollectRules(string seriale) => CollectRules(seriale) as IComItemData;

        /// <summary>
        /// Lists the groups this user's anagrafica belongs to by joining roles to anagrafica-role
        /// links and keeping roles of the group type linked to GuidAnag.
        /// </summary>
        protected override IItemData OnCollectGruppi()
        {
            using (AnagRuoli ruoli = new AnagRuoli(Config))
            {
                ruoli.Sequential = true;

                ParamCollection fields = new ParamCollection(null);
                fields.Add("r." + Query.FormatName(_GUID_));
                fields.Add("r." + Query.FormatName("Ruolo"));
                // Only the role Guid and role name are selected, and they become the key and label
                // of each entry.
                ruoli.SourceParams = (string)fields;

                ruoli.Source = Query.FormatName("Anag_Ruoli") + " AS r"
                             + " INNER JOIN " + Query.FormatName("Anag_AnagRuoli") + " AS ar"
                             + " ON r." + Query.FormatName(_GUID_) + " = ar." + Query.FormatName("GUID_Ruolo");

                QueryExpression filter = new QueryExpression(null);
                filter.Add(new QueryCondition(null)
                                .SetColumn("r.GUID_TipoRuolo", QueryOperator.Equal
                                , AnagManager.TipoRuoloGuid(AnagTipoRuolo.Gruppi)));
                filter.And(new QueryCondition(null)
                                .SetColumn("ar.GUID_Anag", QueryOperator.Equal
                                , GuidAnag));
                ruoli.Filter = (string)filter;

                ruoli.Open();

                ItemData data = ItemData.NewBranch();

                while (ruoli.MoveNext())
                { 
                    AnagRuoliRecord rec = ruoli.Row;

                    data.Add(rec.GUID, rec.Ruolo);
                }

                return data;
            }
        }

        IComItemData IComAuthUser.CollectGruppi() => CollectGruppi() as IComItemData;

        /// <summary>
        /// The COM members below forward to the generic permission helpers, with the module or
        /// archive seriale as the object value.
        /// </summary>
        AuthAppsPerms IComAuthUser.AppPerms(EDMModule module) => Permissions<AuthAppsPerms>(module);

        bool IComAuthUser.HasAppPerms(EDMModule module, AuthAppsPerms perms) => HasPermissions(module, perms);

        bool IComAuthUser.AppPermsException(EDMModule module, AuthAppsPerms perms) => ComPermissionsException(module, perms);

        AuthArchiviPerms IComAuthUser.ArchivioPerms(string seriale) => Permissions<AuthArchiviPerms>(seriale);

        bool IComAuthUser.HasArchivioPerms(string seriale, AuthArchiviPerms perms) => HasPermissions(seriale, perms);

        bool IComAuthUser.ArchivioPermsException(string seriale, AuthArchiviPerms perms) => ComPermissionsException(seriale, perms);

        string IComAuthUser.DbElencoFilter(AuthArchiviPerms perms) => ComDbElencoFilter(perms);

        /// <summary>
        /// The base query selects the tax codes of anagrafiche that hold a conservation-type role
        /// whose parent is this user's anagrafica. With ditte, it becomes the inner set: the outer
        /// query returns the tax codes of anagrafiche linked as children, through the Intermediario
        /// role, to anagrafiche whose tax code is in that set.
        /// </summary>
        protected override string OnIntermediariQuery(bool ditte)
        {
            string tAnag = Query.FormatName("Anag_01_Anagrafica");
            string cGuid = Query.FormatName(_GUID_);
            string cCodFisc = Query.FormatName("CodFisc"); 
            string tAnagRuoli = Query.FormatName("Anag_AnagRuoli");
            string cGuid_Anag = Query.FormatName(_GUID_Anag_);
            string cGuid_AnagPadre = Query.FormatName("GUID_AnagPadre");
            string cGuid_Ruolo = Query.FormatName("GUID_Ruolo"); 
            string tRuoli = Query.FormatName("Anag_Ruoli"); 
            string cGuid_TipoRuolo = Query.FormatName("GUID_TipoRuolo"); 
            // Identifiers go through FormatName and literal values through FormatValue, so the SQL
            // text is built without parameters.
            string vGuid_TipoRuolo_IntCons = Query.FormatValue(AnagManager.TipoRuoloGuid(AnagTipoRuolo.Conservazione)); 
            string vGuid_Anag = Query.FormatValue(GuidAnag);
            string vGuid_Ruolo_Intermed = Query.FormatValue(AnagManager.RuoloGuid(AnagraficaRuolo.Intermediario));

            string sql = "SELECT " + cCodFisc 
                       + " FROM (" + tAnag + " AS a"
                       + " INNER JOIN " + tAnagRuoli + " AS aar"
                       + " ON a." + cGuid + " = aar." + cGuid_Anag + ")"
                       + " INNER JOIN " + tRuoli + " AS ar"
                       + " ON aar." + cGuid_Ruolo + " = ar." + cGuid + ""
                       + " WHERE (ar." + cGuid_TipoRuolo + " = " + vGuid_TipoRuolo_IntCons + ") AND (aar." + cGuid_AnagPadre + " = " + vGuid_Anag + ")";

            if (ditte)
            {
                sql = "SELECT aditte." + cCodFisc + " FROM " + tAnag + " aint"
                    + " INNER JOIN " + tAnagRuoli + " ON aint." + cGuid + " = " + tAnagRuoli + "." + cGuid_AnagPadre + " AND " + tAnagRuoli + "." + cGuid_Ruolo + " = " + vGuid_Ruolo_Intermed
                    + " INNER JOIN " + tAnag + " aditte ON aditte." + cGuid + " = " + tAnagRuoli + "." + cGuid_Anag
                    + " WHERE aint." + cCodFisc + " IN (" + sql + ")";
            }

            return sql;
        }

        //--

        private void FixValue(QueryParam param)
        {
            // Swaps placeholder attributes for real values: this user's tax code, this user's VAT
            // number or the current year. Any other value is left untouched.
            switch (AuthArchivi.RecordsAttribute((string)param.Value))
            { 
                case AuthRecordsAttr.CodFisc: param.SetDataValue(this.Anagrafica.CodFisc); break;
                case AuthRecordsAttr.PIVA: param.SetDataValue(this.Anagrafica.PIVA); break;
                case AuthRecordsAttr.Anno: param.SetDataValue(DateTime.Today.Year); break;
            }
        }

        /// <summary>
        /// Rebuilds a filter recursively, keeping each sub-expression's junction. In every
        /// condition a quoted column operand becomes an object name with its quotes stripped, and
        /// the B and C operands are resolved. A condition FixByRecordset returns null for becomes
        /// ForNoRows. An empty result is returned as null.
        /// </summary>
        private QueryExpression FixRecordFilter(QueryExpression filter, Rowset rs)
        {
            QueryExpression result = new QueryExpression(null);

            foreach (IQueryExpressionItem item in filter)
            {
                if (item.IsExpression)
                {
                    result.Add(item.Junction, FixRecordFilter((QueryExpression)item, rs));
                }
                else
                {
                    QueryCondition cond = (QueryCondition)item;

                    QueryParam param = cond.A;
                    if (param.IsDataValue)
                    {
                        param.SetObjectName(((string)param.Value).TrimDelimiters('\''));
                    }

                    FixValue(cond.B);
                    FixValue(cond.C);

                    result.Add(cond.FixByRecordset(rs) == null ? QueryCondition.ForNoRows : cond);
                }
            }

            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// ANDs the resolved filters of every rule of this user that covers the archive. Zero
        /// filters give null, one filter is returned unwrapped, and several are returned as the
        /// combined expression.
        /// </summary>
        protected override QueryExpression OnRecordFilter(string seriale, Rowset rs)
        {
            QueryExpression result = new QueryExpression(null);

            foreach (AuthRulesRecord rule in UserRules(AuthType.Archivi).SelectByElement(AuthElementsType.Objects, seriale))
            {
                result.And(FixRecordFilter(rule.ParseRecordFilter(), rs));
            }

            return result.Count == 0 ? null : result.Count == 1 ? (QueryExpression)result[0] : result;
        }

        string IComAuthUser.ArchivioFilter(string seriale) => ComArchivioFilter(seriale);

        //--

        private void UpdateRuleUser(AuthRulesRecord rule)
        {
            // Adds an OR condition "Utente equals this Guid" to the rule's users definition unless
            // one is already there, so repeated calls leave the rule unchanged.
            AuthUsers def = rule.ParseUsersDef();

            foreach (var condition in def)
            {
                if (condition is IAuthCondition<AuthUsersAttr> cond &&
                    cond.Attribute == AuthUsersAttr.Utente &&
                    cond.B.Equals((Any)Guid))
                {
                    return; // skip existing
                }
            }

            def.Or(def.NewCondition().Set(AuthUsersAttr.Utente, QueryOperator.Equal, Guid));
            rule.UsersDef = def.ToString();
        }

        private void UpdateRuleArchivio(AuthRulesRecord rule, string seriale)
        {
            // Same pattern as UpdateRuleUser, but for an "Archivio equals seriale" condition in
            // the objects definition.
            var def = (AuthArchivi)rule.ParseObjectsDef();

            foreach (var condition in def)
            {
                if (condition is IAuthCondition<AuthArchiviAttr> cond &&
                    cond.Attribute == AuthArchiviAttr.Archivio &&
                    cond.B.Equals((Any)seriale))
                {
                    return; // skip existing
                }
            }

            def.Or(def.NewCondition().Set(AuthArchiviAttr.Archivio, QueryOperator.Equal, seriale));
            rule.ObjectsDef = def.ToString();
        }

        /// <summary>
        /// With ids, each non-empty Guid whose rule is found has the archive added and is saved;
        /// ids with no matching rule are skipped. Without ids, the user's personal rule, named
        /// "&lt;Name&gt; Personale", gets both this user and the archive, and is created first if
        /// missing.
        /// </summary>
        protected override void OnAddArchivioPermissions(string seriale, IEnumerable<Any> ids)
        {
            using (AuthRules rules = new AuthRules(AuthType.Archivi, Config))
            {
                rules.EnableLogging = true;
                rules.Access        = DataAccess.Updatable;

                if (ids != null)
                {
                    foreach (Any id in ids)
                    {
                        // Each id must hold a Guid, because it is cast to one directly.
                        Guid guid = (Guid)id;
                        if (!guid.IsEmpty()
                         && rules.OpenRowByGuid(guid) && !rules.IsEmpty)
                        {
                            UpdateRuleArchivio(rules.Row, seriale);
                            rules.Update();
                        }
                    }
                }
                else
                {
                    string name = Name + " Personale";

                    rules.OpenRowByName(name);

                    // Row is null when no rule has that name, so a new rule is added granting
                    // every AuthArchiviPerms flag.
                    AuthRulesRecord rule = rules.Row ?? rules.AddNewRow(
                                    new AuthRulesRecord { Name = name
                                                        , Permissions = EnumExtensions.AllFlagsValue<AuthArchiviPerms>() });
                    UpdateRuleUser(rule);
                    UpdateRuleArchivio(rule, seriale);
                    rules.Update();
                }
            }
        }

        bool IComAuthUser.AddArchivioPermissions(string seriale, ComList ids) => ComAddArchivioPermissions(seriale, ids);

        /// <summary>
        /// Returns null when no archive rules are loaded; otherwise it lists the users named by the
        /// rules that cover the archive, requesting AuthArchiviPerms.Nessuno.
        /// </summary>
        protected override IItemData OnArchivioUsers(string seriale)
        {
            AuthRulesRecord[] rules = Rules(AuthType.Archivi);

            if (rules == null) return null;

            AuthRulesRecord[] source = rules.SelectByElement(AuthElementsType.Objects, seriale);

            return source?.CollectElements(AuthElementsType.Users, AuthArchiviPerms.Nessuno);
        }

        IComItemData IComAuthUser.ArchivioUsers(string seriale) => ComArchivioUsers(seriale);
    }

#endregion

} // namespace ValroVex.EDM
