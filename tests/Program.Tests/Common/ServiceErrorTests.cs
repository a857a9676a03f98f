/*
 * Tests how failed HTTP responses become exceptions and how GetResult reads successful ones. Call
 * builds an already-completed response carrying a request URL, which error messages quote. Three
 * kinds of body are covered: a server exception body naming its type, an OAuth error body, and
 * anything else, which falls back to OwinServiceException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Exceptions;
using Xunit;

namespace Program.Tests.Common
{
    public class ServiceErrorTests
    {
        /// <summary>
        /// The body names the server's exception by its assembly-qualified type, and the mapping is
        /// expected to raise that type.
        /// </summary>
        private const string Concurrency = "{\"ExceptionType\":\"MIVONEX.Common.Utilities.Exceptions.MIVONEXConcurrencyException, MIVONEX.Common.Utilities\",\"ExceptionMessage\":\"row changed\",\"StackTrace\":\"at Save()\"}";

        private static Task<HttpResponseMessage> Call(HttpStatusCode code, string body)
        {
            return Task.FromResult(new HttpResponseMessage(code) { Content = new StringContent(body), RequestMessage = new HttpRequestMessage(HttpMethod.Get, "http://host/api/items") });
        }

        private static Exception Map(HttpStatusCode code, string body)
        {
            // The task is already completed, so .Result returns without waiting.
            return OwinServiceExceptionHelper.HandleOwinServiceError(Call(code, body).Result);
        }

        [Fact]
        public void ServerExceptionIsRaisedAsItsOwnType()
        {
            var ex = Assert.IsType<MIVONEXConcurrencyException>(Map(HttpStatusCode.Conflict, Concurrency));
            // The server message gains the suffix " - See inner exception for details."
            Assert.Equal("row changed - See inner exception for details.", ex.Message);
            var inner = Assert.IsType<OwinServiceException>(ex.InnerException);
            // The inner exception carries the server's stack trace text and the response status
            // code.
            Assert.Equal("at Save()", inner.StackTrace);
            Assert.Equal(HttpStatusCode.Conflict, inner.ResponseCode);
        }

        [Fact]
        public void OAuthErrorOnBadRequestIsUnauthorized()
        {
            var ex = Assert.IsType<MIVONEXUnauthorizedException>(Map(HttpStatusCode.BadRequest, "{\"error\":\"invalid_grant\",\"error_description\":\"wrong password\"}"));
            Assert.Equal("invalid_grant", ex.Error);
            Assert.Equal("wrong password", ex.ErrorDescription);
        }

        [Fact]
        public void OtherFailureIsOwinServiceExceptionDescribingTheCall()
        {
            var ex = Assert.IsType<OwinServiceException>(Map(HttpStatusCode.NotFound, "no such item"));
            Assert.Equal(HttpStatusCode.NotFound, ex.ResponseCode);
            Assert.Contains("Requested url: http://host/api/items", ex.Message);
            Assert.Contains("Response body: no such item", ex.Message);
            // A named type that is no exception, here System.String, falls back to
            // OwinServiceException.
            Assert.IsType<OwinServiceException>(Map(HttpStatusCode.BadRequest, "{\"ExceptionType\":\"System.String\",\"ExceptionMessage\":\"x\"}"));
        }

        [Fact]
        public void UnreadableUnauthorizedBodyIsUnknownUnauthorized()
        {
            // "[1]" is valid JSON but has no error fields, so the error reads "Unknown".
            Assert.Equal("Unknown", Assert.IsType<MIVONEXUnauthorizedException>(Map(HttpStatusCode.Unauthorized, "[1]")).Error);
        }

        [Fact]
        public void GetResultReadsJsonOfSuccessfulCall()
        {
            Assert.Equal(1, Call(HttpStatusCode.OK, "{\"a\":1}").GetResult<Dictionary<string, int>>()["a"]);
        }

        [Fact]
        public void GetResultRaisesServiceErrorsButMaySuppressUnauthorized()
        {
            HttpStatusCode code;
            Assert.Throws<MIVONEXConcurrencyException>(() => Call(HttpStatusCode.Conflict, Concurrency).GetResult<object>());
            // With false, an unauthorized response returns null and reports its status through
            // code instead of throwing.
            Assert.Null(Call(HttpStatusCode.Unauthorized, "").GetResult<object>(out code, false));
            Assert.Equal(HttpStatusCode.Unauthorized, code);
            // Suppression covers only unauthorized responses, so a server error still throws.
            Assert.Throws<OwinServiceException>(() => Call(HttpStatusCode.InternalServerError, "").GetResult<object>(out code, false));
        }
    }
}
