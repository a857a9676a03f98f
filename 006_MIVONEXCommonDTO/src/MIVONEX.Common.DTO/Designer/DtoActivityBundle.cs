namespace MIVONEX.Common.DTO.Designer
{
    /// <summary>
    /// A design-time activity bundle, stored by IActivityBundleStorage under its ID.
    /// </summary>
    public class DtoActivityBundle
    {
        /// <summary>
        /// Gets or sets the ID of the bundle.
        /// </summary>
        public int ID { get; set; }
    }
}
