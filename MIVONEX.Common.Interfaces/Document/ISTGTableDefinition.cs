using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// Definition of custom table
    /// </summary>
    public interface ISTGTableDefinition
    {
        /// <summary>
        /// Returns a table definition rather than void, so column appends can be chained in one
        /// expression.
        /// </summary>
        ISTGTableDefinition AppendColumnDefinition(String columnName, DtoMIVONEXDataType columnDataType);
        /// <summary>
        /// Takes an already built column definition instead of a name and data type.
        /// </summary>
        ISTGTableDefinition AppendColumnDefinition(ISTGColumnDefinition columnToAdd);


        /// <summary>
        /// Gets the name of inline table.
        /// The name can have aspects of fully qualified name (like path), similar to fully qualified name import.
        /// </summary>
        String TableName { get; }

        /// <summary>
        /// Gets that owns this table definition.
        /// </summary>
        ISTGDocumentType DocumentTypeOwner { get; }

        /// <summary>
        /// Gets column definition of table.
        /// </summary>
        IReadOnlyCollection<ISTGColumnDefinition> ColumnDefinitions { get; }
        
        /// <summary>
        /// Sets document type owner of current table definition.
        /// </summary>
        /// <param name="owner">Owner document type.</param>
        void SetDocumentTypeOwner(ISTGDocumentType owner);
    }
}
