/*
 * Visitor over Message and MessagePart; the out modifier makes TAnswer covariant.
 */
namespace MsgReader.Mime.Traverse
{
    internal interface IAnswerMessageTraverser<out TAnswer>
    {
        TAnswer VisitMessage(Message message);

        TAnswer VisitMessagePart(MessagePart messagePart);
    }
}
