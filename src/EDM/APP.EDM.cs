// **********************************************************************************
//
// ------------------
// Progetto: GarlaTec
// ------------------
//
// **********************************************************************************
#region ===== using =====
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Resources;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using Microsoft.CSharp.RuntimeBinder;
using System.Xml;
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.Interop;
using ValroVex.OS;
using ValroVex.Security;
#endregion

namespace ValroVex.EDM
{
    #region ===== Module definitions =====
    /// <summary>
    /// Its members match the values that the EDMModule attributes set on each EDMModule member: a
    /// display title, LicenseCode, LicenseName, MainModule and LicModule. This gives code one
    /// object from which to read a module's licence data.
    /// </summary>
    public interface IEDMModuleParams
    {
        EDMModule Module { get; }
        /// <summary>
        /// Among the EDMModule members, Config, File, DocFinder, AutoExport and CaptiDoc set no
        /// LicenseCode but name Quamezo here. Master, Join, Proto, Fax, Storico, Spool, Print,
        /// Send, Scan and Firma set a LicenseCode and name no MainModule.
        /// </summary>
        EDMModule MainModule { get; }
        string Title { get; }
        int LicenseCode { get; }
        string LicenseName { get; }
        /// <summary>
        /// On the EDMModule members this is set only on those with their own LicenseCode other than
        /// Quamezo and DocPortal. The values are distinct but don't follow enum order: Spool has 1,
        /// Master has 2 and Scan has 12.
        /// </summary>
        int LicModule { get; }
    }
    #endregion

    #region ===== Metadata definitions =====
    internal enum MigrateType
    {
        Default,
        Revert,
        UndoRevert,
    }
    #endregion

    #region ===== Settings enums =====
    /// <summary>
    /// Each member's EnumString text equals the member's own name, so the text lookup and the enum
    /// name agree. Renaming a member without its attribute would split them.
    /// IComEDMConfig.DefaultPath takes this enum to pick a folder.
    /// </summary>
    [ComVisible(true)]
    public enum EDMDefaultPath
    {
        [EnumString("Profili")] Profili,
        [EnumString("Logs")] Logs,
        [EnumString("Schemi")]
        Schemi,
        [EnumString("Logotipi")]
        Logotipi,
        [EnumString("Spools")]
        Spools,
        [EnumString("AreaSto")]
        AreaSto,
        [EnumString("BasiOCR")]
        BasiOCR,
        [EnumString("Modelli")]
        Modelli,
        [EnumString("Certificati")]
        Certificati,
        [EnumString("Xml")]
        Xml,
        [EnumString("Tabelle")]
        Tabelle,
        [EnumString("Run")]
        Run,
    }

    [ComVisible(true)]
    public enum EDMConfigMode
    {
        Default,
        SkipDb,
        ConfigEdit,
    }
    #endregion

    #region ===== Archivio attrib =====
    [ComVisible(true)]
    public enum DbElencoType
    {
        Archivi,
        Fascicoli,
    }
    #endregion

    #region ===== Authorizations base =====
    /// <summary>
    /// EnumType ties each kind to its permission flags enum: Apps to AuthAppsPerms and Archivi to
    /// AuthArchiviPerms. AuthDefType lists four kinds with different numbers. Here Apps is 0, while
    /// AuthDefType.Apps is 1, so casting between the two enums shifts the meaning.
    /// </summary>
    [ComVisible(true)]
    public enum AuthType
    {
        [EnumString("Applicazioni")]
        [EnumType(typeof(AuthAppsPerms))]
        Apps,
        [EnumString("Archivi")]
        [EnumType(typeof(AuthArchiviPerms))]
        Archivi,
    }
    #endregion

    #region ===== AnagManager interop =====
    /// <summary>
    /// This interface is InterfaceIsIUnknown, so COM clients bind to it by vtable slot in
    /// declaration order. Reordering, inserting or removing members breaks existing clients. The
    /// same holds for IComEDMConfig, IComAuthUser, IAuthUserAnagrafica and IAuthUserAgID below.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
    interface IComAnagManager
    {
        bool AnagImport2Capti(string sXml);
        bool AnagMigrate();
        bool ExportDefaultTable(string sTable, string sDir);
        bool InitDefaultTables(bool bRefresh);
        bool RefreshDefaultTable(string sTable, bool bRefresh);

        /// <summary>
        /// These four methods turn enum values into GUID strings. Of the enums they take,
        /// IndirizzoRuolo is the one here that carries a fixed EnumGuid on each member.
        /// </summary>
        string GetGuidFromProc(Procedure proc);
        string GetGuidFromInd(IndirizzoRuolo ind);
        string GetGuidFromRole(AnagraficaRuolo role);
        string GetGuidFromRFisc(RegimeFiscale rfisc);

        bool UsersMigrate();
    }
    #endregion
    
    #region ===== EDMConfig interop =====
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
    interface IComEDMConfig
    {
        #region ===== Properties =====
        /// <summary>
        /// The interface does not inherit IDisposable, so a COM client can only release the object
        /// through this slot.
        /// </summary>
        void Dispose();

