/*
 * Holds shared string constants: the trace listener name used for activity logging and two
 * file-name values.
 */
namespace Torlatix.Vantage.Connectors.UiPath.Activities.Infrastructure
{
    class Consts
    {
        public Consts()
        {
        }

        public static readonly string WorkflowDefaultNameListener = "WorkflowLogging";
        
        public static readonly string PrefixWorkItemResultFileName = "WorkItemXML";
        public static readonly string MetadataFileName = "metadata.json";
    }
}
