/*
 * A parsed S19 firmware image as the service hands it out: its end and packet figures, its
 * packets, its CRCs and a byte sequence that does not stand in the image.
 */
namespace LanviTia.StarterCommLibrary.Interfaces
{
    public interface IS19Parser
    {
        uint EndOfData { get; }
        int PacketCount { get; }
        int PacketSize { get; set; }
        uint GetCombinedCRC();
        byte[] GetPacket(int index);
        byte[] GetPacketAddAddress(int addr);
        byte[] GetSafeRandomSequence(int numberOfBytes);
        uint GetTotalCRC();
    }
}
