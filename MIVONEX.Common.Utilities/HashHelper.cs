using System;
using System.IO;
using System.Security.Cryptography;

namespace MIVONEX.Common.Utilities
{
    public static class HashHelper
    {
        /// <summary>
        /// SHA-1 of a stream as upper-case hex.
        /// </summary>
        public static string GetSHA1Hash(Stream stream)
        {
            using (var sha1 = SHA1.Create())
            {
                // Hashes from the stream's current position to its end. The result is 40 hex
                // digits without dashes.
                return BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }
    }
}
