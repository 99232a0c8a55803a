/*
 * Like the answer-only visitor, but each visit also takes a question; TQuestion is contravariant
 * and TAnswer covariant.
 */
namespace MsgReader.Mime.Traverse
{
    internal interface IQuestionAnswerMessageTraverser<in TQuestion, out TAnswer>
    {
        TAnswer VisitMessage(Message message, TQuestion question);

        TAnswer VisitMessagePart(MessagePart messagePart, TQuestion question);
    }
}
