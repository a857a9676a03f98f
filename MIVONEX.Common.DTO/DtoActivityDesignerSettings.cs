/*
 * Carries an activity's position and appearance on the designer canvas: x and y coordinates,
 * colour, icon, pin state, display name and helper shapes. Each of the two misspelled obsolete
 * properties only reads and writes its correctly spelled counterpart (ColorName,
 * RuntimeInstanceId), so setting either name changes the single stored value.
 */
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityDesignerSettings
    {
        public double x { get; set; }
        public double y { get; set; }

        /// <summary>
        /// CollorName stores nothing of its own, so data assigned through it is read back through
        /// ColorName.
        /// </summary>
        [System.Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the ColorName property instead.")]
        public string CollorName
        {
            get { return ColorName;}
            set { ColorName = value;}
        }

        public string ColorName { get; set; }

        public bool IsPinned { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        public string IconUrl { get; set; }

        public string InstanceDisplayName { get; set; }

        public HelperShapeSettings ConditionShapeData { get; set; }

        /// <summary>
        /// HelperShapes and ConditionShapeData are not initialized here, so they stay null until a
        /// caller or deserializer sets them.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Must be list because of serialization")]
        public System.Collections.Generic.List<HelperShapeSettings> HelperShapes { get; set; }

        [System.Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the RuntimeInstanceId property instead.")]
        public int RuntmeInstanceId { 
            get { return RuntimeInstanceId;}
            set { RuntimeInstanceId = value;}
        }

        public int RuntimeInstanceId { get; set; }
    }
}
