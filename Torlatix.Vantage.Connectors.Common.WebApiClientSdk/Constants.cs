/*
 * Shared string constants, including the metadata.json entry name that VantageApiClient looks for
 * when it opens result archives, plus labels for listeners, result files and document levels.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk
{
    public class Constants
    {
        public const string MetadataFile = "metadata.json";

        public const string WorkflowDefaultNameListener = "WorkflowDefault";
        public const string PrefixWorkItemResultFileName = "WorkItemXML";

        public const string DocLevelRootOnly = "Root only";
        public const string DocLevelRootAndChildren = "Root + children";
        public const string ChildrenOnly = "Children only";
    }
}
