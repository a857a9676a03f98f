/*
 * Has VantageMappingServiceDesigner fill a new AttributeTableBuilder and adds the resulting table
 * to the global MetadataStore. Register only delegates to the static RegisterAll, which can also
 * be called directly.
 */
using System.Activities.Presentation.Metadata;
using Torlatix.Vantage.Connectors.UiPath.Activities;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer
{
    public sealed class GetWorkItemResultMetadata : IRegisterMetadata
    {
        public void Register()
        {
            RegisterAll();
        }

        public static void RegisterAll()
        {
            var builder = new AttributeTableBuilder();

            VantageMappingServiceDesigner.RegisterMetadata(builder);

            MetadataStore.AddAttributeTable(builder.CreateTable());
        }
    }
}
