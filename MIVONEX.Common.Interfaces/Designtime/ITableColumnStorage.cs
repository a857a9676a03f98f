using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Interface for custom table column persistance into database
    /// </summary>
    public interface ITableColumnStorage
    {
        /// <summary>
        /// Load all table columns.
        /// </summary>
        /// <param name="documentId">Document unique identifier</param>
        /// <param name="tableId">Table unique identifier</param>
        /// <returns>List of table columns</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Table columns are stored in document type blob now. " +
            "For loading and saving of table columns use document type methods.")]
        IList<DtoStorageDefinition> GetTableColumns(Int32 documentId, Int32 tableId);

        /// <summary>
        /// Load column description based on parameters
        /// </summary>
        /// <param name="docTypeId">Document type unique identifier</param>
        /// <param name="tableId">Table unique identifier</param>
        /// <param name="columnId">Column unique identifier</param>
        /// <returns>Column description</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Table columns are stored in document type blob now. " +
            "For loading and saving of table columns use document type methods.")]
        DtoStorageDefinition GetTableColumnDefinition(Int32 docTypeId, Int32 tableId, Int32 columnId);

        /// <summary>
        /// Create new table based on the parameters
        /// </summary>
        /// <param name="docTypeId">Document type unique identifier</param>
        /// <param name="tableId">Table unique identifier</param>
        /// <param name="columnName">Column name</param>
        /// <param name="dataType">Data type</param>
        /// <returns>Table column description</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Table columns are stored in document type blob now. " +
            "For loading and saving of table columns use document type methods.")]
        DtoStorageDefinition CreateTableColumnDefinition(Int32 docTypeId, Int32 tableId, String columnName, DtoMIVONEXDataType dataType);

        /// <summary>
        /// Update column definition
        /// </summary>
        /// <param name="docTypeId">Document type unique identifier</param>
        /// <param name="tableId">Table unique idnetifier</param>
        /// <param name="columnDefinition">new column description</param>
        /// <returns>Updated column description</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Table columns are stored in document type blob now. " +
            "For loading and saving of table columns use document type methods.")]
        DtoStorageDefinition UpdateTableColumnDefinition(Int32 docTypeId, Int32 tableId, DtoStorageDefinition columnDefinition);

        /// <summary>
        /// Delete existing column definition
        /// </summary>
        /// <param name="docTypeId">Document type unique identifier</param>
        /// <param name="tableId">Table unique identifier</param>
        /// <param name="columnId">Column unique identifier</param>
        /// <returns>True if and only if the deletion was successfull</returns>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Table columns are stored in document type blob now. " +
            "For loading and saving of table columns use document type methods.")]
        Boolean DeleteTableColumnDefinition(Int32 docTypeId, Int32 tableId, Int32 columnId);
    }
}
