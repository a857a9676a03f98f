/*
 * Holds one activity implementation object per activity instance id in a static concurrent
 * dictionary that all threads share.
 */
using System.Collections.Concurrent;

namespace MIVONEX.Common.Utilities.Activities.Cache
{
    /// <summary>
    /// The activity implementations loaded in this AppDomain, by activity instance.
    /// </summary>
    public static class CachedData
    {
        private static readonly ConcurrentDictionary<int, object> ActivityImplementations = new ConcurrentDictionary<int, object>();

        public static object GetActivityImplementation(int activityInstanceID)
        {
            object implementation;
            // An unknown id gives null instead of throwing.
            return ActivityImplementations.TryGetValue(activityInstanceID, out implementation) ? implementation : null;
        }

        public static void SetActivityImplementation(int activityInstanceID, object implementation)
        {
            // The indexer adds or replaces, so setting the same id twice keeps only the last
            // object.
            ActivityImplementations[activityInstanceID] = implementation;
        }
    }
}
