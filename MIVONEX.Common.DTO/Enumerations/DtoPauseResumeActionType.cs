/*
 * Pause and Resume actions; Pause is 0 and so the default.
 */
namespace MIVONEX.Common.DTO.Enumerations
{
    public enum DtoPauseResumeActionType
    {
        Pause,
        Resume
    }
}
