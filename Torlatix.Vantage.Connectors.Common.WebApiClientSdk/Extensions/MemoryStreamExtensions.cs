namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Extensions
{
    using System.IO;

    public static class MemoryStreamExtensions
    {
        /// <summary>
        /// The whole content of the stream, whatever its position.
        /// </summary>
        public static byte[] ToByteArray(this MemoryStream stream) => stream.ToArray();
    }
}
