/*
 * Starts the two libraries together: unpacks the .fwp firmware package named on the command line,
 * parses its S19 file, and prints the image's figures and the frame of its first packet.
 */
using LanviTia.StarterCommLibrary.Services;
using LanviTia.StarterSupportCommon.Helpers;
using LanviTia.StarterSupportCommon.Models;

using System;

namespace LanviTia.Starter.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: dotnet run --project example -- FIRMWARE.fwp");
                return 1;
            }

            if (!FwpUnzipper.TryUnzip(args[0], out var s19Path, out var xmlPath))
            {
                Console.Error.WriteLine($"The package {args[0]} could not be unpacked.");
                return 1;
            }

            var parser = new S19ParserService().GetParserForFile(s19Path, 0xFF, 0x100);
            Console.WriteLine($"EndOfData:    0x{parser.EndOfData:X}");
            Console.WriteLine($"PacketCount:  {parser.PacketCount}");
            Console.WriteLine($"Total CRC:    0x{parser.GetTotalCRC():X8}");
            Console.WriteLine($"Combined CRC: 0x{parser.GetCombinedCRC():X8}");
            Console.WriteLine($"XML file:     {xmlPath}");

            var packet = new DstSrcDataPacket(0x80, 0x90, parser.GetPacket(0));
            Console.WriteLine($"First packet: {packet.GetCompletePacket().ToHexString()}");
            return 0;
        }
    }
}
