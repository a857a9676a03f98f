/*
 * Tests designer helpers that need no WPF types. A mapping dictionary is written as a Visual Basic
 * expression and parsed back. The process, definition and type lookups the designers perform go
 * through Utils.Execute against the collection's shared server fixture. The extern alias lets the
 * designer assembly's namespaces be referenced under their own name.
 */
extern alias designer;

using System;
using System.Collections.Generic;
using System.Linq;
using designer::Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions;
using designer::Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.Designers
{
    /// <summary>
    /// The Studio designers' logic that needs no WPF type. Registering the designers (IRegisterMetadata) does not load
    /// under Mono, which has no System.Activities.Presentation: it is followed through the code (README, "WPF parts").
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class DesignerLogicTests
    {
        /// <summary>
        /// Shared fixture of the collection; it supplies the URL the lookups call.
        /// </summary>
        private readonly StandInServer _server;

        public DesignerLogicTests(StandInServer server)
        {
            _server = server;
        }

        [Fact]
        public void MappingIsWrittenAsVisualBasicDictionaryAndReadBack()
        {
            var mapping = new Dictionary<string, string> { { "Invoice_Amount", "Amount" }, { "Invoice_Lines", "Lines" } };

            // Each pair becomes {"key", "value"}, and the pairs are joined by commas with no space
            // between them.
            var text = mapping.ToVisualBasicString();

            Assert.Equal("new Dictionary(Of String, String) from {{\"Invoice_Amount\", \"Amount\"},{\"Invoice_Lines\", \"Lines\"}}", text);
            var read = new Dictionary<string, string>();
            read.AddValuesFromString(text);
            Assert.Equal(mapping, read);
            read.Clear();
            // Null and the text of an empty dictionary both add nothing. An entry with only a key
            // cannot be read and throws InvalidOperationException.
            read.AddValuesFromString(null);
            read.AddValuesFromString(new Dictionary<string, string>().ToVisualBasicString());
            Assert.Empty(read);
            Assert.Throws<InvalidOperationException>(() => read.AddValuesFromString("new Dictionary(Of String, String) from {{\"Invoice_Amount\"}}"));
        }

        [Fact]
        public void SkillsAndVariableTypesAreLookedUpAsTheDesignersDo()
        {
            var url = _server.Url;
            // ?.Result blocks on the returned task and gives null if no task came back.
            var processes = Utils.Execute(api => api.GetAllProcessesAsync()?.Result, url, StandInServer.User, StandInServer.Password);
            Assert.Contains(processes, p => p.ClientName + " / " + p.ProjectName + " / " + p.ProcessName == "Torlatix / Vantage / Invoice Intake");

            // The names are passed in lower case while the listed process names are capitalized,
            // so the lookup has to match without regard to case.
            var process = Utils.Execute(api => api.GetProcessByNameAsync("torlatix", "vantage", "invoice intake")?.Result, url, StandInServer.User, StandInServer.Password);
            var definitions = Utils.Execute(api => api.GetDocumentDefinitions(process.ProcessID), url, StandInServer.User, StandInServer.Password, true);
            var invoice = definitions.Single(d => d.DocumentType == "Invoice");
            // The mapping turns platform type names into .NET type names. The second assertion
            // covers names that differ, such as Integer to Int32 and MIVONEXLong to Int64.
            Assert.Equal(new[] { "String", "Decimal", "DateTime", "Boolean" }, invoice.IndexFields.Select(f => f.Type.ToUiPathType()));
            Assert.Equal(new[] { "Int32", "Int16", "Int64", "Char" }, new[] { "Integer", "Short", "MIVONEXLong", "MIVONEXChar" }.Select(t => t.ToUiPathType()));
            Assert.Equal("Lines", invoice.Tables.Single().Name);

            // A wrong password makes Execute throw with a message that starts with the fixed
            // availability text, whatever error lies underneath.
            var failure = Assert.ThrowsAny<Exception>(() => Utils.Execute(api => api.GetAllProcessesAsync()?.Result, url, StandInServer.User, "wrong"));
            Assert.StartsWith("Server is not available or access denied.", failure.Message);
        }
    }
}
