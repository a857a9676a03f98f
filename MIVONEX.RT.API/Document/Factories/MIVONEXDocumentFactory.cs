using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Document.Factories
    {
        /// <summary>
        /// This is the MIVONEX document factory class, which is responsible to create / load MIVONEXDocument objects. To create a general MIVONEX document use the CreateMIVONEXDoc and for the loading process
        /// the LoadDocument must be used. Remark: Do not use the MIVONEXDocument default constructor! Or MIVONEXDocument.CreateRootDocument, these are not allowed anymore. 
        /// </summary>
        internal class MIVONEXDocumentFactory : IDocumentFactory
        {
            /// <summary>
            /// Backing store shared by the stream providers this factory creates for each document.
            /// </summary>
            private readonly IDocumentRestServiceCommunicator _communicator;

            /// <summary>
            /// Initializes a new instance of the <see cref="MIVONEXDocumentFactory"/> class.
            /// </summary>
            /// <param name="communicator">The communicator to the backing store.</param>
            public MIVONEXDocumentFactory(IDocumentRestServiceCommunicator communicator)
            {
                _communicator = communicator;
            }

            /// <summary>
            /// Creates a new MIVONEX document object from scratch with specified processId. Do not use the MIVONEXDocument default constructor!
            /// </summary>
            /// <param name="workItem">(DtoWorkItemData) The current work item specifies the scope. This can be changed later.</param>
            /// <returns>The newly created MIVONEX document object</returns>
            /// <exception cref="System.ArgumentNullException">workItem</exception>
            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "All references are kept in the MIVONEXDocument, and that is returned and used and disposed later.")]
            public MIVONEXDocument CreateMIVONEXDoc(DtoWorkItemData workItem)
            {
                if (workItem == null) throw new ArgumentNullException(nameof(workItem));
                // The new stream provider is handed to the document, which keeps it from here on.
                // CreateMIVONEXDoc passes true and LoadDocument passes false as the third
                // constructor argument.
                return new MIVONEXDocument(workItem, new GiuliaMemoryStreamProvider(_communicator, workItem.DocumentStorageID, true));
            }

            /// <summary>
            /// Loads the document from the master document service identified by the specified processId . Do not use the MIVONEXDocument default constructor!
            /// </summary>
            /// <param name="workItem">(DtoWorkItemData) indicating the work item scope to load.</param>
            /// <returns>The specified MIVONEX document object, if the document exists.
            /// Else the method fails.</returns>
            /// <exception cref="System.ArgumentNullException">Work item can't be null - workItem</exception>
            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This is a factory method - we can't dispose the stream providers here.")]
            public MIVONEXDocument LoadDocument(DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig = null)
            {
                // docLoadingConfig may be null; it is passed through to GetReadStream unchanged.
                if (workItem == null)
                {
                    throw new ArgumentNullException(nameof(workItem), @"Work item can't be null");
                }

                try
                {
                    var serializer = new ModelObjectSerializer<MIVONEXDocument>(new GiuliaMemoryStreamProvider(_communicator, workItem.DocumentStorageID, false));
                    MIVONEXDocument document;
                    // The document is fully deserialized inside the using block, so the read
                    // stream can be disposed once loading returns.
                    using (var documentStream = serializer.StreamProvider.GetReadStream(StorageTag.GetStorageTagForDocument(workItem.DocumentID, null, workItem), docLoadingConfig, workItem))
                    {
                        document = MIVONEXDocument.LoadDocumentFromStream(workItem, documentStream, serializer);
                    }

                    return document;
                }
                catch (MIVONEXWorkItemVerificationException ex)
                {
                    // Verification failures are turned into ArgumentException on workItem; the
                    // message is kept, but the original exception is not attached as inner. Other
                    // exceptions propagate unchanged.
                    throw new ArgumentException(ex.Message, nameof(workItem));
                }
            }
        }
    }
