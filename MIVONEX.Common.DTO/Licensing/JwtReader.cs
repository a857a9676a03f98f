/*
 * Splits a JWT-style token on dots and returns its header or payload as decoded UTF-8 JSON text,
 * or deserializes that text with Json.NET into a caller-chosen type. It can also return the
 * signature segment as it stands. Each string accessor first rejects a null or empty token and any
 * token without exactly three parts. The header and the payload both go through the same base64url
 * decoder.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Licensing
{
    public static class JwtReader
    {
        public static string GetPayload(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentException(
                    "The token (JWT) must not be null or empty to be parsed",
                    "token");
            }

            string[] tokenSr = token.Split('.');

            // Split keeps empty segments, so "a..c" still counts as three parts; any other number
            // of dots is rejected.
            if (tokenSr.Length != 3)
            {
                throw new ArgumentException(
                    "The token (JWT) does not contain 3 parts, we cannot parse it.",
                    "token");
            }

            return Encoding.UTF8.GetString(
                DecodeSegment(tokenSr[1]));
        }

        public static T GetPayload<T>(string token)
        {
            // Deserializing is left to Json.NET, so malformed JSON surfaces as its exception
            // rather than as an ArgumentException.
            return JsonConvert.DeserializeObject<T>(GetPayload(token));
        }

        public static T GetHeader<T>(string token)
        {
            return JsonConvert.DeserializeObject<T>(GetHeader(token));
        }

        public static string GetHeader(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentException(
                    "The token (JWT) must not be null or empty to be parsed",
                    "token");
            }

            string[] tokenSr = token.Split('.');

            if (tokenSr.Length != 3)
            {
                throw new ArgumentException(
                    "The token (JWT) does not contain 3 parts, we cannot parse it.",
                    "token");
            }

            return Encoding.UTF8.GetString(
                DecodeSegment(tokenSr[0]));
        }

        public static string GetSignature(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentException(
                    "The token (JWT) must not be null or empty to be parsed",
                    "token");
            }

            string[] tokenSr = token.Split('.');

            if (tokenSr.Length != 3)
            {
                throw new ArgumentException(
                    "The token (JWT) does not contain 3 parts, we cannot parse it.",
                    "token");
            }

            // The signature is returned still in its base64url form, not decoded.
            return tokenSr[2];
        }

        private static byte[] DecodeSegment(string segment)
        {
            // Base64url uses '-' and '_' where standard base64 uses '+' and '/', and it drops the
            // trailing '=' padding.
            string base64 = segment.Replace('-', '+').Replace('_', '/');

            // Padding restores a length that is a multiple of four: a 6-character segment (6 % 4 =
            // 2) gets "==" to reach 8, a 7-character one gets "=", and remainder 0 needs none.
            switch (base64.Length % 4)
            {
                case 2:
                    base64 += "==";
                    break;
                case 3:
                    base64 += "=";
                    break;
            }

            return Convert.FromBase64String(base64);
        }
    }
}
