/*
 * Turns an HttpRequestException into a MIVONEXCommunicationException whose message depends on the
 * wrapped WebException: its status and, for protocol errors, the HTTP status code choose among
 * five message texts. CustomTaskExtensions.GetHttpResponseFromTask throws the result in place of
 * the original exception. In every branch the new exception's inner exception is the inner
 * exception of the WebException, or of the HttpRequestException when there is no WebException,
 * never the WebException itself.
 */
using System.Net;
using System.Net.Http;

// The exceptions referenced are serializable, so must be qualified as such.
// http://msdn.microsoft.com/en-us/library/ms229064(v=vs.100).aspx
#pragma warning disable 1591

namespace MIVONEX.Common.Utilities.Exceptions
{
    internal class MIVONEXExceptionHelper
    {
        internal static MIVONEXCommunicationException HandleHttpRequestException(HttpRequestException httpRequestException)
        {
            MIVONEXCommunicationException exception = null;
            // An inner exception that is not a WebException, or none at all, goes to the last
            // else, which keeps the HttpRequestException's own inner exception.
            var originalWebException = httpRequestException.InnerException as WebException;
            if (originalWebException != null)
            {
                if (originalWebException.Status == WebExceptionStatus.ProtocolError)
                {
                    // Response is typed as WebResponse; only an HttpWebResponse gives a status
                    // code and Server value, so any other response type gets the generic
                    // protocol-error message.
                    var response = originalWebException.Response as HttpWebResponse;
                    if (response != null)
                    {
                        if (response.StatusCode == HttpStatusCode.NotFound)
                        {
                            // A 404 is reported as the server being unreachable; {0} is the value
                            // of the response's Server header.
                            exception = new MIVONEXCommunicationException(
                                string.Format(
                                    "The server {0} can't be contacted. See inner exception for details.",
                                    response.Server),
                                originalWebException.InnerException);
                        }
                        else
                        {
                            // Example: a 503 from a server whose Server header is S gives "The
                            // server S returned a status 503 : ServiceUnavailable."; the int cast
                            // prints the number and the enum prints its name.
                            exception = new MIVONEXCommunicationException(
                                string.Format(
                                    "The server {0} returned a status {1} : {2}. See inner exception for details.",
                                    response.Server,
                                    (int)response.StatusCode,
                                    response.StatusCode),
                                originalWebException.InnerException);
                        }
                    }
                    else
                    {
                        exception =
                            new MIVONEXCommunicationException(
                                "An exception happened while communicating with the service. The response received from the server was complete but indicated a protocol-level error. See inner exception for details.",
                                originalWebException.InnerException);
                    }
                }
                else if (originalWebException.Status == WebExceptionStatus.ConnectFailure)
                {
                    // ConnectFailure means no connection was made, so there is no response to
                    // inspect and only the transport-level text is used.
                    exception =
                        new MIVONEXCommunicationException(
                            "An exception happened while communicating with the service. The remote service point could not be contacted at the transport level. See inner exception for details.",
                            originalWebException.InnerException);
                }
                else
                {
                    exception =
                        new MIVONEXCommunicationException(
                            "An exception happened while communicating with the service. See inner exception for details.",
                            originalWebException.InnerException);
                }
            }
            else
            {
                exception =
                    new MIVONEXCommunicationException(
                        "An exception happened while communicating with the service. See inner exception for details.",
                        httpRequestException.InnerException);
            }
            return exception;
        }
    }
}
