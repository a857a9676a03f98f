/*
 * Creates storage implementations named by a connection's Implementation string. InjectionHelper
 * resolves the type, this code instantiates it, and the instance is initialized with the same
 * connection info before it is returned. Each call creates a new instance.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Interfaces.Runtime;
using System;

namespace MIVONEX.Common.Utilities.Injector
{
    public static class DocumentStorageFactory
    {
        public static IDocumentStorage GetDocumentStorage(DTODocumentStorageConnection storageInfo)
        {
            return Get<IDynamicDocumentStorage>(storageInfo);
        }

        public static IDocumentMediaStorage GetDocumentMediaStorage(DTODocumentStorageConnection storageInfo)
        {
            return Get<IDynamicDocumentMediaStorage>(storageInfo);
        }

        public static IEventDrivenStreamStorage GetEventDrivenStreamStorage(DTODocumentStorageConnection storageInfo)
        {
            return Get<IDynamicEventDrivenStreamStorage>(storageInfo);
        }

        private static T Get<T>(DTODocumentStorageConnection storageInfo) where T : IDynamicStorage
        {
            if (storageInfo == null)
            {
                throw new ArgumentNullException("storageInfo");
            }
            // The resolved type needs a public parameterless constructor for
            // Activator.CreateInstance to work.
            var instance = (T)Activator.CreateInstance(InjectionHelper.LoadType<T>(storageInfo.Implementation));
            instance.Initialize(storageInfo);
            return instance;
        }
    }
}
