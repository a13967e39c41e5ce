/*
 * Loads a Motorola S-record file into a fixed memory image pre-filled with a filler byte. It
 * exposes that image as fixed-size packets, as CRC values and as a random byte sequence that does
 * not occur in it. Within the class, ParseFile is the way instances are built: the constructor
 * fills the image and sets a 128-byte packet size, and Parse writes S1, S2 and S3 data records at
 * their addresses, tracks the end of data and rounds it up to the alignment. EndOfData drives
 * PacketCount and the CRC ranges, so every reader relies on Parse having run.
 */
using LanviTia.StarterCommLibrary.Helpers;
using LanviTia.StarterCommLibrary.Interfaces;
using System;
using System.Globalization;
using System.IO;


namespace LanviTia.StarterCommLibrary.Services
{
    public class S19Parser : IS19Parser
    {
        private readonly string _fileName;
        /// <summary>
        /// 0x80000 bytes (524,288) bound every record address. Bytes that no record writes keep the
        /// filler value.
        /// </summary>
        private byte[] _data = new byte[0x80000];
        /// <summary>
        /// Holds one past the highest address written, raised to a multiple of the alignment after
        /// parsing.
        /// </summary>
        private uint _endOfData;
        private int _packetSize;

        private S19Parser() 
        { 
        }
        private S19Parser(string fileName, byte fillerByte)
        {
            _fileName = fileName;
            PacketSize = 128;

            for(int i = 0; i < _data.Length; i++)
            {
                _data[i] = fillerByte;
            }
        }

        public uint EndOfData { get { return _endOfData; } }
        public int PacketCount { get; private set; }

        public int PacketSize
        {
            get { return _packetSize; }
            set
            {
                _packetSize = value;
                // Ceiling division: with EndOfData 300 and PacketSize 128, (300 + 127) / 128 gives
                // 3 packets, the last one partly past the data.
                PacketCount = (int)((EndOfData + PacketSize - 1) / PacketSize);
            }
        }

        public static S19Parser ParseFile(string fileName, byte fillerByte, int alignment)
        {
            S19Parser parser = new(fileName, fillerByte);
            parser.Parse(alignment);
            return parser;
        }

        public uint GetCombinedCRC()
        {
            uint crc = 0;

            // Chains CRCCalc.GetCRC32 over 256-byte blocks, passing each result into the next
            // call. When EndOfData is not a multiple of 0x100, the last block also covers filler
            // bytes past it.
            for (int i = 0; i < EndOfData; i += 0x100)
            {
                byte[] buffer = new byte[0x100];
                Array.Copy(_data, i, buffer, 0, 0x100);
                crc = CRCCalc.GetCRC32(buffer, crc, 0x100);
            }

            return crc;
        }

        public byte[] GetPacket(int index)
        {
            byte[] buffer = new byte[PacketSize];
            // The packet index is scaled by PacketSize, and Array.Copy throws if the packet would
            // run past the end of the image.
            Array.Copy(_data, index * PacketSize, buffer, 0, PacketSize);
            return buffer;
        }

        public byte[] GetPacketAddAddress( int addr )
        {
            byte[] buffer = new byte[PacketSize];
            // Unlike GetPacket, addr is a byte offset into the image, not a packet index.
            Array.Copy( _data, addr, buffer, 0, PacketSize );
            return buffer;
        }

        public byte[] GetSafeRandomSequence(int numberOfBytes)
        {
            byte[] seq = new byte[numberOfBytes];
            Random r = new();

            for(int i = 0; i < numberOfBytes; i++)
            {
                // Random.Next excludes its upper bound, so each byte lies between 0 and 0xFE.
                seq[i] = (byte)r.Next(0, 0xFF);
            }

            // Regenerates until the sequence occurs nowhere in the whole image, filler included,
            // not only below EndOfData.
            while(IndexOf(_data, seq) >= 0)
            {
                for(int i = 0; i < numberOfBytes; i++)
                {
                    seq[i] = (byte)r.Next(0, 0xFF);
                }
            }

            return seq;
        }

        public uint GetTotalCRC()
        {
            return CRCCalc.GetCRC32(_data, 0, EndOfData);
        }

        internal void Parse(int alignment)
        {
            using(StreamReader reader = File.OpenText(_fileName))
            {
                string line = null;

                while((line = reader.ReadLine()) != null)
                {
                    // Lines shorter than two characters get an empty header and fall to the
                    // default branch, as do S0, S5 and S7 to S9 records.
                    string header = line.Length >= 2 ? line[0..2] : string.Empty;
                    int address;
                    string record;

                    switch (header)
                    {
                        case "S1":
                            // Characters 2 and 3 hold the byte count, which is skipped. The
                            // address follows at offset 4 and is 4, 6 or 8 hex digits for S1, S2
                            // and S3. The last two characters, the checksum, are cut off
                            // unchecked, so a 42-character S1 line yields the 32 hex digits from
                            // offset 8, which is 16 bytes.
                            address = int.Parse(line.Substring(4, 4), NumberStyles.HexNumber);
                            record = line.Substring(8, line.Length - 10);
                            break;
                        case "S2":
                            address = int.Parse(line.Substring(4, 6), NumberStyles.HexNumber);
                            record = line.Substring(10, line.Length - 12);
                            break;
                        case "S3":
                            address = int.Parse(line.Substring(4, 8), NumberStyles.HexNumber);
                            record = line.Substring(12, line.Length - 14);
                            break;
                        default:
                            continue;
                    }

                    for(int i = 0; i != record.Length / 2; i++)
                    {
                        byte data = byte.Parse(record.Substring(i*2, 2), NumberStyles.HexNumber);

                        // Each byte is bounds-checked on its own, and any byte at or beyond
                        // 0x80000 aborts the whole parse with an exception.
                        if(address + i < _data.Length)
                        {
                            _data[address + i] = data;
                            _endOfData = Math.Max(_endOfData, (uint)(address + i + 1));
                        }
                        else
                        {
                            throw new Exception(string.Format("Address outside valid range. Address: {0:X4}, Value: {1:X2}>", address + i, data));
                        }
                    }

                }

                // Rounds up one byte at a time, so an end of 0x1234 with alignment 0x100 becomes
                // 0x1300. An alignment of 0 throws DivideByZeroException.
                while(_endOfData % alignment != 0)
                {
                    ++_endOfData;
                }
            }

            // Recomputed here because the constructor ran the PacketSize setter while EndOfData
            // was still 0.
            PacketCount = (int)((EndOfData + PacketSize - 1) / PacketSize);
        }

        /// <summary>
        /// Naive search that tries every start offset and returns the first match, or -1 if there
        /// is none.
        /// </summary>
        private static int IndexOf(byte[] arrayToSearch, byte[] pattern)
        {
            if (pattern.Length > arrayToSearch.Length)
            {
                return -1;
            }

            for (int start = 0; start <= arrayToSearch.Length - pattern.Length; start++)
            {
                bool matched = true;
                for (int i = 0; i < pattern.Length; i++)
                {
                    if (arrayToSearch[start + i] != pattern[i])
                    {
                        matched = false;
                        break;
                    }
                }
                if (matched)
                {
                    return start;
                }
            }

            return -1;
        }
    }
}