        bool Exists { get; }
        string SharedPath { get; }
        bool IsRemote { get; }
        string RemoteId { get; }
        /// <summary>
        /// The folder is chosen by an EDMDefaultPath member, whose EnumString gives the folder
        /// text.
        /// </summary>
        string DefaultPath(EDMDefaultPath path);
        string Descrizione { get; }
        DatabaseEngine Engine { get; }
        string DefaultDocPath { get; }
        string DefaultMasterPath { get; }
        string DbSeriale { get; }
        bool NeedsSqlExtension { get; }
        bool NeedsUpdate { get; }
        bool NeedsExclusiveAccess { get; }
        #endregion

        #region ===== Methods =====
        string[] AllowedPaths();
        bool GetInstaller(string product, string destination, PathOverwrite overwrite = PathOverwrite.Allow);
        bool GetArchiReader(string destination, PathOverwrite overwrite = PathOverwrite.Allow);

        IComDatabase GetDatabase();
        float GetDatabaseSize();
        bool TableExists(string name);

        IComItemData GetAreeTree(object area = null);
        IComItemData GetTree(object area = null);

        void InvalidateCache();

        ILicenseRegistry GetLicenseCustomer();
        /// <summary>
        /// All three licence calls default to EDMModule.Default, which is 0 and carries no
        /// EDMModule attribute, so it has no LicenseCode or MainModule of its own.
        /// </summary>
        bool CheckLicense(EDMModule module = EDMModule.Default, bool expiry = false);
        bool UseLicense(EDMModule module = EDMModule.Default);
        void ReleaseLicense(EDMModule module = EDMModule.Default);

        bool IsNewUsers { get; }
        IComAuthUser GetUser(object value);
        /// <summary>
        /// The default All is AuthUsersType value 0.
        /// </summary>
        IComAuthUser[] CollectUsers(AuthUsersType type = AuthUsersType.All);
        IComItemData CollectGruppi();

        bool IsLogin { get; }
        IComAuthUser User { get; }
        bool IsSupportLogin { get; }

        /// <summary>
        /// flags is a bit set from AuthLoginFlags. Default is 0, meaning no bits; for example, Tsid
        /// plus SetRecent is 1 + 16 = 17.
        /// </summary>
        bool Login(string name,
                   string password,
                   AuthLoginFlags flags = AuthLoginFlags.Default,
                   string function = null);

        bool HasAutoLogin { get; }
        string AutoLoginName { get; }
        void ClearAutoLogin();
        string ServeAutoLogin();
        bool AutoLogin(string pipeName = null);

        void Logout(bool support = false);
        void InvalidateUsers();

        bool IsGdprActivated { get; }

        bool Log(AlbenixLogAction action,
                 AlbenixLogOperation operation,
                 string message = null);

        bool NavigateTo(NavigateToParams pars);
        #endregion
    }
    #endregion

    #region ===== AuthUser interop =====
    /// <summary>
    /// This is the COM view of a user. Guid is a string here, while IAuthUser has System.Guid.
    /// IAuthUser's generic permission methods appear here as fixed pairs, because COM cannot expose
    /// generic methods.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
    interface IComAuthUser
    {
        int Id { get; }
        string Guid { get; }
        string GuidAnag { get; }
        string Name { get; }
        string FullName { get; }
        bool IsAdmin { get; }
        bool IsSU { get; }
        int SecurityLevel { get; }
        int SecretKey { get; }
        string FileId { get; }
        bool IsTsid { get; }

        IAuthUserAnagrafica Anagrafica { get; }
        IAuthUserAgID AgID { get; }

        /// <summary>
        /// These three methods mirror IAuthUser's Permissions, HasPermissions and
        /// PermissionsException. Here the type is fixed to AuthAppsPerms and the key is an
        /// EDMModule.
        /// </summary>
        AuthAppsPerms AppPerms(EDMModule module);
        bool HasAppPerms(EDMModule module, AuthAppsPerms perms);
        bool AppPermsException(EDMModule module, AuthAppsPerms perms);

        /// <summary>
        /// This is the same trio keyed by an archive serial string, with AuthArchiviPerms flags.
        /// </summary>
        AuthArchiviPerms ArchivioPerms(string seriale);
        bool HasArchivioPerms(string seriale, AuthArchiviPerms perms);
        bool ArchivioPermsException(string seriale, AuthArchiviPerms perms);

        IComItemData CollectRules(string seriale = null);
        IComItemData CollectGruppi();

        string LastSeriale { get; set; }
        /// <summary>
        /// The default Nessuno is 0, meaning no permission bits are passed.
        /// </summary>
        string DbElencoFilter(AuthArchiviPerms perms = AuthArchiviPerms.Nessuno);

        bool HasIntermediari { get; }
        string ArchivioFilter(string seriale);

