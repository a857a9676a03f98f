// Sample custom activities: the activity server's plug-ins in the example. Their names are the entry types that the
// stand-in server's data.json gives the activity types of the "Invoice Intake" skill.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Activity;
using MIVONEX.RT.API.Document;

namespace Samples.Activities
{
    /// <summary>
    /// The settings of the samples; the Validate instances of data.json hold them as &lt;Validate&gt; with the variable ReviewLimit.
    /// </summary>
    [XmlRoot("Validate")]
    public class SampleSettings : ActivityConfigBase<SampleSettings>
    {
        public string DocumentType { get; set; } = "Invoice";

        public bool Strict { get; set; }

        public decimal ReviewLimit { get; set; }
    }

    /// <summary>
    /// Event-driven initializer: a document of the process's Invoice type from the "Field=value" lines of the input.
    /// </summary>
    public class SkillInitializer : MIVONEXEventDrivenInitializerAbstract<SampleSettings>
    {
        public override Stream GenerateStreamDefinition()
        {
            return new MemoryStream(Encoding.UTF8.GetBytes("Field=value lines of the " + ActivityConfiguration.DocumentType + " fields"));
        }

        public override MIVONEXDocument Process(DtoWorkItemData workItem, Stream eventStream)
        {
            var definition = new MIVONEXConfiguration().LoadDocumentTypesForProcess(workItem.ProcessID).Single(t => t.Name == ActivityConfiguration.DocumentType);
            var type = new MIVONEXDocumentType(definition.Name, workItem.ProcessID);
            foreach (var field in definition.FieldDefinitions)
            {
                type.AppendFieldDefinition(new MIVONEXFieldDefinition(field.Name, field.FieldType));
            }
            var document = new MIVONEXDocument(workItem);
            document.Initialize(type);
            foreach (var pair in new StreamReader(eventStream).ReadToEnd().Split('\n').Select(l => l.Split('=')).Where(p => p.Length == 2))
            {
                document.IndexFields.Single(f => f.FieldName == pair[0].Trim()).FieldValue.Set(pair[1].Trim());
            }
            return document;
        }
    }

    /// <summary>
    /// Unattended: checks the invoice number (when strict) and notes on the work item how the amount compares with the review limit.
    /// </summary>
    public class Validate : MIVONEXUnattendedAbstract<SampleSettings>
    {
        public override void Process(DtoWorkItemData workItemInProgress, MIVONEXDocument documentToProcess)
        {
            var number = documentToProcess.IndexFields.Single(f => f.FieldName == "InvoiceNumber").FieldValue.Text;
            var amount = documentToProcess.IndexFields.Single(f => f.FieldName == "Amount").FieldValue.Get<decimal>();
            documentToProcess.IsValid = !ActivityConfiguration.Strict || !string.IsNullOrEmpty(number);
            workItemInProgress.Message = "Invoice " + number + (documentToProcess.IsValid ? " valid" : " invalid") + ", amount " + amount
                + (amount > ActivityConfiguration.ReviewLimit ? " above" : " within") + " the review limit " + ActivityConfiguration.ReviewLimit;
        }
    }

    /// <summary>
    /// Event-driven responder: answers with the document's filled fields as "Field=value" lines.
    /// </summary>
    public class SkillResponder : MIVONEXEventDrivenResponderAbstract<SampleSettings>
    {
        public override Stream GenerateStreamDefinition()
        {
            return new MemoryStream(Encoding.UTF8.GetBytes("Field=value lines of the filled fields"));
        }

        public override Stream Process(DtoWorkItemData workItem, MIVONEXDocument document)
        {
            var lines = document.IndexFields.Where(f => !string.IsNullOrEmpty(f.FieldValue.Text)).Select(f => f.FieldName + "=" + f.FieldValue.Text);
            return new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
        }
    }
}
