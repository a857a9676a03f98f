using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities.Exceptions;

namespace MIVONEX.Common.Utilities.Extensions
{
    // Some arbitrary procedures to aid us with some http related tasks
    internal static class HttpExtensions
    {
        //This is used when calling the API. It will check for any error and throw an exception if necessary
        //It is async and therefore requires a task result. This means .Wait() should be used on the task result
        //if a synchronous call is required. 
        //Alternatively, just used GetResultSync on the HttpResponseMessage within a task
        internal static async Task ThrowOwinServiceErrorAsync(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }            
            // The error is built asynchronously from the response body before it is thrown.
            throw await OwinServiceExceptionHelper.GetOwinErrorAsync(response);
        }

        internal static void AddAsIfMatchHeader(this HttpRequestHeaders headers, string timestamp)
        {
            if (!string.IsNullOrEmpty(timestamp))
            {
                // Entity tags must be quoted strings. TryParseAdd quietly skips values that don't
                // parse.
                headers.IfMatch.TryParseAdd('\"' + timestamp + '\"');
            }
        }

        internal static void AddAsETag(this HttpResponseHeaders headers, string timestamp)
        {
            EntityTagHeaderValue tagValue;
            if (!string.IsNullOrEmpty(timestamp) &&
                EntityTagHeaderValue.TryParse('\"' + timestamp + '\"', out tagValue))
            {
                // Without this CORS header, browser scripts on other origins cannot read the ETag.
                headers.Add("Access-Control-Expose-Headers", "Etag");
                headers.ETag = tagValue;
            }
        }

        /// <summary>
        /// Strips the surrounding quotes. Tags of two characters or fewer, such as an empty quoted
        /// tag, are skipped.
        /// </summary>
        internal static IEnumerable<string> GetTimestampsFromIfMatchHeaders(this HttpRequestHeaders headers)
        {
            foreach (var timestamp in headers.IfMatch)
            {
                if (timestamp != null && !String.IsNullOrEmpty(timestamp.Tag) && timestamp.Tag.Length > 2)
                    yield return timestamp.Tag.Substring(1, timestamp.Tag.Length - 2); // remove quotes
            }
        }

        /// <summary>
        /// "\"abc\"" yields abc. Returns null when there is no tag longer than its quotes.
        /// </summary>
        internal static string GetTimestampFromETag(this HttpResponseHeaders headers)
        {
            if (headers.ETag != null && !string.IsNullOrEmpty(headers.ETag.Tag) && headers.ETag.Tag.Length > 2)
            {
                return headers.ETag.Tag.Substring(1, headers.ETag.Tag.Length - 2); // remove quotes
            }
            return null;
        }

        internal static bool IsFromPM(this HttpRequestHeaders headers)
        {
            if (headers == null) return false;

            IEnumerable<string> values;
            // Only a first value that is exactly "true", matched case-sensitively, counts.
            if (headers.TryGetValues("stgrtprocmon", out values) &&
                headers.Count() > 0 && values.First() == "true")
                return true;

            return false;
        }
    }
}
