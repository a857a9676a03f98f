using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Services
{
    /// <summary>
    /// The attribute has no error flag, so callers still compile and only get a warning.
    /// </summary>
    [Obsolete( "This interface will become obsolete in version 3+" )]
    public interface IDocumentService
    {
        String Ping();

        DtoWorkItemData CopyDocumentForProcess( Guid documentID, String processType, Int32 storageID );
        
        /// <summary>
        /// The returned Guid is what ReassignDocument, RemoveChildWorkItems, CommitTransaction,
        /// AbortTransaction and the AppendTransactionalAction overloads take as their transaction
        /// argument.
        /// </summary>
        Guid CreateTransaction();
        
        IList< DtoWorkItemData > SplitAndReassignDocuments( Guid documentIdToSplit, IList< Guid > documentIdsToReassign, DtoWorkItemData parentWorkItem );

        void AbortTransaction( Guid transaction );
        
        void AppendTransactionalAction( Guid transactionID, PageLicenses countedPages );

        DtoWorkItemData CommitTransaction( Guid transaction, Int32 storageID, DtoWorkItemData workItemData );

        DtoWorkItemData ReassignDocument( DtoDocumentData childDocument, DtoWorkItemData parentWorkItem, Guid transaction );


        #region Media instances management

        void RemoveChildWorkItems( DtoWorkItemData rootWorkItem, Guid transaction );

        bool AdjustExtensionOwners( DtoMediaOwnerModification modifiedExtensions, Int32 storageID );

        /// <summary>
        /// This member has its own name instead of being another AppendTransactionalAction
        /// overload, so a string argument cannot be bound to the wrong overload.
        /// </summary>
        void AppendTransactionalActionMoveOps( Guid transactionID, string movedMedia );

        #endregion


        /// <summary>
        /// Gets all data for given storage tag from the given stream.
        /// </summary>
        /// <param name="rootStorageTag">Pass null to get data for the root document.</param>
        /// <param name="docLoadingConfig">Configuration for document loading.</param>
        /// <param name="streamsData">Data of available streams in mentioned storage tag. Data maps 1:1 with streams in result list</param>
        [SuppressMessage( "Microsoft.Design", "CA1021:AvoidOutParameters",
            MessageId = "2#", Justification = "Backward compatibility" )]
        [Obsolete("Use the overload that doesn't require out parameters.", false)]
        Stream DownloadStreamsAll(
            string rootStorageTag, DtoDocumentLoadingConfiguration docLoadingConfig,
            out List< DocumentStreamData > streamsData );

        /// <summary>
        /// Gets all data for given storage tag from the given stream.
        /// </summary>
        /// <param name="rootStorageTag">Pass null to get data for the root document.</param>
        /// <param name="docLoadingConfig">Configuration for document loading.</param>
        DownloadDocumentStreamResult DownloadStreamsAll(
            string rootStorageTag, DtoDocumentLoadingConfiguration docLoadingConfig );

        Stream DownloadStream( Guid streamId, String streamType, Int32 storageID );

        /// <summary>
        /// The CA1021 suppression keeps the out parameter for backward compatibility, so one call
        /// returns both the stream and the document type DTO.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1021:AvoidOutParameters",
            MessageId = "2#", Justification = "BEcause of a backward compatibility" )]
        Stream DownloadDocumentType( string documentTypeName, Int32 processID, out DtoDocumentTypeData dto );


        IList<DtoDocumentAudit> GetDocumentAudits( Guid documentID );
        void SaveDocumentAudits( IList<DtoDocumentAudit> documentAudits, DtoWorkItemData rootDocumentWorkItem );
        bool CollectsDocumentAudit( DtoWorkItemData workItem );


        /// <summary>
        /// These three overloads differ only in the DTO type, so passing a bare null literal as the
        /// DTO is ambiguous and will not compile. Cast it to the intended DTO type.
        /// </summary>
        void AppendTransactionalAction( Guid transactionID, DtoDocumentData dto, Stream stream );
        void AppendTransactionalAction( Guid transactionID, DtoDocumentTypeData dto, Stream stream);
        void AppendTransactionalAction( Guid transactionID, DtoMediaDataStream dto, Stream stream );
        void AppendTransactionalAction( Guid transactionID, String documentID, DtoWorkItemData dto, IList< DtoDocumentAudit > value );

        /// <summary>
        /// Gets list of available media types.
        /// </summary>
        /// <returns>List of avaialble media types.</returns>
        IList< DtoMediaType > LoadAvailableMediaTypes();

        /// <summary>
        /// Gets document tree relation for the document
        /// </summary>
        /// <param name="documentId">Document id of which to load parent and child documents</param>
        /// <returns>Document tree relation with parent and all child documents of given document.</returns>
        DtoDocumentTreeItem LoadTreeForDocument( Guid documentId );

        Dictionary< Guid, Guid > CopyMedia( Guid destinationDocument, IList<Guid> sourceMedia, Int32 storageID );

        Stream CopyDocument( Guid sourceDocumentID, Int32 storageID );
    }
}
