/*
 * Rewrites a field type name for UiPath by dropping a marker and mapping Integer, Short and Long
 * to Int32, Int16 and Int64.
 */
namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions
{
    static class StringExtensions
    {
        public static string ToUiPathType(this string source)
        {
            return source.Replace("MIVONEX", "").Replace("Integer", "Int32")
                .Replace("Short", "Int16")
                .Replace("Long", "Int64");
        }
    }
}
