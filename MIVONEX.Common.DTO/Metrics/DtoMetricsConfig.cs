using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO.Metrics
{
    /// <summary>
    /// Configures how often a metrics report is generated and where it is saved.
    /// </summary>
	public class DtoMetricsConfig
	{
       [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "It should be string since this is being passed to external library")]
       public string ReportUrl { get; set; }
       public string ReportFilePath { get; set; }
       /// <summary>
       /// No range check here, so zero or negative intervals are stored as given.
       /// </summary>
       public int ReportInterval { get; set; }
       public string Context { get; set; }
    }
    
}
