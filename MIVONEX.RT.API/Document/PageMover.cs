namespace MIVONEX.RT.API.Document
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MIVONEX.Common.DTO.Document;

    /// <summary>
    /// Moves a page with its media between documents. Media also used by other pages of the source
    /// stay there, and the moved page gets copies of them with new IDs.
    /// </summary>
    internal static class PageMover
    {
        /// <summary>
        /// If at least on media of the page is shared between other pages the reference will
        /// be broken. Those shared media will be replaced by an copy of the media.
        /// </summary>
        public static MIVONEXPage MovePage(MIVONEXPage pageToMove, MIVONEXDocument destinationDocument, int destinationPageIndex)
        {
            MIVONEXDocument sourceDocument = pageToMove.OwnerDocument;

            // Taken before the page is deleted and reinserted, since the media list of the moved
            // page is cleared and rebuilt in this order below.
            List<string> originalOrder = pageToMove.internalMedia.ToList();

            // Are there any media objects shared between pages in the document?
            IList<MIVONEXMedia> sharedMedia = GetSharedMedia(pageToMove);

            // ToList snapshots the sequence before the loop changes the source document's media
            // list.
            foreach (MIVONEXMedia media in pageToMove.Media.Except(sharedMedia).ToList())
            {
                // Remove the media from the current page
                sourceDocument.internalMedia.Remove(media);
                destinationDocument.AppendMedia(media);
                // Records the new owner of each moved media with the source document's stream
                // provider.
                sourceDocument.Serializer.StreamProvider.RememberMovedMedia(new DtoMovedMedia() { MediaId = media.ID, NewOwnerId = destinationDocument.ID });
            }

            // Each copy gets a fresh Guid, so its ID never equals the ID of its source media.
            IList<MediaCopy> mediaCopies = GetMediaCopies(sharedMedia).ToList();
            RememberCopies(destinationDocument, mediaCopies);
            AppendMediaCopiesToTargetDocument(destinationDocument, mediaCopies.Select(x => x.Item1));

            MIVONEXPage pageCopy = TransferPageToNewDocument(pageToMove, destinationDocument, destinationPageIndex);
            AdjustPageExtensions(pageCopy);

            // The media list will be recreated on serialization. Drop the media
            // list to make sure no items will remain in the list.
            pageCopy.internalMedia.Clear();

            // Keyed by the source media ID with the copy as value: Item2 is the source, Item1 the
            // copy.
            Dictionary<Guid, MIVONEXMedia> mediaMapping = mediaCopies.ToDictionary(x => x.Item2.ID, x => x.Item1);

            foreach (string mediaIdAsString in originalOrder)
            {
                Guid mediaId;
                // Entries that are not Guids, or whose media was not copied, are kept as they are.
                if (Guid.TryParse(mediaIdAsString, out mediaId) && mediaMapping.ContainsKey(mediaId))
                {
                    // Item2 contains the original media object. Because the media was copied
                    // we need to re-add it to the new page. We also need to adjust the media id
                    // of all locations referencing the original media.
                    pageCopy.internalMedia.Add(mediaMapping[mediaId].ID.ToString());

                    foreach (MIVONEXPageLocation location in pageCopy.internalPageLocations.Where(x => x.MediaId == mediaId))
                        location.MediaId = mediaMapping[mediaId].ID;
                }
                else
                {
                    pageCopy.internalMedia.Add(mediaIdAsString);
                }
            }

            // The default media is redirected too when it was one of the copied shared media.
            AdjustDefaultMediaIdentifier(pageCopy, mediaCopies);

            return pageCopy;
        }

        private static MIVONEXPage TransferPageToNewDocument(MIVONEXPage pageToMove, MIVONEXDocument destinationDocument, int destinationPageIndex)
        {
            // Remove returns whether the ID was listed, so the page keeps that membership in the
            // destination document.
            bool isAlreadyExistingPage = pageToMove.OwnerDocument.AlreadyExistingPageIds.Remove(pageToMove.ID);

            // Media stay in place here: unshared ones were already moved and shared ones belong to
            // other pages.
            pageToMove.Delete(deleteAttachedMedia: false);
            MIVONEXPage pageCopy = destinationDocument.InsertPageInternal(pageToMove, destinationPageIndex);
            if (isAlreadyExistingPage)
                destinationDocument.AlreadyExistingPageIds.Add(pageToMove.ID);

            return pageCopy;
        }

        internal static void RememberCopies(MIVONEXDocument destinationDocument, IList<MediaCopy> copies)
        {
            foreach (MediaCopy copy in copies)
            {
                MIVONEXMedia originalMedia = copy.SourceMedia;

                DtoCopiedMedia mediaCopy = new DtoCopiedMedia()
                {
                    MediaId = copy.Copy.ID,
                    NewOwnerId = destinationDocument.ID,
                    SourceMediaId = originalMedia.ID
                };

                destinationDocument.Serializer.StreamProvider.RememberCopiedMedia(mediaCopy, copy);
            }
        }

        internal static void AdjustDefaultMediaIdentifier(MIVONEXPage copy, IList<MediaCopy> mediaCopies)
        {
            // Null when the default media was not copied; the identifier is then left as it is.
            MediaCopy defaultMediaCopy = mediaCopies.FirstOrDefault(x => x.SourceMedia.ID == copy.defaultMediaIdentifier);
            if (defaultMediaCopy != null)
                copy.defaultMediaIdentifier = defaultMediaCopy.Copy.ID;
        }

        internal static IList<MIVONEXMedia> GetSharedMedia(MIVONEXPage page)
        {
            MIVONEXDocument sourceDocument = page.OwnerDocument;
            List<MIVONEXMedia> sharedMedia = new List<MIVONEXMedia>();

            // IDs of the media on every other page of the source; a media is shared when its ID
            // occurs there. With a single page the result is empty.
            HashSet<Guid> mediaIdsInOtherPages = new HashSet<Guid>(
                sourceDocument.Pages.Where(x => x.ID != page.ID).SelectMany(x => x.Media).Select(x => x.ID));
            foreach (MIVONEXMedia media in page.Media)
            {
                if (mediaIdsInOtherPages.Contains(media.ID))
                    sharedMedia.Add(media);
            }

            return sharedMedia;
        }

        private static void AdjustPageExtensions(MIVONEXPage page)
        {
            Guid newOwnerId = page.OwnerDocument.ID;
            // Each extension is recorded as moved to the page's new owner document.
            foreach (MIVONEXExtensionStream extension in page.extensions)
            {
                page.OwnerDocument.Serializer.StreamProvider.RememberMovedMedia(new DtoMovedMedia() { MediaId = extension.ID, NewOwnerId = newOwnerId });
                // Cannot set OwnerId as this would deleted the existing stream as tracked modification
                extension.Serializer = page.Serializer;
                page.ExtensionWasMovedWithPage(extension);
            }
        }

        private static void AppendMediaCopiesToTargetDocument(MIVONEXDocument destinationDocument, IEnumerable<MIVONEXMedia> copies)
        {
            foreach (MIVONEXMedia copy in copies)
            {
                destinationDocument.AppendMedia(copy);
            }
        }

        internal static IList<MediaCopy> GetMediaCopies(IList<MIVONEXMedia> sharedMedia)
        {
            List<MediaCopy> mediaCopies = new List<MediaCopy>();
            foreach (MIVONEXMedia media in sharedMedia)
            {
                MIVONEXMedia copy = media.CreateCopy(Guid.NewGuid());
                mediaCopies.Add(new MediaCopy(copy, media));
            }

            return mediaCopies;
        }
    }
}
