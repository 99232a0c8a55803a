/*
 * Values run 0–6, then jump to 256–258 and 512, so casts from raw integers must keep these exact
 * numbers.
 */
namespace MsgReader.Outlook
{
    internal enum AddressBookEntryIdType
    {
        LocalMailUser = 0,
        DistributionList = 1,
        BulletinBoardOrPublicFolder = 2,
        AutomatedMailBox = 3,
        OrganizationalMailBox = 4,
        PrivateDistributionList = 5,
        RemoteMailUser = 6,
        Container = 256,
        Template = 257,
        OneOffUser = 258,
        Search = 512
    }
}
