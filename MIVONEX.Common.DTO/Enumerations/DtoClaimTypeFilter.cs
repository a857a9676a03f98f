/*
 * Filter over claim kinds, with All as the zero default value.
 */
namespace MIVONEX.Common.DTO.Enumerations
{
    public enum DtoClaimTypeFilter
    {
        All,
        UserOnly,
        GroupsOnly
    }
}
