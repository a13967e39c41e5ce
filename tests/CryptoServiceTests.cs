/*
 * Tests that CryptoService gives a string back only with the secret it was encrypted with.
 */
using LanviTia.StarterCommLibrary.Services;

using System;
using System.Security.Cryptography;
using Xunit;

namespace LanviTia.Starter.Tests
{
    /// <summary>
    /// Checks CryptoService's AES string round trip: one shared instance turns text into Base64
    /// cipher text that decrypts back only with the same secret. It also checks that an empty text
    /// or secret, or a null secret, throws ArgumentNullException.
    /// </summary>
    public class CryptoServiceTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for each fact, so this service holds nothing over
        /// from one fact to the next.
        /// </summary>
        private readonly CryptoService _service = new();

        [Fact]
        public void EncryptStringAES_GivesBase64_ThatOnlyTheSameSecretDecrypts()
        {
            var cipherText = _service.EncryptStringAES("firmware 1.2", "secret");

            Assert.NotEqual("firmware 1.2", cipherText);
            // FromBase64String throws FormatException on text that is not Base64, which fails the
            // test.
            Assert.NotEmpty(Convert.FromBase64String(cipherText));
            Assert.Equal("firmware 1.2", _service.DecryptStringAES(cipherText, "secret"));

            // A wrong secret may throw CryptographicException, which is caught here and leaves
            // other null, or it may return different text. The final assertion holds in both
            // cases.
            string other = null;
            try
            {
                other = _service.DecryptStringAES(cipherText, "another");
            }
            catch (CryptographicException)
            {
            }

            Assert.NotEqual("firmware 1.2", other);
        }

        [Fact]
        public void EncryptAndDecrypt_ThrowForAnEmptyTextOrSecret()
        {
            // A valid cipher text is made first, so the last call fails on the null secret and not
            // on its text.
            var cipherText = _service.EncryptStringAES("firmware 1.2", "secret");

            Assert.Throws<ArgumentNullException>(() => _service.EncryptStringAES("", "secret"));
            Assert.Throws<ArgumentNullException>(() => _service.EncryptStringAES("firmware 1.2", ""));
            Assert.Throws<ArgumentNullException>(() => _service.DecryptStringAES("", "secret"));
            Assert.Throws<ArgumentNullException>(() => _service.DecryptStringAES(cipherText, null));
        }
    }
}
