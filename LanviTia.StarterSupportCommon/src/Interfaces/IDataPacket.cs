/*
 * Read-only view of a packet: its payload bytes plus destination and source bytes.
 */
using System.Collections.Generic;

namespace LanviTia.StarterSupportCommon.Interfaces
{
    public interface IDataPacket
    {
        IList<byte> Payload { get; }
        byte Destination { get; }
        byte Source { get; }
    }
}