        /// <summary>
        /// ids is a ComList here, whereas the IAuthUser counterpart takes IEnumerable&lt;Any&gt;.
        /// Both default to null.
        /// </summary>
        bool AddArchivioPermissions(string seriale, ComList ids = null);
        IComItemData ArchivioUsers(string seriale);
    }
    #endregion
}
#region ===== Exposed interface implementation =====
namespace ValroVex.EDM
{
    #region ===== IAuthUserAnagrafica =====
    /// <summary>
    /// Unlike the user interfaces, this one is public and COM-visible itself. IComAuthUser and
    /// IAuthUser return the same type rather than separate COM and managed views.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAuthUserAnagrafica
    {
        string Cognome { get; }
        string Nome { get; }
        string CodFisc { get; }
        string Indirizzo { get; }
        string Localita { get; }
        string Provincia { get; }
        string Cap { get; }
        string Email { get; }
    }
    #endregion

    #region ===== IAuthUserAgID =====
    /// <summary>
    /// This is shared as-is by IComAuthUser and IAuthUser, as with IAuthUserAnagrafica. Both dates
    /// are plain DateTime, not nullable.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAuthUserAgID
    {
        bool Responsabile { get; }
        string Organizzazione { get; }
        string IncaricoAziendale { get; }
        DateTime InizioIncarico { get; }
        DateTime FineIncarico { get; }
        bool FirmaQAbile { get; }
        string CertQDefault { get; }
        bool FirmaSAbile { get; }
        string CertSDefault { get; }

        bool SysInfoOk { get; }
    }
    #endregion

    #region ===== IAuthUser? =====
    /// <summary>
    /// This is the managed, full user interface. It has settable properties, an Update returning
    /// bool, password checks, links to ITsid, and generic permission queries that IComAuthUser
    /// flattens for COM.
    /// </summary>
    public interface IAuthUser
    {
        EDMConfig Config { get; }

        int Id { get; }
        Guid Guid { get; }
        bool Enabled { get; set; }
        bool WebEnabled { get; set; }
        string Name { get; set; }
        string FullName { get; }

        bool CheckPassword(string password);
        bool SetPassword(string password, bool verify = true);

        bool PasswordExpire { get; }
        DateTime PasswordTime { get; }
        bool IsPasswordExpired { get; }
        int LoginRetries { get; set; }
        /// <summary>
        /// LockedUntil is typed Any rather than DateTime.
        /// </summary>
        Any LockedUntil { get; set; }
        bool IsSupended { get; }
        bool IsAdmin { get; set; }
        bool IsSU { get; }
        DateTime LoginTime { get; set; }
        bool IsExpired { get; }
        int SecurityLevel { get; set; }
        int SecretKey { get; set; }
        DateTime EditTime { get; set; }
        bool Update();

        string FileId { get; }

        AuthUserSettings Settings { get; }
        System.Globalization.CultureInfo Culture { get; set; }
        System.Globalization.CultureInfo UICulture { get; set; }
        Theme Theme { get; set; }
        DataStore Cache { get; }

        bool IsTsidLinked { get; }
        ITsid Tsid { get; }
        bool IsTsid { get; }

        bool LinkTsid(ITsid tsid, bool check = false);
        bool UnlinkTsid();

        IAuthUserAnagrafica Anagrafica { get; }
        IAuthUserAgID AgID { get; }

        void IsNotAdminException();

        /// <summary>
        /// The constraint struct, IConvertible admits every enum, such as AuthAppsPerms,
        /// AuthArchiviPerms or AuthVDCsPerms. It also admits numeric primitives, so the compiler
        /// does not enforce that TPerms is a flags enum.
        /// </summary>
        IItemData Objects<TPerms>(TPerms perms) where TPerms : struct, IConvertible;
        TPerms Permissions<TPerms>(Any value) where TPerms : struct, IConvertible;
        bool HasPermissions<TPerms>(Any value, TPerms perms) where TPerms : struct, IConvertible;
        void PermissionsException<TPerms>(Any value, TPerms perms) where TPerms : struct, IConvertible;

        IItemData CollectRules(string seriale = null);
        IItemData CollectGruppi();

        string LastSeriale { get; set; }
        string DbElencoFilter(AuthArchiviPerms perms = AuthArchiviPerms.Nessuno);

        string IntermediariQuery(bool ditte);
        bool HasIntermediari { get; }
        /// <summary>
        /// There are two overloads here, one by DbElencoRecord and one by serial string.
        /// IComAuthUser exposes only the string form.
        /// </summary>
        string ArchivioFilter(DbElencoRecord info);
        string ArchivioFilter(string seriale);

        bool AddArchivioPermissions(string seriale, IEnumerable<Any> ids = null);
        IItemData ArchivioUsers(string seriale);
    }
    #endregion

    #region ===== Authorizations definition structures =====
    /// <summary>
    /// This is the untyped form of an authorization attribute. The attribute is an int, so code can
    /// handle any of the *Attr enums without knowing which one.
    /// </summary>
    interface IAuthAttribute
    {
        int Attribute { get; }
        IAuthParams Params { get; }
    }

    /// <summary>
    /// The typed form declares its own Attribute of type TAttr next to the inherited int one, so an
    /// implementer supplies both.
    /// </summary>
    interface IAuthAttribute<out TAttr> : IAuthAttribute
        where TAttr : struct, IConvertible
    {
        TAttr Attribute { get; }
    }

