using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace MIVONEX.Common.Utilities.OAuth
{
    // This class uses a symmetric key algorithm (Rijndael/AES) to encrypt and 
    // decrypt data. As long as encryption and decryption routines use the same
    // parameters to generate the keys, the keys are guaranteed to be the same.
    public static class Crypto
    {
        // Salt used when deriving the key from the shared secret.
        private static byte[] _salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");
        /// <summary>
        /// This value is the same on every machine, so text encrypted with it can be decrypted
        /// anywhere.
        /// </summary>
        static internal string EnvironmentEncryptionKey
        {
            get { return GetEnvironmentPhrase() + "KEY_PLACEHOLDER"; }
        }

        /// <summary>
        /// This value depends on Environment.MachineName, so text encrypted with it only decrypts
        /// on a machine with the same name.
        /// </summary>
        static internal string MachineEncryptionKey
        {
            get { return GetMachinePhrase() + "KEY_PLACEHOLDER"; }
        }

        /// <summary>
        /// Encrypt a string using RijndaelManaged encryptor.
        /// </summary>
        /// <param name="plainText">The data that are to be encyrpted.</param>
        /// <param name="sharedSecret">Sharec secret that were used during encryption.</param>
        /// <exception cref="ArgumentNullException">plainText is a null reference.</exception>
        /// <exception cref="ArgumentNullException">sharedSecret is a null reference.</exception>
        /// <example>
        /// Please not that a shared secret should be things that are part of the acutal encryption and decryption. That is something that you use at either end that yuo don't need to directly share between the two parties. 
        /// </example>
        /// <returns>Encrypted string.</returns>
        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            // Empty input is rejected as well and is still reported as ArgumentNullException.
            if (string.IsNullOrEmpty(plainText))
            {
                throw new ArgumentNullException("plainText"); 
            }
            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("sharedSecret"); 
            }

            string outStr = null;                       // Encrypted string to return
            RijndaelManaged aesAlg = null;              // RijndaelManaged object used to encrypt the data.

            try
            {
                // generate the key from the shared secret and the salt
                using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sharedSecret, _salt))
                {
                    // Create a RijndaelManaged object
                    using (aesAlg = new RijndaelManaged())
                    {
                        // PBKDF2 from the secret and the fixed salt yields the same key on both
                        // ends. With the default 256-bit key size this takes 32 bytes. The IV is
                        // random per call, so equal inputs give different ciphertexts.
                        aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);

                        // Create an encryptor to perform the stream transform.
                        ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                        // Create the streams used for encryption.
                        using (MemoryStream msEncrypt = new MemoryStream())
                        {
                            // Output layout is a 4-byte IV length, the IV (16 bytes for the
                            // 128-bit block), then the ciphertext, giving a 20-byte header.
                            // DecryptStringAES reads it back in this order. BitConverter uses
                            // machine byte order.
                            msEncrypt.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, sizeof(Int32));
                            msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);
                            // Disposing the writer flushes it and closes the CryptoStream, which
                            // writes the final padded block. That must happen before ToArray,
                            // which still works on the closed MemoryStream.
                            using (StreamWriter swEncrypt = new StreamWriter(new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)))
                            {
                                //Write all data to the stream.
                                swEncrypt.Write(plainText);
                            }

                            // Return the encrypted bytes from the memory stream.
                            outStr = Convert.ToBase64String(msEncrypt.ToArray());
                        }
                    }
                }
            }
            finally
            {
                // Clear the RijndaelManaged object.
                if (aesAlg != null)
                {
                    aesAlg.Clear();
                }
            }

            // Return the encrypted bytes from the memory stream.
            return outStr;
        }

        /// <summary>
        /// Decrypts a encrypted string that was sent through the Internet.
        /// </summary>
        /// <param name="cipherText">Cipher text that should be decrypted.</param>
        /// <param name="sharedSecret">User's password.</param>
        /// <exception cref="ArgumentNullException">cipherText is a null reference.</exception>
        /// <exception cref="ArgumentNullException">sharedSecret is a null reference.</exception>
        /// <returns>Decrypted string.</returns>
        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                // Empty input is rejected too. Non-Base64 text makes FromBase64String throw
                // FormatException.
                throw new ArgumentNullException("cipherText"); 
            }
            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("sharedSecret"); 
            }

            RijndaelManaged aesAlg = null;   // RijndaelManaged object used to decrypt the data.
            string outStr = null;                       // Decrypted string to return

            try
            {
                // generate the key from the shared secret and the salt
                using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sharedSecret, _salt))
                {
                    using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(cipherText)))
                    {
                        // Create a RijndaelManaged object
                        // with the specified key and IV.
                        using (aesAlg = new RijndaelManaged())
                        {
                            // The key must be derived exactly as in EncryptStringAES, with the
                            // same secret and salt, or decryption fails.
                            aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                            // A fresh instance's IV length is the block size, so a header that
                            // claims another length is rejected. Reading the IV advances the
                            // stream, so the CryptoStream starts at the ciphertext.
                            aesAlg.IV = ReadByteArray(ms, aesAlg.IV.Length);

                            // Create a decrytor to perform the stream transform.
                            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                            // Create the streams used for decryption.                
                            using (StreamReader srDecrypt = new StreamReader(new CryptoStream(ms, decryptor, CryptoStreamMode.Read)))
                            {
                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                outStr = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Clear the RijndaelManaged object.
                if (aesAlg != null)
                {
                    aesAlg.Clear();
                }
            }

            return outStr;
        }

        /// <summary>
        /// This reads a 4-byte length prefix and then that many bytes. It throws ArgumentException
        /// when the prefix is short, differs from size, or too few bytes follow.
        /// </summary>
        private static byte[] ReadByteArray(Stream s, int size)
        {
            byte[] rawLength = new byte[sizeof(Int32)];
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new System.ArgumentException("Stream did not contain properly formatted byte array");
            }

            int arrayLength = BitConverter.ToInt32(rawLength, 0);
            if (arrayLength != size)
            {
                throw new System.ArgumentException("Stream does not contain encrypted values");
            }

            byte[] buffer = new byte[arrayLength];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new System.ArgumentException("Did not read byte array properly");
            }

            return buffer;
        }

        /// <summary>
        /// The phrase is only the machine name, so renaming the machine changes
        /// MachineEncryptionKey.
        /// </summary>
        private static string GetMachinePhrase()
        {
            StringBuilder phrase = new StringBuilder();
            phrase.Append(Environment.MachineName);

            return phrase.ToString();
        }

        private static string GetEnvironmentPhrase()
        {
            StringBuilder phrase = new StringBuilder();
            phrase.Append("ENVIRONMENT_PHRASE_PLACEHOLDER");
            return phrase.ToString();
        }
    }
}
