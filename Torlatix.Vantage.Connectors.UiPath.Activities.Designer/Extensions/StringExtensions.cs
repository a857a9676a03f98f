/*
 * Normalises a type name to CLR short names: it drops "MIVONEX" and maps Integer, Short and Long
 * to Int32, Int16 and Int64.
 */
using System;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions
{
    internal static class StringExtensions
    {
        public static string ToUiPathType(this string source)
        {
            return source.Replace("MIVONEX", "").Replace("Integer", nameof(Int32)).Replace("Short", nameof(Int16)).Replace("Long", nameof(Int64));
        }
    }
}
