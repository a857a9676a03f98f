/*
 * Process action kinds: publish, variables update or process update; Publish is the default.
 */
namespace MIVONEX.Common.DTO.Enumerations
{
    public enum DtoProcessActionType
    {
        Publish,
        VariablesUpdate,
        ProcessUpdate,
    }
}
