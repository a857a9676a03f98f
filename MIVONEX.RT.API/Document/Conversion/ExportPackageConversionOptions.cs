using System;

namespace MIVONEX.RT.API.Document.Conversion
{
    /// <summary>
    /// Only WithDocumentStructure starts true; the other flags start false and BaseUri starts null
    /// until set.
    /// </summary>
    public class ExportPackageConversionOptions
    {
        /// <summary>
        /// Whether values should be converted and is the behavior of Export
        /// </summary>
        public bool WithDocumentStructure { get; set; } = true;
        /// <summary>
        /// Whether Media stream should be read or skip
        /// </summary>
        public bool LoadMediaStreams { get; set; }
        /// <summary>
        /// Whether extensions should be included 
        /// </summary>
        public bool WithExtensions { get; set; }
        /// <summary>
        /// Whether tables should be included or not
        /// </summary>
        public bool WithTables { get; set; }

        public Uri BaseUri { get; set; }
    }
}
