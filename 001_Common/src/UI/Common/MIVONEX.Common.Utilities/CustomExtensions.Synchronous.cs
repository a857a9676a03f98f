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
    }
}
