/*
 * Lists five transfer encodings with explicit values 0 through 4.
 */
namespace MsgReader.Mime.Header
{
    internal enum ContentTransferEncoding
    {
        SevenBit = 0,
        EightBit = 1,
        QuotedPrintable = 2,
        Base64 = 3,
        Binary = 4
    }
}
