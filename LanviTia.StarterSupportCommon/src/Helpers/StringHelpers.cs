/*
 * Converts hex text to bytes and bytes to hex text, and removes characters that Path reports
 * invalid from paths and file names. Parsing strips spaces and dashes first, so "0A-FF" and "0A
 * FF" both give {0x0A, 0xFF}.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LanviTia.StarterSupportCommon.Helpers
{
    public static class StringHelpers
    {
        public static IList<byte> ToByteList(this string hex)
        {
            hex = hex.Replace(" ", string.Empty);
            hex = hex.Replace("-", string.Empty);

            // An odd digit count after stripping returns null, not an empty list, so callers must
            // check for null.
            if (hex.Length % 2 == 1)
            {
                return null;
            }

            var arr = new byte[hex.Length >> 1];

            for (var i = 0; i < hex.Length >> 1; ++i)
            {
                // Each pair of characters gives one byte: the high nibble from the even index
                // shifted left by 4, plus the low nibble.
                arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + GetHexVal(hex[(i << 1) + 1]));
            }

            return arr.ToList();
        }

        private static int GetHexVal(char hex)
        {
            var val = (int)hex;
            // Maps ASCII codes below 58 as digits ('7' is 7), below 97 as uppercase ('B' is
            // 66-55=11), and the rest as lowercase ('b' is 98-87=11).
            return val - (val < 58 ? 48 : val < 97 ? 55 : 87);
        }

        public static string ToHexString(this IList<byte> list, char? separator = ' ')
        {
            if (list == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            foreach (var b in list)
            {
                if (separator.HasValue)
                {
                    builder.Append($"{b:X2}{separator}");
                }
                else
                {
                    builder.Append($"{b:X2}");
                }
            }

            // The trailing separator is trimmed. {0x0A, 0xFF} gives "0A FF" with the default, and
            // "0AFF" when the separator is null.
            return separator.HasValue ? builder.ToString().Trim().Trim(separator.Value) : builder.ToString().Trim();
        }

        public static string GetCleanFilePath(this string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return string.Empty;
            }

            // The platform's invalid characters are escaped into a regex character class, so what
            // gets removed depends on the operating system.
            var chars = new string(Path.GetInvalidPathChars());
            var pattern = $"[{Regex.Escape(chars)}]";
            var regex = new Regex(pattern);
            filePath = regex.Replace(filePath, "");
            return filePath;
        }

        public static string GetCleanFileName(this string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return string.Empty;
            }

            var chars = new string(Path.GetInvalidFileNameChars());
            var pattern = $"[{Regex.Escape(chars)}]";
            var regex = new Regex(pattern);
            fileName = regex.Replace(fileName, "");
            return fileName;
        }
    }
}
