/*
 * Keeps one process-wide registry mapping a type to an IIOCContainerItem. Instance creates the
 * registry lazily under a static lock, so concurrent first calls all get the same object. Items
 * are stored and found by the compile-time type argument, not by the object's runtime type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.Interfaces
{
    /// <summary>
    /// Implements an hard singleton IOC container that applies to a given process
    /// </summary>
    public class IOCContainer
    {
        static object _lock = new object();

        private static IOCContainer _instance;

        private ConcurrentDictionary<Type, IIOCContainerItem> _registeredItems = new ConcurrentDictionary<Type, IIOCContainerItem>();

        private IOCContainer()
        {

        }

        public static IOCContainer Instance
        {
            get
            {
                lock (_lock)
                {
                    return _instance ?? (_instance = new IOCContainer());
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "IOC container, type cannot be provided")]
        public bool IsTypeRegistered<T>() 
        {
            lock (_lock)
            {
                return this._registeredItems.Keys.Contains(typeof(T));
            }
        }

        public void RegisterItem<T>(T item) where T : IIOCContainerItem
        {
            lock (_lock)
            {
                // TryAdd keeps the first item for a type and drops any later one, discarding its
                // false result. Example: RegisterItem<ISTGLoginProvider>(p) followed by
                // GetItem<ISTGLoginProvider>() returns p, but RegisterItem(p) infers p's concrete
                // class, so that same lookup returns null.
                this._registeredItems.TryAdd(typeof(T), item);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "IOC container, type cannot be provided")]
        public T GetItem<T>() where T: class, IIOCContainerItem
        {
            IIOCContainerItem item = null; 

            Type itemType = typeof(T);

            if (this._registeredItems.Keys.Contains(itemType))
            {
                this._registeredItems.TryGetValue(itemType, out item);
            }

            // Returns null when the type was never registered; this read takes no lock and relies
            // on the concurrent dictionary.
            return item as T; 

        }



    }
}
