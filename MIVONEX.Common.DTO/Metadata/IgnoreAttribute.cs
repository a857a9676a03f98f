/*
 * A marker attribute with no data, allowed once per property and inherited by overriding
 * properties.
 */
using System;

namespace MIVONEX.Common.DTO.Metadata
{
    [AttributeUsageAttribute(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class IgnoreAttribute : Attribute
    {
        public IgnoreAttribute()
        {

        }
    }
}
