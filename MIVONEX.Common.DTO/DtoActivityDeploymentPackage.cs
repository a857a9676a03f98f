/*
 * Holds a deployment package as a raw byte array with an integer ID.
 */
namespace MIVONEX.Common.DTO
{
    using System.Diagnostics.CodeAnalysis;


    public class DtoActivityDeploymentPackage
    {
        /// <summary>
        /// The analysis warning about array properties is suppressed on purpose.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "As package has to be stored as byte array, it is OK to expose it")]
        public byte[] DeploymentPackageData { get; set; }

        public int ID { get; set; }
    }
}
