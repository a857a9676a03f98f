/*
 * Defines a base route, a conditional route that adds a condition string, and full route settings
 * that add a source and a list of conditional routes.
 */
namespace MIVONEX.Common.DTO
{
    using System.Collections.Generic;

    public class BaseRoute
    {
        /// <summary>
        /// Subclasses inherit this constructor, so every route starts with PriorityFactor 1.
        /// </summary>
        public BaseRoute()
        {
            PriorityFactor = 1;
        }

        public string Destination { get; set; }

        public string Description { get; set; }

        public string SplitAt { get; set; }

        public double PriorityFactor { get; set; }
    }

    public class ConditionalRoute : BaseRoute
    {
        public string Condition { get; set; }
    }

    public class DtoRouteSettings : BaseRoute
    {
        public string Source { get; set; }

        public IList<ConditionalRoute> Conditional { get; set; }
    }
}
