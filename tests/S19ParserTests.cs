/*
 * Tests the S19 parser of StarterCommLibrary: parsing records into the image, reading it in
 * packets, its CRCs and a safe random sequence. Each test writes its own S19 lines to a temp file.
 */
using LanviTia.StarterCommLibrary.Interfaces;
using LanviTia.StarterCommLibrary.Services;
using LanviTia.StarterSupportCommon.Helpers;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace LanviTia.Starter.Tests
{
    /// <summary>
    /// Tests S19ParserService and S19Parser through S19 files written to temp files. Record builds
    /// a record line with its count and checksum, WriteS19 saves the lines, and Parse passes the
    /// file to the service with a filler byte and an alignment. The tests cover where S1, S2 and S3
    /// data land, how EndOfData rounds up, the 128-byte default packet size, the address range
    /// check, the CRC-32 results and GetSafeRandomSequence avoiding bytes found in the image.
    /// </summary>
    public class S19ParserTests
    {
        private const string HeaderRecord = "S00600004844521B";
        private const string EndRecord = "S9030000FC";

        [Fact]
        public void GetParserForFile_PlacesS1S2AndS3Data_SkipsOtherRecords_AndAlignsTheEnd()
        {
            // The highest record comes first, and a blank line stands between the records.
            var parser = Parse(0x00, 0x100,
                HeaderRecord,
                Record("S3", 0x00020030, 0x05, 0x06),
                "",
                Record("S1", 0x0010, 0x01, 0x02),
                Record("S2", 0x010020, 0x03, 0x04),
                EndRecord);

            // The highest data byte is at 0x20031 (two S3 bytes from 0x20030), and the next
            // multiple of the 0x100 alignment is 0x20100.
            Assert.Equal(0x20100u, parser.EndOfData);
            // With the default 128-byte packets, 0x20100 / 128 gives 1026 packets.
            Assert.Equal(0x20100 / 128, parser.PacketCount);

            // PacketCount follows a later change to PacketSize: 0x20100 / 0x100 gives 513.
            parser.PacketSize = 0x100;
            Assert.Equal(0x20100 / 0x100, parser.PacketCount);
        }

        [Fact]
        public void ParseFile_ThrowsForDataReachingPastTheImage()
        {
            // Two bytes from 0x07FFFF reach 0x080000, one past the last address, which a later
            // test shows is accepted.
            var path = WriteS19(Record("S2", 0x07FFFF, 0x01, 0x02));

            // Assert.Throws needs the exact type Exception here, not a derived type.
            var exception = Assert.Throws<Exception>(() => S19Parser.ParseFile(path, 0xFF, 1));
            Assert.StartsWith("Address outside valid range", exception.Message);
        }

        [Fact]
        public void GetPacket_GivesPacketSizeBytesByIndexOrAddress_WithFillerWhereNothingWasWritten()
        {
            // Alignment 1 leaves the end unrounded. Packet 1 covers 0x80 to 0xFF, so the S1 bytes
            // at 0x81 and 0x82 land at offsets 1 and 2, and every other byte is the 0xFF filler.
            var parser = Parse(0xFF, 1, Record("S1", 0x0081, 0x01, 0x02), Record("S2", 0x010020, 0x03));

            var expected = Enumerable.Repeat((byte)0xFF, 128).ToArray();
            expected[1] = 0x01;
            expected[2] = 0x02;
            Assert.Equal(expected, parser.GetPacket(1));

            // Starting one byte before the S2 byte at 0x010020 gives filler, then 0x03, then
            // filler.
            var fromAddress = parser.GetPacketAddAddress(0x01001F);
            Assert.Equal(128, fromAddress.Length);
            Assert.Equal(new byte[] { 0xFF, 0x03, 0xFF }, fromAddress.Take(3));
        }

        [Fact]
        public void GetTotalCRC_IsTheStandardCrc32_AndGetCombinedCRC_ChainsItOverBlocks()
        {
            var digits = Encoding.ASCII.GetBytes("123456789");

            // 0xCBF43926 is the well-known CRC-32 check value of ASCII 123456789, here taken over
            // a 9-byte image with no padding.
            Assert.Equal(0xCBF43926u, Parse(0xFF, 1, Record("S1", 0, digits)).GetTotalCRC());

            // The second copy ends at 0x1F8, which rounds up to 0x200. The image then spans two
            // 0x100-byte blocks, with filler between and after the data.
            var parser = Parse(0xFF, 0x100, Record("S1", 0, digits), Record("S1", 0x1F0, digits));
            Assert.Equal(0x200u, parser.EndOfData);
            Assert.Equal(parser.GetTotalCRC(), parser.GetCombinedCRC());
        }

        [Fact]
        public void GetSafeRandomSequence_AvoidsEveryByteOfTheImage_UpToItsLastAddress()
        {
            // The image holds every byte value but 0xFE, the last of them 0xFD at its last address.
            var low = Enumerable.Range(0, 126).Select(b => (byte)b).ToArray();
            // The values are split over two records because 253 data bytes would push the S1 count
            // byte past 255. With 0xFD at 0x07FFFF and the 0xFF filler everywhere else, only 0xFE
            // is missing from the image.
            var high = Enumerable.Range(126, 127).Select(b => (byte)b).ToArray();
            var parser = Parse(0xFF, 1, Record("S1", 0, low), Record("S1", 126, high), Record("S2", 0x07FFFF, 0xFD));

            // Sixteen draws make it less likely that a random pick passes by luck.
            for (var i = 0; i < 16; i++)
            {
                Assert.Equal(new byte[] { 0xFE }, parser.GetSafeRandomSequence(1));
            }
        }

        private static IS19Parser Parse(byte fillerByte, int alignment, params string[] lines)
        {
            return new S19ParserService().GetParserForFile(WriteS19(lines), fillerByte, alignment);
        }

        private static string WriteS19(params string[] lines)
        {
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return path;
        }

        private static string Record(string type, int address, params byte[] data)
        {
            // Other types than S1 and S2 get 4 address bytes, as S3 has.
            var addressLength = type == "S1" ? 2 : type == "S2" ? 3 : 4;
            // The count covers address, data and checksum, and the byte cast wraps above 255, so
            // an S1 record fits at most 252 data bytes.
            var bytes = new List<byte> { (byte)(addressLength + data.Length + 1) };
            // Address bytes go most significant first, so S2 at 0x010020 gives 01 00 20.
            for (var i = addressLength - 1; i >= 0; i--)
            {
                bytes.Add((byte)(address >> (8 * i)));
            }

            bytes.AddRange(data);
            // The checksum is the ones' complement of the summed count, address and data bytes,
            // and the cast keeps only its low byte.
            bytes.Add((byte)~bytes.Sum(b => b));
            return type + bytes.ToHexString(null);
        }
    }
}
