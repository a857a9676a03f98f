/*
 * Translates document type descriptions between three shapes: the definition DTO
 * (DtoDocumentTypeDefinition), the runtime MIVONEXDocumentType and the transfer DTO
 * DtoDocumentType. It can also read a definition from JSON and rebuild a definition from the
 * non-dynamic parts of a DtoDocument. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Document.Conversion
{
    internal class DocumentTypeConverter : IDocumentTypeConverter
    {

        /// <summary>
        /// This method creates an "atlantis-light" version of an MIVONEXDocumentType
        /// It will not mess up an instance of an existing document
        /// </summary>
        public MIVONEXDocumentType ConvertToMIVONEXDocumentType(DtoDocumentTypeDefinition docType, int processID)
        
        {
            if (docType == null) throw new ArgumentNullException(nameof(docType));
            var t = new MIVONEXDocumentType(docType.Name, processID);

            foreach (DtoStorageDefinition field in docType.FieldDefinitions)
            {
                t.AppendFieldDefinition(new MIVONEXFieldDefinition(field.Name, field.FieldType, field.IsIndexed));
            }

            foreach (MIVONEX.Common.DTO.DtoTableDefinition tableDef in docType.TableDefinitions)
            {
                MIVONEXTableDefinition table = new MIVONEXTableDefinition(tableDef.Name);

                foreach (DtoStorageDefinition column in tableDef.ColumnDefinitions)
                {
                    table.AppendColumnDefinition(column.Name, column.FieldType);
                }

                t.AppendTableDefinition(table);
            }

            return t;
        }


        /// <summary>
        /// Converts a document type to a transferble DTO type
        /// </summary>
        /// <param name="docType">Document type to convert</param>
        /// <returns></returns>
        public DtoDocumentType ConvertToDtoDocumentType(MIVONEXDocumentType docType)
        {
            if (docType == null) throw new ArgumentNullException(nameof(docType));
            var r = new DtoDocumentType();
            r.Name = docType.DocumentTypeName;
            
            Guid guid;
            // DocumentTypeID is a string; when it does not parse as a Guid, for example "abc", the
            // DTO gets Guid.Empty.
            r.ID = Guid.TryParse(docType.DocumentTypeID, out guid) ? guid : Guid.Empty;
            r.ProcessID = docType.ProcessID;
        
            r.FieldDefinitions = new List<DtoFieldDefinition>();
        
            foreach (var field in docType.FieldDefinitions)
            {
                DtoFieldDefinition fieldDef = new DtoFieldDefinition();
                fieldDef.Name = field.FieldName;
                fieldDef.FieldType = field.FieldType;
                r.FieldDefinitions.Add(fieldDef);
            }
        
            // Two DtoTableDefinition types exist, in MIVONEX.Common.DTO and
            // MIVONEX.Common.DTO.Document, so each use names its namespace in full.
            r.TableDefinitions = new List<MIVONEX.Common.DTO.Document.DtoTableDefinition>();
            
            foreach (var table in docType.TableDefinitions)
            {
                MIVONEX.Common.DTO.Document.DtoTableDefinition colDef = new MIVONEX.Common.DTO.Document.DtoTableDefinition();
                colDef.Name = table.TableName;
                colDef.ColumnDefinitions = new List<DtoColumnDefinition>();
        
                foreach (var column in table.ColumnDefinitions)
                {
                    DtoColumnDefinition c = new DtoColumnDefinition();
                    c.Name = column.Name;
                    // Every column from a type definition is marked non-dynamic.
                    c.IsDynamic = false;
                    c.ColumnType = column.ColumnType;
                    colDef.ColumnDefinitions.Add(c);
                }
        
                r.TableDefinitions.Add(colDef);
            }
        
            return r;
        }

        /// <summary>
        /// This method converts a Dto Document Type definition to a hybrid object which is not compatible with the atlantis standard
        /// but contains the information retrived from a serialized stream
        /// </summary>
        /// <param name="docTypeStream">serialized exported document type</param>
        /// <exception cref="JsonSerializationException">The file was not valid</exception>
        public DtoDocumentTypeDefinition DeserializeExportedDocumentType(Stream docTypeStream)
        {
            // Deserializes with Newtonsoft.Json defaults. Disposing the StreamReader also disposes
            // docTypeStream, so the caller cannot reuse the stream afterwards. Invalid content
            // surfaces as a JsonSerializationException.
            var o = new JsonSerializer();

            using (var streamReader = new StreamReader(docTypeStream))
            {
                using (var reader = new JsonTextReader(streamReader))
                {
                    return o.Deserialize<DtoDocumentTypeDefinition>(reader);
                }
            }
        }


        /// <summary>
        /// Rebuilds a definition from document content. Dynamic fields, tables and columns are
        /// skipped, so only the static schema remains. IndexFields, Tables and each table's
        /// ColumnDefinitions must be non-null, because Where throws on a null source.
        /// </summary>
        public DtoDocumentTypeDefinition RecoverTypeFromDtoDocument(DtoDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            var definition = new DtoDocumentTypeDefinition {Name = document.DocumentType};

            foreach (var field in document.IndexFields.Where(f => !f.IsDynamic))
            {
                DtoStorageDefinition fieldDef = GetFieldDefinition(field);

                definition.FieldDefinitions.Add(fieldDef);
            }

            foreach (var table in document.Tables.Where(t => !t.IsDynamic))
            {
                MIVONEX.Common.DTO.DtoTableDefinition tableDef = GetTableDefinition(table);

                definition.TableDefinitions.Add(tableDef);
            }
            return definition;
        }

        /// <summary>
        /// Only the table name and its non-dynamic columns are carried over.
        /// </summary>
        private static MIVONEX.Common.DTO.DtoTableDefinition GetTableDefinition(DtoTable table)
        {
            MIVONEX.Common.DTO.DtoTableDefinition tableDef = new MIVONEX.Common.DTO.DtoTableDefinition {Name = table.Name};

            foreach (DtoColumnDefinition column in table.ColumnDefinitions.Where(c => !c.IsDynamic))
            {
                DtoStorageDefinition columnDef = GetColumnDefinition(column);

                tableDef.ColumnDefinitions.Add(columnDef);
            }
            return tableDef;
        }

        private static DtoStorageDefinition GetColumnDefinition(DtoColumnDefinition column)
        {
            return new DtoStorageDefinition {Name = column.Name, FieldType = column.ColumnType};
        }

        private static DtoStorageDefinition GetFieldDefinition(DtoField field)
        {
            return new DtoStorageDefinition { Name = field.Name, FieldType = field.FieldType };
        }
    }
}
