/*
 * Holds one mapping entry: a Vantage field name paired with a UiPath variable name and its type
 * name.
 */
namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Models
{
    public class VariableNode
    {
        public string VantageName { get; set; }
        public string UiPathName { get; set; }
        public string UiPathType { get; set; }
    }
}
