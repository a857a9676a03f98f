/*
 * Internal subclass that only passes the handler, options, authenticator and version to the
 * DocumentServiceHttpClient constructor and adds no behaviour of its own.
 */
using MIVONEX.RT.API.Interfaces;
using System.Net.Http;
using System.Net.Http.Headers;

using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities.Extensions;
using MIVONEX.RT.API.Document;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    internal class DocumentService : DocumentServiceHttpClient
    {
        internal DocumentService(HttpMessageHandler httpMessageHandler, IClientFactoryOptionsInternal options, Authenticator authenticator, string version = null):base(httpMessageHandler, options, authenticator, version)
        {
        }
    }
}
