using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities.Logging;
using MIVONEX.RT.API.Document.Helper;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Class defining a physical page from an UNITY document.
    /// One or more pages compose a document
    /// </summary>
    public class MIVONEXPage : MIVONEXCustomValueHolder
    {

        private MIVONEXDocument _owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXPage"/> class.
        /// </summary>
        public MIVONEXPage()
        {
            // New pages start visible, marked as front page, with empty media, custom value and
            // location lists.
            ID = Guid.NewGuid();
            IsVisible = true;
            IsFrontPage = true;
            internalMedia = new List<string>();
            internalCustomValues = new List<MIVONEXCustomValue>();
            internalPageLocations = new List<MIVONEXPageLocation>();
        }

        /// <summary>
        /// Moves this page to specified index, inserting it before the current index occupied page.
        /// </summary>
        /// <param name="newIndex">The new index.</param>
        /// <exception cref="System.InvalidOperationException">It is not allowed to move a page not attached to a document.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">newIndex;The newIndex has to be between 0 and number of pages in the document.</exception>
        public void Move(int newIndex)
        {

            if (OwnerDocument == null)
            {
                throw new InvalidOperationException("It is not allowed to move a page not attached to a document.");
            }

            // The page is still in the list, so the valid range is 0..Count-1. With 5 pages,
            // newIndex can be 0 to 4.
            if (newIndex < 0 || newIndex > OwnerDocument.internalPages.Count - 1)
            {
                throw new ArgumentOutOfRangeException("newIndex", "The newIndex has to be between 0 and the number of pages in the document.");
            }


            // Read the old index before removing the page; the location shifts below depend on it.
            var currentPageIndex = OwnerDocument.internalPages.IndexOf(this);
            // Remove first, then insert, so the page ends up exactly at newIndex in the final
            // list.
            OwnerDocument.internalPages.Remove(this);
            OwnerDocument.internalPages.Insert(newIndex, this);
            rearrangeIndex();
            // Worked example, 5 pages, moving index 1 to 3: the three calls give location pages
            // 0→0, 1→3, 2→1, 3→2, 4→4.
            var difference = newIndex - currentPageIndex;
            // The calls add up, because each shift clears the change flag again. A location whose
            // PageIndex was already changed by hand is skipped by all three.
            if (difference > 0) //the page moves further in the document
            {
                rearrangeLocations(newIndex + 1, 1, false);
                rearrangeLocations(currentPageIndex, difference, false);
                rearrangeLocations(currentPageIndex + difference + 1, -(difference + 1), false);
            }
            else
            {
                // Worked example, moving index 3 to 1: the three calls give location pages 0→0,
                // 1→2, 2→3, 3→1, 4→4.
                rearrangeLocations(currentPageIndex + 1, -difference, false);
                rearrangeLocations(newIndex, 1, false);
                rearrangeLocations(currentPageIndex + 1, difference - 1, false);
            }

            // A move is reported on the document's "Pages" property with no item attached.
            NotifyModification(OwnerDocument, "Pages", null, ModificationType.ItemMoved);
        }
        /// <summary>
        /// Straightforward copy of the page. All properties will be maintained except the ID, special notification might be required  
        /// </summary>
        /// <returns>A new instance of <see cref="MIVONEXPage"/></returns>
        /// <exception cref="System.InvalidOperationException">Only pages attached to a document can be copied.</exception>
        /// <exception cref="System.InvalidOperationException">Media shared between multiple pages is not supported. All media must be attached to a single page; multiple pages can point to the same media.</exception>
        public MIVONEXPage Copy()
        {
            return Copy(true);
        }

        /// <summary>
        /// Copies the page with all it's properties.
        /// </summary>
        /// <param name="copyMedia">if set to <c>true</c> the attached media will be copied as well.</param>
        /// <returns>A new instance of <see cref="MIVONEXPage"/></returns>
        /// <exception cref="System.InvalidOperationException">Only pages attached to a document can be copied.</exception>
        /// <exception cref="System.InvalidOperationException">Media shared between multiple pages is not supported. All media must be attached to a single page; multiple pages can point to the same media.</exception>
        public MIVONEXPage Copy(bool copyMedia)
        {
            if (OwnerDocument == null)
            {
                throw new InvalidOperationException("It is not allowed to copy a page not attached to a document.");
            }
            // Only copying with media needs unshared media; a copy without media is allowed even
            // when media are shared.
            if (copyMedia && IsMediaShared())
            {
                throw new InvalidOperationException("Copying attached media shared between multiple pages is not permitted.");
            }

            var copyData = PageCopier.CreateCopy(this, copyMedia);
            // The copy is always appended after the last page of the owner document.
            return PageCopier.InsertToDocument(OwnerDocument, copyData, OwnerDocument.internalPages.Count);
        }

        /// <summary>
        /// Moves the current page to the provided document at the specified index.
        /// </summary>
        /// <param name="destinationDocument">The destination document.</param>
        /// <param name="destinationPageIndex">Index of the destination page.</param>
        /// <returns>The moved page.</returns>
        /// <exception cref="System.InvalidOperationException">It is not allowed to move a page that is not attached to a document.</exception>
        /// <exception cref="System.ArgumentNullException">destinationDocument</exception>
        /// <exception cref="System.ArgumentException">The destination document must be on the same workitem as this source document</exception>
        /// <exception cref="System.ArgumentException">The source document and destination documents must be in the same document tree. That is only the case if the root document is loaded and all children are reached via navigating the root document's children.</exception>
        public MIVONEXPage MoveTo(MIVONEXDocument destinationDocument, int destinationPageIndex)
        {
            AssertPageCanBeMoved(OwnerDocument, destinationDocument);

            // For a move within the same document, destinationPageIndex must fit Move's range of
            // 0..Count-1.
            if (OwnerDocument.ID == destinationDocument.ID)
            {
                Move(destinationPageIndex);
                return this;
            }

            return PageMover.MovePage(this, destinationDocument, destinationPageIndex);
        }

        private static void AssertPageCanBeMoved(MIVONEXDocument ownerDoc, MIVONEXDocument destinationDocument)
        {
            if (ownerDoc == null)
            {
                throw new InvalidOperationException("It is not allowed to move a page that is not attached to a document.");
            }
            if (destinationDocument == null)
            {
                throw new ArgumentNullException("destinationDocument");
            }
            if (ownerDoc.WorkItem.WorkItemID != destinationDocument.WorkItem.WorkItemID)
            {
                var message = $"The destination document must be on the same workitem as this source document {new { SourceDocWorkItemId = ownerDoc.WorkItem.WorkItemID, DestinationDocWorkItemId = destinationDocument.WorkItem.WorkItemID }}";
                // When the setting is missing, the default is "exception". "log" logs an error and
                // "off" logs at debug level, and the move then goes on; any other value throws.
                var invalidMoveAction = ConfigurationManager.AppSettings["MIVONEXDocument.OnInvalidMoveOperation"] ?? "exception";

                if (invalidMoveAction.Equals("log", StringComparison.OrdinalIgnoreCase))
                    LogProvider.GetCurrentClassLogger().Error(message);
                else if (invalidMoveAction.Equals("off", StringComparison.OrdinalIgnoreCase))
                    LogProvider.GetCurrentClassLogger().Debug(message);
                else
                    throw new ArgumentException(message, "destinationDocument");
            }
            // Two documents are in the same tree only when they share the very same StreamProvider
            // instance.
            if (!ReferenceEquals(ownerDoc.Serializer.StreamProvider, destinationDocument.Serializer.StreamProvider))
            {
                throw new ArgumentException("The source document and destination documents must be in the same document tree. That is only the case if the root document is loaded and all children are reached via navigating the root document's children.", "destinationDocument");
            }
        }

        internal void ExtensionWasMovedWithPage(MIVONEXExtensionStream es)
        {
            // OwnerID is updated first, then the storage tag is read again from the extension
            // stream and stored.
            es.OwnerID = OwnerID;
            es.SetTag(() => es.ExtensionStream, es.GetStorageTag());
            NotifyModification(this, "CustomExtensions", es, ModificationType.ItemMoved);
        }

        internal void SetExtensionStreamData(MIVONEXExtensionStream data)
        {
            extensions.Add(data);
            // Listeners are notified of the addition before the data gets any subscription of its
            // own.
            NotifyModification(this, "CustomExtensions", data, ModificationType.ItemAdded);
            // Do not resubscribe the data if already has subscribers. This happens when a page was moved.
            if (data.ModificationListeners.Count == 0)
            {
                TrackModifications(data);
            }
        }

        /// <summary>
        /// Deletes the page.
        /// </summary>
        /// <param name="deleteAttachedMedia">if set to <c>true</c> attached media will be deleted too.</param>
        /// <exception cref="System.InvalidOperationException">It is not allowed to delete a page not attached to a document.</exception>
        /// <exception cref="System.InvalidOperationException">Media shared between multiple pages is not supported. All media must be attached to a single page; multiple pages can point to the same media.</exception>
        public void Delete(bool deleteAttachedMedia = false)
        {
            if (OwnerDocument == null)
            {
                throw new InvalidOperationException("It is not allowed to delete a page not attached to a document.");
            }

            // Shared media block the delete only when attached media are to be deleted too.
            if (deleteAttachedMedia && IsMediaShared())
            {
                throw new InvalidOperationException("Deleting attached media shared between multiple pages is not permitted.");
            }
            // The page is taken out before media are removed; OwnerDocument stays set, and the
            // media removal needs it.
            internalRemovePage();

            if (deleteAttachedMedia)
                removeAttachedMedia();

            // internalRemovePage re-indexed only the remaining pages, so PageIndex still holds
            // this page's old index. Locations on that page are cleared, and locations on later
            // pages move down by one.
            rearrangeLocations(PageIndex, -1, true);
        }

        /// <summary>
        /// Removes a media from the current page's media library.
        /// </summary>
        /// <param name="media">The media.</param>
        /// <exception cref="System.ArgumentNullException">media;The provided media can't be null.</exception>
        public void RemoveMedia(MIVONEXMedia media)
        {
            if (media == null)
            {
                throw new ArgumentNullException("media", "The provided media can't be null.");
            }
            RemoveMedia(media.ID);
        }

        /// <summary>
        /// Removes a media from the current page's media library.
        /// </summary>
        /// <param name="mediaID">The media unique identifier.</param>
        /// <exception cref="System.ArgumentNullException">mediaID;The provided media ID can't be empty.</exception>
        /// <exception cref="System.ArgumentException">The current page does not contains the media with the provided ID. - mediaID</exception>
        public void RemoveMedia(Guid mediaID)
        {
            if (mediaID == Guid.Empty)
            {
                throw new ArgumentNullException("mediaID", "The provided media ID can't be empty.");
            }

            // Page media IDs are stored as Guid.ToString() strings, so this match is exact and
            // case-sensitive.
            var mediaIdString = mediaID.ToString();
            if (!internalMedia.Contains(mediaIdString))
            {
                throw new ArgumentException("The current page does not contains the media with the provided ID.", "mediaID");
            }
            internalMedia.Remove(mediaIdString);


            // The media may be missing from the document; the page reference and its locations are
            // still removed.
            var media = OwnerDocument.internalMedia.FirstOrDefault(m => m.ID == mediaID);

            if (media != null)
            {
                removeMediaFromOwnerDocument(media);
            }

            // Every location of this page that points at the removed media is dropped.
            internalPageLocations.RemoveAll(l => l.MediaId == mediaID);
        }

        private void internalRemovePage()
        {
            OwnerDocument.internalPages.Remove(this);
            NotifyModification(OwnerDocument, "Pages", this, ModificationType.ItemDeleted);
            // The removal is reported before the remaining pages are re-indexed.
            rearrangeIndex();
        }

        /// <summary>
        /// Rearrange all locations with the specified page index by applying the provided addend
        /// </summary>
        /// <param name="currentPageIndex">Index of the page.</param>
        /// <param name="addend">The addend.</param>
        /// <param name="canDelete">if set to <c>true</c> locations on the page with the provided index are removed.</param>
        internal void rearrangeLocations(int currentPageIndex, int addend, bool canDelete)
        {
            //call this only before or after inserting/deleting a page. If inserting always use addend = 1
            // If you move a page multiple times from 0 to 4, you have to set addend to -1

            foreach (var field in OwnerDocument.internalFields)
            {
                // Only image-based locations take part; other location types cast to null and are
                // left untouched.
                if (deleteOrManipulateLocation(field.Location as MIVONEXImageBasedLocation, currentPageIndex, addend, canDelete))
                {
                    field.Location = null;
                }
                if (deleteOrManipulateLocation(field.CapturedLocation as MIVONEXImageBasedLocation, currentPageIndex, addend, canDelete))
                {
                    field.CapturedLocation = null;
                }
            }
            foreach (var tbl in OwnerDocument.internalTables)
            {
                foreach (var row in tbl.internalRows)
                {
                    // When a row's location is on the target page and deleting is allowed, every
                    // image-based cell location in that row is cleared, whatever its page.
                    if (deleteOrManipulateLocation(row.Location as MIVONEXImageBasedLocation, currentPageIndex, addend, canDelete))
                    {

                        row.Location = null;
                        foreach (var cell in row.internalCells)
                        {
                            if (cell.Location is MIVONEXImageBasedLocation)
                            {
                                cell.Location = null;
                            }
                            if (cell.CapturedLocation is MIVONEXImageBasedLocation)
                            {
                                cell.CapturedLocation = null;
                            }
                        }
                    }
                    else
                    {
                        foreach (var cell in row.internalCells)
                        {
                            if (deleteOrManipulateLocation(cell.Location as MIVONEXImageBasedLocation, currentPageIndex, addend, canDelete))
                            {
                                cell.Location = null;
                            }
                            if (deleteOrManipulateLocation(cell.CapturedLocation as MIVONEXImageBasedLocation, currentPageIndex, addend, canDelete))
                            {
                                cell.CapturedLocation = null;
                            }
                        }
                    }
                }
            }
        }


        private static bool deleteOrManipulateLocation(MIVONEXImageBasedLocation imgLocation, int currentPageIndex, int addend, bool canDelete)
        {
            if (imgLocation != null)
            {
                if (imgLocation.PageIndex == currentPageIndex)
                {
                    if (canDelete)
                    {
                        //delete the location for pages with the current index
                        return true;
                    }
                    else
                    {
                        // A location whose PageIndex was changed explicitly keeps its value; the
                        // flag is cleared after shifting so the shift itself is not seen as a
                        // change.
                        if (!imgLocation.GetIsChanged("PageIndex"))
                        {
                            imgLocation.PageIndex += addend;
                            imgLocation.SetIsChanged("PageIndex", false);
                        }
                    }
                }
                else if (imgLocation.PageIndex > currentPageIndex)
                {
                    if (!imgLocation.GetIsChanged("PageIndex"))
                    {
                        imgLocation.PageIndex += addend;
                        imgLocation.SetIsChanged("PageIndex", false);
                    }
                }
            }
            // True only when the location is on the target page and deletion is allowed; the
            // caller then sets it to null.
            return false;
        }

        /// <summary>
        /// Rearranges the pages index and updates number.
        /// </summary>
        internal void rearrangeIndex()
        {
            foreach (var page in OwnerDocument.internalPages)
            {
                // IndexOf makes this quadratic in the page count; each assignment also updates
                // PageNumber.
                page.PageIndex = OwnerDocument.internalPages.IndexOf(page);
            }
        }

        private void removeAttachedMedia()
        {
            var media = OwnerDocument.internalMedia.Where(m => internalMedia.Contains(m.ID.ToString(), StringComparer.OrdinalIgnoreCase));
            // The HashSet takes a snapshot of the lazy query, because removing media changes
            // OwnerDocument.internalMedia while it is being enumerated.
            foreach (var item in new HashSet<MIVONEXMedia>(media))
            {
                removeMediaFromOwnerDocument(item);
            }
        }

        private void removeMediaFromOwnerDocument(MIVONEXMedia media)
        {
            OwnerDocument.internalMedia.Remove(media);
            internalMedia.Remove(media.ID.ToString());
            NotifyModification(OwnerDocument, "Medias", media, ModificationType.ItemDeleted);

            // The media's stored stream is also removed from the shared stream provider by its
            // storage tag.
            OwnerDocument.Serializer.StreamProvider.RemoveStream(media.GetStorageTag());
        }

        private bool IsMediaShared()
        {
            // Media IDs are compared without regard to case here, unlike the exact matches in
            // RemoveMedia and PromoteToDefaultMedia.
            return OwnerDocument.internalPages.Any(p => p.ID != ID &&
                p.internalMedia.Intersect(internalMedia, StringComparer.OrdinalIgnoreCase).Any());
        }

        /// <summary>
        /// Appends the media to the page.
        /// </summary>
        /// <param name="mediaToAdd">The media to add.</param>
        public void AppendMedia(MIVONEXMedia mediaToAdd)
        {
            AppendMedia(mediaToAdd, null, false);
        }

        /// <summary>
        /// Promotes as default media for the page, the provided media
        /// </summary>
        /// <param name="newDefaultMedia">The media object that has to be promoted to default.</param>
        /// <exception cref="System.ArgumentNullException">newDefaultMedia;Media Can't be null</exception>
        /// <exception cref="System.InvalidOperationException">The page must own the media that has to be promoted to default</exception>
        public void PromoteToDefaultMedia(MIVONEXMedia newDefaultMedia)
        {
            if (newDefaultMedia == null)
            {
                throw new ArgumentNullException("newDefaultMedia", "Media Can't be null");
            }

            PromoteToDefaultMedia(newDefaultMedia.ID);
        }

        /// <summary>
        /// Promotes as default media for the page, the provided media
        /// </summary>
        /// <param name="newDefaultMediaIdentifier">The media identifier that has to be promoted to default.</param>
        /// <exception cref="System.ArgumentNullException">newDefaultMediaIdentifier;Media Can't be an empty GUID</exception>
        /// <exception cref="System.InvalidOperationException">The page must have assigned media.</exception>
        /// <exception cref="System.InvalidOperationException">The page must own the media that has to be promoted to default</exception>
        public void PromoteToDefaultMedia(Guid newDefaultMediaIdentifier)
        {
            if (newDefaultMediaIdentifier == Guid.Empty)
            {
                throw new ArgumentNullException("newDefaultMediaIdentifier", "Media Can't be an empty GUID");
            }

            if (internalMedia.Count == 0)
            {
                throw new InvalidOperationException("The page must have assigned media.");
            }

            // This check is exact and case-sensitive against the stored ID strings.
            if (!internalMedia.Contains(newDefaultMediaIdentifier.ToString()))
            {
                throw new InvalidOperationException("The page must own the media that has to be promoted to default");
            }

            defaultMediaIdentifier = newDefaultMediaIdentifier;
        }

        /// <summary>
        /// Promotes as default media for the page, the provided media names.
        /// Please note that if the current page owns more than one media with the same name (eg JPG and PNG) the first media found in the page is promoted to default.
        /// </summary>
        /// <param name="newDefaultMediaName">The name of the media object that has to be promoted to default.</param>
        /// <exception cref="System.ArgumentNullException">newDefaultMediaName;Media name can't be null</exception>
        /// <exception cref="System.InvalidOperationException">The page must have assigned media.</exception>
        /// <exception cref="System.ArgumentException">The current page does not have any media with the provided name - media name</exception>
        public void PromoteToDefaultMedia(string newDefaultMediaName)
        {
            if (string.IsNullOrWhiteSpace(newDefaultMediaName))
            {
                throw new ArgumentNullException("newDefaultMediaName", "Media name can't be null");
            }

            if (internalMedia.Count == 0)
            {
                throw new InvalidOperationException("The page must have assigned media.");
            }

            // When several media share a name, the first match in the document's media order wins;
            // names are compared ignoring case and culture.
            var media = Media.FirstOrDefault(m => m.Name.Equals(newDefaultMediaName, StringComparison.InvariantCultureIgnoreCase));
            if (media == null)
            {
                throw new ArgumentException("The current page does not own the media with the provided name");
            }
            PromoteToDefaultMedia(media);
        }


        /// <summary>
        /// Appends the media to the page, provided a physicalposition and eventually promotes the media as default media,
        /// if there are no other media assigned to the page, the one added automatically becomes the default media.
        /// If pageLocation parameter is specified the media is automatically added to the document's media library as well.
        /// </summary>
        /// <param name="mediaToAdd">The media to add.</param>
        /// <param name="pageLocation">The page location containing information about the physical position of the media.</param>
        /// <param name="setAsDefault">if set to <c>true</c> [set as default].</param>
        /// <exception cref="System.ArgumentNullException">mediaToAdd;Media Can't be null</exception>
        /// <exception cref="System.InvalidOperationException">The page must be assigned to a document before appending media.</exception>
        /// <exception cref="System.InvalidOperationException">Only media from the owner document can be assigned to this page.</exception>
        public void AppendMedia(MIVONEXMedia mediaToAdd, MIVONEXPageLocation pageLocation, bool setAsDefault)
        {
            if (mediaToAdd == null)
            {
                throw new ArgumentNullException("mediaToAdd", "Media Can't be null");
            }

            if (_owner == null)
            {
                throw new InvalidOperationException("The page must be assigned to a document before appending media.");
            }

            // Media owned by another document are rejected; unowned media are first added to the
            // owner document's library.
            if ((mediaToAdd.OwnerDocument != null) && (!ReferenceEquals(mediaToAdd.OwnerDocument, OwnerDocument)))
            {
                throw new InvalidOperationException("Only media from the owner document can be assigned to this page.");
            }

            if (mediaToAdd.OwnerDocument == null)
            {
                OwnerDocument.AppendMedia(mediaToAdd);
            }

            NotifyModification(this, "Media", mediaToAdd, ModificationType.ItemAdded);
            //first media appended to the page is the default one
            if (internalMedia.Count == 0)
            {
                setAsDefault = true;
            }

            // The ID is appended without checking for duplicates; internalAssignMediaToPage is the
            // path that skips existing IDs.
            internalMedia.Add(mediaToAdd.ID.ToString());

            if (setAsDefault)
            {
                defaultMediaIdentifier = mediaToAdd.ID;
            }

            if (pageLocation != null)
            {
                pageLocation.owner = this;

                // The location is always bound to the media being added, overwriting any MediaId
                // it carried.
                if (pageLocation.MediaId != mediaToAdd.ID)
                {
                    pageLocation.MediaId = mediaToAdd.ID;
                }
                internalPageLocations.Add(pageLocation);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MIVONEXDocument"/> that owns the current instance of the page.
        /// </summary>
        /// <value>
        /// The owner document.
        /// </value>
        public MIVONEXDocument OwnerDocument
        {
            get
            {
                return _owner;
            }
            internal set
            {
                _owner = value;
                if (_owner != null)
                {
                    OwnerID = _owner.ID;
                    Serializer = _owner.Serializer;
                }
                else
                {
                    // Detaching resets OwnerID to Guid.Empty but keeps the Serializer taken from
                    // the last owner.
                    OwnerID = Guid.Empty;
                }
            }
        }


        /// <summary>
        /// Gets or sets the physical Page number from the document. This property is obsoleted an will be removed in version 1.6+ and replaced by the 0-based PageIndex property
        /// </summary>
        /// <value>
        /// The page number.
        /// </value>
        [Obsolete("The PageNumber property is obsolete and will be removed in version 1.6+. Please use the 0-based PageIndex instead.")]
        public int PageNumber
        {
            get
            {
                return GetValue<int>("PageNumber");
            }
            internal set
            {
                SetValue("PageNumber", value);
                // PageNumber and PageIndex are always set together, offset by one: PageNumber 3
                // stores PageIndex 2.
                SetValue("PageIndex", value - 1);
            }
        }

        /// <summary>
        /// Gets or sets the physical Page index
        /// </summary>
        /// <value>
        /// The page number.
        /// </value>
        public int PageIndex
        {
            get
            {
                return GetValue<int>("PageIndex");
            }
            internal set
            {
                SetValue("PageIndex", value);
                // PageIndex 0 stores PageNumber 1.
                SetValue("PageNumber", value + 1);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this page is visible to UI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visibile; otherwise, <c>false</c>.
        /// </value>
        [Obsolete("This property has a typo and has been obsoleted. Please use the IsVisible instead",false)]
        public bool IsVisibile
        {
            get
            {
                return IsVisible;
            }
            set
            {
                IsVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the page is visibile.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visibile; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get
            {
                // The storage key keeps the spelling "IsVisibile", and both IsVisible and
                // IsVisibile read and write it.
                return GetValue<bool>("IsVisibile");
            }
            set
            {
                SetValue("IsVisibile", value);
            }
        }

        /// <summary>
        /// Defines specific flags for the page
        /// </summary>
        /// <value>
        /// The page flags.
        /// </value>
        public DtoPageFlags PageFlags
        {
            get
            {
                return GetValue<DtoPageFlags>("PageFlags");
            }
            set
            {
                SetValue("PageFlags", value);
            }
        }

        /// <summary>
        /// Defines if the page is regarded as the page created to the app. This flag is required by the client 
        /// </summary>
        /// <value>
        /// The page flags.
        /// </value>
        public bool IsFrontPage
        {
            get
            {
                return GetValue<bool>("IsFrontPage");
            }
            set
            {
                SetValue("IsFrontPage", value);
            }
        }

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
                // A missing or empty stored ID reads as Guid.Empty; any other string must be a
                // valid GUID or the Guid constructor throws.
                if (string.IsNullOrEmpty(value))
                {
                    return Guid.Empty;
                }
                else
                {
                    return new Guid(value);
                }
            }
            internal set
            {
                SetValue("ID", value.ToString());
            }
        }


        internal List<string> internalMedia
        {
            get
            {
                return GetValue<List<string>>("internalMedia");
            }
            set
            {
                SetValue("internalMedia", value);
            }
        }

        internal Guid defaultMediaIdentifier
        {
            get
            {
                var str = GetValue<string>("defaultMedia");
                // A missing or whitespace value means no default media.
                return string.IsNullOrWhiteSpace(str) ? Guid.Empty : new Guid(str);
            }
            set
            {
                SetValue("defaultMedia", value.ToString());
            }
        }

        /// <summary>
        /// Gets the media that is regarded as the default media of the page.
        /// </summary>
        /// <value>The default media.</value>
        public MIVONEXMedia DefaultMedia
        {
            get
            {
                ReadOnlyCollection<MIVONEXMedia> media = Media;
                // Null when no media of this page matches the default identifier.
                return media?.FirstOrDefault(m => m.ID == defaultMediaIdentifier);
            }
        }

        [StorageConverter(typeof(ModelObjectListStorageValueConverter<MIVONEXPageLocation>), IsBinary = false, IsExternal = false, IsDelayed = false, PropertyIdentifer = "LocationList")]
        internal List<MIVONEXPageLocation> internalPageLocations
        {
            get
            {
                return GetValue<List<MIVONEXPageLocation>>("internalPageLocations");
            }
            set
            {

                // Stop tracking the old list before replacing it; the new list is tracked only
                // when SetValue returns true.
                if (internalPageLocations != null)
                {
                    StopTrackingModifications(internalPageLocations);
                }

                if (SetValue("internalPageLocations", value))
                {
                    TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets the location of the provided media on the page.
        /// </summary>
        /// <param name="media">The media we need the location for.</param>
        /// <returns>A MIVONEXPageLocation object that may be used to set the physical position of the page and it's image based objects.</returns>
        /// <exception cref="System.ArgumentNullException">media;Media Can't be null.</exception>
        /// <exception cref="System.InvalidOperationException">The page must have assigned media.</exception>
        /// <exception cref="System.InvalidOperationException">The provided media is not assigned to the current page.</exception>
        public MIVONEXPageLocation GetMediaLocation(MIVONEXMedia media)
        {
            if (media == null)
            {
                throw new ArgumentNullException("media", "Media Can't be null.");
            }

            return GetMediaLocation(media.ID);
        }

        /// <summary>
        /// Gets the location of the provided media id on the page.
        /// </summary>
        /// <param name="mediaId">The media identifier we need the location for.</param>
        /// <returns>A MIVONEXPageLocation object that may be used to set the physical position of the page and it's image based objects.</returns>
        /// <exception cref="System.ArgumentNullException">mediaId;Media ID Can't be an empty GUID.</exception>
        /// <exception cref="System.InvalidOperationException">The page must have assigned media.</exception>
        /// <exception cref="System.InvalidOperationException">The media with the provided ID is not assigned to the current page.</exception>
        public MIVONEXPageLocation GetMediaLocation(Guid mediaId)
        {
            if (mediaId == Guid.Empty)
            {
                throw new ArgumentNullException("mediaId", "Media ID Can't be an empty GUID.");
            }

            if (internalMedia.Count == 0)
            {
                throw new InvalidOperationException("The page must have assigned media.");
            }

            if (!internalMedia.Contains(mediaId.ToString()))
            {
                throw new InvalidOperationException("The media with the provided ID is not assigned to the current page.");
            }

            // Returns null when the media is assigned but has no location yet.
            return internalPageLocations.FirstOrDefault(pl => pl.MediaId == mediaId);
        }

        /// <summary>
        /// Gets the location of the provided media name on the page.
        /// </summary>
        /// <param name="mediaName">The name of the media to retrieve the location for.</param>
        /// <returns>A MIVONEXPageLocation object that may be used to set the physical position of the page and it's image based objects. If the media is not assigned to the page, null is returned.</returns>
        /// <exception cref="System.ArgumentNullException">mediaName;Media name can't be null</exception>
        public MIVONEXPageLocation GetMediaLocationByName(string mediaName)
        {

            if (string.IsNullOrWhiteSpace(mediaName))
            {
                throw new ArgumentNullException("mediaName", "Media name can't be null");
            }

            var media = Media.FirstOrDefault(m => m.Name.Equals(mediaName, StringComparison.InvariantCultureIgnoreCase));
            // An unknown name returns null here, whereas GetMediaLocation throws for unassigned
            // media.
            if (media == null)
                return null;
            return GetMediaLocation(media);
        }

        /// <summary>
        /// Assigns a MIVONEXPageLocation object to a media which is assigned to this page.
        /// </summary>
        /// <param name="location">The media location object that will receive physical location and image based objects on media</param>
        /// <exception cref="System.ArgumentNullException">media;location Can't be null.</exception>
        /// <exception cref="System.ArgumentException">
        /// The current page does not own the media with the ID {0} provided trough the location object. - the ID of the missing media from the location object
        /// or 
        /// The media with ID {0} has a location assigned. - if the media already a location assigned
        /// </exception>
        public void AssignLocationToMedia(MIVONEXPageLocation location)
        {
            if (location == null)
            {
                throw new ArgumentNullException("location", "Location can't be null.");
            }

            // This ownership check ignores case, so IDs stored in upper case also match.
            if (internalMedia.FirstOrDefault(mid => mid.Equals(location.MediaId.ToString(), StringComparison.InvariantCultureIgnoreCase)) == null)
            {
                throw new ArgumentException(string.Format("The current page does not own the media with the ID {0} provided trough the location object.", location.MediaId));
            }

            // A media can have at most one location on the page.
            if (internalPageLocations.Count(l => l.MediaId == location.MediaId) > 0)
            {
                throw new ArgumentException(string.Format("The media with ID {0} has a location assigned.", location.MediaId));
            }

            location.owner = this;
            internalPageLocations.Add(location);
        }

        /// <summary>
        /// Gets the media list for the current page.
        /// </summary>
        /// <value>
        /// The media.
        /// </value>
        public ReadOnlyCollection<MIVONEXMedia> Media
        {
            get
            {
                // Requires an attached page, and keeps the order of the owner document's media.
                return OwnerDocument.Media.Where(m => internalMedia.Contains(m.ID.ToString())).ToList().AsReadOnly();
            }
        }

        internal void upgradePageFrom1To2()
        {
            //this method is called when the page is upgrading
            int pageNumber = GetValue<int>("PageNumber");
            // Derives the 0-based index from the stored 1-based number without raising a
            // notification; PageNumber 4 gives PageIndex 3.
            SetValueNoNotify("PageIndex", pageNumber - 1);
        }

        protected override void AfterDeserialization()
        {
            base.AfterDeserialization();
            // Locations loaded from storage get their owner back-reference set to this page again.
            internalPageLocations.ForEach(l => l.owner = this);

            if (internalCustomValues != null)
            {
                TrackModifications(internalCustomValues);
            }
        }

        internal void internalAssignMediaToPage(string mediaID)
        {
            // The media ID is added and announced only when it is not already present, comparing
            // without regard to case.
            if (!internalMedia.Any(m => m.Equals(mediaID, StringComparison.OrdinalIgnoreCase)))
            {
                internalMedia.Add(mediaID);
                NotifyModification(this, "Media", mediaID, ModificationType.ItemAdded);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // An unloaded page returns a fixed text and does not read ID.
            if (!IsLoaded)
            {
                return "Page is not loaded";
            }
            return string.Format("Page (ID: {0})", ID.ToString());
        }
    }
}
