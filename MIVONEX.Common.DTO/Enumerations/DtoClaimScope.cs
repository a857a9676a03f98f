/*
 * Where a claimed account lives: Domain (0) or LocalMachine (1).
 */
namespace MIVONEX.Common.DTO.Enumerations
{
    public enum DtoClaimScope
    {
        Domain,
        LocalMachine
    }
}
