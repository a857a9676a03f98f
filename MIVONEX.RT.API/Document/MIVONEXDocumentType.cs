using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using MIVONEX.RT.API.Document.Factories;
using MIVONEX.RT.API.Document.Model;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Document type of the document. 
    /// </summary>
    /// <remarks> Documents types are an abstraction of knowledge that has been encoded into the program.
    /// Document types define the field and table structure a document is VeriFlied against.</remarks>
    public class MIVONEXDocumentType : ModelObject
    {
        /// <summary>
        /// Version of the first "correct" xml layout
        /// </summary>
        internal const Int32 DocTypeVersion = 1;

        /// <summary>
        /// Constructor
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The giuliaMemoryStreamProvider doesn't really need disposing...")]
        public MIVONEXDocumentType()
        {
            // Both lists must exist before anything reads FieldDefinitions or TableDefinitions or
            // calls the Append methods, since those call AsReadOnly and Any on the stored value.
            internalFieldDefinitions = new List<MIVONEXFieldDefinition>();
            internalTableDefinitions = new List<MIVONEXTableDefinition>();
            Serializer = new ModelObjectSerializer<MIVONEXDocumentType>(new GiuliaMemoryStreamProvider(ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator(), -1, false)) { };

            // Every new instance gets a fresh random ID and the current layout version. The
            // parameterised constructor inherits both through this().
            DocumentTypeID = Guid.NewGuid().ToString();
            Version = DocTypeVersion;
        }

        /// <summary>
        /// Constructor with the document type name and process ID.
        /// </summary>
        /// <param name="docTypeName">The name of the document type.</param>
        /// <param name="processId">The ID of the associated process.</param>
        public MIVONEXDocumentType(String docTypeName, Int32 processId)
            : this()
        {
            this.DocumentTypeName = docTypeName;
            this.ProcessID = processId;
        }

        /// <summary>
        ///  The unique identifier of the document type.
        /// </summary>
        public String DocumentTypeID
        {
            get { return GetValue<String>("DocumentTypeID"); }
            internal set { SetValue("DocumentTypeID", value); }
        }

        /// <summary>
        ///  The name of the document type.
        /// </summary>
        public String DocumentTypeName
        {
            get { return GetValue<String>("DocumentTypeName"); }
            internal set { SetValue("DocumentTypeName", value); }
        }


        public Int32 ProcessID { get; internal set; }

        internal Int32 storageID { get; set; }

        public ReadOnlyCollection<MIVONEXFieldDefinition> FieldDefinitions
        {
            // Returns a read-only wrapper over the live list, so later appends show through
            // wrappers already handed out.
            get { return internalFieldDefinitions.AsReadOnly(); }
        }

        internal List<MIVONEXFieldDefinition> internalFieldDefinitions
        {
            get { return GetValue<List<MIVONEXFieldDefinition>>("internalFieldDefinitions"); }
            set { SetValue("internalFieldDefinitions", value); }
        }

        internal List<MIVONEXTableDefinition> internalTableDefinitions
        {
            get { return GetValue<List<MIVONEXTableDefinition>>("internalTableDefinitions"); }
            set { SetValue("internalTableDefinitions", value); }
        }

        public ReadOnlyCollection<MIVONEXTableDefinition> TableDefinitions
        {
            get { return internalTableDefinitions.AsReadOnly(); }
        }

        /// <summary>
        /// Saves the document type.
        /// </summary>
        public void Save()
        {
            // Version is stamped onto the serializer before saving so the written xml records the
            // layout it was produced with. The serializer is then assigned back through the
            // Serializer setter.
            var c = Serializer;
            c.XmlVersion = Version;
            Serializer = c;

            SaveWithSerializer(Serializer, true);
        }

        /// <summary>
        /// Loads a document type (with Giulia as the datasource)
        /// </summary>
        /// <param name="documentTypeName">The name of the document type.</param>
        /// <param name="processID">The ID of the associated process.</param>
        /// <param name="storageID">The storage ID</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "storageID", Justification = "Part of the public API interface. We can't change it.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The serializer must be kept alive and disposed only when document is disposed")]
        public static MIVONEXDocumentType Load(String documentTypeName, Int32 processID, Int32 storageID)
        {
            return Load(documentTypeName, processID);
        }

        /// <summary>
        /// Loads a document type (with Giulia as the datasource)
        /// </summary>
        /// <param name="documentTypeName">The name of the document type.</param>
        /// <param name="processID">The ID of the associated process.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The serializer must be kept alive and disposed only when document is disposed")]
        public static MIVONEXDocumentType Load(String documentTypeName, Int32 processID)
        {
            // Each call builds a new provider over the default document service communicator.
            var provider = new DefaultDocumentTypeProvider(new GiuliaMemoryStreamProvider(ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator(), -1, false));
            return provider.LoadDocumentType(documentTypeName, processID);
        }

        internal override String GetStorageTag()
        {
            return StorageTag.GetStorageTagForDocumentType(DocumentTypeName, DocumentTypeID, ProcessID, storageID);
        }

        /// <summary>
        /// Appends the field definition.
        /// </summary>
        /// <param name="fieldToAdd">The field to add.</param>
        public void AppendFieldDefinition(MIVONEXFieldDefinition fieldToAdd)
        {
            if (fieldToAdd == null)
            {
                throw new ArgumentNullException("fieldToAdd", "Field definition can't be null");
            }

            // Names are compared with String.Equals, so the check is ordinal and case-sensitive:
            // "Total" and "total" may both be added.
            if (internalFieldDefinitions.Any(d => d.FieldName.Equals(fieldToAdd.FieldName)))
            {
                throw new ArgumentException("Document type already contains a field with the same name", fieldToAdd.FieldName);
            }

            // The owner is set only after both checks pass, so a rejected definition is left
            // unchanged.
            fieldToAdd.DocumentTypeOwner = this;
            internalFieldDefinitions.Add(fieldToAdd);

        }

        /// <summary>
        /// Appends the table definition.
        /// </summary>
        /// <param name="tableToAdd">The table to add.</param>
        public void AppendTableDefinition(MIVONEXTableDefinition tableToAdd)
        {
            if (tableToAdd == null)
            {
                throw new ArgumentNullException("tableToAdd", "Table definition can't be null");
            }

            // The same case-sensitive uniqueness rule as for fields applies, but only among table
            // names; a table and a field may share a name.
            if (internalTableDefinitions.Any(d => d.TableName.Equals(tableToAdd.TableName)))
            {
                throw new ArgumentException("Document type already contains a table with the same name", tableToAdd.TableName);
            }

            tableToAdd.DocumentTypeOwner = this;
            internalTableDefinitions.Add(tableToAdd);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Checked first so an unloaded type is described without reading DocumentTypeName.
            if (IsLoaded == false)
            {
                return "Document type is not loaded";
            }

            return String.Format("Document Type (Name: {0})", DocumentTypeName);
        }
    }
}
