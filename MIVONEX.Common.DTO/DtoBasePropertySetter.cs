using System.ComponentModel;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Sets a property of a DTO from the string value of a variable.
    /// </summary>
    public static class DtoBasePropertySetter
    {
        /// <summary>
        /// Converts the value to the type of the named property and sets it; a DTO without that property is left as it is.
        /// </summary>
        public static void FindPropertyAndSetValue(IDtoBase target, string key, string value)
        {
            // A null target, or an unknown or read-only property, leaves everything unchanged.
            var property = target?.GetType().GetProperty(key);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            // Invariant culture: "1.5" becomes 1.5 for a double property whatever the thread
            // culture.
            target[key] = value == null ? null : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value);
        }
    }
}
