/*
 * Reads and writes properties of a designer ModelItem that hold string or dictionary arguments,
 * and walks up the parent chain to gather the variable collection of every enclosing scope. A
 * scope is any item that exposes a Variables property.
 */
using System;
using System.Activities;
using System.Activities.Presentation.Model;
using System.Collections.Generic;
using Microsoft.VisualBasic.Activities;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions
{
    internal static class ModelItemExtensions
    {
        public static object GetValue(this ModelItem item, string name)
        {
            return item.Properties[name]?.ComputedValue;
        }

        public static Activity<string> GetExpression(this ModelItem item, string name)
        {
            // Yields null when the argument is unset; a property holding another argument type
            // makes the cast throw.
            return ((InArgument<string>)item.Properties[name].ComputedValue)?.Expression;
        }

        public static string GetTextValue(this ModelItem item, string name)
        {
            var value = (InArgument<string>)item.Properties[name].ComputedValue;
            // Only literal text is returned; a property bound to an expression gives null.
            return value?.Expression?.DisplayName == "Literal<String>" ? value.Expression.ToString() : null;
        }

        public static string GetDisplayName(this ModelItem item)
        {
            return item.Properties["DisplayName"]?.ComputedValue?.ToString() ?? "";
        }

        public static bool IsScope(this ModelItem item)
        {
            return item.Properties["Variables"] != null;
        }

        public static void SetValue(this ModelItem item, string name, string value)
        {
            // Null, empty or whitespace values leave the property as it was, so this overload
            // never clears a property.
            if(!string.IsNullOrWhiteSpace(value))
            {
                item.Properties[name].SetValue(new InArgument<string>(value));
            }
        }

        public static void SetValue(this ModelItem item, string name, VisualBasicValue<Dictionary<string, string>> value)
        {
            var itemProperty = item.Properties[name];
            // A new empty argument is stored first, so that ComputedValue then refers to it and
            // can receive the expression.
            itemProperty.SetValue(new InArgument<Dictionary<string, string>>());
            ((InArgument<Dictionary<string, string>>)itemProperty.ComputedValue).Expression = value;
        }

        public static IEnumerable<ModelItemCollection> GetAllScopes(this ModelItem item)
        {
            var result = new List<ModelItemCollection>();
            if (item.Parent != null)
            {
                // Recursing before adding puts the outermost scope first and the item's own
                // collection last.
                result.AddRange(GetAllScopes(item.Parent));
            }
            if(IsScope(item))
            {
                result.Add(item.Properties["Variables"].Collection);
            }
            return result;
        }
    }
}
