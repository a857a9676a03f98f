/*
 * Carries a variable's name and type name as plain strings, with no validation.
 */
using System;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Models
{
    public class UiPathVariable
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
