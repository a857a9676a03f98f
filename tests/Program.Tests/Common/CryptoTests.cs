/*
 * Checks that the AES string helpers round-trip with the same shared secret, raise a
 * CryptographicException under another secret, and reject empty plain text and a malformed cipher
 * text.
 */
using System;
using System.Security.Cryptography;
using MIVONEX.Common.Utilities.OAuth;
using Xunit;

namespace Program.Tests.Common
{
    public class CryptoTests
    {
        [Fact]
        public void EncryptedSecretDecryptsWithItsSecretOnly()
        {
            var cipher = Crypto.EncryptStringAES("the secret", "shared");
            Assert.Equal("the secret", Crypto.DecryptStringAES(cipher, "shared"));
            Assert.ThrowsAny<CryptographicException>(() => Crypto.DecryptStringAES(cipher, "other"));
        }

        [Fact]
        public void EmptyInputOrCipherWithoutIvIsRejected()
        {
            Assert.Throws<ArgumentNullException>(() => Crypto.EncryptStringAES("", "shared"));
            Assert.Throws<ArgumentException>(() => Crypto.DecryptStringAES("CAAAAAEC", "shared"));
        }
    }
}
