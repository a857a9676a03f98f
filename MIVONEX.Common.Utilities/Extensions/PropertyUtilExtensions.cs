/*
 * Checks whether a property name exists, either in a list of names or as a public property on a
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MIVONEX.Common.Utilities.Extensions
{
    public static class PropertyUtilExtensions
    {
        public static bool HasProperty(this IEnumerable<string> propertyNames, string propertyName)
        {
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }

            // The name comparison ignores case. A null propertyName matches nothing.
            return propertyNames.Count(n => n.Equals(propertyName, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        public static bool HasProperty(this Type type, string propertyName)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Type.GetProperty matches public properties by exact, case-sensitive name, unlike the
            // list overload. A null name throws here.
            return type.GetProperty(propertyName) != null;
        }
    }
}
