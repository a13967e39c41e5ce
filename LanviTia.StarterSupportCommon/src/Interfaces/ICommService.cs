/*
 * Contract for a disposable synchronous communication service built on DstSrcDataPacket: open,
 * close, write, and read, count or discard pending messages.
 */
using LanviTia.StarterSupportCommon.Models;

using System;

namespace LanviTia.StarterSupportCommon.Interfaces
{
    public interface ICommService : IDisposable
    {
        void WritePayload(DstSrcDataPacket packet);
        bool Open();
        void Close();
        DstSrcDataPacket GetNextMessage();
        int GetPendingMessageCount();
        void DiscardPendingMessages();
    }
}
