/*
 * Tests DocumentStorageFactory and StorageInjector. A storage connection names its implementation
 * as an assembly-qualified type string. The factory loads that type, checks it against the
 * requested storage interface and initializes it with the connection. TestStreamStorage is the
 * implementation resolved here; it only records the connection it receives, so a test can assert
 * which object the factory passed.
 */
using System;
using System.Configuration;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Utilities.Injector;
using SimpleInjector;
using Xunit;

namespace Program.Tests.Common
{
    /// <summary>A stream storage as the server hands it in.</summary>
    public class TestStreamStorage : IDynamicEventDrivenStreamStorage
    {
        /// <summary>
        /// Set only by Initialize, so the test can see which connection the factory handed in.
        /// </summary>
        public DTODocumentStorageConnection Connection { get; private set; }

        public void Initialize(DTODocumentStorageConnection storageInfo)
        {
            Connection = storageInfo;
        }

        public DtoEventDrivenStreamInfo Insert(DtoEventDrivenStream streamData)
        {
            return streamData;
        }

        public DtoEventDrivenStream Load(Guid streamIdentifier)
        {
            return null;
        }

        public void Delete(Guid relatedStream)
        {
        }
    }

    public class StorageFactoryTests
    {
        /// <summary>
        /// Assembly-qualified name of TestStreamStorage in this test assembly, the form the factory
        /// resolves from Implementation.
        /// </summary>
        private const string EntryType = "Program.Tests.Common.TestStreamStorage, Program.Tests";

        private static DTODocumentStorageConnection Connection(string implementation)
        {
            return new DTODocumentStorageConnection { Implementation = implementation };
        }

        [Fact]
        public void StorageOfConnectionIsCreatedAndInitialized()
        {
            var connection = Connection(EntryType);
            // Assert.Same requires the factory to hand this very connection instance to
            // Initialize.
            Assert.Same(connection, Assert.IsType<TestStreamStorage>(DocumentStorageFactory.GetEventDrivenStreamStorage(connection)).Connection);
        }

        [Fact]
        public void UnknownLibraryTypeOrInterfaceIsRefused()
        {
            // A missing assembly surfaces as FileNotFoundException, while a missing type in an
            // assembly that exists surfaces as ActivationException.
            Assert.Throws<FileNotFoundException>(() => DocumentStorageFactory.GetEventDrivenStreamStorage(Connection("Some.Storage, NoSuchLibrary")));
            Assert.Throws<ActivationException>(() => DocumentStorageFactory.GetEventDrivenStreamStorage(Connection("Program.Tests.Common.Missing, Program.Tests")));
            // TestStreamStorage is declared only as an event-driven stream storage, and asking for
            // it as a document storage is refused with ActivationException.
            Assert.Throws<ActivationException>(() => DocumentStorageFactory.GetDocumentStorage(Connection(EntryType)));
        }

        [Fact]
        public void InjectorWithoutStorageSectionIsNotConfigured()
        {
            // The test configuration has no storage section, so resolving a storage through the
            // injector fails with a configuration error instead of returning a value.
            Assert.Throws<ConfigurationErrorsException>(() => StorageInjector.GetInstance<ISTGRuntimeStorages>());
        }
    }
}
