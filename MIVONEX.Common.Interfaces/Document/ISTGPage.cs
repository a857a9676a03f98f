using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represents page.
    /// </summary>
    public interface ISTGPage : IModificationSubject
    {
        /// <summary>
        /// Gets owning document.
        /// </summary>
        ISTGDocument OwnerDocument { get; }

        /// <summary>
        /// Gets the page number in sequence.
        /// 1-based page number.
        /// Obsolete. Uses GetPageNumber instead.
        /// </summary>
        [Obsolete("The PageNumber property is obsolete. Please use the 0-based PageIndex instead")]
        int PageNumber { get; }

        /// <summary>
        /// Gets the page index in sequence.
        /// 0-based page index.
        /// </summary>
        int PageIndex { get; }

        /// <summary>
        /// Flag determining whether page is visible to Clerks or not.
        /// </summary>
        bool IsVisibile { get; set; }

        /// <summary>
        /// PageFlags are the extened settings configured in the indexing layout used by the runtime applications
        /// </summary>
        DtoPageFlags PageFlags { get; set; }

        /// <summary>
        /// Gets or sets true if page is front (first) page.
        /// </summary>
        Boolean IsFrontPage { get; set; }

        /// <summary>
        /// Gets the page identifier.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Gets default page media. 
        /// </summary>
        ISTGMedia DefaultMedia { get; }

        /// <summary>
        /// Gets page location for specified media.
        /// </summary>
        /// <param name="media">Media to get page location for.</param>
        /// <returns>Page location of specific media.</returns>
        ISTGPageLocation GetMediaLocation(ISTGMedia media);

        /// <summary>
        /// Gets a page location for specified media via its unique qidentifier.
        /// </summary>
        /// <param name="mediaId">Media unique identifier to get page location for.</param>
        /// <returns>Page location of specific media.</returns>
        ISTGPageLocation GetMediaLocation(Guid mediaId);

        /// <summary>
        /// Gets a page locatio of specifid media based on its name.
        /// </summary>
        /// <param name="mediaName">Name of media to get page location for.</param>
        /// <returns>Page location of specific media.</returns>
        ISTGPageLocation GetMediaLocationByName(String mediaName);

        /// <summary>
        /// Associates a page location with its owning media. The media many be previously added to the page or not.
        /// </summary>
        /// <param name="location">Page location containing the media.</param>
        void AssignLocationToMedia(ISTGPageLocation location);

        /// <summary>
        /// Gets all media associated with the page.
        /// </summary>
        IReadOnlyCollection<ISTGMedia> Media { get; }

        /// <summary>
        /// Move current page to destination position.
        /// </summary>
        /// <param name="newIndex">Index to move current page to.</param>
        void Move(Int32 newIndex);

        /// <summary>
        /// Makes a copy of current page, inserts it at the page position after the current page and returns the newly inserted page.
        /// </summary>
        /// <param name="copyMedia">Determines if also media in page is copied.</param>
        /// <returns>Newly created page.</returns>
        ISTGPage Copy(Boolean copyMedia = true);

        /// <summary>
        /// Moves current page to the specified page position in the specified destination document.
        /// </summary>
        /// <param name="destinationDocument">Destination document.</param>
        /// <param name="destinationPageIndex">Destination zero-based index.</param>
        /// <returns></returns>
        ISTGPage MoveTo(ISTGDocument destinationDocument, Int32 destinationPageIndex);

        /// <summary>
        /// Removes page from owning document.
        /// </summary>
        /// <param name="deleteAttachedMedia">True if attached media also should be removed.</param>
        void Delete(Boolean deleteAttachedMedia = false);

        /// <summary>
        /// Appends media to the media collection of this page.
        /// </summary>
        /// <param name="mediaToAdd">Media to add.</param>
        void AppendMedia(ISTGMedia mediaToAdd);

        /// <summary>
        /// Changes the default media to a different one.
        /// </summary>
        /// <param name="newDefaultMedia">The media that should become the new default media.</param>
        void PromoteToDefaultMedia(ISTGMedia newDefaultMedia);

        /// <summary>
        /// Change the default media by using a media unique identifier.
        /// </summary>
        /// <param name="newDefaultMediaIdentifier">Media unique identifier, to use as new default media.</param>
        void PromoteToDefaultMedia(Guid newDefaultMediaIdentifier);

        /// <summary>
        /// Change the default media by media name.
        /// </summary>
        /// <param name="newDefaultMediaName">Name of media to make as new default media.</param>
        /// <remarks>This method makes use of explorer building HDS case insensitive string comparision when finding the proper media name.</remarks>
        void PromoteToDefaultMedia(String newDefaultMediaName);

        /// <summary>
        /// Appends new media to media collection of the page.
        /// </summary>
        /// <param name="mediaToAdd">Media to add.</param>
        /// <param name="pageLocation">Page location of media to add.</param>
        /// <param name="setAsDefault">True if media need to set as default media of page; otherwise false.</param>
        void AppendMedia(ISTGMedia mediaToAdd, ISTGPageLocation pageLocation, bool setAsDefault);

        /// <summary>
        /// Removes media from media collection of this page.
        /// </summary>
        /// <param name="mediaToRemove">Media to remove.</param>
        void RemoveMedia(ISTGMedia mediaToRemove);
    }
}
