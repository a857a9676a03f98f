namespace MIVONEX.Common.Utilities.Exceptions
{
    /// <summary>
    /// Machine readable reason of a MIVONEXException.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Zero is what an ErrorCode field holds until it is set.
        /// </summary>
        Unknown = 0,
    }
}
