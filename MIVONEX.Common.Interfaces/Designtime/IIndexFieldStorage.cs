/*
 * Declares per-document-type index field operations: list, get, create, update and delete. Every
 * member carries an Obsolete attribute with its error flag set to false, so callers still compile
 * but get a warning that points them to the document type methods instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IIndexFieldStorage
    {
        /// <summary>
        /// Takes one document id and returns its storage definitions.
        /// </summary>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Index fields are stored in document type blob now. For loading and saving of index fields use document type methods.", false)]
        IList<DtoStorageDefinition> GetDocumentIndexFields(int documentId);
        
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Index fields are stored in document type blob now. For loading and saving of index fields use document type methods.", false)]
        DtoStorageDefinition GetIndexField(int docTypeId, int fieldId);
        
        /// <summary>
        /// Takes the field name, data type and an indexed flag, and returns the created definition.
        /// </summary>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Index fields are stored in document type blob now. For loading and saving of index fields use document type methods.", false)]
        DtoStorageDefinition CreateIndexFieldDefinition(int docTypeId, string fieldName, DtoMIVONEXDataType fieldType, bool isIndexed);

        [Obsolete("This method is obsolete and will be removed in version 2.1+. Index fields are stored in document type blob now. For loading and saving of index fields use document type methods.", false)]
        DtoStorageDefinition UpdateIndexFieldDefinition(int docTypeId, DtoStorageDefinition indexField);

        /// <summary>
        /// Delete identifies the field by both document type id and index field id.
        /// </summary>
        [Obsolete("This method is obsolete and will be removed in version 2.1+. Index fields are stored in document type blob now. For loading and saving of index fields use document type methods.", false)]
        bool DeleteIndexField(int docTypeId, int indexFieldId);
    }
}
