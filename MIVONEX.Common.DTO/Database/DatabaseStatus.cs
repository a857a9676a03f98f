/*
 * Outcomes of a database check; Ok is 0, so it is the default value.
 */
namespace MIVONEX.Common.DTO.Database
{
    public enum DatabaseStatus
    {
        Ok,
        NoUserAccess,
        NotReachable,
        ModelMismatch
    }
}
