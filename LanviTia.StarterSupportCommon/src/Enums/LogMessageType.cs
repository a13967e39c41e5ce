/*
 * Log entry kinds: input, output, error, warning, message or debug, with None first.
 */
namespace LanviTia.StarterSupportCommon.Enums
{
    public enum LogMessageType
    {
        None,

        Input,

        Output,

        Error,

        Warning,

        Message,

        Debug
    }
}
