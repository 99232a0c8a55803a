/*
 * Seven display kinds numbered 0–6; MessagingUser, at 0, is the default value.
 */
namespace MsgReader.Outlook
{
    internal enum DisplayType
    {
        MessagingUser = 0,
        DistributionList = 1,
        Forum = 2,
        AutomatedAgent = 3,
        AddressBook = 4,
        PrivateDistributionList = 5,
        RemoteAddressBook = 6
    }
}
