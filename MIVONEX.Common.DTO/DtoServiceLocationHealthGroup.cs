using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represent a unified status and historic information of several services in a single group
    /// </summary>
    /// <remarks>
    /// Grouping provides the ability to create lower level ui behavior, i.e. fetch all process engine services
    /// for domain A from server B describe as group, etc.
    /// </remarks>
    public class DtoServiceLocationHealthGroup
    {
        /// <summary>
        /// Uniq group identifier
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// The set of services health definition
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
        public IList<DtoServiceLocationHealth> Services { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DtoServiceLocationHealthGroup"/> class.
        /// </summary>
        public DtoServiceLocationHealthGroup()
        {
            // Services starts as an empty list, so a group with no members is still iterable. It
            // stays settable (CA2227 suppressed), so a caller or deserializer may swap in another
            // list or null.
            this.Services = new List<DtoServiceLocationHealth>();
        }
    }
}
