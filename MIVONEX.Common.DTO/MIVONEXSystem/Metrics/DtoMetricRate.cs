/*
 * Time units for metric rates, from Second (0) to Month (4).
 */
namespace MIVONEX.Common.DTO.MIVONEXSystem.Metrics
{
    public enum DtoMetricRate
    {
        Second,
        Minute,
        Hour,
        Day,
        Month
    }
}
