using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities.Extensions;

namespace MIVONEX.Common.Utilities
{
    public static partial class CustomExtensions
    {
        /// <summary>
        /// Waits for the task outside the caller's synchronization context and returns its result.
        /// </summary>
        public static T GetResultSynchronous<T>(this Task<T> task)
        {
            return task.GetResultFromTask();
        }

        /// <summary>
        /// Waits for the response and returns its deserialized body; with <paramref name="sync"/> true (the request sent again
        /// after a re-authentication) every error status throws, with false an unauthorized status is only reported in
        /// <paramref name="statusCode"/>. (bool? sets this overload apart from the one with throwExceptions.)
        /// </summary>
        public static TResult GetResult<TResult>(this Task<HttpResponseMessage> task, out HttpStatusCode statusCode, bool? sync)
        {
            // A null sync counts as true, so every error status throws.
            return task.GetResult<TResult>(out statusCode, throwExceptions: sync ?? true);
        }
    }
}
