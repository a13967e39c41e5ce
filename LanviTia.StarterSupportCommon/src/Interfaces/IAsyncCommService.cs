/*
 * Contract for a disposable asynchronous communication service. It opens and closes, writes
 * packets, and awaits a response matching a command byte, with a default timeout of 250. Command
 * bytes can be registered with a log type or unregistered, and window and script loggers can be
 * attached.
 */
using LanviTia.StarterSupportCommon.Enums;
using LanviTia.StarterSupportCommon.Models;

using System;
using System.Threading.Tasks;

namespace LanviTia.StarterSupportCommon.Interfaces
{
    public interface IAsyncCommService : IDisposable
    {
        Task<IDataPacket> WaitForCorrectResponse(byte correctCommand, int timeout = 250);
        Task WritePayloadAsync(IDataPacket packet);
        bool Open();
        void Close();
        void RegisterAsyncCommand(byte b, LogMessageType type);
        void UnregisterAsyncCommand(byte b);
        void RegisterWindowLogger(Func<LogMessage, Task> windowLogger);
        void RegisterScriptLogger(Action<string, int> logger);
    }
}
