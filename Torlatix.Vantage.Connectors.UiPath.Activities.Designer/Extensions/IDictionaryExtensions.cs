/*
 * Turns a string-to-string dictionary into Visual Basic initializer text and parses such text
 * back. ToVisualBasicString writes each pair as a brace group of two quoted strings.
 * AddValuesFromString recovers the pairs by finding those groups and the two quoted strings inside
 * each one.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions
{
    internal static class IDictionaryExtensions
    {
        public static string ToVisualBasicString(this IDictionary<string, string> source)
        {
            // For a dictionary a=1, b=2 the result is new Dictionary(Of String, String) from
            // {{"a", "1"},{"b", "2"}}; an empty dictionary gives from {}.
            var format = "new Dictionary(Of String, String) from {{{0}}}";
            var values = string.Empty;
            foreach (var pair in source)
            {
                if (!string.IsNullOrEmpty(values))
                {
                    values += ",";
                }
                values += string.Format("{{\"{0}\", \"{1}\"}}", pair.Key, pair.Value);
            }
            return string.Format(format, values);
        }

        public static void AddValuesFromString(this IDictionary<string, string> source, string text)
        {
            if (text != null)
            {
                var startPos = text.IndexOf("{");
                var endPos = text.LastIndexOf("}");
                // Leaves the dictionary unchanged when no closing brace follows the opening one.
                if (endPos <= startPos)
                {
                    return;
                }
                var items = Regex.Matches(text.Substring(startPos + 1, endPos - startPos - 1), @"{.*?}");
                foreach (Match match in items)
                {
                    var keyValue = Regex.Matches(match.Value, @"\"".*?\""");
                    // Each group must hold exactly two quoted strings, key then value.
                    if (keyValue.Count != 2)
                    {
                        throw new InvalidOperationException(Constant.INVALID_VISUAL_BASIC_STRING_FORMAT);
                    }
                    source.Add(keyValue[0].Value.Replace("\"", ""), keyValue[1].Value.Replace("\"", ""));
                }
            }
        }
    }
}
