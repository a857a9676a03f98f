using System.Net.Http;

namespace MIVONEX.Common.Utilities.Services
{
    public static class HttpClientFactory
    {
        /// <summary>
        /// An HttpClient which sends the credentials of the current user.
        /// </summary>
        public static HttpClient CreateHttpClient()
        {
            // Each call makes a new client and handler, which the caller owns and disposes.
            // Default credentials send the Windows identity.
            return new HttpClient(new HttpClientHandler { UseDefaultCredentials = true });
        }
    }
}
