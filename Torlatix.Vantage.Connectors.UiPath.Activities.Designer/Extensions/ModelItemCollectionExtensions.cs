/*
 * Helpers for a workflow scope's variable collection: IsExist checks whether a variable name is
 * already taken, and CreateVariable adds a typed variable chosen from a type name. The type name
 * is matched against CLR short names such as "Int32" or "DataTable", which is the form
 * ToUiPathType produces from "Integer", "Short" and "Long".
 */
using System;
using System.Activities;
using System.Activities.Presentation.Model;
using System.Collections.Generic;
using System.Data;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions
{
    internal static class ModelItemCollectionExtensions
    {
        public static bool IsExist(this ModelItemCollection scope, string name)
        {
            foreach (var item in scope)
            {
                // Exact, case-sensitive comparison with each item's Name property; an item without
                // one compares as null.
                if (item.Properties["Name"]?.Value?.ToString() == name)
                {
                    return true;
                }
            }
            return false;
        }

        public static string CreateVariable(this ModelItemCollection scope, string name, string type)
        {
            switch (type)
            {
                case nameof(String):
                    scope.Add(new Variable<string>(name));
                    break;
                case nameof(Int32):
                    scope.Add(new Variable<int>(name));
                    break;
                case nameof(Int16):
                    scope.Add(new Variable<short>(name));
                    break;
                case nameof(Int64):
                    scope.Add(new Variable<long>(name));
                    break;
                case nameof(Double):
                    scope.Add(new Variable<double>(name));
                    break;
                case nameof(Decimal):
                    scope.Add(new Variable<decimal>(name));
                    break;
                case nameof(Boolean):
                    scope.Add(new Variable<bool>(name));
                    break;
                case nameof(Char):
                    scope.Add(new Variable<char>(name));
                    break;
                case nameof(DateTime):
                    scope.Add(new Variable<System.DateTime>(name));
                    break;
                case nameof(DataTable):
                    scope.Add(new Variable<System.Data.DataTable>(name));
                    break;
                case nameof(SkillDocument):
                    // A SkillDocument type yields a variable holding a list of documents, not a
                    // single document.
                    scope.Add(new Variable<List<SkillDocument>>(name));
                    break;
            }
            // An unrecognised type name adds no variable, but the name is still returned.
            return name;
        }
    }
}
