/*
 * Record holding one log entry: its text, its data string, its type, and the source and
 * destination device ids.
 */
using LanviTia.StarterSupportCommon.Enums;

namespace LanviTia.StarterSupportCommon.Models
{
    public record LogMessage
    {
        public string LogMessageData { get; set; }
        public string LogMessageText { get; set; }
        public LogMessageType LogMessageType { get; set; }
        public ushort DestinationDeviceId { get; set; }
        public ushort SourceDeviceId { get; set; }
    }
}
