using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document;
using MIVONEX.RT.API.Document.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Contains methods for getting, loading and managing media types.
    /// </summary>
    /// <remarks>
    /// This API is intentionally agnostic to anything "offline"/client-side, as it really is agnostic to where it is used;
    /// any client-side caching should be performed elsewhere, either in a future MIVONEXMediaTypeService (STGD clients)
    /// or in RTRDocument (RTR clients) -- the former is probably the better choice.
    /// </remarks>
    public class MIVONEXMediaTypeService : ISTGMediaTypeService, IDisposable
    {
        private IDocumentRestServiceCommunicator _docService;
        private readonly Func<IDocumentRestServiceCommunicator> _getServiceFunc;

        /// <summary>
        /// Constructs a new MediaTypeService with a fully managed <see cref="IDocumentRestServiceCommunicator" />.
        /// </summary>
        public MIVONEXMediaTypeService()
        {
            // Only the factory method is stored here; GetService invokes it.
            _getServiceFunc = ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator;
        }

        /// <summary>
        /// Constructs a new MediaTypeService with the given <see cref="IDocumentRestServiceCommunicator" />.
        /// </summary>
        /// <param name="restService">A fully initialized rest service communicator. May have been acquired internally or from an external provider.</param>
        internal MIVONEXMediaTypeService(IDocumentRestServiceCommunicator restService)
        {
            _getServiceFunc = () => restService;
        }

        private IDocumentRestServiceCommunicator GetService()
        {
            // The communicator is fetched on first use rather than in the constructor, then
            // reused; if the factory returns null it is asked again on the next call.
            return _docService ?? (_docService = _getServiceFunc.Invoke());
        }

        public DtoMediaType GetMediaType(string mediaTypeName)
        {
            // An empty name is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(mediaTypeName))
                throw new ArgumentNullException("mediaTypeName");

            // Matching is ordinal and case-insensitive; the first match wins and null is returned
            // when no name matches.
            return GetService().AvailableMediaTypes.FirstOrDefault(mt => mt.MediaTypeName.Equals(mediaTypeName, StringComparison.OrdinalIgnoreCase));
        }

        public IReadOnlyCollection<DtoMediaType> LoadAllMediaTypes()
        {
            // ToList takes a snapshot, so the returned collection does not follow later changes to
            // AvailableMediaTypes.
            return GetService().AvailableMediaTypes.ToList().AsReadOnly();
        }

        public IReadOnlyCollection<DtoMediaType> LoadAvailableMediaTypes()
        {
            // This and LoadSystemMediaTypes split the list on IsSystemMediaType.
            return GetService().AvailableMediaTypes.Where(mt => mt.IsSystemMediaType == false).ToList().AsReadOnly();
        }

        public IReadOnlyCollection<DtoMediaType> LoadSystemMediaTypes()
        {
            return GetService().AvailableMediaTypes.Where(mt => mt.IsSystemMediaType == true).ToList().AsReadOnly();
        }

        /// <summary>
        /// Disposes of this <see cref="MIVONEXMediaTypeService" /> Instance.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes all owned resources, which by nature should really delegate control of its authority to the enclosing service.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
