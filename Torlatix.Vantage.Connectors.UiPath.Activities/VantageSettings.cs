/*
 * Holds the Vantage connection and target names; the base activity fills only ServerUrl, UserName
 * and Password.
 */
namespace Torlatix.Vantage.Connectors.UiPath.Activities
{
    public class VantageSettings
    {
        public string ServerUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Department { get; set; }
        public string Organization { get; set; }
        public string Skill { get; set; }
    }
}
