/*
 * Models a packet of destination, source and payload bytes and frames it for sending.
 * GetCompletePacket builds a fresh frame on every call: a start byte, the payload length, an 8-bit
 * checksum, then destination, source and payload. ToString, which the debugger display reuses,
 * shows source->destination and the payload in hex. Clone copies the payload into a new packet.
 */
using LanviTia.StarterSupportCommon.Interfaces;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace LanviTia.StarterSupportCommon.Models
{
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    public class DstSrcDataPacket : IDataPacket, ICloneable
    {
        public const byte StartOfPacket = 0xFF;

        public DstSrcDataPacket()
        {
            Payload = new List<byte>();
        }

        public DstSrcDataPacket(byte destination, byte source, IList<byte> data)
        {
            Source = source;
            Destination = destination;
            // ToList copies the caller's bytes, so later changes to that list do not reach this
            // packet.
            Payload = data.ToList();
        }

        public IList<byte> Payload { get; }
        public byte Destination { get; set; }
        public byte Source { get; set; }

        public byte[] GetCompletePacket() => Packetize(Destination, Source, Payload.ToArray());

        public override string ToString()
        {
            var sBuilder = new StringBuilder();
            foreach (var b in Payload)
            {
                sBuilder.Append($"{b:X2} ");
            }

            return $"{Source:X2}->{Destination:X2}: [{sBuilder.ToString().Trim()}]";
        }

        public object Clone()
        {
            var cloneBytes = new byte[Payload.Count];
            Array.Copy(Payload.ToArray(), 0, cloneBytes, 0, cloneBytes.Length);

            return new DstSrcDataPacket(Destination, Source, cloneBytes);
        }

        #region private methods

        private static byte[] Packetize(byte dst, byte src, byte[] data)
        {
            // The length is cast to byte, so it is only the true count for payloads of at most 255
            // bytes.
            var packet = new List<byte> { StartOfPacket, (byte)data.Length }; //template + dataSize
            // The checksum keeps the low 8 bits of dst + src + every payload byte. For example,
            // dst 0x80, src 0x90 and data {0x70} sum to 0x180, giving 0x80.
            packet.Add((byte)(dst + src + data.Sum(b => b))); //checksum
            packet.Add(dst);
            packet.Add(src);
            packet.AddRange(data); //data

            return packet.ToArray();
        }

        private string GetDebuggerDisplay() => ToString();

        #endregion
    }
}
