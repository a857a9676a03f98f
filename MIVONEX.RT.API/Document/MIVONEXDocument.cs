#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using MIVONEX.Common.Utilities.Exceptions;

using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Interfaces;

using MIVONEX.RT.API.Document.Helper;
using MIVONEX.RT.API.Document.Model;

using MIVONEX.RT.API.Document.Factories;
using System.Configuration;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities.Logging;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Represents a Document defined by MIVONEX
    /// </summary>
    public sealed class MIVONEXDocument : MIVONEXCustomValueHolder, IDisposable
    {
        #region Fields
        private string _name = "";
        private List<DtoDocumentIndex> _documentIndex = new List<DtoDocumentIndex>();
        /// <summary>
        /// Target version for performDocumentUpgrade; raising it needs a matching upgrade step
        /// there.
        /// </summary>
        private const int DocVersion = 3;

        private DtoWorkItemData _workItem;
        private IDocumentTypeProvider _documentTypeProvider;
        private Guid _shellId;
        #endregion Fields

        #region ctor - define constructors here

        /// <summary>
        /// Document type provider.
        /// </summary>
        /// <remarks>
        /// This property allows specifying a document type provider to be used in the current instance of <see cref="MIVONEXDocument"/>.
        /// Unless explicitly set, a default instance of document type provider is automatically instantiated and used.
        /// </remarks>
        internal IDocumentTypeProvider DocumentTypeProvider
        {
            // The default provider is created on first use from the serializer's stream provider
            // at that moment.
            get => _documentTypeProvider ?? (_documentTypeProvider = new DefaultDocumentTypeProvider(Serializer.StreamProvider));
            set => _documentTypeProvider = value;
        }

        /// <summary>
        /// Creates new instance of MIVONEX Document using existing work item.
        /// </summary>
        /// <param name="workItem">Work item for this document</param>
        /// <exception cref="ArgumentNullException">workItem is null</exception>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "we dispose it actually")]
        public MIVONEXDocument(DtoWorkItemData workItem)
            : this(new ModelObjectSerializer<MIVONEXDocument>(new GiuliaMemoryStreamProvider(ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator(), workItem?.DocumentStorageID ?? -1, true)))
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem", "Work Item can't be null");
            }
            // ID was already generated by the private constructor reached through the chained
            // call. The work item therefore points at this new document before the WorkItem setter
            // wires it into the stream provider.
            workItem.DocumentID = this.ID;
            WorkItem = workItem;
            NotifyModification(this, "Document", this, ModificationType.PropertyCreated);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "we actually dispose the GMSP")]
        internal MIVONEXDocument(DtoWorkItemData workItem,GiuliaMemoryStreamProvider gmp)
            : this(new ModelObjectSerializer<MIVONEXDocument>(gmp))
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem", "Work Item can't be null");
            }
            workItem.DocumentID = ID;
            WorkItem = workItem;
            NotifyModification(this, "Document", this, ModificationType.PropertyCreated);
        }

        /// <summary>
        /// Creates new instance of MIVONEX Document.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The reference will be kept in the MIVONEXDocument, so no need for disposal here.")]
        public MIVONEXDocument()
            : this(new ModelObjectSerializer<MIVONEXDocument>(new GiuliaMemoryStreamProvider(ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator(), -1, false)))
        {
        }

        /// <summary>
        /// Gives the shell constructor a signature distinct from the serializer constructor, and
        /// carries the ID and work item of the placeholder.
        /// </summary>
        private class ShellParent
        {
            public ShellParent(Guid id, DtoWorkItemData workItem)
            {
                ID = id;
                WorkItemData = workItem;
            }

            public Guid ID { get; }

            public DtoWorkItemData WorkItemData { get; }
        }

        /// <summary>
        /// For an unloaded document, the ID is parsed from the storage tag in ExternalLoadPath
        /// instead of the property store.
        /// </summary>
        internal Guid GetDocumentIDSafe()
        {
            if (IsLoaded)
            {
                return ID;
            }
            return StorageTag.GetDocumentIdFromTag(ExternalLoadPath);
        }

        /// <summary>
        /// IDs of pages present when the document was loaded or delay-loaded.
        /// </summary>
        internal HashSet<Guid> AlreadyExistingPageIds { get; } = new HashSet<Guid>();
                
        private MIVONEXDocument(ShellParent shellParent)
        {
            // IsShell is set first because the ID getter and setter both check it. With it already
            // true, the ID goes to _shellId and never into the property store. A shell has no
            // serializer and no lists, and the GetValue override throws for every stored property.
            // So only ID, WorkItem and IsShell can be read from it.
            IsShell = true;
            ID = shellParent.ID;
            _workItem = shellParent.WorkItemData;
            IsLoaded = true;
        }

        /// <summary>
        /// Shared by all non-shell constructors: assigns a new ID, the serializer and empty lists.
        /// Version is set to DocVersion.
        /// </summary>
        private MIVONEXDocument(IModelObjectSerializer serializer)
        {
            ID = Guid.NewGuid();
            Serializer = serializer;

            internalPages = new List<MIVONEXPage>();
            internalMedia = new List<MIVONEXMedia>();
            internalCustomValues = new List<MIVONEXCustomValue>();
            internalChildDocuments = new List<MIVONEXDocument>();

            internalFields = new List<MIVONEXField>();
            internalTables = new List<MIVONEXTable>();
            internalDynamicTableNames = new List<string>();

            // Clears any modified state left by the assignments above so a new document starts
            // unmodified.
            IsModified = false;
            Version = DocVersion;

            // New documents carry Dispose and Save as transactional flags; Save passes them to the
            // stream provider.
            transactionalSettings = TransactionalFlags.Dispose | TransactionalFlags.Save;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This is a factory method, it can't dispose the created objects.")]
        internal static MIVONEXDocument CreateRootDocument(DtoWorkItemData workItem, IModelObjectSerializer serializer)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem", "Work Item can't be null");
            }
            if (serializer == null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            // Same setup as the public work item constructor, but with a caller-supplied
            // serializer.
            var doc = new MIVONEXDocument(serializer) { };
            workItem.DocumentID = doc.ID;
            doc.WorkItem = workItem;
            doc.NotifyModification(doc, "Document", doc, ModificationType.PropertyCreated);

            return doc;
        }

        #endregion ctor - define constructors here

        #region public methods of MIVONEXDocument - defines behaviour of MIVONEXDocument

        /// <summary>
        /// Works only with a GiuliaMemoryStreamProvider; any other provider throws.
        /// </summary>
        internal DtoDocumentTreeItem loadTreeStructure()
        {
            var gmp = Serializer.StreamProvider as GiuliaMemoryStreamProvider;
            if (gmp == null)
            {
                throw new InvalidOperationException("Unsupported StreamProvider for this operation");
            }
            return gmp.ServiceCommunicator.LoadDocumentTree(this.ID);
        }

        /// <summary>
        /// Merges all child work items that belong to the current document.
        /// </summary>
        /// <exception cref="NotSupportedException">If there is no work item, if it is a child work item or if document is not a root document of the hierarchy.</exception>
        public void MergeChildWorkItems()
        {
            if (ParentDocument != null)
            {
                throw new NotSupportedException("This method is not supported on a non-root documents");
            }
            if (WorkItem==null)
            {
                throw new NotSupportedException("This method is not supported on documents without Work item");
            }
            if (WorkItem.IsChild)
            {
                throw new NotSupportedException("This method is not supported for a child work items");
            }
            // The document is serialized before the child work items are removed and the streams
            // persisted. With a provider other than GiuliaMemoryStreamProvider, only the
            // serialization happens.
            this.SaveWithSerializer(this.Serializer, false);
            var gmp = Serializer.StreamProvider as GiuliaMemoryStreamProvider;
            if (gmp != null)
            {
                gmp.RemoveChildWorkItems(this.WorkItem);
                gmp.PersistStreams();
            }
        }

        /// <summary>
        /// For the child documents specified in <paramref name="childDocumentIds"/>, child work items are created and returned.
        /// Supported for root documents, non-root documents will throw an InvalidOperationException.
        /// </summary>
        /// <param name="childDocumentIds"><see cref="Guid"/>s of child documents to create work-items for.</param>
        /// <returns>New list of child work items, one for each child document specified.</returns>
        /// <exception cref="InvalidOperationException">If called on a non-root document.</exception>
        public IList<DtoWorkItemData> CreateWorkItemsForChildren(IList<Guid> childDocumentIds)
        {
            if (ParentDocument != null)
            {
                throw new InvalidOperationException("This operation is invalid on non-root documents");
            }
            // An empty list is rejected with the same ArgumentNullException as null.
            if (childDocumentIds == null || childDocumentIds.Count == 0)
            {
                throw new ArgumentNullException("childDocumentIds", "child IDs must be specified");
            }

            // Saved first so the server splits the document in its current in-memory state.
            Save();

            //  get the child work items from the db
            GiuliaMemoryStreamProvider gmp = Serializer.StreamProvider as GiuliaMemoryStreamProvider;
            if (gmp == null)
            {
                throw new InvalidOperationException("Unsupported StramProvider for this operation - TODO");
            }

            IList<DtoWorkItemData> newWorkItems = gmp.ServiceCommunicator.SplitAndReassignDocuments(ID,
                childDocumentIds.ToList(), WorkItem);

            //  remove the assigned child docs from this tree
            List<MIVONEXDocument> docsToDelete = new List<MIVONEXDocument>();
            // Matches are collected first and removed in a second loop, because removing from a
            // List<T> during foreach throws InvalidOperationException.
            foreach (MIVONEXDocument child in this.internalChildDocuments)
            {
                if (child.IsLoaded)
                {
                    if (childDocumentIds.Contains(child.ID))
                    {
                        docsToDelete.Add(child);
                    }
                }
                else
                {
                    // An unloaded child is matched by the document ID segment of its '#'-separated
                    // ExternalLoadPath, so it need not be loaded to decide. A segment that is not
                    // a GUID makes the Guid constructor throw FormatException.
                    string startTag_documentId = child.ExternalLoadPath.Split('#')[DocumentRestServiceCommunicator.INDEX_ID];
                    if (childDocumentIds.Contains(new Guid(startTag_documentId)))
                    {
                        docsToDelete.Add(child);
                    }                    
                }
            }

            // Children are only taken out of the list here. No modification notification or
            // markDocumentAsDeleted is issued for them.
            foreach (MIVONEXDocument doc in docsToDelete)
            {
                this.internalChildDocuments.Remove(doc);
            }

            return newWorkItems;
        }

        /// <summary>
        /// Loads the current document into another workItem, by copying it and replacing the IDs. 
        /// </summary>
        /// <param name="processType">The Process Type required.</param>
        /// <returns>The workItem the document was copied to.</returns>
        public DtoWorkItemData CopyForProcess(string processType)
        {
            if (string.IsNullOrWhiteSpace(processType))
            {
                throw new ArgumentException("Invalid process type", nameof(processType));
            }

            // Saved first so the copy includes unsaved changes.
            Save();

            GiuliaMemoryStreamProvider gmp = Serializer.StreamProvider as GiuliaMemoryStreamProvider;
            if (gmp == null)
            {
                throw new InvalidOperationException("Unsupported StramProvider for this operation");
            }

            return gmp.CopyForProcess(ID, processType);
        }


        /// <summary>
        /// Copies an existing child document with the given index.
        /// </summary>
        /// <param name="childDocumentIndex">
        /// The index of the child to copy.
        /// </param>
        /// <returns>
        /// The copied child document.
        /// </returns>
        public MIVONEXDocument CopyChildDocument(int childDocumentIndex)
        {
            if (childDocumentIndex < 0 || childDocumentIndex > this.internalChildDocuments.Count)
            {
                throw new ArgumentOutOfRangeException("childDocumentIndex");
            }

            MIVONEXDocument docToCopy = this.internalChildDocuments[childDocumentIndex];

            return CopyChildDocument(docToCopy);
        }

        /// <summary>
        /// Copies an existing child document with the given index.
        /// </summary>
        /// <param name="childDocument">
        /// Document to copy.
        /// </param>
        /// <returns>
        /// The copied child document.
        /// </returns>
        public MIVONEXDocument CopyChildDocument(MIVONEXDocument childDocument)
        {
            if (childDocument == null)
            {
                throw new ArgumentNullException(nameof(childDocument));
            }

            // The parent is compared by reference, so a document that only shares this document's
            // ID is refused.
            if (childDocument.ParentDocument == null || childDocument.ParentDocument != this)
            {
                throw new InvalidOperationException("Only owning child documents can be copied");
            }

            MIVONEXDocument docCopy = this.internalCopyDocument(childDocument);

            // AppendChild will use delayed load on not-loaded docCopy and
            // And we need to make sure ID is kept together with copy
            return this.AppendChild(docCopy);
        }

        private MIVONEXDocument internalCopyDocument(MIVONEXDocument childDocument)
        {
            // Both documents are loaded and the child is saved before copying, so the copied
            // stream holds the child's current in-memory state. The child's Save goes through its
            // root.
            this.PerformDelayedLoad();
            childDocument.PerformDelayedLoad();

            childDocument.Save();

            MIVONEXDocument docCopy = null;

            // The copy is loaded over the same stream provider. The AppendChild and
            // InsertChildDocument paths then give it the parent's serializer through
            // markDocumentAsAdded.
            using (var copySerializer = new ModelObjectSerializer<MIVONEXDocument>(Serializer.StreamProvider))
            {
                docCopy = ModelObject.LoadFromStream(
                    Serializer.StreamProvider.PerformCopy(childDocument.GetStorageTag()), copySerializer);

                // The copy records the source ID in the "CopyFrom" custom value. IsModified is
                // then cleared so this bookkeeping alone does not make the copy count as modified.
                docCopy.AddCustomValue("CopyFrom", childDocument.ID.ToString(), false);
                docCopy.IsModified = false;
            }

            return docCopy;
        }

        /// <summary>
        /// Copies an existing document and assign it to the current document as its child.
        /// </summary>
        /// <returns>
        /// A copied document.
        /// </returns>
        public MIVONEXDocument CopyDocument()
        {
            // The copy becomes a new child of this document's parent, not of this document.
            if (this.ParentDocument == null)
            {
                throw new InvalidOperationException("Only child documents can be copied");
            }

            return this.ParentDocument.CopyChildDocument(this);
        }

        /// <summary>
        /// Initializes this document instance with indexed fields defined in the provided <param name="docTypeName">Document type</param> text value.
        /// </summary>
        /// <param name="docTypeName">Name of document type to use.</param>
        /// <exception cref="ArgumentException">Thrown when empty or null document type name is specified.</exception>
        /// <seealso cref="DocumentType"/>
        public void Initialize(string docTypeName)
        {
            var docType = LoadDocTypeByName(docTypeName);
            this.Initialize(docType);
        }

        /// <summary>
        /// Initializes this document instance with indexed fields defined in provided <param name="docType">Document type</param> object.
        /// </summary>
        /// <param name="docType">Document type define indexed fields.</param>
        /// <exception cref="ArgumentNullException">Thrown when null document type is specified.</exception>
        /// <seealso cref="DocumentType"/>
        public void Initialize(MIVONEXDocumentType docType)
        {
            if (docType == null)
            {
                throw new ArgumentNullException(nameof(docType));
            }

            // The lists are replaced, so existing fields and tables with their values are dropped.
            internalFields = new List<MIVONEXField>();
            internalTables = new List<MIVONEXTable>();

            // Tracking is suspended while filling. Each new field and table is reported once
            // through an explicit ItemAdded, and tracking resumes on the complete list.
            StopTrackingModifications(internalFields);
            StopTrackingModifications(internalTables);

            // set DocumentType to trigger loading this type
            DocumentType = docType.DocumentTypeName;

            foreach (var fieldDef in docType.FieldDefinitions)
            {
                var field = new MIVONEXField(this, fieldDef);
                internalFields.Add(field);
                NotifyModification(this, $"{nameof(internalFields)}", field, ModificationType.ItemAdded);
            }
            TrackModifications(internalFields);

            foreach (var docTypeTableDefinition in docType.TableDefinitions)
            {
                var table = new MIVONEXTable(this, docTypeTableDefinition);
                this.internalTables.Add(table);
                NotifyModification(this, $"{nameof(internalTables)}", table, ModificationType.ItemAdded);
            }
            TrackModifications(internalTables);
        }

        /// <summary>
        /// Changes the document type of the document. All matching indexes (by <see cref="MIVONEXIndexDefinition.FieldName"/> and <see cref="MIVONEXIndexDefinition.FieldType"/> 
        /// of the old and new document types will be preserved if <paramref name="preserveData"/> is true). The property <see cref="MIVONEXIndex.IsIndexed"/> is always taken from the new document type.
        /// The same applies to columns in <see cref="MIVONEXTable"/>.
        /// </summary>
        /// <param name="docType">The new document type.</param>
        /// <param name="preserveData">Whether the data of the document should be preserved when changing the document type. 
        /// Non-matching fields/tables/columns will be removed or added. If false all data gets discarded.</param>
        public void ChangeDocumentType(string docType, bool preserveData)
        {
            // With preserveData, the type name is set first and fields and tables are then matched
            // against the new type. Without it, Initialize rebuilds everything from the new type.
            if (preserveData)
            {
                DocumentType = docType;
                var newDocType = LoadDocTypeByName(docType);
                ChangeFields(newDocType);
                ChangeTables(newDocType);
            }
            else
            {
                Initialize(docType);               
            }
        }

        private void ChangeFields(MIVONEXDocumentType newDocType)
        {
            var lstFieldsToRemove = new List<MIVONEXField>();
            foreach (MIVONEXField oldField in internalFields)
            {
                // A field survives only if both name (case-insensitive) and FieldType match.
                // Example: a text field "Total" is kept by a text definition "TOTAL". It is
                // removed and replaced by a new field if the new type defines "Total" as a number.
                var newFieldDefinition = newDocType.FieldDefinitions.FirstOrDefault(
                    f => f.FieldName.Equals(oldField.FieldName, StringComparison.InvariantCultureIgnoreCase) 
                    && f.FieldType == oldField.FieldType
                );
                if (newFieldDefinition == null)
                {
                    lstFieldsToRemove.Add(oldField);
                }
                else
                {
                    if (newFieldDefinition.IsIndexed != oldField.IsIndexed)
                    {
                        oldField.IsIndexed = newFieldDefinition.IsIndexed;
                    }
                    // matching fields which have been defined in the docType should not be dynamic
                    oldField.IsDynamic = false;
                }
            }
            // Removal waits until the loop ends, because a List<T> cannot change during foreach.
            internalFields.RemoveAll(f => lstFieldsToRemove.Contains(f));

            // Any definition still without a matching field gets a new field appended.
            foreach (MIVONEXFieldDefinition newFieldDef in newDocType.FieldDefinitions)
            {
                var field = this.internalFields.FirstOrDefault(f => f.FieldName.Equals(newFieldDef.FieldName, StringComparison.InvariantCultureIgnoreCase) && f.FieldType == newFieldDef.FieldType);
                if (field == null)
                {
                    var newField = new MIVONEXField(this, newFieldDef);
                    this.internalFields.Add(newField);
                    NotifyModification(this, $"{nameof(internalFields)}", newField, ModificationType.ItemAdded);
                    TrackModifications(newField);
                }
            }
        }

        private void ChangeTables(MIVONEXDocumentType newDocType)
        {
            var lstTablesToRemove = new List<MIVONEXTable>();
            foreach (MIVONEXTable oldTable in this.internalTables)
            {
                // Old tables are compared through a definition rebuilt from the table itself.
                MIVONEXTableDefinition oldTableDefinition = oldTable.constructTableDefinition();

                var newTableDefinition =
                    newDocType.TableDefinitions.FirstOrDefault(
                        t => t.isTableDefinitionEqual(oldTableDefinition));
                if (newTableDefinition == null)
                {
                    lstTablesToRemove.Add(oldTable);
                }
                else
                {
                    // matching tables which have been defined in the docType should not be dynamic
                    oldTable.IsDynamic = false;

                    ChangeColumns(oldTable, newTableDefinition);
                }
            }
            internalTables.RemoveAll(t => lstTablesToRemove.Contains(t));

            foreach (MIVONEXTableDefinition newTable in newDocType.TableDefinitions)
            {
                var table = this.internalTables.FirstOrDefault(t => t.isSameTableDefinition(newTable));
                if (table == null)
                {
                    table = new MIVONEXTable(this, newTable);
                    this.internalTables.Add(table);
                    TrackModifications(table);
                }
            }
        }

        private void ChangeColumns(MIVONEXTable table, MIVONEXTableDefinition newTableDefinition)
        {
            var lstColumnsToRemove = new List<MIVONEXColumnDefinition>();
            foreach (MIVONEXColumnDefinition oldColumn in table.ColumnDefinition)
            {
                var newColumnDef = newTableDefinition.ColumnDefinitions
                        .FirstOrDefault(c => c.Name.Equals(oldColumn.Name, StringComparison.InvariantCultureIgnoreCase) &&
                                             c.ColumnType == oldColumn.ColumnType);
                if (newColumnDef == null)
                { 
                    lstColumnsToRemove.Add(oldColumn);
                }
                else
                {
                    // matching columns which have been defined in the docType should not be dynamic
                    oldColumn.IsDynamic = false;
                }
            }

            table.internalColumnDefinition.RemoveAll(c => lstColumnsToRemove.Contains(c));

            // Cells of removed columns are dropped from every row, so rows keep no data for
            // columns the table no longer defines.
            foreach (var row in table.Rows)
            {
                foreach (var c in lstColumnsToRemove)
                {
                    row.RemoveDynamicCell(c.Name);
                }
            }

            foreach (MIVONEXColumnDefinition newColumnDef in newTableDefinition.ColumnDefinitions)
            {
                var column = table.internalColumnDefinition.FirstOrDefault(c => c.Name.Equals(newColumnDef.Name, StringComparison.InvariantCultureIgnoreCase) &&  c.ColumnType == newColumnDef.ColumnType);
                if (column == null)
                {
                    // A new column takes only name and type from the definition.
                    MIVONEXColumnDefinition def = new MIVONEXColumnDefinition(newColumnDef.Name, newColumnDef.ColumnType);
                    table.internalColumnDefinition.Add(def);
                    NotifyModification(table, $"{nameof(table.internalColumnDefinition)}", def, ModificationType.ItemAdded);
                    TrackModifications(def);
                }
            }

        }

        /// <summary>
        /// Loads document type based on the provided document type name.
        /// </summary>
        /// <returns>Document type object</returns>
        public MIVONEXDocumentType LoadDocTypeByName(string docTypeName)
        {
            // Without a work item, process ID 0 is used for the type lookup.
            return this.DocumentTypeProvider.LoadDocumentType(docTypeName, WorkItem?.ProcessID ?? 0);
        }

        /// <summary>
        /// Adds a dynamic index field to the document, this field definition will only exist at runtime and will not be saved within the docType definition. 
        /// If a field with this field name already exist the <see cref="Document.Helper.DocumentException"/> will be thrown. 
        /// The new field will be added at the end the index field list.
        /// </summary>
        /// <param name="indexFieldDefinition">The field definition which definies the new field. Field definition classes 
        /// contain all properties which are necessary to define a MIVONEX Document index field.</param>
        public MIVONEXField AddDynamicIndexField(MIVONEXFieldDefinition indexFieldDefinition)
        {
            if (indexFieldDefinition == null)
            {
                throw new ArgumentNullException("indexFieldDefinition");
            }
            if (string.IsNullOrWhiteSpace(this.DocumentType))
            {
                throw new InvalidOperationException("The document must be initialized with a document type to be able to add dynamic index fields.");
            }
            // Names are compared case-insensitively and regardless of field type.
            if (this.internalFields.Any(f => f.FieldName.Equals(indexFieldDefinition.FieldName, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new InvalidOperationException("The document already contains an index field with the provided name.");
            }

            // Same suspend, notify and resume pattern as in Initialize.
            this.StopTrackingModifications(this.internalFields);

            MIVONEXField indexField = new MIVONEXField(this, indexFieldDefinition) { IsDynamic = true };
            this.internalFields.Add(indexField);
            NotifyModification(this, $"{nameof(internalFields)}", indexField, ModificationType.ItemAdded);

            this.TrackModifications(this.internalFields);

            return indexField;
        }

        /// <summary>
        /// Removes a dynamic index field from the document, this field definition will only exist at runtime and will not be saved within the docType definition. 
        /// If a field with this field name doesn't exist the <see cref="Document.Helper.DocumentException"/> will be thrown. An index field must be <see cref="MIVONEXIndexDefinition.IsDynamicRemovable"/> 
        /// to be succsessfully removed.
        /// </summary>
        /// <param name="indexFieldName">The field definition which definies the new field. Field definition classes 
        /// contain all properties which are necessary to define a MIVONEX Document index field.</param>
        public bool RemoveDynamicIndexField(string indexFieldName)
        {
            if (string.IsNullOrWhiteSpace(indexFieldName))
            {
                throw new ArgumentNullException("indexFieldName");
            }
            if (string.IsNullOrWhiteSpace(this.DocumentType))
            {
                throw new InvalidOperationException("The document must be initialized with a document type to be able to remove dynamic index fields.");
            }
            
            // This lookup is case-sensitive, unlike the duplicate check in AddDynamicIndexField,
            // so a name differing only in case returns false. A missing field returns false and
            // nothing is thrown.
            MIVONEXField indexField = this.internalFields.FirstOrDefault(f => f.FieldName == indexFieldName);

            if (indexField == null)
            {
                return false;
            }

            // Fields that come from the document type are never removed here.
            if (!indexField.IsDynamic)
            {
                throw new InvalidOperationException("The specified index field is not dynamic and only dynamic index fields can be removed.");
            }
            
            this.StopTrackingModifications(this.internalFields);

            bool ret = this.internalFields.Remove(indexField);
            NotifyModification(this, $"{nameof(internalFields)}", indexField, ModificationType.ItemDeleted);

            this.TrackModifications(this.internalFields);

            return ret;
        }

        /// <summary>
        /// Adds a dynamic table to the document, this table definition will only exist at runtime and will not be saved within the docType definition. 
        /// If a table with this name already exist the <see cref="Document.Helper.DocumentException"/> will be thrown. The new table will be added at the end the table list.
        /// </summary>
        /// <param name="tableDefinition">The table definition which definies the new table. Table definition classes 
        /// contain all properties which are necessary to define a MIVONEX Document table.</param>
        public MIVONEXTable AddDynamicTable(MIVONEXTableDefinition tableDefinition)
        {
            if (tableDefinition == null)
            {
                throw new ArgumentNullException("tableDefinition");
            }
            if (string.IsNullOrWhiteSpace(this.DocumentType))
            {
                throw new InvalidOperationException("The document must be initialized with a document type to be able to add dynamic tables.");
            }
            if (this.internalTables.Any(f => f.TableName.Equals(tableDefinition.TableName, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new InvalidOperationException("The document already contains a table with the provided name.");
            }

            // The name is recorded before the table is added; RemoveDynamicTable drops it after
            // the removal.
            internalDynamicTableNames.Add(tableDefinition.TableName);

            this.StopTrackingModifications(this.internalTables);

            MIVONEXTable table = new MIVONEXTable(this, tableDefinition) { IsDynamic = true };
            this.internalTables.Add(table);
            NotifyModification(this, $"{nameof(internalTables)}", table, ModificationType.ItemAdded);

            this.TrackModifications(this.internalTables);

            return table;
        }

        /// <summary>
        /// Removes a dynamic table from the document, this table definition will only exist at runtime and will not be saved within the docType definition. 
        /// If a table with this name doesn't exist the <see cref="Document.Helper.DocumentException"/> will be thrown. A table must be <see cref="MIVONEXTableDefinition.IsDynamicRemovable"/> 
        /// to be succsessfully removed.
        /// </summary>
        /// <param name="tableName">The table definition which definies the new table. Table definition classes 
        /// contain all properties which are necessary to define a MIVONEX Document table.</param>
        public bool RemoveDynamicTable(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new ArgumentNullException("tableName");
            }
            if (string.IsNullOrWhiteSpace(this.DocumentType))
            {
                throw new InvalidOperationException("The document must be initialized with a document type to be able to remove dynamic tables.");
            }
            
            // Case-sensitive, like RemoveDynamicIndexField; a missing table returns false.
            MIVONEXTable table = this.internalTables.FirstOrDefault(f => f.TableName == tableName);

            if (table == null)
            {
                return false;
            }

            if (!table.IsDynamic)
            {
                throw new InvalidOperationException("The specified table is not dynamic and only dynamic tables can be removed.");
            }
            
            this.StopTrackingModifications(this.internalTables);

            bool ret = this.internalTables.Remove(table);
            NotifyModification(this, $"{nameof(internalTables)}", table, ModificationType.ItemDeleted);

            this.TrackModifications(this.internalTables);
            
            internalDynamicTableNames.Remove(tableName);

            return ret;
        }

        #endregion public methods of MIVONEXDocument - defines behaviour of MIVONEXDocument

        #region deserialization hooks

        private new T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            // A shell has no property store, so every stored property read through this override
            // throws.
            if (IsShell)
            {
                throw new InvalidOperationException("Only a subtree of this document tree was loaded, and this parent document is just a shell.");
            }
            return base.GetValue<T>(propertyName);
        }

        private void assignOwnerIfLoaded()
        {
            foreach (MIVONEXDocument child in internalChildDocuments)
            {
                // Every child gets this document as parent and its work item, whether the child
                // itself is loaded or not.
                child.ParentDocument = this;
                child.WorkItem = WorkItem;
            }
        }

        protected override void PropertyLoaded(string propertyName)
        {
            // Tables are a delayed external property, so assignOwner does not reach them. Their
            // back-reference to this document is set here once the list is actually loaded.
            if (propertyName == nameof(internalTables))
            {
                foreach (MIVONEXTable table in internalTables)
                {
                    table.Document = this;
                }
            }
        }

        protected override void AfterDeserialization()
        {
            base.AfterDeserialization();
            // The upgrade runs before indices are read and tracking starts, so tracking starts
            // from the upgraded state.
            performDocumentUpgrade(this, DocVersion);
            if (IsLoaded)
            {
                if (Serializer.StreamProvider != null)
                {
                    // The index list is replaced with what the stream provider holds for this ID
                    // and is handed back to it on save.
                    _documentIndex = Serializer.StreamProvider.GetDocumentIndices(ID);
                }
                // trackChanges runs here only for loaded documents; an unloaded one gets it later
                // in PerformDelayedLoad.
                trackChanges();
            }
        }

        private void trackChanges()
        {
            if (internalCustomValues != null)
            {
                TrackModifications(internalCustomValues);
            }
            if (internalPages != null)
            {
                TrackModifications(internalPages);
            }
            if (internalChildDocuments != null)
            {
                TrackModifications(internalChildDocuments);
            }
            if (internalFields != null)
            {
                TrackModifications(internalFields);
            }
            if (internalMedia != null)
            {
                TrackModifications(internalMedia);
            }
            assignOwner();
        }

        private void assignOwner()
        {
            internalPages.ForEach(p => { p.OwnerDocument = this; });
            internalMedia.ForEach(m => { m.OwnerDocument = this; });
            internalFields.ForEach(f => { f.Document = this; });
            // OwnerID follows the ID, as the ID setter also ensures.
            OwnerID = ID;
            internalChildDocuments.ForEach(c => { c.ParentDocument = this; });
            assignOwnerIfLoaded();
        }

        #endregion deserialization hooks

        #region public getters - of properties that are deserialized or serialized from STGML
        /// <summary>
        /// Gets and sets a document version used to load upgraded documents. The document version differs from the ML version.
        /// </summary>
        internal int? Version { get; set; }

        /// <summary>
        /// Gets whether this document is only a placeholder for the parent of a loaded sub-document tree.
        /// </summary>
        internal bool IsShell { get; private set; }
        
        /// <summary>
        /// Persistent list of document indices.
        /// </summary>
        internal List<DtoDocumentIndex> DocumentIndex { get { return this._documentIndex; } }

        internal List<string> internalDynamicTableNames
        {
            get { return this.GetValue<List<string>>(); }
            set { this.SetValue(nameof(internalDynamicTableNames), value); }
        }

        /// <summary>
        /// Gets a list of tables
        /// </summary>
        [StorageConverter(typeof(ModelObjectListStorageValueConverter<MIVONEXTable>), IsBinary = false, IsExternal = true, IsDelayed = true, SkipEmptyList = true, PropertyIdentifer = "TableList")]
        internal List<MIVONEXTable> internalTables
        {
            get { return this.GetValue<List<MIVONEXTable>>(); }
            set
            {
                // GetIsLoaded is checked first because the table list is a delayed property.
                // Reading internalTables just to stop tracking it would otherwise force it to
                // load.
                if (GetIsLoaded(nameof(internalTables)) && internalTables != null)
                {
                    StopTrackingModifications(internalTables);
                }
                if (this.SetValue(nameof(internalTables), value))
                {
                    TrackModifications(value);
                }                
            }
        }

        /// <summary>
        /// Gets a list of index fields
        /// </summary>
        internal List<MIVONEXField> internalFields
        {
            get
            {
                return this.GetValue<List<MIVONEXField>>();
            }
            set
            {
                if (internalFields != null)
                {
                    this.StopTrackingModifications(this.internalFields);
                }
                if (this.SetValue(nameof(internalFields), value))
                {
                    this.TrackModifications(value);
                }                
            }
        }
        
        /// <summary>
        /// Gets a list of child documents of the current document.
        /// </summary>
        internal List<MIVONEXDocument> internalChildDocuments
        {
            get
            {
                return this.GetValue<List<MIVONEXDocument>>();
            }
            set
            {
                if (internalChildDocuments != null)
                {
                    StopTrackingModifications(internalChildDocuments);
                }
                if (this.SetValue(nameof(internalChildDocuments), value))
                {
                    TrackModifications(value);
                }                
            }
        }

        /// <summary>
        /// Gets a list of undistributed legacy media.
        /// </summary>
        internal List<MIVONEXMedia> internalMedia
        {            
            get
            {
                return this.GetValue<List<MIVONEXMedia>>();
            }
            set
            {
                if (internalMedia != null)
                {
                    StopTrackingModifications(internalMedia);
                }
                if (this.SetValue(nameof(internalMedia), value))
                {
                    TrackModifications(value);
                }                
            }
        }

        /// <summary>
        /// Gets a list of pages contained within the current doucment.
        /// </summary>
        internal List<MIVONEXPage> internalPages
        {            
            get
            {                
                return this.GetValue<List<MIVONEXPage>>();
            }
            set
            {
                if (internalPages != null)
                {
                    StopTrackingModifications(internalPages);
                }
                if (this.SetValue(nameof(internalPages), value))
                {
                    TrackModifications(value);
                }                
            }
        }
        
        #endregion
        #region public getters of MIVONEXDocument - Pseudo Properties that are not serialized (not even into memory stream) 

        internal TransactionalFlags transactionalSettings { get; set; }
                  
        /// <summary>
        /// Gets and sets a document type. When set this value indicates document type and is used to extract indexed fields. When get, this value indicates the current document type, if null then document is not initialized or specified document type could not be found/loaded.
        /// </summary>
        public string DocumentType { get { return this.GetValue<string>(); } internal set { this.SetValue(nameof(DocumentType), value); } }

        /// <summary>
        /// Gets and sets a name of this document.
        /// </summary>
        public string Name {
            get
            {
                string docName = this.GetValue<string>();
                // A blank name falls back to the ID string. The setter stores the ID string for a
                // blank value, so after any set the stored name is never blank.
                if (string.IsNullOrWhiteSpace(docName))
                {
                    return this.ID.ToString();
                }
                else
                {
                    return docName;
                }
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this._name = value;
                    this.SetValue(nameof(Name), value);
                }
                else
                {
                    this._name = this.ID.ToString();
                    this.SetValue(nameof(Name), this._name);
                }
            }
        }

        /// <summary>
        /// Gets and sets a unique document ID. When set this value identifies document within the application. When get, this value indicates the currently assigned ID, if not set a randombly generated GUID is returned and should be saved for future value for re-loading the document. 
        /// </summary>
        public Guid ID {
            get
            {
                if (IsShell)
                {
                    return _shellId;
                }
                string idString = GetValue<string>();
                
                // An empty stored value yields Guid.Empty instead of throwing.
                return string.IsNullOrEmpty(idString) ? Guid.Empty : new Guid(idString);
            }
            internal set
            {
                if (IsShell)
                {
                    _shellId = value;
                    return;
                }
                SetValue(nameof(ID), value.ToString());
                // OwnerID is kept equal to the document ID.
                OwnerID = value;                

            }
        }

        /// <summary>
        /// Gets and sets a value that determines whether all indexes off this document has been properly verified and checked for corectness. When set this value allows to notify MIVONEX WorkServices that the document is valid and fields has been verified. When get, this value indicates that sthe current document is valid. By default, a new document is marked as invalid (<see cref="IsValid"/> is set to False).
        /// </summary>
        public bool IsValid { get { return this.GetValue<bool>(); } set { this.SetValue(nameof(IsValid), value); } }

        /// <summary>
        /// Gets and sets a <see cref="DtoWorkItemData"/> object that this document is assigned to. When set this value assigns provided work item information to this document. When get, this value indicates work item that this document belongs to.
        /// </summary>
        /// <see cref="WorkItem"/>
        public DtoWorkItemData WorkItem
        {
            get
            {
                return this._workItem;
            }
            internal set
            {
                // A null value is ignored, so this setter can replace the work item but never
                // remove it. markDocumentAsDeleted clears the field directly.
                if (value != null)
                {
                    this._workItem = value;
                    if (this.Serializer.StreamProvider != null)
                    {
                        // The provider reads the work item through this closure, which always
                        // returns the value given here.
                        this.Serializer.StreamProvider.GetWorkItemData = () => { return value; };
                        this.Serializer.StreamProvider.StorageIdentifier = value.DocumentStorageID;
                    }
                    // Children of an unloaded document are not touched here. They receive the work
                    // item from assignOwnerIfLoaded when the document loads.
                    if (IsLoaded)
                    {
                        internalChildDocuments.ForEach((c) => { c.WorkItem = this._workItem; });
                    }
                }
            }
        }

        /// <summary>
        /// Gets a document that contains the current document. This value is null when document has not been added to other document.
        /// </summary>
        public MIVONEXDocument ParentDocument { get; internal set; }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{MIVONEXField}" /> objects of defined index fields.
        /// </summary>
        public ReadOnlyCollection<MIVONEXField> IndexFields { get { return this.internalFields.AsReadOnly(); } }

        /// <summary>
        /// Gets and sets a value that determines whether the current document has been modified (new, changed or deleted).
        /// </summary>
        public bool IsModified
        {
            get
            {
                return HasModifications;
            }
            set 
            {
                // Only false is accepted: modifications can be cleared here, never forced.
                if (value)
                {
                    throw new InvalidOperationException("IsModified can be only used to clear modifications.");
                }
                HasModifications = value;
            }
        }

        public ReadOnlyDictionary<string, IModificationSubject> Modifications
        {
            get
            {
                // A new read-only snapshot of the subjects is built on each call. Later
                // modifications do not show up in a dictionary already returned.
                var reasons= new Dictionary<string, IModificationSubject>();
                foreach(var p in ModificationReasons)
                {
                    reasons.Add(p.Key, p.Value.Subject);
                }
                return new ReadOnlyDictionary<string, IModificationSubject>(reasons);
            }
        }
                
        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{MIVONEXDocument}" /> objects of child documents.
        /// </summary>
        public ReadOnlyCollection<MIVONEXDocument> ChildDocuments { get { return this.internalChildDocuments.AsReadOnly(); } }

        ///  <summary>
        ///  Gets an <see cref="ReadOnlyCollection{MIVONEXTable}" /> objects of defined tables.
        ///  </summary>
        public ReadOnlyCollection<MIVONEXTable> Tables { get { return this.internalTables.AsReadOnly(); } }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{MIVONEXMedia}" /> objects of undistributed legacy media.
        /// </summary>
        public ReadOnlyCollection<MIVONEXMedia> Media { get { return this.internalMedia.AsReadOnly(); } }

        /// <summary>
        /// Gets an <see cref="ReadOnlyCollection{MIVONEXPage}" /> objects of pages contained within this document.
        /// </summary>
        public ReadOnlyCollection<MIVONEXPage> Pages
        {
            get
            {
                return this.internalPages.AsReadOnly();
            }
        }

        /// <summary>
        /// Assigns the values of the fields and table cells currently stored in the CapturedValue property values.
        /// This method for each index field will test its value and if the current value is a text value and has been changed by the user 
        /// (so not touched field), then this value will be assigned to the captured value. For each table, the same will be done to its cell values.
        /// </summary>
        public void AssignFieldValueAsCapturedValue()
        {
            foreach (var field in this.internalFields)
            {
                // Only text changed since capture is copied, so untouched fields keep their
                // captured value.
                if (field.FieldValue.IsTextValueModified())
                {
                    field.SetCapturedValue(field.FieldValue.GetText());
                }

                if (field.Alternatives != null)
                {
                    foreach (var alternative in field.Alternatives)
                    {
                        if (alternative.Value.IsTextValueModified())
                        {
                            alternative.CapturedValue = alternative.Value.GetText();
                        }
                    }
                }
            }

            // Tables are visited only when already loaded, so capturing values never forces the
            // delayed table list to load.
            if (this.GetIsLoaded(nameof(internalTables)))
            {
                foreach (var table in this.internalTables)
                {
                    foreach (var r in table.internalRows)
                    {
                        foreach (var c in r.Cells)
                        {
                            if (c.CellValue.IsTextValueModified())
                            {
                                c.SetCapturedValue(c.CellValue.GetText());
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region public methods of MIVONEXDocument

        protected override bool StopModificationBubbling()
        {
            return true;
        }
        #region Load xml routine

        /// <summary>
        /// Applies serialization (saving to memory stream)
        /// </summary>
        protected override void AfterSerialization()
        {
            // No need to serialize document and to update indexes and audits if there are no modifications.
            // Serializing document invokes custom code for creating indexes and audits, that also calls some code implemented in external code library making its works unneccesarily and thus reducing performance.
            if (this.IsModified)
            {
                base.AfterSerialization();
                // serialize document audits
                List<DtoDocumentAudit> ownerDocumentAudits = this.InternalGetDocumentAudits(this.ID);

                // save memory streams if required 
                if (this.Serializer.StreamProvider is GiuliaMemoryStreamProvider gmp)
                {
                    // The audits above were collected before IsModified is cleared below, since
                    // they are built from the recorded modifications.
                    gmp.MarkStreamAsModified(this.GetStorageTag());
                    gmp.InitIndex(this.ID, this._documentIndex);
                    gmp.InitName(this.ID, this.Name);
                    gmp.InitAudit(this.ID, ownerDocumentAudits, this.WorkItem);
                }

                // With the flag cleared, the next AfterSerialization skips this document until
                // something changes again.
                this.IsModified = false;
            }
        }

        #endregion

        #region Page representation: Insert / Move (Copy) / Delete
        /// <summary>
        /// Appends a page to the end of the current document.
        /// </summary>
        /// <param name="pageToAdd">Page to append to the end of this document.</param>
        /// <returns>Added page.</returns>
        public MIVONEXPage AppendPage(MIVONEXPage pageToAdd)
        {
            // Count is a valid insert position, so this appends.
            return this.InsertPage(pageToAdd, this.Pages.Count);
        }

        /// <summary>
        /// Inserts a page at the specified position.
        /// </summary>
        /// <param name="pageToInsert">Page to insert.</param>
        /// <param name="position">Position to insert the page at.</param>
        /// <exception cref="ArgumentOutOfRangeException">position is less than zero or greater than PageCount</exception>
        /// <exception cref="ArgumentNullException">pageToInsert is null</exception>
        /// <exception cref="InvalidOperationException">pageToInsert is already inserted in the same document</exception>
        /// <returns>Inserted page</returns>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "position+1")]
        public MIVONEXPage InsertPage(MIVONEXPage pageToInsert, int position)
        {
            this.AssertPageCanBeInserted(pageToInsert);
            this.AssertValidInsertPosition(position);
                        
            // A page with no owner is inserted as it is. A page owned by another document is
            // copied, and the copy is inserted. A page of this document was already rejected by
            // AssertPageCanBeInserted.
            if (pageToInsert.OwnerDocument == null)
            {
                return this.InsertPageInternal(pageToInsert, position);
            }

            // Create a copy to avoid modifying the original objects.
            // This is mainly necessary because we wanted to both keep the ID for new pages (for audits)
            // and have unique IDs for media within one document AND not accidentially break the most basic assumption
            // that every object (media and pages) have a unique ID across a document tree.
            CopiedPageData pageData = PageCopier.CreateCopy(pageToInsert, true);
            return PageCopier.InsertToDocument(this, pageData, position); 
        }

        internal MIVONEXPage InsertPageInternal(MIVONEXPage page, int position)
        {
            // The page is placed in the list before PageIndex is set and the index and locations
            // are rearranged from that position.
            this.internalPages.Insert(position, page);
            page.OwnerDocument = this;
            TrackModifications(page);
            NotifyModification(this, $"{nameof(Pages)}", page, ModificationType.ItemAdded);
            page.PageIndex = position;
            page.rearrangeIndex();
            page.rearrangeLocations(page.PageIndex, 1, false);
            return page;
        }

        /// <summary>
        /// Moves an existing page from one position to another within the same document.
        /// Throws an Exception if the arugment is out of bounds.
        /// </summary>
        /// <param name="oldIndex">
        /// The old index of the page you would like to move.
        /// </param>
        /// <param name="newIndex">
        /// The new index you would like to move the page to.
        /// </param>
        /// <returns>
        /// A reference to the moved page.
        /// </returns>
        public MIVONEXPage MovePage(int oldIndex, int newIndex)
        {
            // oldIndex must be below Count; newIndex is left to the page's own Move.
            if (oldIndex < 0 || oldIndex > this.internalPages.Count - 1)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(oldIndex),
                    "The oldIndex has to be between 0 and the number of pages in the document.");
            }

            MIVONEXPage pageToMove = this.internalPages[oldIndex];

            pageToMove.Move(newIndex);

            return pageToMove;
        }

        /// <summary>
        /// Copies a page within the current document to the end of the current document.
        /// </summary>
        /// <param name="pageIndex">
        /// Index of a page to copy.
        /// </param>
        /// <param name="copyMedia">
        /// Can define if the media is to be copied to the destination (current) document.
        /// </param>
        /// <returns>
        /// The copied page. A new page instance is returned to further specify the exact
        /// page location as no information on the desired position is available.
        /// </returns>
        public MIVONEXPage CopyPage(int pageIndex, bool copyMedia = true)
        {
            if (pageIndex < 0 || pageIndex > this.internalPages.Count)
            {
                throw new ArgumentOutOfRangeException("pageIndex");
            }

            return this.internalPages[pageIndex].Copy(copyMedia);
        }

        /// <summary>
        /// Moves a page from the the source document to the given destination document by inserting it at the specified index.
        /// If the source and destination document are the same the result will be as if calling <see cref="MovePage(int,int)"/>.
        /// </summary>
        /// <param name="destinationDocument">
        /// The destination document.
        /// </param>
        /// <param name="sourceIndex">
        /// The source index.
        /// </param>
        /// <param name="destinationIndex">
        /// The index where to move the page at within the destination document.
        /// </param>
        /// <returns>
        /// The new page, now being owned by the destination document.
        /// </returns>
        public MIVONEXPage MovePageTo(MIVONEXDocument destinationDocument, int sourceIndex, int destinationIndex)
        {
            if (sourceIndex < 0 || sourceIndex > this.internalPages.Count)
            {
                throw new ArgumentOutOfRangeException("sourceIndex");
            }
            
            return this.internalPages[sourceIndex].MoveTo(destinationDocument, destinationIndex);
        }

        private void AssertPageCanBeInserted(MIVONEXPage pageToAdd)
        {
            if (pageToAdd == null)
            {
                throw new ArgumentNullException(nameof(pageToAdd));
            }

            if (pageToAdd.OwnerDocument == this)
            {
                throw new InvalidOperationException("The specified page is already assigned to a current document");
            }
        }

        private void AssertValidInsertPosition(int position)
        {
            if (position < 0 || position > this.internalPages.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(position));
            }
        }

        /// <summary>
        /// Deletes an existing page at the specified position.
        /// </summary>
        /// <param name="pageIndex">Page index</param>
        /// <exception cref="ArgumentOutOfRangeException">pageIndex is less than zero or greater than PageCount</exception>
        public void DeletePage(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex > this.internalPages.Count)
            {
                throw new ArgumentOutOfRangeException("pageIndex");
            }

            this.internalPages[pageIndex].Delete(false);
        }
        #endregion
        
        #region hierarchical representation: Child Document CRUD
        /// <summary>
        /// Inserts a child document of the current document on the desired position.
        /// <para />
        /// If the provided document is a child of another document or if it already is on the specified position
        /// in the children list of the current document, it will be copied. The copy will then be the returned object
        /// and added to the list of children of the current document on the specified position.
        /// </summary>
        /// <param name="documentToAdd">The document to add.</param>
        /// <param name="position">Position.</param>
        /// <returns>The added/copied document.</returns>
        public MIVONEXDocument InsertChildDocument(MIVONEXDocument documentToAdd, int position)
        {
            // A document already under this parent makes canAddDocument throw; it is not copied.
            bool isValid = this.canAddDocument(documentToAdd, position, validatePosition: true);
            if (isValid)
            {
                this.markDocumentAsAdded(documentToAdd);
                this.internalChildDocuments.Insert(position, documentToAdd);

                return documentToAdd;
            }
                        
            // documentToAdd belongs to another parent, so a copy is inserted instead. The copy's
            // parent link is cleared, so the recursive call takes the direct path and the
            // recursion stops after one level.
            var documentToAddCopy = this.internalCopyDocument(documentToAdd);
            documentToAddCopy.ParentDocument = null;

            return this.InsertChildDocument(documentToAddCopy, position);
        }

        /// <summary>
        /// Appends a provided child document at the end of the children documents list.
        /// If the provided document already has a parent document it is copied, the copy occurs before the provided document is added to the list of children.
        /// </summary>
        /// <param name="documentToAdd">Document to be added at the end of the children list of the current document.</param>
        /// <returns>Added document.</returns>
        public MIVONEXDocument AppendChild(MIVONEXDocument documentToAdd)
        {
            // The child list is loaded before it is checked or changed.
            PerformDelayedLoad();
            if (this.canAddDocument(documentToAdd, -1))
            {
                this.markDocumentAsAdded(documentToAdd);
                this.internalChildDocuments.Add(documentToAdd);

                return documentToAdd;
            }

            // Same copy-then-retry step as in InsertChildDocument; the cleared parent link ends
            // the recursion after one call.
            var documentToAddCopy = this.internalCopyDocument(documentToAdd);
            documentToAddCopy.ParentDocument = null;
            
            return this.AppendChild(documentToAddCopy);
        }
        
        /// <summary>
        /// Appends a new child document at the end of the children documents list.
        /// </summary>
        /// <returns>Added document.</returns>
        public MIVONEXDocument AppendChild()
        {
            // Count is a valid position for AddChildAt, so this appends.
            return this.AddChildAt(this.ChildDocuments.Count);
        }

        /// <summary>
        /// Creates a new child document and adds it at the specified position in the children documents list.
        /// </summary>
        /// <param name="position">Position at which the document will be added in the children documents list.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when provided position is out of valid range (0; [current children count]>.</exception>
        /// <returns>Added document.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No other way to create an MIVONEXDocument")]
        public MIVONEXDocument AddChildAt(int position)
        {
            PerformDelayedLoad();
            // position may equal Count, which appends.
            if (position < 0 || position > this.internalChildDocuments.Count)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            // The new child shares this document's serializer and so its stream provider.
            MIVONEXDocument child = new MIVONEXDocument(this.Serializer);
            child.WorkItem = this.WorkItem;
            this.markDocumentAsAdded(child);
            this.internalChildDocuments.Insert(position, child);

            return child;
        }

        /// <summary>
        /// Marks the specified document as a new child.
        /// </summary>
        /// <param name="documentToAdd">The document to add.</param>
        private void markDocumentAsAdded(MIVONEXDocument documentToAdd)
        {
            // assign Document to the child
            documentToAdd.ParentDocument = this;
            //  make sure all page XMLs get a unique streamtag
            documentToAdd.SaveInSeparateStream = true;
            // make sure we dont accidentially fetch everything when saving..
            documentToAdd.DelayLoad = true;
            // keep the same work item information for all child documents
            documentToAdd.WorkItem = this.WorkItem;
            //  keep the same serializer for all serializer
            documentToAdd.Serializer = this.Serializer;
            // Children use the parent's document type provider, so a provider assigned to the root
            // also serves type lookups in its children.
            documentToAdd.DocumentTypeProvider = DocumentTypeProvider;
            TrackModifications(documentToAdd);
            NotifyModification(this, $"{nameof(ChildDocuments)}", documentToAdd, ModificationType.ItemAdded);
        }

        private bool canAddDocument(MIVONEXDocument documentToAdd, int position, bool validatePosition = false)
        {
            if (documentToAdd == null)
            {
                throw new ArgumentNullException("documentToAdd");
            }
            if (documentToAdd.ParentDocument == this)
            {
                throw new InvalidOperationException("The specified document is already a child of a current document");
            }

            if (validatePosition)
            {
                if (position < 0 || position > this.internalChildDocuments.Count)
                {
                    throw new ArgumentOutOfRangeException("position");
                }
            }

            // False means the document has another parent, and callers then insert a copy instead
            // of the document itself.
            if (documentToAdd.ParentDocument != null)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Moves a provided child document to a desired position in another document.
        /// </summary>
        /// <param name="childToMove">
        /// The document to move.
        /// </param>
        /// <param name="destinationDocument">
        /// Destination document to move the specified document to.
        /// </param>
        /// <param name="destinationIndex">
        /// The desired position of the specified document within the destination document's children list.
        /// </param>
        /// <returns>
        /// The document that was moved.
        /// </returns>
        public MIVONEXDocument MoveChildDocumentTo(MIVONEXDocument childToMove, MIVONEXDocument destinationDocument, int destinationIndex)
        {
            this.AssertChildCanBeMoved(childToMove, destinationDocument, destinationIndex);

            MIVONEXDocument originalParent = childToMove.ParentDocument;
            // The parent link is cleared before the insert so that canAddDocument sees a
            // parentless document. InsertChildDocument then inserts this same instance instead of
            // a copy. The old parent is kept in a local because the link is gone afterwards.
            childToMove.ParentDocument = null;

            originalParent.internalChildDocuments.Remove(childToMove);
            NotifyModification(originalParent, $"{nameof(ChildDocuments)}", childToMove, ModificationType.ItemDeleted);

            return destinationDocument.InsertChildDocument(childToMove, destinationIndex);
        }

        private void AssertChildCanBeMoved(MIVONEXDocument childToMove, MIVONEXDocument destinationDocument, int destinationIndex)
        {
            if (childToMove == null)
            {
                throw new ArgumentNullException(nameof(childToMove));
            }
            if (destinationDocument == null)
            {
                throw new ArgumentNullException(nameof(destinationDocument));
            }
            if (destinationIndex < 0 || destinationIndex > destinationDocument.ChildDocuments.Count)
            {
                throw new ArgumentOutOfRangeException("destinationIndex");
            }

            // A document without a parent is a root and cannot be moved.
            if (childToMove.ParentDocument == null)
            {
                throw new ArgumentException("The moved child document must not be the root document.", "childToMove");
            }

            if (this.WorkItem.WorkItemID != destinationDocument.WorkItem.WorkItemID || this.WorkItem.WorkItemID != childToMove.WorkItem.WorkItemID)
            {
                // The anonymous object is rendered through its ToString, giving text like "{
                // WorkItemID = 7, WorkItemIDChildDocument = 9, destinationDocMIVONEXWorkItemID = 7
                // }".
                string errorMessage = string.Format("The destination document must be on the same workitem as the source document and the child document {0}", new { WorkItemID = this.WorkItem.WorkItemID, WorkItemIDChildDocument = childToMove.WorkItem.WorkItemID, destinationDocMIVONEXWorkItemID = destinationDocument.WorkItem.WorkItemID});
                // The app setting "MIVONEXDocument.OnInvalidMoveOperation" decides what a work
                // item mismatch does. "log" logs an error and lets the move continue, and "off"
                // logs at debug level and continues. Any other value, or a missing setting,
                // throws. The comparison ignores case.
                string onInvalidMove=ConfigurationManager.AppSettings["MIVONEXDocument.OnInvalidMoveOperation"] ?? "exception";
                if (onInvalidMove.Equals("log",StringComparison.OrdinalIgnoreCase))
                {
                    LogProvider.GetCurrentClassLogger().Error(errorMessage);
                }
                else if(onInvalidMove.Equals("off", StringComparison.OrdinalIgnoreCase))
                {
                    LogProvider.GetCurrentClassLogger().Debug(errorMessage);
                }
                else
                {
                    // The exception names destinationDocument when the destination's work item
                    // differs; otherwise it names childToMove.
                    if (this.WorkItem.WorkItemID != destinationDocument.WorkItem.WorkItemID)
                    {
                        throw new ArgumentException(errorMessage, nameof(destinationDocument));
                    }
                    throw new ArgumentException(errorMessage, nameof(childToMove));
                }
            }

            // Documents of one loaded tree share one stream provider instance. Reference
            // inequality here means the documents come from separate loads.
            if (this.Serializer.StreamProvider != destinationDocument.Serializer.StreamProvider || this.Serializer.StreamProvider != childToMove.Serializer.StreamProvider)
            {
                throw new ArgumentException("The source document and destination documents must be in the same document tree. That is only the case if the root document is loaded and all children are reached via navigating the root document's children.", "destinationDocument");
            }

            // Walks from the destination up through its ancestors, the destination included.
            // Meeting the moved child's ID means the move would make the child its own ancestor.
            MIVONEXDocument currentDoc = destinationDocument;
            while (currentDoc != null)
            {
                if (currentDoc.ID == childToMove.ID)
                {
                    throw new InvalidOperationException("The destination document cannot be in the subtree of the moved child document.");
                }
                currentDoc = currentDoc.ParentDocument;
            }
        }

        /// <summary>
        /// Moves a provided child document at a specified position to another child's document hierarchy.
        /// </summary>
        /// <param name="childIndexToMove">
        /// The current position of the document inside the children documents hierarchy of the current document.
        /// </param>
        /// <param name="destinationDocument">
        /// The destination document to which the current document child should be moved.
        /// </param>
        /// <param name="destinationIndex">
        /// The destination position of the document inside the destination document's children hierarchy.
        /// </param>
        /// <returns>
        /// The document that was moved.
        /// </returns>
        public MIVONEXDocument MoveChildDocumentTo(int childIndexToMove, MIVONEXDocument destinationDocument, int destinationIndex)
        {
            if (childIndexToMove < 0 || childIndexToMove > this.ChildDocuments.Count)
            {
                throw new ArgumentOutOfRangeException("childIndexToMove");
            }
            MIVONEXDocument childToMove = this.ChildDocuments[childIndexToMove];

            return this.MoveChildDocumentTo(childToMove, destinationDocument, destinationIndex);
        }

        /// <summary>
        /// Moves the document to the specified index in the Parent document.
        /// </summary>
        /// <param name="destinationIndex">
        /// The destination index.
        /// </param>
        public void MoveDocument(int destinationIndex)
        {
            if (this.ParentDocument == null)
            {
                throw new InvalidOperationException("Documents can be moved only in parent document.");
            }

            // The child's current position is looked up in the parent's list and reused as the
            // source index.
            int index = this.ParentDocument.internalChildDocuments.IndexOf(this);

            this.ParentDocument.MoveChildDocument(index, destinationIndex);
        }
        
        /// <summary>
        /// Moves a child document with the specified index to the given destination index.
        /// </summary>
        /// <param name="sourceIndex">
        /// The source index.
        /// </param>
        /// <param name="destinationIndex">
        /// The destination index for the specified child.
        /// </param>
        /// <returns>
        /// The child document that is moved.
        /// </returns>
        public MIVONEXDocument MoveChildDocument(int sourceIndex, int destinationIndex)
        {
            // A document without children has nothing to move.
            if (this.ChildDocuments == null || this.ChildDocuments.Count == 0)
            {
                throw new InvalidOperationException("MoveChild method can be executed only on document having child documents.");
            }

            if (sourceIndex < 0 || sourceIndex >= this.ChildDocuments.Count)
            {
                throw new ArgumentOutOfRangeException("sourceIndex", "Source index is in invalid range.");
            }

            // The destination index refers to the list after the child has been taken out.
            // Example: children A, B, C with sourceIndex 0 and destinationIndex 2 give B, C, A.
            if (destinationIndex < 0 || destinationIndex >= this.ChildDocuments.Count || destinationIndex == sourceIndex)
            {
                throw new ArgumentOutOfRangeException("destinationIndex", "Destination index is in invalid range or equals to source index.");
            }

            MIVONEXDocument child = this.internalChildDocuments[sourceIndex];

            this.internalChildDocuments.RemoveAt(sourceIndex);
            this.internalChildDocuments.Insert(destinationIndex, child);

            NotifyModification(this, $"{nameof(ChildDocuments)}", child, ModificationType.ItemMoved);
            return child;
        }

        /// <summary>
        /// Deletes a child document provided as a parameter from the current document list of child documents.
        /// </summary>
        /// <param name="childDocumentToDelete">
        /// <exception cref="ArgumentNullException">Thrown when child document argument is null.</exception>
        /// <exception cref="InvalidOperationException">Thrown when provided document of child document is not a child of a current document.</exception>
        /// </param>
        public void DeleteChildDocument(MIVONEXDocument childDocumentToDelete)
        {
            if (childDocumentToDelete == null)
            {
                throw new ArgumentNullException("childDocumentToDelete");
            }
            // The parent is compared by ID first. The reference search below then tells apart a
            // different object that carries the same ID.
            if (childDocumentToDelete.ParentDocument == null || childDocumentToDelete.ParentDocument.ID != ID)
            {
                throw new InvalidOperationException("The child document to delete must be a child of the current document");
            }

            // find child by reference equals, don't trust ID because maybe they are duplicated (accidentially or on purpose)
            MIVONEXDocument tgtChildDocument =
                this.internalChildDocuments.FirstOrDefault(c => ReferenceEquals(c, childDocumentToDelete));
            if (tgtChildDocument == null)
            {
                if (!this.internalChildDocuments.Any(c => c.ID == childDocumentToDelete.ID))
                {
                    throw new InvalidOperationException("The child document to delete is not present in the list of children of the current document");
                }
                throw new InvalidOperationException("This document has a child with an ID as the given input, but the input needs to be an object from this document tree.");
            }

            this.internalChildDocuments.Remove(tgtChildDocument);
            NotifyModification(this, $"{nameof(ChildDocuments)}", tgtChildDocument, ModificationType.ItemDeleted);
            // The storage tag is read here, before markDocumentAsDeleted. The tag is built from
            // ParentDocument and WorkItem, and that call sets both to null.
            this.Serializer.StreamProvider.RemoveStream(tgtChildDocument.GetStorageTag());
            tgtChildDocument.markDocumentAsDeleted();
        }

        internal bool IsDeleted { get; private set; }

        internal void markDocumentAsDeleted()
        {
            // Only document-level media streams are removed here. Page media and child documents
            // are not visited.
            foreach (var m in this.Media)
            {
                Serializer.StreamProvider.MediaStreamWasChanged(m.ID);
                Serializer.StreamProvider.RemoveStream(m.GetStorageTag());                
                m.SetDeleted();
            }
            this.ParentDocument = null;
            this._workItem = null;
            // The detached document is left unmodified and flagged as deleted.
            this.IsModified = false;
            this.IsDeleted = true;
        }

        /// <summary>
        /// Deletes a child document at the specified index from the list of current document's children.
        /// </summary>
        /// <param name="childDocumentIndex">
        /// Index of child document to remove from the current document's children list.
        /// <exception cref="ArgumentOutOfRangeException">Thrown when child document index is out of range <0,ChildDocuments.Count).</exception>
        /// </param>
        public void DeleteChildDocument(int childDocumentIndex)
        {
            if (childDocumentIndex < 0 || childDocumentIndex > this.internalChildDocuments.Count)
            {
                throw new ArgumentOutOfRangeException("childDocumentIndex");
            }

            MIVONEXDocument documentToDelete = this.internalChildDocuments[childDocumentIndex];
            this.DeleteChildDocument(documentToDelete);
        }

        /// <summary>
        /// Deletes a document from its parent children list, effectively removing this document from the document hierarchy.
        /// <exception cref="InvalidOperationException">Thrown when current document is the root document (doesn't have a parent document).</exception>
        /// </summary>
        public void DeleteDocument()
        {            
            if (this.ParentDocument == null)
            {
                throw new InvalidOperationException("The root document can not be deleted.");
            }
            this.ParentDocument.DeleteChildDocument(this);
        }

        #endregion hierarchical representation: Child Document CRUD

        #region Media handling
        /// <summary>
        /// Appends a new media object that can be used further in pages
        /// </summary>
        ///<exception cref="ArgumentNullException">Thrown when provided media object is null</exception>
        /// <param name="mediaToAdd">Media object to add</param>
        public void AppendMedia(MIVONEXMedia mediaToAdd)
        {
            if (mediaToAdd == null)
            {
                throw new ArgumentNullException("mediaToAdd", "Media can't be null");
            }
            // The document is loaded before its media list is changed.
            PerformDelayedLoad();
            mediaToAdd.OwnerDocument = this;
            TrackModifications(mediaToAdd);
            NotifyModification(this, "Medias", mediaToAdd, ModificationType.ItemAdded);
            this.internalMedia.Add(mediaToAdd);
        }
        
        /// <summary>
        /// Removes a media object that belongs to current document.
        /// </summary>
        /// <param name="mediaId">Unique identifier of media object to remove from the document.</param>
        /// <exception cref="ArgumentException">Thrown when the document does not contain media with provided <param name="mediaId">.</param></exception>
        public void RemoveMedia(Guid mediaId)
        {
            // An unknown ID throws ArgumentException instead of returning quietly.
            var mediaToRemove = internalMedia.FirstOrDefault(m => m.ID == mediaId);
            if (mediaToRemove == null)
            {
                throw new ArgumentException("The current document does not contains the media with provided mediaId.", nameof(mediaId));
            }

            this.RemoveMedia(mediaToRemove);
        }

        /// <summary>
        /// Removes a media object that belongs to current document
        /// </summary>
        /// <param name="media">Media object to remove from the document</param>
        /// <exception cref="ArgumentNullException">Thrown when the provided media is null</exception>
        /// <exception cref="ArgumentException">Thrown when the provided media is not a media that belongs to current document</exception>
        public void RemoveMedia(MIVONEXMedia media)
        {
            if (media == null)
            {
                throw new ArgumentNullException("media", "The provided media can't be null.");
            }
            if (!this.internalMedia.Contains(media))
            {
                throw new ArgumentException("The current document does not contain the provided media.", "media");
            }

            this.internalMedia.Remove(media);
            NotifyModification(this, "Medias", media, ModificationType.ItemDeleted);
            Serializer.StreamProvider.RemoveStream(media.GetStorageTag());

            // Pages reference media by ID string, so every page still listing this media is
            // detached from it as well.
            foreach (var p in this.internalPages)
            {
                if (p.internalMedia.Contains(media.ID.ToString()))
                {
                    p.RemoveMedia(media.ID);
                }
            }
        }

        #endregion Media handling

        #region Saving routine
        /// <summary>
        /// Saves current document. These saving will only save to a memory stream (which is project file or what else stream provider exists). To save changes to service (so project on the server), use Merge() method.
        /// </summary>
        public void Save()
        {
            if (IsShell)
            {
                throw new InvalidOperationException("This document is only loaded as a placeholder for the child of that the sub-documenttree is loaded. This parent document cannot be saved.");
            }
            // Any child with a real parent is saved through its root, so a tree is always written
            // as a whole. When the parent is a shell, this document is the top of the loaded
            // subtree and is saved directly.
            if (this.ParentDocument != null && !this.ParentDocument.IsShell)
            {
                this.GetRootDocument().Save();
                return;
            }
            if (canSkipSave(this))
            {
                return;
            }            
            // The provider takes this document's transactional flags before writing; these are
            // Dispose and Save for documents built by the private constructor.
            Serializer.StreamProvider.TransactionalSettings = this.transactionalSettings;
            SaveWithSerializer();
            // Files marked for deletion are removed only after the document has been serialized.
            // Non-seekable streams are unloaded after that.
            cleanUpFiles();
            cleanUpStreams();
        }

        private static bool canSkipSave(MIVONEXDocument docToCheck)
        {
            // Cheap checks come first. Tables are checked only when loaded, and only loaded
            // children are visited; unloaded parts are never inspected.
            if (docToCheck.Serializer.StreamProvider.HasModifications())
            {
                return false;
            }
            if (docToCheck.WasAlreadyModifiedBeforeReloadingIt)
            {
                return false;
            }
            if (docToCheck.IsModified)
            {
                return false;
            }
            if (docToCheck.GetIsLoaded(nameof(internalTables)))
            {
                foreach (var t in docToCheck.internalTables)
                {
                    if (t.IsModified)
                    {
                        return false;
                    }
                }
            }
            foreach (var d in docToCheck.internalChildDocuments.Where((x) => { return x.IsLoaded; }))
            {
                if (!canSkipSave(d))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Merges the current document to the MIVONEX WorkServices database.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when operation failed because document has no associated work item with it or errors took place on server side.</exception>
        /// <exception cref="MIVONEXWorkItemVerificationException">Thrown when the current work item assigned to the current document is not found on the server side.</exception>
        /// <param name="reloadIfRequired">Whether the document should be reloaded in case it was modified by anyone else.</param>
        [Obsolete("This method is obsolete and will be removed in version 1.8+. Use parameterless Save method instead.", false)]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "Due to backward compatibility we can neither remove obsolete method nor remove parameter.")]
        public void Save(bool reloadIfRequired)
        {
            this.Save();
        }

        internal void SaveToStreams()
        {
            // Audits are collected before serializing, because AfterSerialization clears the
            // modified state they are built from.
            List<DtoDocumentAudit> ownerDocumentAudits = this.InternalGetDocumentAudits(this.ID);

            // None is used here, not the document's transactionalSettings as in Save.
            this.Serializer.StreamProvider.TransactionalSettings = TransactionalFlags.None;
            this.SaveWithSerializer();
            this.cleanUpFiles();

            // Integrate document audits in stream provider if audits exist and serialized document is owned by giulia memory stream provider. 
            if (this.Serializer.StreamProvider is GiuliaMemoryStreamProvider gmp && ownerDocumentAudits.Count > 0)
            {
                // Audits are handed over only when there are any.
                gmp.SaveDocumentAudits(ownerDocumentAudits, this.WorkItem);
            }
        }

        private void SaveWithSerializer()
        {
            // Structure media are synced with the provider before anything is serialized.
            this.Serializer.StreamProvider.SyncStructureMedia(this);
            IModelObjectSerializer ser = this.Serializer;
            // The serializer writes with the document version, which is 3 for new and upgraded
            // documents.
            ser.XmlVersion = this.Version;
            this.Serializer = ser;            
            // New pages are counted before the save and the counters cleared after it, so each
            // save reports the pages added since the previous clear.
            PageLicenses newPageLicenses = PageLicenseCounter.CountNewPages(this);
            this.Serializer.StreamProvider.SetPagesAddedToDocuments(newPageLicenses);            
            this.SaveWithSerializer(this.Serializer, true);
            PageLicenseCounter.ClearLicenseCounters(this);
        }

        internal override List<DtoDocumentAudit> InternalGetDocumentAudits(Guid ownerDocumentID)
        {
            List<DtoDocumentAudit> documentAudits = new List<DtoDocumentAudit>();

            // for the document add the modifications on the document level plus the translated ones from the index fields and tables for convenience
            foreach (var modification in ModificationReasons)
            {
                // Only modifications with a listener become audits.
                if (modification.Value.HasListener)
                {
                    // Internal list names are mapped to public property names. For example, an
                    // ItemAdded on internalFields is recorded with Property "IndexFields".
                    string propertyName = modification.Value.PropertyName;
                    if (propertyName == $"{nameof(internalFields)}")
                    {
                        propertyName = $"{nameof(IndexFields)}";
                    }
                    else if (propertyName == $"{nameof(internalTables)}")
                    {
                        propertyName = $"{nameof(Tables)}";
                    }
                    else if (propertyName == "internalRows")
                    {
                        propertyName = $"{nameof(MIVONEXTable.Rows)}";
                    }

                    if (propertyName == $"{nameof(IndexFields)}" || propertyName == $"{nameof(Tables)}")
                    {
                        if (modification.Value.Type == ModificationType.PropertyChanged)
                        {
                            // do not track modifications of the index fields and tables lists themselves
                            continue;
                        }
                    }

                    DtoDocumentAudit documentAudit = new DtoDocumentAudit()
                    {
                        DocumentID = ownerDocumentID,
                        Action = modification.Value.ModificationTypeText,
                        Property = propertyName,
                        Object = modification.Value.Subject.ToString(),
                        Value = modification.Value.ModificationValueText,
                        TimeStamp = modification.Value.TimeStamp
                    };
                    documentAudits.Add(documentAudit);
                }
            }

            // add document audits of media objects
            foreach (MIVONEXMedia media in this.Media)
            {
                // Media audits are recorded under this document's ID.
                documentAudits.AddRange(media.InternalGetDocumentAudits(ID));
            }

            // handle child documents
            foreach (var childDoc in this.ChildDocuments)
            {
                // Unloaded children contribute no audits, and each loaded child's audits carry
                // that child's own ID.
                if (childDoc.IsLoaded)
                {
                    documentAudits.AddRange(childDoc.InternalGetDocumentAudits(childDoc.ID));
                }
            }

            return documentAudits;
        }

        public IList<DtoDocumentAudit> GetDocumentAudits()
        {
            // The result stays null, not an empty list, when the provider is not a
            // GiuliaMemoryStreamProvider.
            List<DtoDocumentAudit> documentAudits = null;

            if (this.Serializer.StreamProvider is GiuliaMemoryStreamProvider gmp)
            {
                documentAudits = gmp.GetDocumentAudits(this.ID);
            }

            return documentAudits;
        }

        internal override void serializeExtensions()
        {
            // Handle in every child document.
            System.Threading.Tasks.Parallel.ForEach(this.ChildDocuments, item => { item.serializeExtensions(); });
            
            // Children run in parallel first, then this document on the calling thread, then
            // fields and tables in parallel. Each Parallel.ForEach blocks until done and wraps
            // failures in AggregateException. The items of one loop must not depend on each other.
            base.serializeExtensions();

            // Handle in every index field.
            System.Threading.Tasks.Parallel.ForEach(this.IndexFields, item => { item.serializeExtensions(); });

            // Handle in every table.
            System.Threading.Tasks.Parallel.ForEach(this.Tables, item => { item.serializeExtensions(); });
        }
                
        #endregion saving routine

        #endregion



        #region internal helper methods
        private void cleanUpFiles()
        {
            // An unloaded document is skipped together with its whole subtree.
            if (!IsLoaded)
            {
                return;
            }
            foreach (var m in Media)
            {
                m.deleteIfRequested();
            }
            foreach (var p in Pages)
            {
                foreach (var m in p.Media)
                {
                    m.deleteIfRequested();
                }
            }

            foreach (var child in internalChildDocuments)
            {
                child.cleanUpFiles();
            }
        }

        private void cleanUpStreams()
        {
            if (!IsLoaded)
            {
                return;
            }

            foreach (var m in Media)
            {
                m.UnloadIfNotSeekable();
            }

            unloadExtensions(this);

            foreach (var f in internalFields)
            {
                unloadExtensions(f);
            }

            foreach (var p in internalPages)
            {
                unloadExtensions(p);
            }
                        
            // Tables are only visited when already loaded, so cleanup never triggers the delayed
            // load.
            if (GetIsLoaded(nameof(internalTables)))
            {
                foreach (var t in internalTables)
                {
                    unloadExtensions(t);
                    foreach (var r in t.internalRows)
                    {
                        unloadExtensions(r);
                        foreach (var c in r.internalCells)
                        {
                            unloadExtensions(c);
                        }
                    }
                }
            }

            foreach (var child in internalChildDocuments)
            {
                child.cleanUpStreams();
            }
        }

        private static void unloadExtensions(MIVONEXCustomExtension extendedObject)
        {
            foreach (var ex in extendedObject.extensions)
            {
                ex.UnloadIfNotSeekable();
            }
        }

        /// <summary>
        /// Performs delayed load of the document. Usually only the document holding the pages is loaded. The individual page has tho be loaded with PerformDelayedLoadRecursively.
        /// </summary>
        protected override void PerformDelayedLoad()
        {
            // An already loaded document returns early, so tracking and owner assignment run once
            // per load.
            if (IsLoaded)
            {
                return;
            }
            base.PerformDelayedLoad();
            // Pages that arrive with a delayed load are recorded the same way as at initial load.
            // Tracking and owner links are then set up for the loaded content.
            RememberAlreadyExistingPageIds(this);
            trackChanges();
        }

        #endregion

        #region Deserialize

        /// <summary>
        /// Loads an existing MIVONEX Document within provided work item context by its identifier.
        /// </summary>
        /// <param name="workItem">Work item information from an instance of MIVONEX WorkServices</param>
        /// <param name="documentID">The ID of the document to load</param>
        /// <param name="parentDocumentID">The ID of the parent document, use null for a root document or no memory stream</param>
        /// <param name="docLoadingConfig">Loading configuration. This can be used to elevate performance by only loading a document with the desired properties</param>        
        /// <returns>Returns a reference to a loaded MIVONEX Document</returns>
        [Obsolete("Child documents cannot be loaded directly. They need to be accessed via the root of the document tree so that document consistency can be maintained.", false)]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The serializer will be added to the returned document inside the LoadDocumentFromStream method.")]
        public static MIVONEXDocument Load(DtoWorkItemData workItem, Guid documentID, Guid? parentDocumentID, DtoDocumentLoadingConfiguration docLoadingConfig = null)
        {
            return Load(workItem, documentID, parentDocumentID, docLoadingConfig, ClientFactory.InternalDefault);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Can't dispose what we create and return...")]
        internal static MIVONEXDocument Load(DtoWorkItemData workItem, Guid documentID, Guid? parentDocumentID, DtoDocumentLoadingConfiguration docLoadingConfig, IClientFactoryInternal factory)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem", "Work Item can't be null");
            }
            // null marks a root document. Guid.Empty is refused so it cannot stand for a parent.
            if (parentDocumentID.HasValue && parentDocumentID.Value == Guid.Empty)
            {
                throw new ArgumentException("The parent document ID must not be the empty guid.", "parentDocumentID");
            }

            try
            {
                var serializer = new ModelObjectSerializer<MIVONEXDocument>(new GiuliaMemoryStreamProvider(factory.GetDocumentRestServiceCommunicator(), workItem.DocumentStorageID, false));
                // A root document uses an empty parent tag.
                string parentTag = parentDocumentID.HasValue ? parentDocumentID.ToString() : string.Empty;
                using (var docStream = serializer.StreamProvider.GetReadStream(StorageTag.GetStorageTagForDocument(documentID, workItem, parentTag), docLoadingConfig, workItem))
                {
                    var doc = LoadDocumentFromStream(workItem, docStream, serializer);
                    // if this document is a child document, we need to have the parent, but we do not want to perform any delayed load on it
                    if (parentDocumentID.HasValue)
                    {
                        // A child loaded on its own gets a shell as parent. Save checks for that
                        // shell and saves the child itself instead of walking up to a root that
                        // was never loaded.
                        doc.ParentDocument = CreateShellParent(parentDocumentID.Value, workItem);
                    }
                    return doc;
                }
            }
            catch (MIVONEXWorkItemVerificationException ex)
            {
                // Work item verification failures surface as an ArgumentException on workItem.
                throw new ArgumentException(ex.Message, "workItem");
            }
        }

        internal static MIVONEXDocument CreateShellParent(Guid id, DtoWorkItemData workItem)
        {
            return new MIVONEXDocument(new ShellParent(id, workItem));
        }

        internal static MIVONEXDocument LoadDocumentFromStream(DtoWorkItemData workItem, Stream docStream, ModelObjectSerializer<MIVONEXDocument> serializer)
        {
            var doc= ModelObject.LoadFromStream<MIVONEXDocument>(docStream, serializer);
            // Page IDs present at load time go into AlreadyExistingPageIds.
            RememberAlreadyExistingPageIds(doc);
            // The loaded document is handed out unmodified. Page IDs are recorded before this, and
            // the WorkItem is assigned last, which wires the stream provider to it.
            doc.IsModified = false;
            doc.WorkItem = workItem;
            return doc;
        }

        private static void RememberAlreadyExistingPageIds(MIVONEXDocument doc)
        {
            foreach (Guid id in doc.Pages.Select(x => x.ID))
            {
                doc.AlreadyExistingPageIds.Add(id);
            }
        }

        /// <summary>
        /// Loads a document handling over work item.
        /// </summary>
        /// <param name="workItem">Work item retrieved from MIVONEX Services.</param>
        /// <param name="docLoadingConfig">Allows to configure which parts of the document are loaded or not. Can be null which means "don't care" or "load everything"
        /// Only one option is currently supported: Media can be excluded, which means media is populated with empty stream providers. 
        /// Use <see cref="MIVONEXDocument.Save()"/> to save changes made to metadata.
        /// </param>
        /// <returns>MIVONEX Document loaded within provided work item context.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The serializer will be added to the returned document inside the LoadDocumentFromStream method.")]
        public static MIVONEXDocument Load(DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig = null)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem", "Work item can't be null");
            }
            try
            {
                var serializer = new ModelObjectSerializer<MIVONEXDocument>(new GiuliaMemoryStreamProvider(ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator(), workItem.DocumentStorageID, false));
                using(Stream docStream = serializer.StreamProvider.GetReadStream(StorageTag.GetStorageTagForDocument(workItem.DocumentID, null, workItem), docLoadingConfig, workItem))
                {
                    return LoadDocumentFromStream(workItem, docStream, serializer);
                }
            }
            catch (MIVONEXWorkItemVerificationException ex)
            {
                throw new ArgumentException(ex.Message, "workItem");
            }
        }

        internal static MIVONEXDocument Load(IStreamProvider streamProvider, DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig = null)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem", "Work Item can't be null");
            }

            using (var serializer = new ModelObjectSerializer<MIVONEXDocument>(streamProvider))
            {
                using (Stream docStream = streamProvider.GetReadStream(StorageTag.GetStorageTagForDocument(workItem.DocumentID, null, workItem), docLoadingConfig, null))
                {
                    var doc = LoadDocumentFromStream(workItem, docStream, serializer);
                    // Remembered so that canSkipSave will not skip a later save when the stream
                    // provider already held unsaved changes before this document was reloaded from
                    // it.
                    doc.WasAlreadyModifiedBeforeReloadingIt = streamProvider.HasModifications();
                    return doc;
                }
            }
        }

        private static void performDocumentUpgrade(MIVONEXDocument doc, int docVersion)
        {
            // A missing version counts as 0. Example: a version 0 or 1 document gets
            // upgradeFrom1To2 and then Version 3. A version 2 document only has its number raised
            // to 3, and a version 3 document is left as is.
            int oldVersion = doc.Version ?? 0;
            if (oldVersion <= 1 && docVersion > 1)
            {
                upgradeFrom1To2(doc);
                doc.Version = docVersion;
            }
            if (oldVersion <= 2 && docVersion > 2)
            {
                doc.Version = docVersion;
            }
        }

        private static void upgradeFrom1To2(MIVONEXDocument doc)
        {
            foreach (var page in doc.Pages)
            {
                page.upgradePageFrom1To2();
            }
        }

        #region memory stream part
        private bool WasAlreadyModifiedBeforeReloadingIt { get; set; }
        internal override string GetStorageTag()
        {
            // The tag depends on ID, parent and work item, so it changes once the document is
            // moved or detached.
            return StorageTag.GetStorageTagForDocument(this.ID, this.ParentDocument, this.WorkItem);
        }
        #endregion

        internal static string fixExternalPath(string externalPath, Guid docId, Dictionary<Guid, Guid> modifiedIds)
        {
            // The tag is '#'-separated. The parent segment is replaced by docId and the ID segment
            // by its mapped value. An ID missing from modifiedIds throws KeyNotFoundException, and
            // a segment that is not a GUID throws FormatException.
            string[] parts = externalPath.Split('#');
            parts[DocumentRestServiceCommunicator.INDEX_PARENT_ID] = docId.ToString();
            parts[DocumentRestServiceCommunicator.INDEX_ID] = modifiedIds[new Guid(parts[DocumentRestServiceCommunicator.INDEX_ID])].ToString();
            return string.Join("#", parts);
        }
        #endregion

        #region helper methods

        internal static void fixExtension(Dictionary<Guid, Guid> modifiedExtensions, MIVONEXExtensionStream ext, Guid ID)
        {
            // The stream tag and the extension ID are both remapped through the same dictionary,
            // so they stay consistent.
            var path = ext.GetTag<Stream>(() => ext.ExtensionStream);
            ext.SetTag<Stream>(() => ext.ExtensionStream, fixExternalPath(path, ID, modifiedExtensions));
            ext.ID = modifiedExtensions[ext.ID];
        }

        #endregion helper methods

        #region IDisposable members

        /// <summary>
        /// Disposes resources associated with the MIVONEX Document.
        /// </summary>
        public void Dispose()
        {            
            // One stream provider is shared by every document added through markDocumentAsAdded or
            // AddChildAt. Disposing any document of a tree therefore disposes the provider for the
            // whole tree.
            if (this.Serializer != null && this.Serializer.StreamProvider != null)
            {
                this.Serializer.StreamProvider.Dispose();
            }
        }

        public override string ToString()
        {
            // An unloaded document reports so without reading its ID.
            if (!IsLoaded)
            {
                return "Document is not Loaded";
            }

            return $"Document (ID: {ID.ToString()})";
        }
        #endregion
    }
}
