using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent document type.
    /// </summary>
    public interface ISTGDocumentType
    {
        /// <summary>
        /// Gets unique id of document type definition.
        /// </summary>
        String DocumentTypeID { get; }

        /// <summary>
        /// Gets a document type name.
        /// </summary>
        String DocumentTypeName { get; }

        /// <summary>
        /// Gets process identifier.
        /// </summary>
        Int32 ProcessID { get; }

        /// <summary>
        /// Gets all field definitions in the document type.
        /// </summary>
        IReadOnlyCollection<ISTGFieldDefinition> FieldDefinitions { get; }

        /// <summary>
        /// Gets all custom table definitions in the document type.
        /// </summary>
        IReadOnlyCollection<ISTGTableDefinition> TableDefinitions { get; }

        /// <summary>
        /// Save all changes to the storage.
        /// </summary>
        void Save();

        /// <summary>
        /// Append new field definition to the document type.
        /// </summary>
        /// <param name="fieldToAdd">Field defintion to add.</param>
        void AppendFieldDefinition(ISTGFieldDefinition fieldToAdd);

        /// <summary>
        /// Append new custom table definition to the document type.
        /// </summary>
        /// <param name="tableToAdd">Table definition to add.</param>
        void AppendTableDefinition(ISTGTableDefinition tableToAdd);
    }
}
