using System;
using System.Text;

namespace MIVONEX.Common.Utilities.Extensions
{
    /// <summary>
    /// Converts text to and from its base64 form (UTF-8), as sent in http headers.
    /// </summary>
    public static class Base64Extensions
    {
        /// <summary>
        /// Encodes the UTF-8 bytes of the text as base64.
        /// </summary>
        public static string ConvertToBase64String(this string value)
        {
            // null is treated as empty text. For example, "é" is two UTF-8 bytes and becomes
            // "w6k=".
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>
        /// Decodes base64 to the UTF-8 text it holds.
        /// </summary>
        public static string ConvertFromBase64String(this string value)
        {
            // Unlike ConvertToBase64String, null input throws here, as does malformed base64.
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }
    }
}
