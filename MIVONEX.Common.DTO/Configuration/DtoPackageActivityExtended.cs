using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// Some additional informations (file names) regarding physical representation of package activity
    /// </summary>
    public class DtoPackageActivityExtended : DtoPackageActivity
    {
        /// <summary>
        /// Full path of assembly file
        /// </summary>
        public string AssemblyPath { get; set; }

        /// <summary>
        /// Full path of icon
        /// </summary>
        public string IconPath { get; set; }
    }
}
