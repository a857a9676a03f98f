namespace MIVONEX.Common.DTO.EventDriven
{
    /// <remarks>
    /// NotProcessed and InProcess are aliases of Ready and Locked, placed so that ToString() (a binary search) still gives Ready and Locked.
    /// </remarks>
    public enum DtoNotificationStatus
    {
        NotProcessed = 0,
        Ready = 0,
        Locked = 1,
        InProcess = 1,
    }
}
