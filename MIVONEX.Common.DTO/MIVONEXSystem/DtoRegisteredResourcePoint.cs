/*
 * Pairs a hosting resource with a service hosted on it.
 */
namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public class DtoRegisteredResourcePoint
    {
        public DtoRegisteredResource HostResource { get; set; }
        public DtoRegisteredResource HostedService { get; set; }
    }
}
