namespace MIVONEX.Common.DTO.MIVONEXSystem.Metrics
{
    /// <summary>
    /// Represents a counter and its value.
    /// </summary>
	public class DtoCounterValue
	{
        /// <summary>
        /// Value is a long, unlike the int in DtoResourceStatusCounters.
        /// </summary>
        public string Name { get; set; }
        public long Value { get; set; }
    }
}
