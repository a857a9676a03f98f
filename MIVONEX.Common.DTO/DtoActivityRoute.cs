using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    [XmlRoot("Route")]
    public class DtoActivityRoute
    {
        public DtoActivityRoute()
        {
            // Matches the process definition's default factor of 1 when no value is supplied.
            PriorityFactor = 1;
        }
        [XmlAttribute(AttributeName = "destination")]
        public int DestinationActivityID { get; set; }

        /// <summary>
        /// This property contains the original route condition
        /// </summary>
        [XmlAttribute(AttributeName = "condition")]
        public string RouteCondition { get; set; }

        /// <summary>
        /// These three members have no XmlAttribute and are written as child elements.
        /// </summary>
        public string SplitAt { get; set; }

        /// <summary>
        /// This property is provided to client so that it can be serialized
        /// </summary>
        public string DisplayValue { get; set; }

        public double PriorityFactor { get; set; }
    }
}
