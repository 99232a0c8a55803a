/*
 * Lists Windows shell locations as one internal enum, with no logic of its own. Each member is
 * tagged with one EnumGuid identifier and with zero, one or two EnumValue links to ShellItemIDs
 * members. Attribute data can only be reached through reflection, so these tags take effect only
 * where code reads them. Member values are implicit and follow declaration order, so a member's
 * position matters as much as its attributes.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Forms;

namespace ValroVex.OS
{
    #region ENUMS



    /// <summary>
    /// Values are not assigned explicitly, so they count up from 0 in declaration order:
    /// NetworkFolder is 0, ComputerFolder 1, SyncManagerFolder 5 and Desktop 12. Inserting,
    /// removing or moving a member renumbers every member after it, which changes any value that
    /// has been stored or cast to an integer, so new members belong at the end. Keep each EnumGuid
    /// distinct, because two members sharing one could not be told apart by it.
    /// </summary>
    internal enum ShellItems
    {
        /// <summary>
        /// Each member carries exactly one EnumGuid, but EnumValue may repeat. Here both Network
        /// and ComputersNearMe point at this single member, so the link from ShellItemIDs is
        /// many-to-one, and going from this member back to one ShellItemIDs value means choosing
        /// between the two.
        /// </summary>
        [EnumGuid(3523997380u, 23720, 18693, 174, 59, 191, 37, 30, 160, 155, 83)]
        [EnumValue(ShellItemIDs.Network)]
        [EnumValue(ShellItemIDs.ComputersNearMe)]
        NetworkFolder,

        /// <summary>
        /// The linked name need not match the member name: ComputerFolder links to Drives, so
        /// matching the two enums by member name as strings would miss this pair, and only the
        /// attribute ties them together.
        /// </summary>
        [EnumGuid(180388732u, 48120, 17706, 133, 13, 121, 208, 142, 102, 124, 167)]
        [EnumValue(ShellItemIDs.Drives)]
        ComputerFolder,

        [EnumGuid(1302296692, 19980, 18692, 150, 123, 64, 176, 210, 12, 62, 75)]
        [EnumValue(ShellItemIDs.Internet)]
        InternetFolder,

        /// <summary>
        /// ControlPanelFolder links to Controls, another pair whose names differ.
        /// </summary>
        [EnumGuid(2192001771u, 44724, 18012, 160, 20, 208, 151, 238, 52, 109, 99)]
        [EnumValue(ShellItemIDs.Controls)]
        ControlPanelFolder,

        [EnumGuid(1996246573u, 54957, 17689, 166, 99, 55, 189, 86, 6, 129, 133)]
        [EnumValue(ShellItemIDs.Printers)]
        PrintersFolder,

        /// <summary>
        /// A member with no EnumValue, as with the four sync and conflict members starting here,
        /// has no ShellItemIDs counterpart and is identified only by its EnumGuid.
        /// </summary>
        [EnumGuid(1130793976u, 49486, 18866, 151, 201, 116, 119, 132, 215, 132, 183)]
        SyncManagerFolder,

        [EnumGuid(253837624u, 45523, 19088, 187, 169, 39, 203, 192, 197, 56, 154)]
        SyncSetupFolder,

        [EnumGuid(1275001669, 13437, 16390, 165, 190, 172, 12, 176, 86, 113, 146)]
        ConflictFolder,

        [EnumGuid(681220675u, 48708, 16471, 164, 27, 88, 122, 118, 215, 231, 249)]
        SyncResultsFolder,

        /// <summary>
        /// RecycleBinFolder links to BitBucket, another case where the two names share nothing.
        /// </summary>
        [EnumGuid(3075686470u, 16075, 19480, 190, 78, 100, 205, 76, 183, 214, 172)]
        [EnumValue(ShellItemIDs.BitBucket)]
        RecycleBinFolder,

        [EnumGuid(1863113003, 11927, 17873, 136, 255, 176, 209, 134, 184, 222, 221)]
        [EnumValue(ShellItemIDs.Connections)]
        ConnectionsFolder,

        [EnumGuid(4246899895u, 44561, 19171, 134, 76, 22, 243, 145, 10, 184, 254)]
        [EnumValue(ShellItemIDs.Fonts)]
        Fonts,

        /// <summary>
        /// Desktop takes both Desktop and DesktopDirectory, folding two ShellItemIDs values into
        /// one member in the same way as NetworkFolder.
        /// </summary>
        [EnumGuid(3032468538u, 56108, 16972, 176, 41, 127, 233, 154, 135, 198, 65)]
        [EnumValue(ShellItemIDs.Desktop)]
        [EnumValue(ShellItemIDs.DesktopDirectory)]
        Desktop,

        /// <summary>
        /// Startup likewise takes both Startup and AltStartup.
        /// </summary>
        [EnumGuid(3111985339u, 62570, 19607, 186, 16, 94, 54, 8, 67, 8, 84)]
        [EnumValue(ShellItemIDs.Startup)]
        [EnumValue(ShellItemIDs.AltStartup)]
        Startup,

        [EnumGuid(2810142071u, 11819, 17603, 166, 162, 171, 166, 1, 5, 74, 81)]
        [EnumValue(ShellItemIDs.Programs)]
        Programs,

        [EnumGuid(1650152387u, 43848, 20161, 186, 31, 161, 239, 65, 70, 252, 25)]
        [EnumValue(ShellItemIDs.StartMenu)]
        StartMenu,

        [EnumGuid(2924527745u, 60370, 17290, 134, 85, 138, 9, 46, 52, 152, 122)]
        [EnumValue(ShellItemIDs.Recent)]
        Recent,

        [EnumGuid(2307064684u, 10176, 16459, 143, 8, 16, 45, 16, 220, 253, 116)]
        [EnumValue(ShellItemIDs.SendTo)]
        SendTo,

        /// <summary>
        /// Documents gathers MyDocuments and Personal, and its own name matches neither of them.
        /// </summary>
        [EnumGuid(4258503376u, 9103, 18095, 173, 180, 108, 133, 72, 3, 105, 199)]
        [EnumValue(ShellItemIDs.MyDocuments)]
        [EnumValue(ShellItemIDs.Personal)]
        Documents,

        /// <summary>
        /// Favorites takes both Favorites and CommonFavorites, while most other Common values, such
        /// as CommonStartMenu below, get a member of their own.
        /// </summary>
        [EnumGuid(393738081, 26797, 19850, 135, 189, 48, 183, 89, 250, 51, 221)]
        [EnumValue(ShellItemIDs.Favorites)]
        [EnumValue(ShellItemIDs.CommonFavorites)]
        Favorites,

        [EnumGuid(3316367187u, 57727, 16673, 137, 0, 134, 98, 111, 194, 201, 115)]
        [EnumValue(ShellItemIDs.NetHood)]
        NetHood,

        [EnumGuid(2457124237u, 53201, 16835, 179, 94, 177, 63, 85, 167, 88, 244)]
        [EnumValue(ShellItemIDs.PrintHood)]
        PrintHood,

        [EnumGuid(2788332520u, 26190, 18651, 160, 121, 223, 117, 158, 5, 9, 247)]
        [EnumValue(ShellItemIDs.Templates)]
        Templates,

        /// <summary>
        /// Pairs CommonStartup with CommonAltStartup, mirroring the Startup member above.
        /// </summary>
        [EnumGuid(2191911477u, 55757, 18373, 150, 41, 225, 93, 47, 113, 78, 110)]
        [EnumValue(ShellItemIDs.CommonStartup)]
        [EnumValue(ShellItemIDs.CommonAltStartup)]
        CommonStartup,

        [EnumGuid(20567118, 27390, 18930, 134, 144, 61, 175, 202, 230, 255, 184)]
        [EnumValue(ShellItemIDs.CommonPrograms)]
        CommonPrograms,

        [EnumGuid(2752599833u, 54830, 18717, 170, 124, 231, 75, 139, 227, 176, 103)]
        [EnumValue(ShellItemIDs.CommonStartMenu)]
        CommonStartMenu,

        /// <summary>
        /// Several members from here on use Public or ProgramData names for Common values.
        /// PublicDesktop links to CommonDesktopDirectory, and ProgramData links to CommonAppData.
        /// </summary>
        [EnumGuid(3299488781u, 61967, 18531, 175, 239, 248, 126, 242, 230, 186, 37)]
        [EnumValue(ShellItemIDs.CommonDesktopDirectory)]
        PublicDesktop,

        [EnumGuid(1655397762u, 64961, 19907, 169, 221, 7, 13, 29, 73, 93, 151)]
        [EnumValue(ShellItemIDs.CommonAppData)]
        ProgramData,

        [EnumGuid(3108124647u, 22444, 17223, 145, 81, 176, 140, 108, 50, 209, 247)]
        [EnumValue(ShellItemIDs.CommonTemplates)]
        CommonTemplates,

        [EnumGuid(3980928175u, 56548, 17832, 129, 226, 252, 121, 101, 8, 54, 52)]
        [EnumValue(ShellItemIDs.CommonDocuments)]
        PublicDocuments,

        /// <summary>
        /// RoamingAppData links to AppData, whereas LocalAppData just below keeps the matching
        /// name.
        /// </summary>
        [EnumGuid(1052149211, 26105, 19702, 160, 58, 227, 239, 101, 114, 159, 61)]
        [EnumValue(ShellItemIDs.AppData)]
        RoamingAppData,

        [EnumGuid(4055050117u, 28602, 20431, 157, 85, 123, 142, 127, 21, 112, 145)]
        [EnumValue(ShellItemIDs.LocalAppData)]
        LocalAppData,

        /// <summary>
        /// Of the three application data members, this is the only one without an EnumValue, so it
        /// has no ShellItemIDs counterpart.
        /// </summary>
        [EnumGuid(2770379172u, 6016, 20470, 189, 24, 22, 115, 67, 197, 175, 22)]
        LocalAppDataLow,

        [EnumGuid(891585000, 13246, 16977, 186, 133, 96, 7, 202, 237, 207, 157)]
        [EnumValue(ShellItemIDs.InternetCache)]
        InternetCache,

        [EnumGuid(722433629u, 49385, 16753, 144, 142, 8, 166, 17, 184, 79, 246)]
        [EnumValue(ShellItemIDs.Cookies)]
        Cookies,

        [EnumGuid(3655109179u, 46980, 17198, 167, 129, 90, 17, 48, 167, 89, 99)]
        [EnumValue(ShellItemIDs.History)]
        History,

        [EnumGuid(448876151, 743, 20061, 183, 68, 46, 177, 174, 81, 152, 183)]
        [EnumValue(ShellItemIDs.System)]
        System,

        /// <summary>
        /// System and SystemX86 are separate members, each with its own identifier and its own
        /// link.
        /// </summary>
        [EnumGuid(3595710896u, 45809, 18519, 164, 206, 168, 231, 198, 234, 125, 39)]
        [EnumValue(ShellItemIDs.SystemX86)]
        SystemX86,

        [EnumGuid(4086035460u, 7491, 17138, 147, 5, 103, 222, 11, 40, 252, 35)]
        [EnumValue(ShellItemIDs.Windows)]
        Windows,

        [EnumGuid(1584170383, 3618, 18272, 154, 254, 234, 51, 23, 182, 113, 115)]
        [EnumValue(ShellItemIDs.Profile)]
        Profile,

        /// <summary>
        /// Pictures, Music and Videos link to MyPictures, MyMusic and MyVideo, so their names
        /// differ from the linked names.
        /// </summary>
        [EnumGuid(870482224, 19998, 18038, 131, 90, 152, 57, 92, 59, 195, 187)]
        [EnumValue(ShellItemIDs.MyPictures)]
        Pictures,

        /// <summary>
        /// ProgramFilesX86 and ProgramFilesCommonX86 carry links, but the two X64 members below
        /// carry none. The plain ProgramFiles and ProgramFilesCommon members link again.
        /// </summary>
        [EnumGuid(2086289647u, 41211, 19452, 135, 74, 192, 242, 224, 185, 250, 142)]
        [EnumValue(ShellItemIDs.ProgramFilesX86)]
        ProgramFilesX86,

        [EnumGuid(3734457636u, 55750, 19774, 191, 145, 244, 69, 81, 32, 185, 23)]
        [EnumValue(ShellItemIDs.ProgramFilesCommonX86)]
        ProgramFilesCommonX86,

        [EnumGuid(1837142903, 27376, 17483, 137, 87, 163, 119, 63, 2, 32, 14)]
        ProgramFilesX64,

        [EnumGuid(1667618215, 3853, 17893, 135, 246, 13, 165, 107, 106, 79, 125)]
        ProgramFilesCommonX64,

        [EnumGuid(2422105014u, 49599, 18766, 178, 156, 101, 183, 50, 211, 210, 26)]
        [EnumValue(ShellItemIDs.ProgramFiles)]
        ProgramFiles,

        [EnumGuid(4159827205u, 40813, 18338, 170, 174, 41, 211, 23, 198, 240, 102)]
        [EnumValue(ShellItemIDs.ProgramFilesCommon)]
        ProgramFilesCommon,

        /// <summary>
        /// UserProgramFiles and UserProgramFilesCommon carry only an identifier.
        /// </summary>
        [EnumGuid(1557638882, 8729, 19047, 184, 93, 108, 156, 225, 86, 96, 203)]
        UserProgramFiles,

        [EnumGuid(3166515287u, 51804, 17954, 180, 45, 188, 86, 219, 10, 229, 22)]
        UserProgramFilesCommon,

        [EnumGuid(1917776240u, 42029, 20463, 159, 38, 182, 14, 132, 111, 186, 79)]
        [EnumValue(ShellItemIDs.AdminTools)]
        AdminTools,

        [EnumGuid(3493351037u, 47811, 18327, 143, 20, 203, 162, 41, 179, 146, 181)]
        [EnumValue(ShellItemIDs.CommonAdminTools)]
        CommonAdminTools,

        [EnumGuid(1272501617, 27929, 18643, 190, 151, 66, 34, 32, 8, 14, 67)]
        [EnumValue(ShellItemIDs.MyMusic)]
        Music,

        [EnumGuid(412654365u, 39349, 17755, 132, 28, 171, 124, 116, 228, 221, 252)]
        [EnumValue(ShellItemIDs.MyVideo)]
        Videos,

        /// <summary>
        /// Ringtones and PublicRingtones have no link, unlike the picture, music and video members
        /// beside them.
        /// </summary>
        [EnumGuid(3362784331u, 62622, 16678, 169, 195, 181, 42, 31, 244, 17, 232)]
        Ringtones,

        /// <summary>
        /// The Public picture, music and video members link to CommonPictures, CommonMusic and
        /// CommonVideo.
        /// </summary>
        [EnumGuid(3068918662u, 26887, 16700, 154, 247, 79, 194, 171, 240, 124, 197)]
        [EnumValue(ShellItemIDs.CommonPictures)]
        PublicPictures,

        [EnumGuid(840235701u, 38743, 17048, 187, 97, 146, 169, 222, 170, 68, 255)]
        [EnumValue(ShellItemIDs.CommonMusic)]
        PublicMusic,

        [EnumGuid(603985978, 24965, 18939, 162, 216, 74, 57, 42, 96, 43, 163)]
        [EnumValue(ShellItemIDs.CommonVideo)]
        PublicVideos,

        [EnumGuid(3847596896u, 5435, 19735, 159, 4, 165, 254, 153, 252, 21, 236)]
        PublicRingtones,

        /// <summary>
        /// ResourceDir links to Resources, and LocalizedResourcesDir links to ResourcesLocalized.
        /// </summary>
        [EnumGuid(2328955953u, 10971, 17046, 168, 247, 228, 112, 18, 50, 201, 114)]
        [EnumValue(ShellItemIDs.Resources)]
        ResourceDir,

        [EnumGuid(704657246, 8780, 18910, 184, 209, 68, 13, 247, 239, 61, 220)]
        [EnumValue(ShellItemIDs.ResourcesLocalized)]
        LocalizedResourcesDir,

        [EnumGuid(3250250448u, 4319, 17204, 190, 221, 122, 162, 11, 34, 122, 157)]
        [EnumValue(ShellItemIDs.CommonOEMLinks)]
        CommonOEMLinks,

        /// <summary>
        /// CDBurning links to CDBurnArea. UserProfiles, below it, links to Profiles, so Profile and
        /// UserProfiles point at different ShellItemIDs values.
        /// </summary>
        [EnumGuid(2656217872u, 63501, 18911, 172, 184, 67, 48, 245, 104, 120, 85)]
        [EnumValue(ShellItemIDs.CDBurnArea)]
        CDBurning,

        [EnumGuid(123916914u, 50442, 19376, 163, 130, 105, 125, 205, 114, 155, 128)]
        [EnumValue(ShellItemIDs.Profiles)]
        UserProfiles,

        /// <summary>
        /// From Playlists to the end of the enum, every member has only an EnumGuid and none
        /// carries an EnumValue.
        /// </summary>
        [EnumGuid(3734159815u, 33663, 20329, 163, 187, 134, 230, 49, 32, 74, 35)]
        Playlists,

        [EnumGuid(365586867, 12526, 18881, 172, 225, 107, 94, 195, 114, 175, 181)]
        SamplePlaylists,

        [EnumGuid(2991638120u, 62845, 20193, 166, 60, 41, 14, 231, 209, 170, 31)]
        SampleMusic,

        [EnumGuid(3297772864u, 9081, 19573, 132, 75, 100, 230, 250, 248, 113, 107)]
        SamplePictures,

        [EnumGuid(2241768852u, 11909, 18605, 167, 26, 9, 105, 203, 86, 166, 205)]
        SampleVideos,

        [EnumGuid(1775423376u, 64563, 20407, 154, 12, 235, 176, 240, 252, 180, 60)]
        PhotoAlbums,

        [EnumGuid(3755964066u, 51242, 19811, 144, 106, 86, 68, 172, 69, 115, 133)]
        Public,

        [EnumGuid(3748816556u, 37492, 18535, 141, 85, 59, 214, 97, 222, 135, 45)]
        ChangeRemovePrograms,

        [EnumGuid(2735066777u, 62759, 18731, 139, 26, 126, 118, 250, 152, 214, 228)]
        AppUpdates,

        [EnumGuid(3730954609u, 24252, 20226, 163, 169, 108, 130, 137, 94, 92, 4)]
        AddNewPrograms,

        [EnumGuid(927851152, 4671, 17765, 145, 100, 57, 196, 146, 94, 70, 123)]
        Downloads,

        [EnumGuid(1029983387, 8120, 20272, 155, 69, 246, 112, 35, 95, 121, 192)]
        PublicDownloads,

        [EnumGuid(2099067396u, 57019, 16661, 149, 207, 47, 41, 218, 41, 32, 218)]
        SavedSearches,

        [EnumGuid(1386541089, 31605, 18601, 159, 107, 75, 135, 162, 16, 188, 143)]
        QuickLaunch,

        [EnumGuid(1450723412u, 50891, 17963, 129, 105, 136, 227, 80, 172, 184, 130)]
        Contacts,

        [EnumGuid(2807903790u, 20732, 20407, 172, 44, 168, 190, 170, 49, 68, 147)]
        SidebarParts,

        [EnumGuid(2067361364u, 40645, 17152, 190, 10, 36, 130, 235, 174, 26, 38)]
        SidebarDefaultParts,

        [EnumGuid(3737068854u, 57768, 19545, 182, 162, 65, 69, 134, 71, 106, 234)]
        PublicGameTasks,

        [EnumGuid(89108065, 19928, 18311, 128, 182, 9, 2, 32, 196, 183, 0)]
        GameTasks,

        [EnumGuid(1281110783u, 48029, 17328, 181, 180, 45, 114, 229, 78, 170, 164)]
        SavedGames,

        [EnumGuid(3401919514u, 46397, 20188, 146, 215, 107, 46, 138, 193, 148, 52)]
        Games,

        /// <summary>
        /// SEARCH_MAPI and SEARCH_CSC are the only members written in upper case with underscores,
        /// and ToString or any other name-based formatting returns them in that form.
        /// </summary>
        [EnumGuid(2565606936u, 8344, 19780, 134, 68, 102, 151, 147, 21, 162, 129)]
        SEARCH_MAPI,

        [EnumGuid(3996312646u, 12746, 19130, 129, 79, 165, 235, 210, 253, 109, 94)]
        SEARCH_CSC,

        [EnumGuid(3216627168u, 50857, 16460, 178, 178, 174, 109, 182, 175, 73, 104)]
        Links,

        [EnumGuid(4090367868u, 18689, 19148, 134, 72, 213, 212, 75, 4, 239, 143)]
        UsersFiles,

        [EnumGuid(2734838877u, 57087, 17995, 171, 232, 97, 200, 100, 141, 147, 155)]
        UsersLibraries,

        [EnumGuid(419641297u, 47306, 16673, 166, 57, 109, 71, 45, 22, 151, 42)]
        SearchHome,

        [EnumGuid(741785770, 22546, 19335, 191, 208, 76, 208, 223, 177, 155, 57)]
        OriginalImages,

        /// <summary>
        /// The library members that follow have identifiers but no ShellItemIDs link, like the rest
        /// of this tail.
        /// </summary>
        [EnumGuid(2064494973u, 40146, 19091, 151, 51, 70, 204, 137, 2, 46, 124)]
        DocumentsLibrary,

        [EnumGuid(554871562u, 51306, 20478, 163, 104, 13, 233, 110, 71, 1, 46)]
        MusicLibrary,

        [EnumGuid(2844831391u, 41019, 20096, 148, 188, 153, 18, 215, 80, 65, 4)]
        PicturesLibrary,

        [EnumGuid(1226740271, 22083, 19188, 167, 235, 78, 122, 19, 141, 129, 116)]
        VideosLibrary,

        [EnumGuid(443538338u, 62509, 17240, 167, 152, 183, 77, 116, 89, 38, 197)]
        RecordedTVLibrary,

        [EnumGuid(1381141099u, 47587, 19165, 182, 13, 88, 140, 45, 186, 132, 45)]
        HomeGroup,

        [EnumGuid(2608117411u, 3581, 20241, 158, 120, 95, 120, 0, 242, 231, 114)]
        HomeGroupCurrentUser,

        [EnumGuid(1558488553u, 58603, 18333, 184, 159, 19, 12, 2, 136, 97, 85)]
        DeviceMetadataStore,

        [EnumGuid(457090524u, 46471, 18310, 180, 239, 189, 29, 195, 50, 174, 174)]
        Libraries,

        [EnumGuid(1222309899u, 59087, 20302, 184, 0, 14, 105, 216, 78, 227, 132)]
        PublicLibraries,

        [EnumGuid(2654573995u, 8092, 20243, 184, 39, 72, 178, 75, 108, 113, 116)]
        UserPinned,

        [EnumGuid(3165988207u, 31222, 19694, 183, 37, 220, 52, 228, 2, 253, 70)]
        ImplicitAppShortcuts,

        [EnumGuid(9216177, 21940, 19542, 184, 168, 77, 228, 178, 153, 211, 190)]
        AccountPictures,

        [EnumGuid(75673452, 2289, 19508, 140, 144, 225, 126, 201, 139, 30, 23)]
        PublicUserTiles,

        [EnumGuid(512184461u, 35266, 17136, 138, 126, 100, 90, 15, 80, 202, 88)]
        AppsFolder,

        [EnumGuid(2744223617u, 58866, 18576, 179, 217, 167, 229, 67, 50, 50, 140)]
        ApplicationShortcuts,

        [EnumGuid(12385370u, 60820, 20040, 150, 161, 63, 98, 23, 242, 25, 144)]
        RoamingTiles,

        [EnumGuid(2863191461u, 61910, 16985, 186, 168, 120, 231, 239, 96, 131, 94)]
        RoamedTileImages,

        [EnumGuid(3082739329u, 57236, 18050, 167, 216, 87, 165, 38, 32, 184, 111)]
        Screenshots,

        [EnumGuid(2875177083u, 31970, 20355, 145, 93, 85, 8, 70, 201, 83, 123)]
        CameraRoll,

        [EnumGuid(2771106374u, 59873, 17247, 179, 217, 40, 218, 166, 72, 192, 246)]
        SkyDrive,

        [EnumGuid(618176036, 12057, 17716, 157, 222, 106, 102, 113, 251, 184, 254)]
        SkyDriveDocuments,

        [EnumGuid(865540533u, 35911, 18580, 148, 194, 216, 247, 122, 221, 68, 166)]
        SkyDrivePictures,

        [EnumGuid(3287434654u, 32982, 17884, 191, 239, 31, 118, 159, 43, 231, 48)]
        SkyDriveMusic,

        [EnumGuid(1987995665, 18891, 17011, 135, 194, 32, 243, 85, 225, 8, 91)]
        SkyDriveCameraRoll,

        [EnumGuid(223100342, 931, 17967, 160, 230, 8, 146, 76, 65, 181, 212)]
        SearchHistory,

        /// <summary>
        /// SearchTemplates is the last member, and the trailing comma after it is legal. A member
        /// added after it takes the next value without renumbering anything.
        /// </summary>
        [EnumGuid(2120444926u, 57257, 19806, 180, 86, 215, 179, 152, 81, 216, 169)]
        SearchTemplates,
    }
    #endregion
}
