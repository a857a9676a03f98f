using System.Net.Http;
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Http
{
    /// <summary>
    /// Visible only inside this assembly. If the original message was not sent, contentGenerator
    /// supplies new content for it.
    /// </summary>
    internal interface IHttpClient
    {
        /// <summary>
        /// Sends asynchronous HTTP request.
        /// </summary>
        /// <param name="msg">The message to be sent.</param>
        /// <param name="contentGenerator">The function that generates a new HTTP content used if the original message was not sent.</param>
        /// <returns>Task with result as <see cref="HttpResponseMessage"/>.</returns>
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage msg, System.Func<HttpContent> contentGenerator);
    }
}
