using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent media type service.
    /// </summary>
    /// <remarks>
    /// A media type service provides a way to explore all media types that are registered in the application.
    /// </remarks>
    public interface ISTGMediaTypeService
    {

        /// <summary>
        /// Gets media type.
        /// </summary>
        /// <param name="mediaTypeName">Name of the media.</param>
        /// <returns>Media type.</returns>
        DtoMediaType GetMediaType(String mediaTypeName);

        /// <summary>
        /// Loads all media types present in the application.
        /// </summary>
        /// <returns>List of all media types.</returns>
        IReadOnlyCollection<DtoMediaType> LoadAllMediaTypes();

        /// <summary>
        /// Loads all available media types.
        /// </summary>
        /// <returns>Collection with all available media types.</returns>
        IReadOnlyCollection<DtoMediaType> LoadAvailableMediaTypes();

        /// <summary>
        /// Loads all available system media types.
        /// </summary>
        /// <returns>Collection with all available system media types.</returns>
        IReadOnlyCollection<DtoMediaType> LoadSystemMediaTypes();
    }
}
