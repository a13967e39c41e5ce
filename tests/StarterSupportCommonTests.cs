/*
 * Tests StarterSupportCommon: hex text and bytes, clean paths and file names, AddOrUpdate, and the
 * framed DstSrcDataPacket.
 */
using LanviTia.StarterSupportCommon.Helpers;
using LanviTia.StarterSupportCommon.Models;

using System.Collections.Generic;
using Xunit;

namespace LanviTia.Starter.Tests
{
    /// <summary>
    /// Tests the StarterSupportCommon helpers one at a time: hex parsing and formatting, path and
    /// file-name cleaning, the AddOrUpdate dictionary helper, and the frame, text and clone of
    /// DstSrcDataPacket.
    /// </summary>
    public class StarterSupportCommonTests
    {
        [Fact]
        public void ToByteList_ParsesDashedAndSpacedHex_AndGivesNullForAnOddDigitCount()
        {
            Assert.Equal(new byte[] { 0x0A, 0xFF }, "0A-FF".ToByteList());
            Assert.Equal(new byte[] { 0x0A, 0xFF }, "0a ff".ToByteList());
            // Three hex digits cannot form whole bytes, so the result is null and not a partial
            // list.
            Assert.Null("0A F".ToByteList());
        }

        [Fact]
        public void ToHexString_JoinsWithTheSeparator_OrNone_AndGivesEmptyForNull()
        {
            var bytes = new List<byte> { 0x0A, 0xFF };

            // With no argument the separator is a space, while a null separator joins the digits
            // directly.
            Assert.Equal("0A FF", bytes.ToHexString());
            Assert.Equal("0AFF", bytes.ToHexString(null));
            Assert.Equal(string.Empty, ((IList<byte>)null).ToHexString());
        }

        [Fact]
        public void GetCleanFilePathAndName_RemoveInvalidCharacters_AndGiveEmptyForBlank()
        {
            // NUL is removed from both results, while the slash is kept in a path but stripped
            // from a file name.
            Assert.Equal("dir/fw.s19", "dir/f\0w.s19".GetCleanFilePath());
            Assert.Equal("dirfw.s19", "dir/f\0w.s19".GetCleanFileName());
            Assert.Equal(string.Empty, "  ".GetCleanFilePath());
            Assert.Equal(string.Empty, "".GetCleanFileName());
        }

        [Fact]
        public void AddOrUpdate_ReportsAChange_AndLeavesAnEqualValue()
        {
            var dict = new Dictionary<string, string>();

            // True marks an added or changed value, and storing an equal value again gives false.
            Assert.True(dict.AddOrUpdate("port", "COM1"));
            Assert.False(dict.AddOrUpdate("port", "COM1"));
            Assert.True(dict.AddOrUpdate("port", "COM2"));
            Assert.Equal("COM2", dict["port"]);
        }

        [Fact]
        public void DstSrcDataPacket_FramesShowsAndClones()
        {
            var packet = new DstSrcDataPacket(0x80, 0x90, new byte[] { 0x70 });

            // Destination 0x80, source 0x90 and payload 0x70 give exactly these six bytes, and
            // ToString prints the source before the destination.
            Assert.Equal(new byte[] { 0xFF, 0x01, 0x80, 0x80, 0x90, 0x70 }, packet.GetCompletePacket());
            Assert.Equal("90->80: [70]", packet.ToString());

            var clone = (DstSrcDataPacket)packet.Clone();
            Assert.Equal(packet.GetCompletePacket(), clone.GetCompletePacket());
            // Changing the clone's payload leaves the original's unchanged, so Clone copies the
            // payload array.
            clone.Payload[0] = 0x71;
            Assert.Equal(new byte[] { 0x70 }, packet.Payload);
        }
    }
}
