using System.Threading.Tasks;
using MIVONEX.Common.DTO.MIVONEXSystem;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    /// <summary>
    /// Registration is asynchronous, while looking up a registered point by type is synchronous.
    /// </summary>
    public interface IResourceRegistrator
    {
        /// <summary>
        /// Registers the resource at designated service.
        /// </summary>
        /// <param name="dtoRegisteredResource">The dto registered resource.</param>
        /// <returns>True on success.</returns>
        Task<bool> RegisterResourceAsync(DtoRegisteredResourcePoint dtoRegisteredResource);

        /// <summary>
        /// Looks up one registered point by its resource type.
        /// </summary>
        DtoRegisteredResourcePoint GetRegisteredResource(DtoRegisteredResourceType resourceType);
    }
}
