/*
 * Each test builds a new Invoice document with CreateInvoice and passes condition strings to
 * ExpressionExecutor.Instance. The field values set there drive every expected result. Besides
 * comparisons and the and/or operators, the tests cover the bracketed accessors, a regular
 * expression match, a syntax error and the printed form of a condition.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Document;
using MIVONEX.RT.API.Document.Factories;
using MIVONEX.RT.API.Process;
using Xunit;

namespace Program.Tests.RtApi.Routing
{
    /// <summary>
    /// Routing conditions evaluated by <see cref="ExpressionExecutor"/> (through the Microsoft.JScript stand-in) against an offline document.
    /// </summary>
    public class ExpressionTests
    {
        /// <summary>
        /// IndexFields follow the order of FieldDefinitions, so index 0 is Vendor and index 3 is
        /// Approved, and each value is set with the matching CLR type.
        /// </summary>
        private static MIVONEXDocument CreateInvoice()
        {
            var invoiceType = new DtoDocumentTypeDefinition
            {
                Name = "Invoice",
                FieldDefinitions = new List<DtoStorageDefinition>
                {
                    new DtoStorageDefinition { Name = "Vendor", FieldType = DtoMIVONEXDataType.MIVONEXString },
                    new DtoStorageDefinition { Name = "Amount", FieldType = DtoMIVONEXDataType.MIVONEXDouble },
                    new DtoStorageDefinition { Name = "Total", FieldType = DtoMIVONEXDataType.MIVONEXDecimal },
                    new DtoStorageDefinition { Name = "Approved", FieldType = DtoMIVONEXDataType.MIVONEXBoolean }
                }
            };
            var options = new DocumentFactoryOptions { WorkLocally = true, DocumentTypes = new List<DtoDocumentTypeDefinition> { invoiceType } };
            // A new Guid gives each built document its own DocumentID.
            var document = new DocumentApiFactory(options).CreateDocumentFactory().CreateMIVONEXDoc(new DtoWorkItemData { DocumentID = Guid.NewGuid() });
            document.Initialize("Invoice");
            document.IndexFields[0].FieldValue.Set("ACME Corp");
            document.IndexFields[1].FieldValue.Set(1250.5);
            document.IndexFields[2].FieldValue.Set(99.95m);
            document.IndexFields[3].FieldValue.Set(true);
            document.AddCustomValue("Source", "Scan", true);
            // One child is appended, so childcount evaluates to 1.
            document.AppendChild();
            return document;
        }

        [Fact]
        public void FieldComparisonsJoinedByAndOr()
        {
            var document = CreateInvoice();
            var executor = ExpressionExecutor.Instance;

            Assert.True(executor.EvaluateExpression(document, "field[Vendor] == \"ACME Corp\""));
            // 1250.5 > 1000 holds and 99.95 <= 99.95 holds only at the boundary, so the
            // conjunction is true.
            Assert.True(executor.EvaluateExpression(document, "field[Amount] > 1000 and field[Total] <= 99.95"));
            // 1250.5 >= 2000 is false and 99.95 < 99 is false, so both sides of the or fail.
            Assert.False(executor.EvaluateExpression(document, "field[Amount] >= 2000 or (field[Total] < 99 and field[Vendor] != \"other\")"));
        }

        [Fact]
        public void ExpressionMethodsAreCalled()
        {
            var document = CreateInvoice();
            var executor = ExpressionExecutor.Instance;

            // "ACME Corp" starts with "acme" and contains "corp" only if text comparison ignores
            // case, which this asserts.
            Assert.True(executor.EvaluateExpression(document, "field[Vendor] startswith \"acme\" and fieldtextvalue[Vendor] contains \"corp\""));
            // Custom value "Scan" equals "scan" under the same case rule.
            Assert.True(executor.EvaluateExpression(document, "fieldexists[Amount] and customvalue[Source] == \"scan\" and childcount == 1"));
            Assert.True(executor.EvaluateExpression(document, "isboolfieldtrue[Approved] and documenttypename == \"invoice\""));
            Assert.False(executor.EvaluateExpression(document, "fieldexists[Missing] or customvalueexists[Priority]"));
            // "^\D+$" accepts "ACME Corp" because it holds no digit.
            Assert.True(executor.EvaluateExpression(document, "field[Vendor] matches \"^\\D+$\""));
        }

        [Fact]
        public void ExpressionThatFailsToEvaluateIsFalse()
        {
            // An unbalanced parenthesis yields false rather than an exception.
            Assert.False(ExpressionExecutor.Instance.EvaluateExpression(CreateInvoice(), "field[Amount] > (1000"));
        }

        [Fact]
        public void PrintExpressionFillsMessageFromDocument()
        {
            var document = CreateInvoice();

            // The printed form lower-cases both the field value and the literal and turns double
            // quotes into single ones; Trim drops surrounding whitespace.
            Assert.Equal("acme corp == 'acme corp'", ExpressionExecutor.Instance.PrintExpression(document, "field[Vendor] == \"ACME Corp\"").Trim());
        }
    }
}
