/*
 * Pairs a log message text with the optional work item and activity instance it concerns.
 */
namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public class DtoLogMessage
    {
        public int? WorkItemId { get; set; }
        public int? ActivityInstanceId { get; set; }
        public string Message { get; set; }
    }
}
