/*
 * Sample plug-ins for each activity base class used by the activity tests, all sharing one
 * settings type. Each reads ActivityConfiguration and works through the layers or the document it
 * is given. The validator writes to the document and the work item, the timer creates a work item,
 * and the agent counts waiting work items and reports them through a heartbeat delegate. The
 * initializer and the responder convert between "Field=value" lines and invoice documents.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces;
using MIVONEX.RT.API.Activity;
using MIVONEX.RT.API.Document;
using MIVONEX.RT.API.Interfaces;

namespace Program.Tests.RtApi.Activities
{
    /// <summary>The settings of the sample activities; data.json's Validate instances hold them as &lt;Validate&gt;.</summary>
    [XmlRoot("Validate")]
    public class SampleSettings : ActivityConfigBase<SampleSettings>
    {
        /// <summary>
        /// Stays false unless the stored configuration sets it.
        /// </summary>
        public bool Strict { get; set; }

        /// <summary>
        /// The default 500 holds when no configuration is stored; a stored value such as 1000
        /// replaces it.
        /// </summary>
        public int ReviewLimit { get; set; } = 500;

        /// <summary>
        /// Used by SampleAgent to choose the instance whose work items it counts.
        /// </summary>
        public int ActivityInstanceID { get; set; }
    }

    /// <summary>Unattended: notes its settings on the work item and the document.</summary>
    public class SampleValidate : MIVONEXUnattendedAbstract<SampleSettings>
    {
        public override void Process(DtoWorkItemData workItemInProgress, MIVONEXDocument documentToProcess)
        {
            // ReviewLimit is written as decimal text, so the test reads back "1000".
            documentToProcess.AddCustomValue("ReviewLimit", ActivityConfiguration.ReviewLimit.ToString(), false);
            // Strict is appended as True or False, for example "Validated, strict: True".
            workItemInProgress.Message = "Validated, strict: " + ActivityConfiguration.Strict;
        }
    }

    /// <summary>Process timer: starts a work item at the activity instance its settings name.</summary>
    public class SampleTimer : MIVONEXSimpleProcessTimerAbstract
    {
        public DtoWorkItemData Started { get; private set; }

        public override void Process(ISTGProcess processLayer, ISTGConfiguration configurationLayer)
        {
            // The configuration here is a string dictionary, so a missing key or a non-numeric
            // value throws. The loaded instance supplies the process ID for the new work item.
            var instance = configurationLayer.LoadActivityInstanceInfo(int.Parse(ActivityConfiguration["ActivityInstanceID"]));
            Started = processLayer.CreateWorkItem(new DtoWorkItemData { ProcessID = instance.Process.ProcessID, ActivityInstanceID = instance.ActivityInstanceID });
        }
    }

    /// <summary>System agent: reports through the platform heartbeat how many work items wait at its activity instance.</summary>
    public class SampleAgent : MIVONEXSystemAgentActivityAbstract<SampleSettings>
    {
        /// <summary>
        /// Set through SetPlatformHeartbeatDelegate before Process and cleared by Terminate.
        /// </summary>
        private PlatformHeartbeatDelegate _heartbeat;

        public override void Process(ISTGProcess processLayer, ISTGConfiguration configurationLayer)
        {
            var instance = configurationLayer.LoadActivityInstanceInfo(ActivityConfiguration.ActivityInstanceID);
            // Asks for at most 100 available work items, so the reported count never exceeds 100.
            var waiting = processLayer.GetAvailableWorkItemsForInstance(instance.ActivityInstanceID, 100);
            // The first waiting work item, or null when none wait, goes along with a message such
            // as "3 waiting at Review".
            _heartbeat(waiting.FirstOrDefault(), waiting.Count + " waiting at " + instance.ActivityInstanceName);
        }

        public override void SetPlatformHeartbeatDelegate(PlatformHeartbeatDelegate platformHeartbeatDelegate)
        {
            _heartbeat = platformHeartbeatDelegate;
        }

        public override void Terminate()
        {
            _heartbeat = null;
        }
    }

    /// <summary>Event-driven initializer: an invoice document from "Field=value" lines.</summary>
    public class SampleInitializer : MIVONEXEventDrivenInitializerAbstract<SampleSettings>
    {
        /// <summary>A new document of the work item with the Invoice type's InvoiceNumber and Amount fields.</summary>
        public static MIVONEXDocument NewInvoice(DtoWorkItemData workItem)
        {
            // Builds the Invoice type with InvoiceNumber as a string and Amount as a double, then
            // initializes a new document of the work item with it.
            var type = new MIVONEXDocumentType("Invoice", workItem.ProcessID);
            type.AppendFieldDefinition(new MIVONEXFieldDefinition("InvoiceNumber", DtoMIVONEXDataType.MIVONEXString));
            type.AppendFieldDefinition(new MIVONEXFieldDefinition("Amount", DtoMIVONEXDataType.MIVONEXDouble));
            var document = new MIVONEXDocument(workItem);
            document.Initialize(type);
            return document;
        }

        public override Stream GenerateStreamDefinition()
        {
            // The definition lists the expected fields and their kinds, one "Name=kind" per line.
            return new MemoryStream(Encoding.UTF8.GetBytes("InvoiceNumber=text\nAmount=decimal"));
        }

        public override MIVONEXDocument Process(DtoWorkItemData workItem, Stream eventStream)
        {
            var document = NewInvoice(workItem);
            // Lines without exactly one "=" are skipped. "InvoiceNumber=INV-7" sets InvoiceNumber
            // to "INV-7" after trimming, and Single throws for a field name the type lacks.
            foreach (var line in new StreamReader(eventStream).ReadToEnd().Split('\n').Select(l => l.Split('=')).Where(l => l.Length == 2))
            {
                document.IndexFields.Single(f => f.FieldName == line[0].Trim()).FieldValue.Set(line[1].Trim());
            }
            return document;
        }
    }

    /// <summary>Event-driven responder: answers with the document's fields as "Field=value" lines.</summary>
    public class SampleResponder : MIVONEXEventDrivenResponderAbstract<SampleSettings>
    {
        public override Stream GenerateStreamDefinition()
        {
            return new MemoryStream(Encoding.UTF8.GetBytes("InvoiceNumber=text"));
        }

        public override Stream Process(DtoWorkItemData workItem, MIVONEXDocument document)
        {
            // Fields with empty text are left out and the rest are joined with newlines, for
            // example "InvoiceNumber=INV-8".
            var lines = document.IndexFields.Where(f => !string.IsNullOrEmpty(f.FieldValue.Text)).Select(f => f.FieldName + "=" + f.FieldValue.Text);
            return new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
        }
    }
}
