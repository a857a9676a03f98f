/*
 * Copies a page in two steps. CreateCopy builds a detached page carrying the origin's flags,
 * visibility, custom values and extension streams. When media is copied, it also pairs each new
 * media with its source and retargets the page locations to the new media IDs. CopiedPageData
 * carries all this until InsertToDocument places the page in a document, appends the copied media,
 * records the pairs with PageMover and assigns the page locations. Without media copying, the copy
 * reuses the origin's media ID list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Holds a copied page together with the media and page locations still to be attached. Both
    /// lists start empty, so inserting a copy made without media attaches nothing extra.
    /// </summary>
    class CopiedPageData
    {
        public MIVONEXPage Page { get; set; }

        public List<MIVONEXPageLocation> PageLocations { get; set; }

        public IList<MediaCopy> MediaCopies { get; set; }

        public CopiedPageData()
        {
            PageLocations = new List<MIVONEXPageLocation>();
            MediaCopies = new List<MediaCopy>();
        }
    }

    /// <summary>
    /// Pairs a media copy (Item1) with the media it was made from (Item2).
    /// </summary>
    class MediaCopy : Tuple<MIVONEXMedia, MIVONEXMedia>
    {
        public MediaCopy(MIVONEXMedia copy, MIVONEXMedia sourceMedia)
            : base(copy, sourceMedia)
        { }

        public MIVONEXMedia Copy { get { return Item1; } }

        public MIVONEXMedia SourceMedia { get { return Item2; } }
    }

    static class PageCopier
    {
        /// <summary>
        /// The page is inserted first, then the copied media are appended and registered with
        /// PageMover. Page locations come last, so each location's MediaId already names media on
        /// the page when it is assigned.
        /// </summary>
        public static MIVONEXPage InsertToDocument(MIVONEXDocument ownerDocument, CopiedPageData copy, int insertionIndex)
        {
            var page = copy.Page;
            ownerDocument.InsertPageInternal(page, insertionIndex);
            
            foreach (var media in copy.MediaCopies.Select(x => x.Copy))
                page.AppendMedia(media);
            PageMover.RememberCopies(ownerDocument, copy.MediaCopies);

            foreach (var pageLocation in copy.PageLocations)
                page.AssignLocationToMedia(pageLocation);
            return page;
        }

        /// <summary>
        /// Creates a copy of originPage that is not yet attached to any document. With copyMedia
        /// true, every media of the owner document whose ID string is listed on the origin page is
        /// duplicated, and the default media identifier is adjusted to the copies. Otherwise the
        /// copy refers to the same media IDs and has no default media and no page locations.
        /// </summary>
        public static CopiedPageData CreateCopy(MIVONEXPage originPage, bool copyMedia)
        {
            var copy = new MIVONEXPage();
            copy.PageFlags = originPage.PageFlags; // For documents originally created in later versions of STGD, this might contain additional flags which earlier versions might not support.
            copy.IsVisible = originPage.IsVisible;
            copy.IsFrontPage = originPage.IsFrontPage;
            copy.defaultMediaIdentifier = originPage.defaultMediaIdentifier;

            foreach (MIVONEXCustomValue cv in originPage.CustomValues)
            {
                copy.AddCustomValue(cv.Key, cv.Value, false);
            }

            var retVal = new CopiedPageData() { Page = copy };

            // Very important: take care of the PageExtension (which contains the tags).
            CopyExtensionToPage(originPage, copy);

            if (copyMedia)
            {
                // The page's internalMedia holds media IDs as strings, so document media are
                // matched through ID.ToString().
                var mediaCopies = PageMover.GetMediaCopies(originPage.OwnerDocument.internalMedia.Where(m => originPage.internalMedia.Contains(m.ID.ToString())).ToList());
                PageMover.AdjustDefaultMediaIdentifier(copy, mediaCopies);
                retVal.MediaCopies = mediaCopies;
                foreach (MediaCopy mediaCopy in mediaCopies)
                {
                    // Copy all pageLocations:
                    var pageLocationCopy = CreateLocationCopy(originPage.internalPageLocations.FirstOrDefault(x => x.MediaId == mediaCopy.Item2.ID), mediaCopy.Item1.ID);
                    if (pageLocationCopy != null)
                        retVal.PageLocations.Add(pageLocationCopy);
                }
            }
            else
            {
                // ToList gives the copy its own list holding the same media ID strings, so later
                // changes to one page's list do not affect the other.
                copy.internalMedia = originPage.internalMedia.ToList();
                copy.defaultMediaIdentifier = Guid.Empty;
                copy.internalPageLocations = new List<MIVONEXPageLocation>();
            }

            return retVal;
        }

        /// <summary>
        /// Duplicates all <see cref="MIVONEXExtensionStream"/>s on <paramref name="originPage"/> to <paramref name="copy"/>.
        /// </summary>
        /// <param name="originPage"></param>
        /// <param name="copy"></param>
        internal static void CopyExtensionToPage(MIVONEXPage originPage, MIVONEXPage copy)
        {
            // Each new stream gets copyStream's result rather than the source stream object, keeps
            // both type names and takes its OwnerID from the copy.
            foreach (var sourceExtensionStream in originPage.extensions)
            {
                MIVONEXExtensionStream copyExtensionStream = new MIVONEXExtensionStream();

                copyExtensionStream.ExtensionStream = sourceExtensionStream.copyStream();
                copyExtensionStream.ExtensionTypeName = sourceExtensionStream.ExtensionTypeName;
                copyExtensionStream.ExtensionTypeQualifiedName = sourceExtensionStream.ExtensionTypeQualifiedName;
                copyExtensionStream.OwnerID = copy.OwnerID;
                copy.SetExtensionStreamData(copyExtensionStream);
            }
        }

        /// <summary>
        /// Clones an image, time or text page location field by field, with MediaId replaced by
        /// newMediaId. A null location or any other kind gives null, which CreateCopy skips.
        /// </summary>
        private static MIVONEXPageLocation CreateLocationCopy(MIVONEXPageLocation location, Guid newMediaId)
        {
            if (location == null)
                return null;

            MIVONEXImageBasedPageLocation imgLocation;
            if ((imgLocation = location as MIVONEXImageBasedPageLocation) != null)
                return new MIVONEXImageBasedPageLocation
                {
                    Height = imgLocation.Height,
                    MediaFrameIndex = imgLocation.MediaFrameIndex,
                    MediaId = newMediaId,
                    Width = imgLocation.Width,
                    XRes = imgLocation.XRes,
                    YRes = imgLocation.YRes
                };

            MIVONEXTimeBasedPageLocation timeLocation;
            if ((timeLocation = location as MIVONEXTimeBasedPageLocation) != null)
                return new MIVONEXTimeBasedPageLocation
                {
                    Duration = timeLocation.Duration,
                    StartTime = timeLocation.StartTime,
                    MediaId = newMediaId
                };

            MIVONEXTextBasedPageLocation textLocation;
            if ((textLocation = location as MIVONEXTextBasedPageLocation) != null)
                return new MIVONEXTextBasedPageLocation
                {
                    Anchor = textLocation.Anchor,
                    Length = textLocation.Length,
                    MediaId = newMediaId,
                    Offset = textLocation.Offset
                };

            return null;
        }
    }
}
