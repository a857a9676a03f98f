using System;
using System.Net.Http;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities.Exceptions;

namespace MIVONEX.Common.Utilities.Extensions
{
    /// <summary>
    /// Helpers that block on tasks for synchronous callers. GetAwaiter().GetResult() rethrows the
    /// task's own exception instead of an AggregateException.
    /// </summary>
    internal static class CustomTaskExtensions
    {
        /// <summary>
        /// Returns the result of a task for using it in a synchronous API, it initializes a new task in the default scheduler and calls this method.
        /// </summary>
        /// <typeparam name="T">Task return type.</typeparam>
        /// <param name="task">Task to return result from.</param>
        /// <exception cref="System.ArgumentNullException">task is null.</exception>
        public static T GetResultFromTask<T>(this Task<T> task)
        {
            // Checked before Task.Run so a null task gives an ArgumentNullException naming "task".
            if (task == null) throw new ArgumentNullException("task");
            return Task.Run(() => task).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Ensures the task is completed for using it in a synchronous API, it initializes a new task in the default scheduler and calls this method.
        /// Unwraps the exception of non-generic Tasks.
        /// </summary>
        /// <param name="task">Task to return result from.</param>
        /// <exception cref="System.ArgumentNullException">task is null.</exception>
        public static void GetResultFromTask(this Task task)
        {
            if (task == null) throw new ArgumentNullException("task");
            // Waits for completion only. A faulted or cancelled task throws its exception
            // directly.
            Task.Run(() => task).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns the result of a task for using it in a synchronous API.
        /// </summary>
        /// <param name="httpRequestTask">Task to return result from.</param>
        /// <returns>The HttpResponseMessage returned by the task.</returns>
        /// <exception cref="System.ArgumentNullException">httpRequestTask is null.</exception>
        /// <exception cref="System.OperationCanceledException">task is cancelled.</exception>
        public static HttpResponseMessage GetHttpResponseFromTask(this Task<HttpResponseMessage> httpRequestTask)
        {
            // The null check comes first, so an ArgumentNullException is not routed through the
            // mapping below.
            if (httpRequestTask == null) throw new ArgumentNullException("httpRequestTask");
            try
            {
                // Only HttpRequestException is converted. A cancellation still surfaces as
                // OperationCanceledException.
                return Task.Run(() => httpRequestTask).GetAwaiter().GetResult();
            }
            catch (HttpRequestException httpRequestException)
            {
                // Rethrown as MIVONEXCommunicationException. The original HttpRequestException is
                // not kept as the inner exception.
                throw MIVONEXExceptionHelper.HandleHttpRequestException(httpRequestException);
            }
        }
    }
}
