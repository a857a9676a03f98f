using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Interface for custom tables persistance into database
    /// </summary>
    public interface ITableStorage
    {
        /// <summary>
        /// Load all tables for specified document.
        /// </summary>
        /// <param name="documentId">Document unique identifier</param>
        /// <returns>Tables map</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Tables are stored in document type blob now. " +
            "For loading and saving of tables use document type methods.")]
        IList<DtoTableDefinition> GetDocumentTables(Int32 documentId);

        /// <summary>
        /// Get the table definition based on table unique identifier.
        /// </summary>
        /// <param name="docTypeId">Document type identifier</param>
        /// <param name="tableId">Document unique identifier</param>
        /// <returns>Table description</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Tables are stored in document type blob now. " +
            "For loading and saving of tables use document type methods.")]
        DtoTableDefinition GetTableDefinition(Int32 docTypeId, Int32 tableId);

        /// <summary>
        /// Create new table based on specified criteria.
        /// </summary>
        /// <param name="docTypeId">Document type unique identifier</param>
        /// <param name="tableName">Table name</param>
        /// <param name="description">Table description</param>
        /// <returns>New table definition</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Tables are stored in document type blob now. " +
            "For loading and saving of tables use document type methods.")]
        DtoTableDefinition CreateTableDefinition(Int32 docTypeId, String tableName, String description);

        /// <summary>
        /// Update table definition.
        /// </summary>
        /// <param name="docTypeId">Document type unique identifier</param>
        /// <param name="tableDefinition">Table description</param>
        /// <returns>Updated table description</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Tables are stored in document type blob now. " +
            "For loading and saving of tables use document type methods.")]
        DtoTableDefinition UpdateTableDefinition(Int32 docTypeId, DtoTableDefinition tableDefinition);

        /// <summary>
        /// Delete existing table
        /// </summary>
        /// <param name="docTypeId">Document unique identifier</param>
        /// <param name="tableId">Table unique identifier</param>
        /// <returns>True in case of successfull deletion</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Tables are stored in document type blob now. " +
            "For loading and saving of tables use document type methods.")]
        Boolean DeleteTableDefinition(Int32 docTypeId, Int32 tableId);
    }
}
