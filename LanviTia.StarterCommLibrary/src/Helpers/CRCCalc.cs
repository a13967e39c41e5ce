/*
 * The standard CRC-32 (reflected polynomial 0xEDB88320). It continues from the crc it is given, so
 * 0 starts it and blocks chained one after another give the same value as one pass.
 */
namespace LanviTia.StarterCommLibrary.Helpers
{
    public static class CRCCalc
    {
        public static uint GetCRC32(byte[] data, uint crc, uint length)
        {
            crc = ~crc;
            for (uint i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            return ~crc;
        }
    }
}
