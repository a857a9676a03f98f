using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Interfaces.Document;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// A table inside a MIVONEXDocument: rows and column definitions whose changes are tracked and
    /// reported as modifications and audits. Static columns come from a MIVONEXTableDefinition;
    /// dynamic columns are added or removed later.
    /// </summary>
    public class MIVONEXTable : MIVONEXCustomExtension
    {
        #region constructors

        public MIVONEXTable()
        {
            internalRows = new List<MIVONEXRow>();
            internalColumnDefinition = new List<MIVONEXColumnDefinition>();
            // Assigning the lists above goes through SetValue, so the modification state is
            // cleared once both lists exist.
            IsModified = false;
        }

        /// <summary>
        /// This is an external constructor that should be ised when we want to create a new table from scratch.
        /// </summary>
        /// <param name="documentOwner">The owner document in which we want to create the table.</param>
        /// <param name="tableDefinition">The table definition.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "In this case it is OK to call the default constructor")]
        public MIVONEXTable(MIVONEXDocument documentOwner, MIVONEXTableDefinition tableDefinition) : this()
        {
            if (documentOwner == null)
            {
                throw new ArgumentNullException("documentOwner", "The owner document can not be null");
            }

            if (tableDefinition == null)
            {
                throw new ArgumentNullException("tableDefinition", "The table definition can not be null");
            }
            Document = documentOwner;
            TableName = tableDefinition.TableName;
            // The list is copied so that adding dynamic columns here leaves the definition's own
            // list unchanged. The column definition objects themselves are shared.
            this.internalColumnDefinition = new List<MIVONEXColumnDefinition>(tableDefinition.ColumnDefinitions);
        }

        #endregion constructors

        #region public members

        /// <summary>
        /// To be used when we want to explicitely state that a table is modified.
        /// </summary>
        /// <remarks>
        /// The IsModified can be used only to set IsModified to false. 
        /// </remarks>
        public bool IsModified
        {
            get
            {
                return this.HasModifications;
            }
            set
            {
                // Modification state comes only from tracked changes. This setter can clear it but
                // never raise it.
                if (value == true)
                {
                    throw new InvalidOperationException("IsModified can be only used to clear modifications.");
                }

                this.HasModifications = value;
            }
        }

        /// <summary>
        /// Gets a dictionary of modifications that have happened on the object. 
        /// </summary>
        /// <value>
        /// The modifications.
        /// </value>
        public ReadOnlyDictionary<string, IModificationSubject> Modifications
        {
            get
            {
                // A snapshot built on every call. It does not follow modifications made after it
                // is returned.
                Dictionary<string, IModificationSubject> dict = new Dictionary<string, IModificationSubject>();
                foreach (var item in this.ModificationReasons)
                {
                    dict.Add(item.Key, item.Value.Subject);
                }
                return new ReadOnlyDictionary<string, IModificationSubject>(dict);
            }
        }

        /// <summary>
        /// Only modifications that have a listener become audits. The backing property
        /// "internalRows" is reported as "Rows"; every other property name is passed through as
        /// stored.
        /// </summary>
        internal override List<DtoDocumentAudit> InternalGetDocumentAudits(Guid ownerDocumentID)
        {
            List<DtoDocumentAudit> audits = new List<DtoDocumentAudit>();
            foreach (var change in this.ModificationReasons)
            {
                if (change.Value.HasListener == true)
                {
                    string propertyName = change.Value.PropertyName;
                    if (propertyName == "internalRows")
                    {
                        propertyName = "Rows";
                    }

                    DtoDocumentAudit audit = new DtoDocumentAudit()
                    {
                        DocumentID = ownerDocumentID,
                        Action = change.Value.ModificationTypeText,
                        Property = propertyName,
                        Object = change.Value.Subject.ToString(),
                        Value = change.Value.ModificationValueText,
                        TimeStamp = change.Value.TimeStamp
                    };

                    audits.Add(audit);
                }
            }
            return audits;
        }
        #endregion public members

        #region protected members

        protected override void AfterSerialization()
        {
            // The base step and marking the stream both run only for a modified table. Clearing
            // the flag afterwards makes an unchanged table skip both on the next serialization.
            if (IsModified == true)
            {
                base.AfterSerialization();
                if (Serializer.StreamProvider != null)
                {
                    Serializer.StreamProvider.MarkStreamAsModified(this.GetStorageTag());
                }
                IsModified = false;
            }
        }

        #endregion protected members
        #region internal members
        internal override string GetStorageTag()
        {
            var provider = this.Serializer.StreamProvider;
            // Stays -1 when there is no stream provider or it has no TableList media type.
            int mediaTypeID = -1;
            if (provider != null)
            {
                var streamInfo = provider.GetDtoMediaType(DtoSystemMediaType.TableList);
                if (streamInfo != null)
                {
                    mediaTypeID = streamInfo.MediaTypeID;
                }
            }
            return StorageTag.GetStorageTagForTable(this.Document.ID, mediaTypeID, this.Document.WorkItem.DocumentStorageID);
        }
        #endregion
        #region public Methods

        /// <summary>
        /// Insert New row at specific position
        /// </summary>
        /// <param name="rowIndex">Row position</param>
        /// <returns>New Row</returns>
        public MIVONEXRow InsertNewRow(int rowIndex = -1)
        {
            // Valid indexes are -1 through Count inclusive. With 3 rows, -1 and 3 both append, and
            // 0..2 insert before an existing row.
            if (rowIndex < -1 || rowIndex > this.Rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex", "Invalid rowIndex " + rowIndex + ". Range: [-1 .. " + this.Rows.Count + "]");
            }
            // The row is built from the current columns, including dynamic ones, and its cells
            // share the row's owner.
            MIVONEXRow row = new MIVONEXRow(ColumnDefinition)
            {
                OwnerID = this.OwnerID
            };
            foreach (var cell in row.Cells)
            {
                cell.OwnerID = row.OwnerID;
            }
            // Notification and tracking happen before the list changes. This is safe only because
            // the index was range-checked above, so Add/Insert cannot throw.
            NotifyModification(this, "internalRows", row, ModificationType.ItemAdded);
            TrackModifications(row);

            if (rowIndex == -1)
            {
                internalRows.Add(row);
            }
            else
            {
                internalRows.Insert(rowIndex, row);
            }

            return row;
        }

        /// <summary>
        /// Deletes the specified MIVONEX Table Row
        /// </summary>
        /// <param name="row">MIVONEX Table Row</param>
        /// <returns>
        /// Returns true when deletion is successful, otherwise false
        /// </returns>
        public bool DeleteRow(MIVONEXRow row)
        {
            bool returnValue = false;
            // A row that is not in this table, or null, returns false and records no modification.
            if (internalRows.Remove(row))
            {
                NotifyModification(this, "internalRows", row, ModificationType.ItemDeleted);
                StopTrackingModifications(row);
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Add Column to Column Definition MIVONEX Table only when the specified Column definition does not exist in Table. If Exist, throws an InvalidOperationException
        /// </summary>
        /// <param name="columnDefinition">Column definition used for creating a new dynamic column in table
        /// </param>
        /// <returns>
        /// MIVONEX Column Definition
        /// </returns>
        public MIVONEXColumnDefinition AddDynamicColumn(MIVONEXColumnDefinition columnDefinition)
        {
            if (columnDefinition == null)
            {
                throw new ArgumentNullException("columnDefinition");
            }

            //Validating if column already exists in table
            if (internalColumnDefinition.Any(c => c.Name.Equals(columnDefinition.Name, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new InvalidOperationException("The table already contains a column with the provided name.");
            }

            //Removing Tracking modifications in all column & Row definition existing in table
            StopTrackingModifications(internalColumnDefinition);
            StopTrackingModifications(internalRows);

            // This sets the flag on the caller's instance, which is the same object stored and
            // returned.
            columnDefinition.IsDynamic = true;
            internalColumnDefinition.Add(columnDefinition);

            //Notify new Column Definition added to table
            NotifyModification(this, "internalColumnDefinition", columnDefinition, ModificationType.ItemAdded);

            //Track modifications for all column & Row definition existing in table
            TrackModifications(internalColumnDefinition);
            foreach (var row in internalRows)
            {
                // Existing rows get a cell here. Rows inserted later get it through
                // ColumnDefinition in InsertNewRow.
                row.AddDynamicCell(columnDefinition);
            }
            TrackModifications(internalRows);

            return columnDefinition;
        }

        /// <summary>
        /// Removes the specified MIVONEX Table Column Definition from table and returns true, if the column not exist, returns false
        /// </summary>
        /// <param name="columnName">An MIVONEX Table Column Definition</param>
        /// <returns>
        /// Returns true when removal is successful, otherwise false
        /// </returns>
        public bool RemoveDynamicColumn(string columnName)
        {
            // Empty and whitespace-only names are rejected with ArgumentNullException too.
            if (String.IsNullOrWhiteSpace(columnName))
            {
                throw new ArgumentNullException("columnName");
            }

            // The lookup is by exact, case-sensitive name, unlike the duplicate check in
            // AddDynamicColumn.
            MIVONEXColumnDefinition column = internalColumnDefinition.FirstOrDefault(c => c.Name == columnName);

            if (column == null)
            {
                return false;
            }
            // A static column throws rather than returning false.
            if (column.IsDynamic == false)
            {
                throw new InvalidOperationException("The specified column is not dynamic and only dynamic columns can be removed.");
            }

            StopTrackingModifications(internalColumnDefinition);
            StopTrackingModifications(internalRows);
            // Always true here, since the column was just found in this list.
            bool removed = internalColumnDefinition.Remove(column);

            NotifyModification(this, "internalColumnDefinition", column, ModificationType.ItemDeleted);

            TrackModifications(internalColumnDefinition);
            foreach (var row in internalRows)
            {
                row.RemoveDynamicCell(columnName);
            }
            TrackModifications(internalRows);

            return removed;
        }

        #endregion Methods

        #region properties

        /// <summary>
        /// Gets the name of the table
        /// </summary>
        /// <value>The name of the table.</value>
        public string TableName
        {
            get
            {
                return GetValue<string>();
            }

            internal set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Gets an internal representation of the table rows
        /// </summary>
        internal List<MIVONEXRow> internalRows
        {
            get
            {
                return GetValue<List<MIVONEXRow>>();
            }

            set
            {
                // The old list is untracked before being replaced. The check covers the first
                // assignment, when no list exists yet. The new list is tracked only if SetValue
                // reports a change.
                if (internalRows != null)
                {
                    StopTrackingModifications(internalRows);
                }

                if (SetValue(value))
                {
                    TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets all the rows from the current table.
        /// </summary>
        public ReadOnlyCollection<MIVONEXRow> Rows
        {
            get
            {
                // A read-only wrapper over the live list, so later inserts and deletes show
                // through it.
                return internalRows.AsReadOnly();
            }
        }
        
        /// <summary>
        /// Flags whether the table was validated
        /// </summary>
        /// <value>
        /// true if validated; otherwise, false.
        /// </value>
        public bool IsValid
        {
            get
            {
                return GetValue<bool>();
            }

            set
            {
                SetValue(value);
            }
        }
        
        public bool IsDynamic
        {
            get
            {
                return GetValue<bool>();
            }

            internal set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// Internal list of references to the MIVONEXColumnDefinition object 
        /// </summary>
        internal List<MIVONEXColumnDefinition> internalColumnDefinition
        {
            get
            {
                return GetValue<List<MIVONEXColumnDefinition>>();
            }

            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Gets the column definition.
        /// </summary>
        /// <value>The column definition.</value>
        public ReadOnlyCollection<MIVONEXColumnDefinition> ColumnDefinition
        {
            get { return internalColumnDefinition.AsReadOnly(); }
        }

        MIVONEXDocument _document;

        public MIVONEXDocument Document
        {
            get
            {
                return _document;
            }

            internal set
            {
                // The value must not be null, because its ID is read at once. Every existing row
                // takes the document's ID as its owner.
                _document = value;
                this.OwnerID = _document.ID;
                if (internalRows != null)
                {
                    foreach (var row in this.internalRows)
                    {
                        row.OwnerID = this.OwnerID;
                    }
                }
            }
        }

        #endregion properties

        #region private and internal methods

        protected override void AfterDeserialization()
        {
            // Deserialized rows are not tracked until this runs, so changes made to them before
            // this point are not recorded.
            base.AfterDeserialization();
            if (this.internalRows != null)
            {
                this.TrackModifications(this.internalRows);
            }
        }

        /// <summary>
        /// Only static columns are included, so the result can be compared with the definition the
        /// table was created from.
        /// </summary>
        internal MIVONEXTableDefinition constructTableDefinition()
        {
            MIVONEXTableDefinition td = new MIVONEXTableDefinition(this.TableName);
            foreach (MIVONEXColumnDefinition item in this.internalColumnDefinition.Where(c => c.IsDynamic == false))
            {
                td.AppendColumnDefinition(item);
            }
            return td;
        }
        internal bool isSameTableDefinition(MIVONEXTableDefinition otherTableDefinition)
        {
            return this.constructTableDefinition().isTableDefinitionEqual(otherTableDefinition);
        }
        internal bool fixCopiedExternals(Guid sourceDocumentID, Dictionary<Guid, Guid> changedMediaIDs)
        {
            bool areCopiedExternals = false;
            // Reports true whenever extensions exist, whatever fixExtension does with them.
            if (extensions.Count > 0)
            {
                areCopiedExternals = true;

                foreach (var item in extensions)
                {
                    MIVONEXDocument.fixExtension(changedMediaIDs, item, sourceDocumentID);
                }
            }
            return areCopiedExternals;
        }

        internal override void serializeExtensions()
        {
            base.serializeExtensions();
            // Rows are serialized concurrently on thread-pool threads. A row's serializeExtensions
            // must not touch state shared with other rows without synchronisation.
            Parallel.ForEach(this.Rows, item =>
            {
                item.serializeExtensions();
            });
        }
        #endregion

        #region debug
        public override string ToString()
        {
            if (IsLoaded == false)
            {
                return "Table is not loaded";
            }
            return string.Format("Table (Name: {0})", TableName);
        }
        #endregion debug
    }
}