    /// <summary>
    /// This is one test of the form attribute, operator, operands, with the attribute kept as an
    /// int. The Has*Operator properties let callers branch on the chosen QueryOperator.
    /// </summary>
    interface IAuthCondition : IAuthDefinitionItem
    {
        void Clear();
       int Attribute { get; set; }
        IAuthParams Params { get; }
        IItemData AttributeValues();
        Image CustomIcon(ItemIconType type, bool large);
        string FormatAttributeValue(Any value);
        QueryOperator Operator { get; set; }
        bool HasLikeOperator { get; }
        bool HasBetweenOperator { get; }
        bool HasNullOperator { get; }
        bool HasNullOrEmptyOperator { get; }
        bool HasInOperator { get; }
        Any B { get; set; }
        Any C { get; set; }

        /// <summary>
        /// Set assigns attribute, operator and up to two operands in one call. It defaults to Equal
        /// and default(Any), and returns the condition so calls can chain.
        /// </summary>
        IAuthCondition Set(int attribute, QueryOperator op = QueryOperator.Equal, Any b = default(Any), Any c = default(Any));

        bool IsValid { get; }

        IAuthCondition Clone();
    }

    /// <summary>
    /// This redeclares Attribute, Set and Clone with TAttr types. Callers holding the generic
    /// interface get typed results without casting.
    /// </summary>
    interface IAuthCondition<TAttr> : IAuthCondition, IAuthDefinitionItem
        where TAttr : struct, IConvertible
    {
        TAttr Attribute { get; set; }

        IAuthCondition<TAttr> Set(TAttr attribute, QueryOperator op = QueryOperator.Equal, Any b = default(Any), Any c = default(Any));

        new IAuthCondition<TAttr> Clone();
    }
    #endregion
    
    #region ===== Authorization rule tag =====
    interface IAuthRuleTag
    {
        string Name { get; }
        bool IsNone { get; }
        int Count { get; }

        IQueryExpressionItem Filter();
    }
    #endregion

    #region ===== Authorization definition =====
    /// <summary>
    /// A definition is both an item and a sequence of items. It can hold conditions and nested
    /// definitions, which IsDefinition tells apart, and each item carries its own Junction.
    /// </summary>
    interface IAuthDefinition : IAuthDefinitionItem, IEnumerable<IAuthDefinitionItem>
    {
        IAuthAttribute[] Attributes();
        IAuthCondition NewCondition();
        IAuthDefinition NewDefinition();
        
        AuthDefType Type { get; }
        string TypeDescription { get; }

        void Clear();

        int Count { get; }
        IAuthDefinitionItem this[int index] { get; set; }

        void Add(IAuthDefinitionItem item);
        /// <summary>
        /// Add with a junction, And and Or are the ways to append an item with a chosen
        /// QueryJunction. Plain Add takes none.
        /// </summary>
        void Add(QueryJunction junction, IAuthDefinitionItem item);
        void And(IAuthDefinitionItem item);
        void Or(IAuthDefinitionItem item);

        IAuthDefinition Clone();

        QueryExpression ToElementsFilter();
        /// <summary>
        /// The two overloads differ only in taking an explicit EDMConfig. Both default to
        /// AuthDefCollect.Defined, value 0.
        /// </summary>
        IItemData CollectElements(EDMConfig config, AuthDefCollect collect = AuthDefCollect.Defined);
        IItemData CollectElements(AuthDefCollect collect = AuthDefCollect.Defined);
    }
    #endregion
    
    #region ===== Authorization definition item, parameters, elements =====
    /// <summary>
    /// This is the common base of conditions and definitions. IAuthCondition and IAuthDefinition
    /// each redeclare Clone with a narrower return type.
    /// </summary>
    interface IAuthDefinitionItem
    {
        bool IsDefinition { get; }
        QueryJunction Junction { get; set; }

        IAuthDefinitionItem Clone();

        string ToString(QueryView view);
        IQueryExpressionItem ToElementsFilter();
    }

    /// <summary>
    /// These properties match the arguments given to AuthParams on the *Attr and AuthRecordsColumn
    /// members: name, column, data type, operator array, Description and IsCustom. Many members
    /// pass null for the operator array, and AuthVDCsAttr.VDC passes an empty column.
    /// </summary>
    interface IAuthParams
    {
        string Name { get; }
        string Description { get; }
        string Column { get; }
        Type DataType { get; }
        QueryOperator[] Operators { get; }
        bool IsCustom { get; }
        bool Skip { get; }
    }
    #endregion
    
}
#endregion

#region ===== Exposed base enums implementation =====
namespace ValroVex.EDM
{
    #region ===== AuthUsersType =====
    /// <summary>
    /// All is 0, which is the default that IComEDMConfig.CollectUsers uses.
    /// </summary>
    [ComVisible(true)]
    public enum AuthUsersType
    {
        All = 0,
        Admins,
        Users,
    }
    #endregion

    #region ===== AuthElementsType =====
    enum AuthElementsType
    {
        Users = 0,
        Objects,
    }
    #endregion

    #region ===== Apps definitions =====
    /// <summary>
    /// The only attribute is Modulo, a string allowing just the In operator. An app condition
    /// therefore tests membership in a list of modules.
    /// </summary>
    enum AuthAppsAttr
    {
        [AuthParams("Modulo", typeof(string), new[]
            { QueryOperator.In }
        )]
        Modulo,
    }

