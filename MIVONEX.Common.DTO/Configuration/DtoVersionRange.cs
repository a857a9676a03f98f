namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// It is an instruction for server to schedule only such jobs which lies in the specified range.
    /// The result of not setting this property is equal to setting this property to empty interval.
    /// </summary>
    public class DtoVersionRange
    {
        /// <summary>
        /// Minimal activity version (inclusive). Set to null to perform no lower bound check.
        /// </summary>
        public string MinVersion { get; set; }

        /// <summary>
        /// Maximal activity version (inclusive). Set to null to perform no upper bound check.
        /// </summary>
        public string MaxVersion { get; set; }
    }
}
