using Newtonsoft.Json;
using System;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Contains a single instance of a routing evaluation information
    /// </summary>
    /// <remarks>
    /// This is for visualization purposes.
    /// </remarks>
    [Serializable]
    public class DtoRoutingResult
    {
        public DtoRoutingResult()
        {
            // PriorityFactor starts at 1 instead of the double default of 0. Any route that never
            // sets it reports 1, so code reading the factor must not treat 0 as the unset value.
            PriorityFactor = 1;
        }

        /// <summary>
        /// Gets or sets the original expression evaluated by the router.
        /// </summary>
        /// <value>
        /// The expression.
        /// </value>
        public string Expression { get; set; }

        /// <summary>
        /// Gets or sets the expression stub sent to the router.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public string Result { get; set; }

        /// <summary>
        /// Gets or sets the destination activity instance ID.
        /// </summary>
        /// <value>
        /// The destination activity instance ID.
        /// </value>
        public int DestinationActivityInstanceID { get; set; }

        /// <summary>
        /// Gets or sets the priority factor for this route.
        /// </summary>
        /// <value>
        /// The priority factor.
        /// </value>
        public double PriorityFactor { get; set; }
    }
}