    /// <summary>
    /// Bit 0 is Esecuzione and bit 1 is Configurazione, so both together are 3.
    /// </summary>
    [Flags, ComVisible(true)]
    internal enum AuthAppsPerms : uint
    {
        Nessuno = 0,
        [EnumString("Esecuzione applicativo")]
        Esecuzione = 1 << 0,
        [EnumString("Configurazione applicativo")]
        Configurazione = 1 << 1,
    }
    #endregion

    #region ===== Archivi definitions =====
    /// <summary>
    /// Area, Archivio and Tipo give a column and type but pass null operators. Anno, PIva and
    /// CodFisc list their operators explicitly.
    /// </summary>
    enum AuthArchiviAttr
    {
        [AuthParams("Area", "GUID_Area", typeof(Guid), null)]
        Area,
        [AuthParams("Archivio", "SYS_SERIALE", typeof(string), null)]
        Archivio,
        [AuthParams("Tipo", "TIPO_ARCH", typeof(int), null)]
        Tipo,
        /// <summary>
        /// Anno is the only member here with IsCustom = true. It is also the only one offering
        /// Between and NotBetween, where both B and C operands come into play, and the only one
        /// offering the ordering operators.
        /// </summary>
        [AuthParams("Anno", "ANNO", typeof(int), new[]
                {   QueryOperator.Equal, QueryOperator.NotEqual,
                    QueryOperator.IsNullOrEmpty, QueryOperator.IsNotNullOrEmpty,
                    QueryOperator.Between, QueryOperator.NotBetween,
                    QueryOperator.Less, QueryOperator.LessOrEqual,
                    QueryOperator.GreaterOrEqual, QueryOperator.Greater,
                }, IsCustom = true
        )]
        Anno,
        /// <summary>
        /// PIva and CodFisc allow only equality and empty checks, with a Description giving
        /// readable text.
        /// </summary>
        [AuthParams("PIva", "PIVA", typeof(string), new[]
            {   QueryOperator.Equal, QueryOperator.NotEqual,
                QueryOperator.IsNullOrEmpty, QueryOperator.IsNotNullOrEmpty,
            },
            Description = "Partita IVA"
        )]
        PIva,
        [AuthParams("CodFisc", "CODFIS", typeof(string), new[]
            {   QueryOperator.Equal, QueryOperator.NotEqual,
                QueryOperator.IsNullOrEmpty, QueryOperator.IsNotNullOrEmpty,
            },
            Description = "Codice fiscale"
        )]
        CodFisc,
    }

    /// <summary>
    /// Bits 0 to 3 cover archive-level actions and bits 11 to 15 cover document actions; bits 4 to
    /// 10 are not defined. For example, Consultazione with Modifica is 1 + 2 = 3, and
    /// InserimentoDoc is 4096.
    /// </summary>
    [Flags, ComVisible(true)]
    public enum AuthArchiviPerms : uint
    {
        Nessuno = 0,
        [EnumString("Consultazione archivio")]
        Consultazione = 1 << 0,
        [EnumString("Modifica archivio")]
        Modifica = 1 << 1,
        [EnumString("Importazione archivio")]
        Importazione = 1 << 2,
        [EnumString("Esportazione archivio")]
        Esportazione = 1 << 3,
        [EnumString("Eliminazione archivio")]
        Eliminazione = 1 << 11,
        [EnumString("Inserimento documenti")]
        InserimentoDoc = 1 << 12,
        [EnumString("Modifica documenti")]
        ModificaDoc = 1 << 13,
        [EnumString("Eliminazione documenti")]
        EliminazioneDoc = 1 << 14,
        [EnumString("Elaborazione documenti")]
        ElaboraDoc = 1 << 15,
    }
    #endregion

    #region ===== VDCs definitions =====
    /// <summary>
    /// VDC is a Guid attribute with an empty column string.
    /// </summary>
    enum AuthVDCsAttr
    {
        [AuthParams("VDC", "", typeof(Guid), null)]
        VDC,
    }

    /// <summary>
    /// Consultazione is bit 0, Esportazione bit 3 and Eliminazione bit 11, the same positions as in
    /// AuthArchiviPerms. For example, Eliminazione is 2048 in both enums.
    /// </summary>
    [Flags()]
    enum AuthVDCsPerms : uint
    {
        Nessuno = 0,

        [EnumString("Consultazione volume")]
        Consultazione = 1 << 0,

        [EnumString("Esportazione volume")]
        Esportazione = 1 << 3,

        [EnumString("Eliminazione volume")]
        Eliminazione = 1 << 11,
    }
    #endregion

    #region ===== Users definitions =====
    /// <summary>
    /// The column strings carry the table prefixes u. and r., so they work only inside a query that
    /// defines those aliases. Ruolo, Gruppo and Conservazione share r.GUID_Ruolo, so only the enum
    /// member tells them apart.
    /// </summary>
    enum AuthUsersAttr
    {
        [AuthParams("Utente", "u.GUID", typeof(Guid), null)]
        Utente,
        [AuthParams("Ruolo", "r.GUID_Ruolo", typeof(Guid), null)]
        Ruolo,
        [AuthParams("Gruppo", "r.GUID_Ruolo", typeof(Guid), null)]
        Gruppo,
        [AuthParams("Conservazione", "r.GUID_Ruolo", typeof(Guid), null)]
        Conservazione,
    }
    #endregion

