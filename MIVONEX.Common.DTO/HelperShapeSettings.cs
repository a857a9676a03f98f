using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    public class HelperShapeSettings
    {
        public string Id { get; set; }
        /// <summary>
        /// Lowercase type, x and y keep serialized names lowercase, as in
        /// DtoActivityDesignerSettings.
        /// </summary>
        public DtoDesignerShapeType type { get; set; }
        public double x { get; set; }
        public double y { get; set; }

        /// <summary>
        /// This property is strictly for designer use
        /// </summary>
        public string DisplayText { get; set; }

        public bool IsPinned { get; set; }
    }
}
