using System;
using System.Collections.Concurrent;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API.Cache
{
    /// <summary>
    /// Cache responsible for concurrently holding httpclients to services
    /// </summary>
    /// 
    [Obsolete("This class will be removed in version 3+")]
    public static class HttpClientCache
    {
        /// <summary>
        /// Entries are keyed by the type argument T, not by the runtime type of the instance, so
        /// reads and writes must use the same T.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, ISTGHttpClient> _cachedInstances = new ConcurrentDictionary<Type, ISTGHttpClient>();

        private static object _lockObject = new object();

        /// <summary>
        /// Attempts to retrieve a requested httpclient from the cache and if that does not exist it 
        /// will create a new item for it
        /// </summary>
        /// <typeparam name="T">type of the service</typeparam>
        /// <returns></returns>
        public static T GetItemFromCache<T>() where T : class, ISTGHttpClient
        {
            T item;

            // The lock makes the check-then-create step atomic, so concurrent first calls create
            // only one instance per type.
            lock (_lockObject)
            {
                if (_cachedInstances.ContainsKey(typeof(T)))
                {
                    item = _cachedInstances[typeof(T)] as T;
                }
                else
                {
                    // T needs a public parameterless constructor, or Activator throws.
                    item = (T)Activator.CreateInstance(typeof(T));
                    _cachedInstances.GetOrAdd(typeof(T), item);
                }
            }

            return item;
        }

        /// <summary>
        /// Adds an item to the cache if there already was an item existing it will be overwritten
        /// </summary>
        /// <typeparam name="T">type of the service</typeparam>
        /// <param name="serviceUrl">The service url the new item is created with</param>
        public static void AddToCache<T>(string serviceUrl) where T : ISTGHttpClient
        {
            // T must have a public constructor that takes the service url string.
            AddToCache((T)Activator.CreateInstance(typeof(T), serviceUrl));
        }

        /// <summary>
        /// Adds an item to the cache if there already was an item existing it will be overwritten
        /// </summary>
        /// <typeparam name="T">type of the service</typeparam>
        /// <param name="item">The item to cache</param>
        public static void AddToCache<T>(T item) where T : ISTGHttpClient
        {
            _cachedInstances[typeof(T)] = item;
        }

        /// <summary>
        /// Attempts to remove an item from the cache if the item cant be found nothing will happen
        /// </summary>
        /// <typeparam name="T">type of the service</typeparam>
        /// <param name="item"></param>
        public static void RemoveFromCache<T>(T item) where T : ISTGHttpClient
        {
            ISTGHttpClient client;

            // Removes whatever entry is stored under typeof(T), whatever instance is passed.
            _cachedInstances.TryRemove(typeof(T), out client);
        }
    }
}
