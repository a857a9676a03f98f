/*
 * In-memory media type catalogue: defaults first, then custom types, with lookup by name ignoring
 * case. Unknown names are added on first request, so later lookups return the same entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Interfaces.Document;

namespace MIVONEX.RT.API.Document.Conversion
{
    internal class LocalMediaTypeService : ISTGMediaTypeService
    {
        private readonly List<DtoMediaType> _mediaTypes;

        public LocalMediaTypeService(IList<DtoMediaType> customMediaTypes)
        {
            if (customMediaTypes == null) throw new ArgumentNullException(nameof(customMediaTypes));
            // Defaults come before custom types, so on a name clash the default entry is the one
            // found.
            _mediaTypes = MediaTypeDefaults.GetDefaultMediaTypes().Concat(customMediaTypes).ToList();
        }

        public IReadOnlyCollection<DtoMediaType> LoadAllMediaTypes()
        {
            return _mediaTypes.AsReadOnly();
        }

        public DtoMediaType GetMediaType(string mediaTypeName)
        {
            var mediaType = _mediaTypes.FirstOrDefault(x => x.MediaTypeName.Equals(mediaTypeName, StringComparison.InvariantCultureIgnoreCase));

            if (mediaType == null)
            {
                // For example, a request for "xyz" creates a non-system type with a new GUID and
                // MIME type "unknown/xyz".
                mediaType = new DtoMediaType
                {
                    IsSystemMediaType = false,
                    MediaTypeIdentifier = Guid.NewGuid(),
                    MediaTypeName = mediaTypeName,
                    MediaTypeMimeType = $"unknown/{mediaTypeName}"
                };
                _mediaTypes.Add(mediaType);
            }

            return mediaType;
        }

        public IReadOnlyCollection<DtoMediaType> LoadAvailableMediaTypes()
        {
            return _mediaTypes;
        }

        public IReadOnlyCollection<DtoMediaType> LoadSystemMediaTypes()
        {
            // Each call returns a new filtered list.
            return _mediaTypes.Where(x => x.IsSystemMediaType).ToList();
        }
    }
}
