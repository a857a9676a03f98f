/*
 * Declares storage for document type definitions and their assignment to processes. A type is
 * either global or assigned to a process, with a process-only flag; methods create, update,
 * delete, assign and unassign types, list them for or outside a process, move assignments from an
 * old to a new process id, and promote an assignment to global.
 */
using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IDocumentTypeStorage
    {
        IList<DtoDocumentTypeDefinition> GetDocumentTypes();
        IList<DtoDocumentTypeDefinition> GetDocumentTypesForProcess(int processId);
        IList<DtoDocumentTypeAssignment> GetDocumentTypeAssignmentsForProcess(int processId);
        IList<DtoDocumentTypeDefinition> GetDocumentTypesNotAssignedForProcess(int processId);
        DtoDocumentTypeDefinition AssignDocumentTypeToProcess(DtoDocumentTypeDefinition documentType, int processId, bool isProcessOnly);
        bool RemoveDocumentTypesFromProcess(int documentTypeID, int processId);
        DtoDocumentTypeDefinition CreateDocumentTypeDefinition(DtoDocumentTypeDefinition documentType);
        DtoDocumentTypeDefinition CreateDocumentTypeDefinitionAndAssignToProcess(DtoDocumentTypeDefinition documentType, int processId);
        DtoDocumentTypeDefinition RemoveDocumentTypeDefinitionAndAssignCopyToProcess(DtoDocumentTypeDefinition documentType, int processId);
        DtoDocumentTypeDefinition UpdateDocumentType(DtoDocumentTypeDefinition documentType);
        bool DeleteDocumentType(int docTypeId);
        /// <summary>
        /// Given a list of types, returns import options describing the processes that use them.
        /// </summary>
        IList<DtoDocumentTypeImportOptions> GetProcessesUsingDocumentType(IList<DtoDocumentTypeDefinition> documentTypes); 
        DtoDocumentTypeDefinition GetDocumentType(int docTypeID);
        void UpdateProcessAssignedDocumentTypesProcessID(int oldProcessID, int newProcessID);
        void PromoteDocumentTypeAssignmentToGlobal(int documentTypeID);
        bool IsDocumentTypeProcessOnly(int documentTypeID);
    }
}
