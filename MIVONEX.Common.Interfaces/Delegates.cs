using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces
{
    /// <summary>
    /// Values are Document = 0 and Table = 1. Reordering them changes any stored or serialized
    /// numeric value.
    /// </summary>
    public enum DelegateType { Document, Table };
    /// <summary>
    /// A delegate function that points to the application's implementation for loading a document type
    /// from a storage location. 
    /// </summary>
    /// <param name="runtimeProcessId">If an activity needs to interact with a process during runtime or as part of a process's execution,
    /// this will be passed with the id of the process; otherwise this will be 0 </param>
    public delegate Stream DocumentTypeConversionDelegate(DtoDocumentTypeDefinition designDocumentType, int runtimeProcessId); 
    /// <summary>
    /// A delegate that is provided by the MIVONEX application workspace that will allow an activity to post information to the workspace.
    /// </summary>
    public delegate void PlatformHeartbeatDelegate(DtoWorkItemData workItem, string message);
    /// <summary>
    /// A delegate function that copies the document provided in the options and returns the serialized
    /// version of the document.
    /// </summary>
    public delegate Stream DocumentCopyDelegate(CopyManipulationOptions options); 
    
    /// <summary>
    /// Takes the media owner changes and returns the result as a stream.
    /// </summary>
    public delegate Stream AdjustMediaOwnerDelegate (DtoMediaOwnerModification movedExtensions);
    
    /// <summary>
    /// Receives the serialized object and the ids of the child documents to remove, and returns a
    /// new stream.
    /// </summary>
    public delegate Stream PromoteParentDelegate(Stream serializedObject, IList<Guid> childDocumentsToRemove);
    /// <summary>
    /// A delegate function that sends publish progress information to be reported in the UI in design time
    /// </summary>
    public delegate bool ReportPublishProgress(DtoPublishProgress progress);
    /// <summary>
    /// A delegate function that reports a message about current publish step to be reported in UI at design time
    /// </summary>
    public delegate void ReportPublishProgressStep(DtoPublishStep progress);


}
