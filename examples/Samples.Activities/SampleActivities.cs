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
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;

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
    /// Event-driven initializer: a document of the process's Invoice type from the "Field=value" lines of the files in the
    /// input package (the zip that Activate Skill sends); a line naming a table adds a row of its ';'-separated cells.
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
            foreach (var table in definition.TableDefinitions)
            {
                var tableDefinition = new MIVONEXTableDefinition(table.Name);
                foreach (var column in table.ColumnDefinitions)
                {
                    tableDefinition.AppendColumnDefinition(column.Name, column.ColumnType);
                }
                type.AppendTableDefinition(tableDefinition);
            }
            var document = new MIVONEXDocument(workItem);
            document.Initialize(type);
            var files = Archivator.UnZip(eventStream).Where(f => f.Key != "metadata.json");
            foreach (var pair in files.SelectMany(f => Encoding.UTF8.GetString(f.Value).Split('\n')).Select(l => l.Split('=')).Where(p => p.Length == 2))
            {
                var table = document.Tables.SingleOrDefault(t => t.TableName == pair[0].Trim());
                if (table == null)
                {
                    document.IndexFields.Single(f => f.FieldName == pair[0].Trim()).FieldValue.Set(pair[1].Trim());
                    continue;
                }
                var row = table.InsertNewRow();
                var cells = pair[1].Split(';');
                for (var i = 0; i < cells.Length; i++)
                {
                    row.Cells[i].CellValue.Set(cells[i].Trim());
                }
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
    /// Event-driven responder: answers with the package that Map Skill Results reads, a zip whose root metadata.json holds
    /// the document's fields and tables as a SkillDocument.
    /// </summary>
    public class SkillResponder : MIVONEXEventDrivenResponderAbstract<SampleSettings>
    {
        public override Stream GenerateStreamDefinition()
        {
            return new MemoryStream(Encoding.UTF8.GetBytes("metadata.json of the document's fields and tables"));
        }

        public override Stream Process(DtoWorkItemData workItem, MIVONEXDocument document)
        {
            var result = new SkillDocumentWithFiles { DocumentType = document.DocumentType, DocumentName = document.Name };
            result.IndexFields.AddRange(document.IndexFields.Select(f => new IndexField { Name = f.FieldName, Value = f.FieldValue.Text }));
            result.Tables.AddRange(document.Tables.Select(t => new Table
            {
                Name = t.TableName,
                Header = t.ColumnDefinition.Select(c => c.Name).ToList(),
                Rows = t.Rows.Select(r => r.Cells.Select(c => c.CellValue.Text).ToList()).ToList(),
            }));
            return Archivator.Zip(result);
        }
    }
}
