using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// PerformanceCounters are organized by Category and within the category each counter has its own Name within the category.
    /// Dimensions of counters are its Id (Categroy/Name), its Server location and its instance (description). The 
    /// counter holds a collection of counter values, each of which containing the value of the counter measured
    /// at some point in time.
    /// </summary>
    public class DtoPerformanceCounter
    {
        /// <summary>
        /// String combining the Category and Name of the performance counter to make a unique identifier. Eg.
        /// Category = Processor, Name = % Processor Time
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// PerformanceCounterCategory this performance counter is part of.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Name of the PerformanceCounter within the category.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of the counter (would be the name of the process, worker or the like, otherwise an empty string).
        /// </summary>
        public string Instance { get; set; }

        /// <summary>
        /// Server on which this performance counter is defined.
        /// </summary>
        public DtoServer Server { get; set; }

        /// <summary>
        /// Collection of counter values.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public IList<DtoPerformanceCounterValue> Values { get; set; }

        /// <summary>
        /// Constructor to init the values.
        /// </summary>
        public DtoPerformanceCounter()
        {
            // Values starts as an empty list, so a counter with no samples can be iterated without
            // a null check. The list is settable (CA2227 is suppressed), so a caller or
            // deserializer may replace it, even with null. Id is not built from Category and Name
            // here, so whoever fills the DTO must keep the three consistent.
            Values = new List<DtoPerformanceCounterValue>();
        }
    }
}