    #region ===== Record definitions =====
    /// <summary>
    /// The values are fixed explicitly, from 0x00 to 0x11 (0 to 17) with no gaps, so reordering the
    /// members keeps their numbers. CodiceFiscale maps to the column name Cod_Fiscale. Anno is a
    /// string here, but an int in AuthArchiviAttr.
    /// </summary>
    enum AuthRecordsColumn
    {
        [AuthParams("Cod", typeof(string), null)]
        Cod = 0x00,
        [AuthParams("Cod_R", typeof(string), null)]
        Cod_R = 0x01,
        [AuthParams("Cod_P", typeof(string), null)]
        Cod_P = 0x02,
        [AuthParams("Ditta", typeof(string), null)]
        Ditta = 0x03,
        [AuthParams("Denominazione", typeof(string), null)]
        Denominazione = 0x04,
        [AuthParams("Nome", typeof(string), null)]
        Nome = 0x05,
        [AuthParams("Cognome", typeof(string), null)]
        Cognome = 0x06,
        [AuthParams("IdPaese", typeof(string), null)]
        IdPaese = 0x07,
        [AuthParams("Piva", typeof(string), null)]
        Piva = 0x08,
        [AuthParams("Cod_Fiscale", typeof(string), null)]
        CodiceFiscale = 0x09,
        [AuthParams("Cod_tipo_doc_f", typeof(string), null)]
        Cod_tipo_doc_f = 0x0A,
        [AuthParams("Tipo_doc_f", typeof(string), null)]
        Tipo_doc_f = 0x0B,
        [AuthParams("Anno", typeof(string), null)]
        Anno = 0x0C,
        [AuthParams("PeriodoImposta", typeof(string), null)]
        PeriodoImposta = 0x0D,
        [AuthParams("DataInizio", typeof(DateTime), null)]
        DataInizio = 0x0E,
        [AuthParams("DataFine", typeof(DateTime), null)]
        DataFine = 0x0F,
        [AuthParams("Descrizione", typeof(string), null)]
        Descrizione = 0x10,
        [AuthParams("Data_Doc", typeof(DateTime), null)]
        Data_Doc = 0x11,
    }

    /// <summary>
    /// Unknown is 0 and has no AuthParams. The other members pass angle-bracket names with null
    /// column and type, and their descriptions refer to the user's tax code, VAT number and the
    /// current year.
    /// </summary>
    enum AuthRecordsAttr
    {
        Unknown,
        [AuthParams("<CodFisc>", null, null, Description = "Codice fiscale utente")]
        CodFisc,
        [AuthParams("<PIVA>", null, null, Description = "Partita IVA utente")]
        PIVA,
        [AuthParams("<Anno>", null, null, Description = "Anno corrente")]
        Anno,
    }
    #endregion
    
}
#endregion

#region ===== Exposed base enums implementation =====
namespace ValroVex.EDM
{
    #region ===== IndirizzoRuolo =====
    /// <summary>
    /// Values 0 to 3 are explicit and each member carries a fixed EnumGuid.
    /// IComAnagManager.GetGuidFromInd takes this enum.
    /// </summary>
    [ComVisible(true)]
    public enum IndirizzoRuolo
    {
        [EnumGuid("7cc835a0-cc6e-40e9-a99b-bc1726c88705")]
        Residenza = 0,
        [EnumGuid("d2c12469-ea22-4046-af97-eef2769654e0")]
        SedeLegale = 1,
        [EnumGuid("646f35cb-df0d-4198-acf2-9790e0694dd4")]
        DomicilioFiscale = 2,
        [EnumGuid("ac095713-467e-46cd-a338-c5d680b9c12c")]
        Filiale = 3,
    }
    #endregion
    
    #region ===== License Module =====
    /// <summary>
    /// Values 1 to 19 are explicit and consecutive. LicenseCode runs from 5120 (Quamezo) through
    /// 5122 to 5131 (Master to Firma), with 5140 on DocPortal.
    /// </summary>
    [ComVisible(true)]
    public enum EDMModule
    {
        Default = 0,
        /// <summary>
        /// DocPortal has its own LicenseCode and also names Quamezo as MainModule, so it carries
        /// both a licence of its own and a parent module.
        /// </summary>
        [EDMModule("DocPortal", LicenseCode = 5140, LicenseName = "ARP60", MainModule = Quamezo)]
        DocPortal = 1,
        [EDMModule("Quamezo Plus", LicenseCode = 5120, LicenseName = "ARP01")]
        Quamezo = 2,
        [EDMModule("ArchiConfig", MainModule = Quamezo)]
        Config = 3,
        [EDMModule("ArchiFile", MainModule = Quamezo)]
        File = 4,
        [EDMModule("DocFinder", MainModule = Quamezo)]
        DocFinder = 5,
        [EDMModule("AutoExport", MainModule = Quamezo)]
        AutoExport = 6,

