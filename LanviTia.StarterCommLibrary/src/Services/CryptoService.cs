/*
 * Encrypts and decrypts strings with Triple DES, deriving the key from a shared secret and a fixed
 * class-wide salt through Rfc2898DeriveBytes. EncryptStringAES emits Base64 of a 4-byte IV length,
 * then the IV, then the ciphertext. DecryptStringAES reverses that layout, using ReadByteArray to
 * pull the length-prefixed IV off the front of the stream before decrypting the rest. Both sides
 * must use the same secret and salt, because the key is rebuilt from them on every call and never
 * stored.
 */
using LanviTia.StarterCommLibrary.Interfaces;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace LanviTia.StarterCommLibrary.Services
{
    public class CryptoService
    {

        /// <summary>
        /// Throws ArgumentNullException for a null or empty argument, and malformed Base64 fails in
        /// Convert.FromBase64String before any decryption starts.
        /// </summary>
        public string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                throw new ArgumentNullException("cipherText");
            }
            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("sharedSecret");
            }

            string plainText = null;
            TripleDESCryptoServiceProvider cryptoProvider = null;
            try
            {
                // The same secret and salt always derive the same key bytes, which is what lets
                // decryption reproduce the key EncryptStringAES used. KeySize / 8 turns the
                // 192-bit default into 24 key bytes.
                Rfc2898DeriveBytes secretKey = new(sharedSecret, _salt);
                // Create a MemoryStream that is attached to the given byte array.
                using MemoryStream ms = new(Convert.FromBase64String(cipherText));
                // Create or get the Symmetric Algorithm.
                cryptoProvider = new TripleDESCryptoServiceProvider();
                // Configure the Crypto Provider
                cryptoProvider.Key = secretKey.GetBytes(cryptoProvider.KeySize / 8);
                // ReadByteArray moves ms past the length prefix and the IV, so the CryptoStream
                // built next starts reading exactly at the ciphertext. It must run before that
                // stream is created.
                cryptoProvider.IV = ReadByteArray(ms);
                // Create a decryptor.
                ICryptoTransform decryptor = cryptoProvider.CreateDecryptor(cryptoProvider.Key, cryptoProvider.IV);
                using CryptoStream cs = new(ms, decryptor, CryptoStreamMode.Read);
                using StreamReader sr = new(cs);
                // Read the stream.
                plainText = sr.ReadToEnd();
            }
            finally
            {
                // Clear releases the provider's resources, including its key material, whether
                // decryption finished or threw.
                if (cryptoProvider != null)
                {
                    cryptoProvider.Clear();
                }
            }

            return plainText;
        }

        public string EncryptStringAES(string plainText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                throw new ArgumentNullException("plainText");
            }
            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("sharedSecret");
            }

            string outStr = null;
            TripleDESCryptoServiceProvider cryptoProvider = null;
            try
            {
                Rfc2898DeriveBytes secretKey = new(sharedSecret, _salt);
                // Create or get the Symmetric Algorithm.
                cryptoProvider = new TripleDESCryptoServiceProvider();
                // Configure the Crypto Provider
                cryptoProvider.Key = secretKey.GetBytes(cryptoProvider.KeySize / 8);
                // The IV is never set here, so reading cryptoProvider.IV makes the provider
                // generate a random one, and the same plaintext encrypts differently on each call.
                ICryptoTransform encryptor = cryptoProvider.CreateEncryptor(cryptoProvider.Key, cryptoProvider.IV);

                // Create a MemoryStream.
                using MemoryStream ms = new();
                // Write the initialization vector to the stream.
                ms.Write(BitConverter.GetBytes(cryptoProvider.IV.Length), 0, 4);
                // The IV length goes in first, written by BitConverter in the machine's byte
                // order, which ReadByteArray reads back with the same convention. For Triple DES
                // the prefix holds 8.
                ms.Write(cryptoProvider.IV, 0, cryptoProvider.IV.Length);

                // Create a CryptoStream using the MemoryStream and the encryptor.
                using (CryptoStream cs = new(ms, encryptor, CryptoStreamMode.Write))
                {
                    // Create a StreamWriter using the CryptoStream.
                    using StreamWriter sw = new(cs);
                    // Write the text in the plain text to the stream.
                    sw.Write(plainText);
                }
                // ms.ToArray is read only after the CryptoStream block has closed, because
                // disposing that stream writes the final padded block. MemoryStream.ToArray still
                // works after the stream is closed.
                outStr = Convert.ToBase64String(ms.ToArray());
            }
            finally
            {
                if (cryptoProvider != null)
                {
                    cryptoProvider.Clear();
                }
            }

            return outStr;
        }

        /// <summary>
        /// Reads a 4-byte length and then exactly that many bytes. It throws SystemException if
        /// either read returns fewer bytes than requested, as happens with a truncated payload.
        /// </summary>
        private byte[] ReadByteArray(Stream s)
        {
            byte[] rawLength = new byte[4];
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        }

        /// <summary>
        /// Shared by every instance and both methods, so changing it leaves all earlier ciphertext
        /// undecryptable.
        /// </summary>
        private static byte[] _salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
    }
}
