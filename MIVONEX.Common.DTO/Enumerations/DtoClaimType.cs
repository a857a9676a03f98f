/*
 * Whether a claim names a single user (0) or a group (1).
 */
namespace MIVONEX.Common.DTO.Enumerations
{
    public enum DtoClaimType
    {
        User,
        Group
    }
}