        [EDMModule("ArchiMaster", LicenseCode = 5122, LicenseName = "ARP07", LicModule = 2)]
        Master = 7,
        [EDMModule("ArchiJoin", LicenseCode = 5123, LicenseName = "ARP08", LicModule = 4)]
        Join = 8,
        [EDMModule("ArchiProto", LicenseCode = 5124, LicenseName = "ARP09", LicModule = 3)]
        Proto = 9,
        [EDMModule("ArchiFax", LicenseCode = 5125, LicenseName = "ARP12", LicModule = 6)]
        Fax = 10,
        [EDMModule("ArchiStorico", LicenseCode = 5126, LicenseName = "ARP13", LicModule = 7)]
        Storico = 11,

        [EDMModule("ArchiSpool", LicenseCode = 5127, LicenseName = "ARP20", LicModule = 1)]
        Spool = 12,
        /// <summary>
        /// AutoSpool2 hangs from Spool, not Quamezo, so it depends on the ArchiSpool licence.
        /// </summary>
        [EDMModule("AutoSpool2", MainModule = Spool)]
        AutoSpool2 = 13,

        [EDMModule("ArchiPrint", LicenseCode = 5128, LicenseName = "ARP21", LicModule = 5)]
        Print = 14,
        [EDMModule("ArchiSend", LicenseCode = 5129, LicenseName = "ARP22", LicModule = 8)]
        Send = 15,
        [EDMModule("ArchiScan", LicenseCode = 5130, LicenseName = "ARP30", LicModule = 12)]
        Scan = 16,
        [EDMModule("ArchiFirm@", LicenseCode = 5131, LicenseName = "ARP40", LicModule = 9)]
        Firma = 17,
        /// <summary>
        /// Tel names Firma as its MainModule, the same pattern as AutoSpool2 under Spool, rather
        /// than hanging from Quamezo.
        /// </summary>
        [EDMModule("ArchiTel", MainModule = Firma)]
        Tel = 18,

        [EDMModule("CaptiDoc", MainModule = Quamezo)]
        CaptiDoc = 19,
    }
    #endregion
    
    #region ===== License flags =====
    /// <summary>
    /// SqlExtension is bit 0 and the other flags use bits 8 to 11. For example, Gdpr with
    /// DisableTsid is 256 + 1024 = 1280.
    /// </summary>
    [Flags]
    public enum EdmLicenseFlags : uint
    {
        None = 0,
        SqlExtension = 1 << 0,
        Gdpr = 1 << 8,
        DisableLandingPage = 1 << 9,
        DisableTsid = 1 << 10,
        DisableAlbenixLog = 1 << 11,
    }
    #endregion

    #region ===== AuthLoginFlags =====
    /// <summary>
    /// The flags fall in three groups: bits 0 to 2 (Tsid, Auto, Support), bits 4 to 5 (SetRecent,
    /// SetAuto) and bits 16 to 18 (NavigateTo, Web, TeamPortal).
    /// </summary>
    [ComVisible(true), Flags]
    public enum AuthLoginFlags : uint
    {
        Default = 0,

        Tsid = 1 << 0,
        Auto = 1 << 1,
        Support = 1 << 2,

        SetRecent = 1 << 4,
        SetAuto = 1 << 5,

        NavigateTo = 1 << 16,
        Web = 1 << 17,
        TeamPortal = 1 << 18,
    }
    #endregion
}
#endregion

#region ===== Exposed enums implementation =====
namespace ValroVex.EDM
{
    #region ===== Archivio interop =====
    /// <summary>
    /// Main is 0, meaning neither Sign nor Timestamp is set, so HasFlag(Main) is true for every
    /// value. Sign and Timestamp each list two extensions through repeated EnumString attributes,
    /// and a signed, timestamped file is 3.
    /// </summary>
    [Flags]
    enum ArchivioFileType
    {
        Main,
        [EnumString("p7m")]
        [EnumString("p7s")]
        Sign = 1 << 0,
        [EnumString("tsr")]
        [EnumString("tst")]
        Timestamp = 1 << 1,
    }

    /// <summary>
    /// Getting a file offers Pdf, which ArchivioSetFile does not have.
    /// </summary>
    enum ArchivioGetFile
    {
        File,
        File2,
        Pdf,
    }

    enum ArchivioGetFileLocation
    {
        Auto,
        Local,
        Mastered,
    }

    enum ArchivioSetFile
    {
        File,
        File2,
    }
    #endregion

    #region ===== DbElenco =====
    enum DbQueryTipo
    {
        Undefined,
        UserFilter,
        SQLCompose,
    }
    #endregion

    #region ===== Authorizations =====
    /// <summary>
    /// The values are explicit from 0 to 3, with a display string each. This enum has Users and
    /// VDCs, which AuthType lacks, and its numbering differs from AuthType's.
    /// </summary>
    enum AuthDefType
    {
        [EnumString("Utenti")]
        Users = 0,
        [EnumString("Applicativi")]
        Apps = 1,
        [EnumString("Archivi")]
        Archivi = 2,
        [EnumString("VDC")]
        VDCs = 3,
    }

