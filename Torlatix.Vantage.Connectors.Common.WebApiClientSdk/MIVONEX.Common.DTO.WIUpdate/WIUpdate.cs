// VantageApiClient imports MIVONEX.Common.DTO.WIUpdate but uses nothing from it; declaring the namespace
// here lets that using bind (an empty namespace is not carried in an assembly's metadata, so MIVONEX.Common.DTO cannot hold it).
namespace MIVONEX.Common.DTO.WIUpdate
{
}
