/*
 * Holds the From and To strings of one diagram route.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoDiagramRoute
    {
        public string From { get; set; }

        public string To { get; set; }
    }
}