    /// <summary>
    /// Defined is 0 and is the default in IAuthDefinition.CollectElements.
    /// </summary>
    enum AuthDefCollect
    {
        Defined = 0,
        All,
    }

    enum AuthRecordsAttrFlags
    {
        None = 0,
        Disabled = 1 << 0,
    }

    /// <summary>
    /// The three preferences use bits 0 to 2, so all three together are 7. All is 0xFF (255), which
    /// also sets five bits that no member defines.
    /// </summary>
    [Flags]
    enum AuthUserPrefs
    {
        Culture = 1 << 0,
        UICulture = 1 << 1,
        Theme = 1 << 2,

        All = 0xFF,
    }
    #endregion

    #region ===== Definizioni dell'area degli anagrafici =====
    /// <summary>
    /// Anagrafiche is fixed at 0 and the rest follow as 1, 2 and 3. The EnumString values give the
    /// SYS_ names, and Custom has the placeholder "&lt;custom&gt;".
    /// </summary>
    enum DizionarioType
    {
        [EnumString("SYS_ANAG")]
        Anagrafiche = 0,
        [EnumString("SYS_TIPODOCF")]
        TipoDocF,
        [EnumString("SYS_REGISTRI")]
        Registri,
        [EnumString("<custom>")]
        Custom,
    }

    /// <summary>
    /// A dictionary is IDisposable and wraps a Rowset. Entries are reached by DataRow or by int
    /// index, or selected by column value as one entry or as an array.
    /// </summary>
    interface IDizionario : IDisposable
    {
        Rowset Rowset { get; }
        IDizionarioEntry this[DataRow row] { get; }
        IDizionarioEntry this[int index] { get; }

        bool OpenFiltered();
        TimeSpan Age { get; }

        IDizionarioEntry SelectEntryByColumn(string column, Any value);
        IDizionarioEntry[] SelectEntriesByColumn(string column, Any value);
    }

    public interface IDizionarioEntry
    {
        string[] GetColumnsNames();
        Any GetValue(string name);
        /// <summary>
        /// The typed GetValue takes defValue as the fallback value to return.
        /// </summary>
        T GetValue<T>(string name, T defValue);
    }
    #endregion

    #region ===== EDM product enum =====
    /// <summary>
    /// Unknown is last, with value 2, so default(EDMProduct) is Quamezo and not Unknown.
    /// </summary>
    enum EDMProduct
    {
        [EnumString("Quamezo Plus")]
        Quamezo,
        [EnumString("ArchiReader")]
        ArchiReader,

        Unknown,
    }
    #endregion

    #region ===== AuthException enum =====
    /// <summary>
    /// Codes 0 to 24 are explicit and consecutive, each with an Italian message. Undefined is 24,
    /// so default(AuthExceptionCode) is IsNotLogin and not Undefined.
    /// </summary>
    public enum AuthExceptionCode
    {
        [EnumString("Accesso non effettuato")]
        IsNotLogin = 0,

        [EnumString("L'utente non è stato specificato")]
        UserNotSpecified = 1,
        [EnumString("L'email non è stato specificata")]
        EmailNotSpecified = 2,
        [EnumString("L'utente non è registrato")]
        UserNotFound = 3,

        [EnumString("E' necessario effettuare l'accesso tramite TeamSystem ID")]
        TsidRequired = 4,
        [EnumString("Le credenziali del TeamSystem ID non sono associate a nessun utente")]
        TsidNotFound = 5,
        [EnumString("Le credenziali del TeamSystem ID sono già associate a un altro utente")]
        UsedTsid = 6,
        [EnumString("All'utente sono già associate altre credenziali TeamSystem ID")]
        LinkedUser = 7,
        [EnumString("Le credenziali di supporto tecnico corrispondo all'utente corrente")]
        SameSupportUser = 8,
        [EnumString("Accesso fallito")]
        TsidFailed = 9,
        [EnumString("Accesso fallito: verificare le credenziali")]
        LoginFailed = 10,
        [EnumString("Accesso fallito: verificare la connettività a internet")]
        LoginTimedOut = 11,

        [EnumString("La password è scaduta")]
        PasswordExpired = 12,
        [EnumString("L'utente è sospeso")]
        SuspendedUser = 13,
        [EnumString("L'utente è disattivato")]
        UserNotEnabled = 14,
        [EnumString("L'utente non è un amministratore di sistema")]
        UserNotAdmin = 15,
        [EnumString("L'utente non è abilitato all'accesso Web")]
        UserNotWebEnabled = 16,

        [EnumString("Password precedente errata")]
        WrongOldPassword = 17,
        [EnumString("La password di verifica non corrisponde")]
        PasswordMismatch = 18,
        [EnumString("La password non soddisfa i requisiti richiesti")]
        InvalidPassword = 19,
        [EnumString("La password è uguale a quella precedente")]
        SamePassword = 20,

        [EnumString("L'utente non detiene i permessi richiesti")]
        ForbiddenPermissions = 21,

        [EnumString("Errore remoto")]
        RemoteFault = 22,
        [EnumString("Funzione non ammessa")]
        Forbidden = 23,
        [EnumString("Errore di autenticazione")]
        Undefined = 24,
    }
    #endregion
}
#endregion
