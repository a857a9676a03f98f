namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure
{
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Tells whether a file name has an extension and guesses one from the file's first bytes.
    /// </summary>
    public static class FileTypeHelper
    {
        /// <summary>
        /// Signatures are tried in order and the first match wins, so one that begins with another
        /// must come before it.
        /// </summary>
        private static readonly (byte[] Signature, string Extension)[] Signatures =
        {
            (Encoding.ASCII.GetBytes("%PDF"), ".pdf"),
            (new byte[] { 0x89, 0x50, 0x4E, 0x47 }, ".png"),
            (new byte[] { 0xFF, 0xD8, 0xFF }, ".jpg"),
            (new byte[] { 0x49, 0x49, 0x2A, 0x00 }, ".tif"),
            (new byte[] { 0x4D, 0x4D, 0x00, 0x2A }, ".tif"),
            (Encoding.ASCII.GetBytes("GIF8"), ".gif"),
            (Encoding.ASCII.GetBytes("BM"), ".bmp"),
            (new byte[] { 0x50, 0x4B, 0x03, 0x04 }, ".zip"),
            (Encoding.ASCII.GetBytes("<?xml"), ".xml"),
        };

        /// <summary>
        /// True when the name ends with an extension of letters and digits.
        /// </summary>
        public static bool ContainFileExtension(string fileName)
        {
            var extension = Path.GetExtension(fileName ?? string.Empty);
            // "scan.pdf" counts as having an extension. "scan", "scan." and "v1.0-a" do not, since
            // the last gives ".0-a".
            return extension.Length > 1 && extension.Skip(1).All(char.IsLetterOrDigit);
        }

        /// <summary>
        /// The extension whose signature starts the content, or an empty string when none does.
        /// </summary>
        public static string GetExtensionByContent(byte[] content)
        {
            foreach (var (signature, extension) in Signatures)
            {
                // Null content, or content shorter than a signature, never matches, so such
                // content gets an empty string.
                if (content != null && content.Length >= signature.Length && content.Take(signature.Length).SequenceEqual(signature))
                {
                    return extension;
                }
            }

            return string.Empty;
        }
    }
}
