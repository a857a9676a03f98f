/*
 * Internal subclass that adds no members of its own, only a constructor forwarding its arguments
 * to the process service client's internal constructor.
 */
using System.Net.Http;

namespace MIVONEX.RT.API.ServiceHttpClients
{
  internal class ProcessService : ProcessServiceHttpClient
  {
    /// <summary>
    /// A null handler makes the base constructor throw ArgumentNullException.
    /// </summary>
    internal ProcessService(HttpMessageHandler httpMessageHandler, Interfaces.IClientFactoryOptionsInternal options, Authenticator authenticator, string version = null) 
      : base(httpMessageHandler, options, authenticator, version)
    {
    }
  }
}
