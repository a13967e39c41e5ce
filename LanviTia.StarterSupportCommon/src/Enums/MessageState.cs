/*
 * Message states: error, success or question, with None as the zero default.
 */
namespace LanviTia.StarterSupportCommon.Enums
{
    public enum MessageState
    {
        None,

        Error,

        Success,

        Question
    }
}
