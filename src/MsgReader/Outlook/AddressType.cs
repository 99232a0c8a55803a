/*
 * Eight address kinds numbered 0–7, with NoType at 0 as the default value.
 */
namespace MsgReader.Outlook
{
    internal enum AddressType
    {
        NoType = 0,
        X500Dn = 1,
        MsMail = 2,
        Smtp = 3,
        Fax = 4,
        ProfessionalOfficeSystem = 5,
        PersonalDistributionList1 = 6,
        PersonalDistributionList2 = 7
    }
}
