using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Publicly visible location of image-based technologies. OCR reader is the only technology to currently utilize
    /// this class.
    /// </summary>
    public class MIVONEXImageBasedLocation : MIVONEXLocation
    {
        #pragma warning disable CS1591
        /// <remarks>API use only.</remarks>
        internal MIVONEXImageBasedLocation()
            : base()
        {
            // Starts with an empty list so AllCoordinates and AddNewRectangle have a list to work
            // on before any coordinates are stored.
            this.internalAllCoordinates = new List<MIVONEXRectangle>();
        }
        #pragma warning restore CS1591

        /// <summary>
        /// Obsolete constructor that uses the previous 1-based page number property instead of the new 0-based page 
        /// index.
        /// </summary>
        /// <param name="mediaID">Media ID in the document being created.</param>
        /// <param name="pageNr">
        /// The page number, where the first page has number 1, and second page has number 2, etc.
        /// </param>
        /// <param name="top">
        /// Location top coordinate, counting from the start (top) of the page, in the measurement units 
        /// depending on the OCR technology.
        /// </param>
        /// <param name="left">
        /// Location left coordinate, counting from the start (left) of the page, in the measurement units 
        /// depending on the OCR technology.
        /// </param>
        /// <param name="height">Height of the location , in the measurement units depending on the OCR technology.</param>
        /// <param name="width">Width of the location , in the measurement units depending on the OCR technology.</param>
        /// <param name="xRes">
        /// The horizontal resolution that this coordinate location was measured in (measured in dpi)
        /// </param>
        /// <param name="yRes">
        /// The vertical (Y-axis) resolution that this coordinate location was measured in (measured in dpi)
        /// </param>
        [Obsolete("This constructor is obsolete as the 1-based page number property is changing into the "
            + "0-based page index. Please use equivalent constructor that accepts page index and MIVONEXRectangle instead. "
            + "This will be removed in version 1.6+.")]
        public MIVONEXImageBasedLocation(Guid mediaID, int pageNr, int top, int left, int height,
            int width, int xRes, int yRes)
            : base(mediaID)
        {
            var coordinates = new MIVONEXRectangle();
            coordinates.Left = left;
            coordinates.Top = top;
            coordinates.Width = width;
            coordinates.Height = height;

            // Converts the 1-based page number to the 0-based index, e.g. pageNr 1 gives PageIndex
            // 0. The PageIndex setter then writes PageNumber back as 1. Values below 1 are not
            // rejected.
            this.PageIndex = pageNr - 1;
            this.XRes = xRes;
            this.YRes = yRes;

            // initCoordinates raises a modification notification, so SetUnchanged must run after
            // it and after every setter above, or a freshly built location reports itself as
            // changed.
            this.initCoordinates(coordinates);
            SetUnchanged(true);
        }

        /// <summary>
        /// Obsolete constructor that uses the previous 1-based page number property instead of the new 0-based page 
        /// index.
        /// </summary>
        /// <param name="mediaID">Media ID in the document being created.</param>
        /// <param name="pageNr">
        /// The page number, where the first page has number 1, and second page has number 2, etc.
        /// </param>
        /// <param name="top">
        /// Location top coordinate, counting from the start (top) of the page, in the measurement units 
        /// depending on the OCR technology.
        /// </param>
        /// <param name="left">
        /// Location left coordinate, counting from the start (left) of the page, in the measurement units 
        /// depending on the OCR technology.
        /// </param>
        /// <param name="height">Height of the location , in the measurement units depending on the OCR technology.</param>
        /// <param name="width">Width of the location , in the measurement units depending on the OCR technology.</param>
        [Obsolete("This constructor is obsolete as the 1-based page number property is changing into the "
            + "0-based page index. Please use equivalent constructor that accepts page index and MIVONEXRectangle instead. "
            + "This will be removed in version 1.6+.")]
        public MIVONEXImageBasedLocation(Guid mediaID, int pageNr, int top, int left, int height, int width)
            : base(mediaID)
        {
            var coordinates = new MIVONEXRectangle();
            this.PageIndex = pageNr - 1;
            coordinates.Left = left;
            coordinates.Top = top;
            coordinates.Width = width;
            coordinates.Height = height;

            this.initCoordinates(coordinates);
            // Passes false because this constructor never assigns XRes or YRes, so their change
            // flags are left as they are.
            SetUnchanged(false);
        }

        /// <summary>
        /// Initializes a new instance of MIVONEXImageBasedLocation that allows to set an MIVONEXRectangle object directly.
        /// </summary>
        /// <param name="mediaID">Media ID in the document being created.</param>
        /// <param name="pageIndex">The 0-based page index of the page the location is on.</param>
        /// <param name="coordinates">The MIVONEXRectangle containing coordinates for the single location.</param>
        /// <param name="xRes">The horizontal resolution that this coordinate location was measured in (measured in dpi)</param>
        /// <param name="yRes">The vertical (Y-axis) resolution that this coordinate location was measured in (measured in dpi).</param>
        public MIVONEXImageBasedLocation(Guid mediaID, int pageIndex, MIVONEXRectangle coordinates, int xRes, int yRes)
            : base(mediaID)
        {
            this.PageIndex = pageIndex;
            this.XRes = xRes;
            this.YRes = yRes;

            this.initCoordinates(coordinates);
            SetUnchanged(true);
        }

        /// <summary>
        /// Initializes a new instance of MIVONEXImageBasedLocation that allows to set the whole list of MIVONEXRectangle
        /// objects directly.
        /// </summary>
        /// <param name="mediaID">Media ID in the document being created.</param>
        /// <param name="pageIndex">The 0-based page index of the page the location is on.</param>
        /// <param name="allCoordinates">The list of MIVONEXRectangle containing object for multi-coordinate location.</param>
        /// <param name="xRes">The horizontal resolution that this coordinate location was measured in (measured in dpi)</param>
        /// <param name="yRes">The vertical (Y-axis) resolution that this coordinate location was measured in (measured in dpi).</param>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public MIVONEXImageBasedLocation(Guid mediaID, int pageIndex, List<MIVONEXRectangle> allCoordinates, int xRes, int yRes)
            : base(mediaID)
        {
            this.PageIndex = pageIndex;
            this.XRes = xRes;
            this.YRes = yRes;

            // Unlike initCoordinates, this raises no modification notification for the list. A
            // null list is not rejected here.
            this.internalAllCoordinates = allCoordinates;
            SetUnchanged(true);
        }

        /// <summary>
        /// Initializes a new instance of MIVONEXImageBasedLocation that allows to set an MIVONEXRectangle object directly.
        /// This constructor leaves the <see cref="XRes"/> and <see cref="YRes"/> unset!
        /// </summary>
        /// <param name="mediaID">Media ID in the document being created.</param>
        /// <param name="pageIndex">The 0-based page index of the page the location is on.</param>
        /// <param name="coordinates">The MIVONEXRectangle containing coordinates for the single location.</param>
        public MIVONEXImageBasedLocation(Guid mediaID, int pageIndex, MIVONEXRectangle coordinates)
            : base(mediaID)
        {
            this.PageIndex = pageIndex;

            this.initCoordinates(coordinates);
            SetUnchanged(false);
        }

        /// <summary>
        /// Initializes a new instance of MIVONEXImageBasedLocation.
        /// </summary>
        /// <param name="mediaID">Media ID in the document being created.</param>
        /// <param name="pageIndex">The 0-based page index of the page the location is on.</param>
        /// <param name="allCoordinates">The list of MIVONEXRectangle containing object for multi-coordinate location.</param>
        /// <remarks>
        /// If you use this constructor, you need to do something along the lines of <code>
        /// MIVONEXRectangle coordinates = new MIVONEXRectangle();
        /// coordinates.Top = top;
        /// coordinates.Left = left;
        /// coordinates.Height = height;
        /// coordinates.Width = width;
        /// location.AllCoordinates.Add(coordinates);
        /// </code>
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public MIVONEXImageBasedLocation(Guid mediaID, int pageIndex, List<MIVONEXRectangle> allCoordinates)
            : base(mediaID)
        {
            this.PageIndex = pageIndex;
            this.internalAllCoordinates = allCoordinates;
            SetUnchanged(false);
        }

        /// <summary>
        /// Clears the change flags of what a constructor has just assigned. XRes and YRes are
        /// cleared only when the caller passes true, which the constructors do only when they have
        /// set both.
        /// </summary>
        private void SetUnchanged(bool withDpi)
        {
            SetIsChanged("PageIndex", false);
            SetIsChanged("internalAllCoordinates", false);
            if (withDpi)
            {
                SetIsChanged("XRes", false);
                SetIsChanged("YRes", false);
            }
        }

        /// <summary>
        /// Replaces the whole list with a single rectangle rather than appending to it. Going
        /// through the internalAllCoordinates setter stops tracking the previous list before the
        /// new one is stored.
        /// </summary>
        private void initCoordinates(MIVONEXRectangle coordinates)
        {
            this.internalAllCoordinates = new List<MIVONEXRectangle>();
            this.internalAllCoordinates.Add(coordinates);
            NotifyModification(this, "internalAllCoordinates", coordinates);
        }

        /// <summary>
        /// Convenience property to return the first, and often only, MIVONEXLocation instance from our AllCoordinates 
        /// property.
        /// </summary>
        public MIVONEXRectangle FirstCoordinate
        {
            // Returns the default value when the list is empty, so callers must handle a missing
            // rectangle.
            get { return this.AllCoordinates.FirstOrDefault(); }
        }

        /// <summary>
        /// The page number, where the first page has number 1, and second page has number 2, etc.
        /// </summary>
        [Obsolete("The PageNumber property is obsolete and will be removed in version 1.6+. Please use "
            + "the 0-based PageIndex instead.")]
        public int? PageNumber 
        { 
            get { return this.GetValue<int?>(); } 
            set 
            {
                // PageIndex is written by key rather than through its property, so the two setters
                // do not call each other endlessly. For example, PageNumber 3 gives PageIndex 2.
                // Setting null leaves PageIndex unchanged.
                this.SetValue<int?>(value);
                if (value.HasValue)
                {
                    this.SetValue("PageIndex", value - 1);
                }
            }
        }

        /// <summary>
        /// Gets or sets the page index, where the first page has index 0, and second page has index 1, etc.
        /// </summary>
        public int? PageIndex
        {
            get { return this.GetValue<int?>(); }
            set 
            { 
                // Mirrors the PageNumber setter: PageIndex 0 stores PageNumber 1. Setting null
                // leaves PageNumber at its previous value.
                this.SetValue<int?>(value);
                if (value.HasValue)
                {
                    this.SetValue("PageNumber", value + 1);
                }
            }
        }

        /// <summary>
        /// The horizontal resolution that this coordinate location was mesured in (measured in dpi).
        /// </summary>
        public int? XRes
        {
            get { return this.GetValue<int?>(); }
            set { this.SetValue<int?>(value); }
        }

        /// <summary>
        /// The vertical (Y-axis) resolution that this coordinate location was mesured in (measured in dpi).
        /// </summary>
        public int? YRes
        {
            get { return this.GetValue<int?>(); }
            set { this.SetValue<int?>(value); }
        }

        /// <summary>
        /// The first coordinate in the list of available coordinates.
        /// </summary>
        /// <remarks>
        /// This is here for backward compatibility. Since version 1.6 multiple coordinates are supported, and this property
        /// is now obsoleted.
        /// </remarks>
        [Obsolete("The Coordinates property is obsolete and will be removed in version 1.6+. Please use "
            + "list of AllCoordinates, or FirstCoordinate property instead.")]
        public MIVONEXRectangle Coordinates
        {
            // Reads the backing list directly and yields the same rectangle as FirstCoordinate.
            get { return this.internalAllCoordinates.FirstOrDefault(); }
        }

        /// <summary>
        /// The list of coordinates of the image-based location. Usually there is a single location
        /// per OCR field, but some OCR technologies can send us the same field twice on the same
        /// page. This list would then contain 2 MIVONEXRectangle objects.
        /// </summary>
        public ReadOnlyCollection<MIVONEXRectangle> AllCoordinates
        {
            // A read-only view, so callers cannot add or remove through it. Changes go through
            // AddNewRectangle and DeleteRectangle, which raise notifications and manage tracking.
            get { return this.internalAllCoordinates.AsReadOnly(); }
        }

        /// <summary>
        /// Internal setter for Coordinates list.
        /// </summary>
        internal List<MIVONEXRectangle> internalAllCoordinates
        {
            get { return this.GetValue<List<MIVONEXRectangle>>(); }
            set
            {
                // The getter still returns the old list at this point, so tracking is stopped
                // before SetValue overwrites it.
                if (this.internalAllCoordinates != null)
                    StopTrackingModifications(this.internalAllCoordinates);
                // The new list is tracked only when SetValue reports that the value was stored.
                if (SetValue(value))
                    TrackModifications(value);
            }
        }

        /// <summary>
        /// Add a new rectangle to the list of rectangles.
        /// </summary>
        /// <param name="left">The top left corner of the rectangle.</param>
        /// <param name="top">The top corner of the rectangle.</param>
        /// <param name="width">The width of the new rectangle.</param>
        /// <param name="height">The height of the new rectangle.</param>
        /// <returns>The new rectangle.</returns>
        public MIVONEXRectangle AddNewRectangle(int left, int top, int width, int height)
        {
            // Always creates a fresh rectangle, so repeated calls with equal values add separate
            // entries.
            MIVONEXRectangle newItem = MIVONEXRectangle.Create(left, top, width, height);
            this.internalAllCoordinates.Add(newItem);
            NotifyModification(this, "internalAllCoordinates", newItem);
            // Tracking the rectangle itself lets later edits to it reach this location's
            // listeners.
            TrackModifications(newItem);
            return newItem;
        }

        /// <summary>
        /// Delete one rectangle to the list of rectangles.
        /// </summary>
        /// <param name="rectangle">The new rectangle.</param>
        /// <returns>Whether the rectangle was found and deleted.</returns>
        public bool DeleteRectangle(MIVONEXRectangle rectangle)
        {
            // List.Remove removes only the first matching entry. When nothing matches, no
            // notification is raised and tracking is not touched.
            if (this.internalAllCoordinates.Remove(rectangle))
            {
                NotifyModification(this, "internalAllCoordinates", rectangle, ModificationType.ItemDeleted);
                StopTrackingModifications(rectangle);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Internal convenience method to convert old PageNumber to PageIndex when upgrading objects to 
        /// Document API 1.4. (Since 1.4 and 1.5 this wasn't needed since 1.4 is the one that introduced PageIndex.)
        /// </summary>
        /// <remarks>For API use only.</remarks>
        internal void upgradeFrom1to2()
        {
            // Runs only when a stored PageNumber exists. For example, a stored 4 becomes PageIndex
            // 3. The NoNotify write keeps the upgrade from being recorded as a user modification.
            if (this.Properties.ContainsKey("PageNumber"))
            {
                int? pageNumber = this.GetValue<int?>("PageNumber");
                if (pageNumber != null)
                {
                    this.SetValueNoNotify<int>("PageIndex", pageNumber.Value - 1);
                }
                else
                {
                    // A null PageNumber carries over as a null PageIndex.
                    this.SetValueNoNotify<int?>("PageIndex", pageNumber);
                }
            }
        }

        /// <summary>
        /// Convenience method to auto-upgrade old API 1.5 Coordinates setter into API 1.6 InternalAllCoordinates list.
        /// </summary>
        internal void upgradeFrom2To3()
        {
            // The legacy single Coordinates value becomes the only entry of the list.
            if (this.Properties.ContainsKey("Coordinates"))
            {
                var coords = this.GetValue<MIVONEXRectangle>("Coordinates");
                if (coords != null)
                {
                    this.initCoordinates(coords);
                }
                // The legacy key is removed even when its value was null, so the upgrade does not
                // run on it again.
                this.RemoveValue("Coordinates");
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            if (this.IsLoaded)
            {
                // Empty unless exactly one MIVONEXField is listening; see getOwnerField.
                var ownerField = this.getOwnerField();
                if (String.IsNullOrEmpty(ownerField))
                    return "Image Based Location";
                return String.Format("Image Based Location (Field: {0})", ownerField);
            }
            else
                return "Image Based location not loaded";
        }

        /// <inheritdoc />
        protected override void AfterDeserialization()
        {
            // The upgrades run in version order. PageIndex must exist before the coordinate
            // upgrade, and both need the base deserialization to have filled Properties.
            base.AfterDeserialization();

            //PageIndex is 0-based since 1.4+. Convert the 1-based PageNumber to PageIndex.
            upgradeFrom1to2();

            //internalAllCoordinates are added in 1.6+. Convert the 1.5 Coordinates property to internalAllCoordinates.
            upgradeFrom2To3();

            // Null when neither a stored list nor a legacy Coordinates value was deserialized.
            if (this.internalAllCoordinates != null)
                TrackModifications(this.internalAllCoordinates);
        }

       
    }
}
