/*
 * A table row that owns an ordered list of cells and registers its cells, its cell list and its
 * location with modification tracking. Cells come either from a column definition list at
 * construction or later as dynamic cells, and only dynamic cells can be removed again. An owner ID
 * set on the row is copied to every existing cell. After deserialization the row re-registers
 * tracking and, once loaded, points each cell back at itself; extension serialization runs for the
 * row first and then for all cells in parallel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Class defining a table row from UNITY
    /// </summary>
    public class MIVONEXRow : MIVONEXCustomExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXRow"/> object.
        /// </summary>
        public MIVONEXRow()
        {
            ID = Guid.NewGuid();
            // Assigning through the setter also registers the empty list with modification
            // tracking, so the column constructor can add cells to it straight away.
            internalCells = new List<MIVONEXCell>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXRow"/> class.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <exception cref="System.ArgumentNullException">definition;The column definition list can't be null</exception>
        public MIVONEXRow(ReadOnlyCollection<MIVONEXColumnDefinition> definition)
            : this()
        {
            if (definition == null)
            {
                throw new ArgumentNullException("definition", "The column definition list can't be null");
            }

            // One cell per column definition, in definition order; an empty collection gives a row
            // with no cells.
            foreach (var columnDefinition in definition)
            {
                var cell = new MIVONEXCell(columnDefinition, this);
                TrackModifications(cell);
                internalCells.Add(cell);
            }
        }


        #region  | Dynamic Cell | 

        internal MIVONEXCell AddDynamicCell(MIVONEXColumnDefinition columnDefinition)
        {
            if (columnDefinition == null) { throw new ArgumentNullException(nameof(columnDefinition)); }

            // Tracking of the list is stopped for the add and the explicit ItemAdded notification,
            // then re-registered at the end; leaving out the last step would leave the list
            // untracked.
            StopTrackingModifications(internalCells);
            var cell = new MIVONEXCell(columnDefinition, this);
            // The new cell takes the row's current owner ID here, because the OwnerID setter only
            // copies it to cells that already exist when it runs.
            cell.OwnerID = this.OwnerID;
            cell.IsDynamic = true;
            TrackModifications(cell);
            internalCells.Add(cell);
            NotifyModification(this, nameof(internalCells), cell, ModificationType.ItemAdded);
            TrackModifications(internalCells);
            return cell;
        }

        internal bool RemoveDynamicCell(string columnName)
        {
            if (string.IsNullOrWhiteSpace(columnName)) { throw new ArgumentNullException(nameof(columnName)); }

            // Matches the column name exactly and case-sensitively and takes the first hit; an
            // unknown name returns false instead of throwing.
            var cell = internalCells.FirstOrDefault(c => c.ColumnName == columnName);
            if (cell == null)
            {
                return false;
            }

            // Cells created from the row's column definitions are fixed, so asking to remove one
            // throws rather than returning false.
            if (!cell.IsDynamic)
            {
                throw new InvalidOperationException("The specified cell is not dynamic and only dynamic cells can be removed.");
            }

            StopTrackingModifications(internalCells);
            var removed = internalCells.Remove(cell);
            NotifyModification(this, nameof(internalCells), cell, ModificationType.ItemDeleted);
            TrackModifications(internalCells);
            return removed;
        }

        #endregion

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public Guid ID
        {
            get
            {
                var value = GetValue<string>("ID");
                // A missing or empty stored string reads as Guid.Empty; any other value is parsed
                // as a GUID.
                if (string.IsNullOrEmpty(value))
                {
                    return Guid.Empty;
                }
                else
                {
                    return new Guid(value);
                }
            }
            internal set { SetValue("ID", value.ToString()); }
        }

        internal List<MIVONEXCell> internalCells
        {
            get
            {
                return GetValue<List<MIVONEXCell>>("internalCells");
            }
            set
            {
                // The old list stops being tracked before it is replaced, and the new one is
                // tracked only when SetValue returns true.
                if (internalCells != null)
                {
                    StopTrackingModifications(internalCells);
                }

                if (SetValue("internalCells", value))
                {
                    TrackModifications(value);
                }
            }
        }
        /// <summary>
        /// Gets the cells list contained by the row.
        /// </summary>
        /// <value>
        /// The cells.
        /// </value>
        public ReadOnlyCollection<MIVONEXCell> Cells
        {
            // The wrapper reads the live list, so cells added later through AddDynamicCell show up
            // in it as well.
            get { return internalCells.AsReadOnly(); }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public MIVONEXLocation Location
        {
            get
            {
                return GetValue<MIVONEXLocation>("Location");
            }
            set
            {
                // Same replace pattern as the cell list: untrack the old location and track the
                // new one only when SetValue returns true.
                if (Location != null)
                {
                    StopTrackingModifications(Location);
                }

                if (SetValue("Location", value))
                {
                    TrackModifications(value);
                }
            }
        }

        internal override Guid OwnerID
        {
            get
            {
                return base.OwnerID;
            }

            set
            {
                base.OwnerID = value;
                // When the cell list has not been assigned yet, only the row's own owner ID
                // changes.
                if (internalCells != null)
                {
                    foreach (var cell in internalCells)
                    {
                        cell.OwnerID = OwnerID;
                    }
                }
            }
        }

        protected override void AfterDeserialization()
        {
            base.AfterDeserialization();

            if (Location != null)
            {
                TrackModifications(Location);
            }

            if (internalCells != null)
            {
                TrackModifications(internalCells);
            }

            if (IsLoaded)
            {
                // The Row back-reference is restored only for a loaded row.
                internalCells.ForEach(p => p.Row = this);
            }
        }

        internal override void serializeExtensions()
        {
            base.serializeExtensions();

            // Cells serialize concurrently once the row's own extensions are done, so no cell's
            // serialization can rely on another cell having finished first.
            Parallel.ForEach(Cells, item =>
            {
                item.serializeExtensions();
            });
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // An unloaded row returns a fixed text without reading its ID.
            if (!IsLoaded)
            {
                return "Row is not loaded";
            }
            return string.Format("Row (ID: {0})", ID.ToString());
        }
    }
}
