/*
 * Exercises the document API with no server. Api builds a local DocumentApiFactory holding two
 * document types and one custom media type, and CreateInvoice fills an invoice through it. Each
 * test then edits and saves that invoice, converts it to a package and zip and back, synchronizes
 * it from an edited DTO, or queries media types. Every test builds its own factory and document,
 * so tests share no state. Values feeds both the setters in CreateInvoice and the assertions, so
 * its order must match FieldTypes and the casts in CreateInvoice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.RT.API.Document;
using MIVONEX.RT.API.Document.Conversion;
using MIVONEX.RT.API.Document.Factories;
using Xunit;

namespace Program.Tests.RtApi.Documents
{
    /// <summary>
    /// Documents built in memory through a <see cref="DocumentApiFactory"/> that works locally: filled, edited, saved and converted.
    /// </summary>
    public class OfflineDocumentTests
    {
        /// <summary>A custom extension stored with the document.</summary>
        public class Note : MIVONEXExtensionBase
        {
            /// <summary>
            /// Goes through SetExtensionData and GetExtensionData and survives the zip package; the
            /// tests compare it with "checked".
            /// </summary>
            public string Text { get; set; }
        }

        /// <summary>
        /// The position in this array sets the field index, because InvoiceType names the field at
        /// position i "F" + i. So F0 is the string field, F4 the DateTime field and F8 the char
        /// field, which the failure tests rely on.
        /// </summary>
        private static readonly DtoMIVONEXDataType[] FieldTypes =
        {
            DtoMIVONEXDataType.MIVONEXString, DtoMIVONEXDataType.MIVONEXDouble, DtoMIVONEXDataType.MIVONEXBoolean, DtoMIVONEXDataType.MIVONEXInteger, DtoMIVONEXDataType.MIVONEXDateTime,
            DtoMIVONEXDataType.MIVONEXDecimal, DtoMIVONEXDataType.MIVONEXLong, DtoMIVONEXDataType.MIVONEXShort, DtoMIVONEXDataType.MIVONEXChar
        };

        /// <summary>
        /// Matches FieldTypes index by index, one value per data type; the long is shifted past the
        /// int range.
        /// </summary>
        private static readonly object[] Values = { "ACME", 12.5, true, 7, new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc), 99.95m, 1L << 40, (short)3, 'x' };

        /// <summary>A document type with an indexed field of each data type and a table of lines.</summary>
        private static DtoDocumentTypeDefinition InvoiceType(string name)
        {
            var type = new DtoDocumentTypeDefinition { Name = name };
            // Projects each type and its index into an indexed field named F0 to F8, and appends
            // them to FieldDefinitions in array order.
            FieldTypes.Select((t, i) => new DtoStorageDefinition { Name = "F" + i, FieldType = t, IsIndexed = true }).ToList().ForEach(type.FieldDefinitions.Add);
            // The table defines two columns. CreateInvoice later adds a dynamic third column, so
            // each row the tests read has three cells.
            var lines = new MIVONEX.Common.DTO.DtoTableDefinition { Name = "Lines" };
            lines.ColumnDefinitions.Add(new DtoStorageDefinition { Name = "Description", FieldType = DtoMIVONEXDataType.MIVONEXString });
            lines.ColumnDefinitions.Add(new DtoStorageDefinition { Name = "Quantity", FieldType = DtoMIVONEXDataType.MIVONEXInteger });
            type.TableDefinitions.Add(lines);
            return type;
        }

        private static DocumentApiFactory Api()
        {
            // Receipt reuses the names F0 and F1 but declares F1 as integer, and adds Shop. The
            // ChangeDocumentType check uses this: F0 keeps its string while F1 comes back null.
            var other = new DtoDocumentTypeDefinition { Name = "Receipt" };
            other.FieldDefinitions.Add(new DtoStorageDefinition { Name = "F0", FieldType = DtoMIVONEXDataType.MIVONEXString });
            other.FieldDefinitions.Add(new DtoStorageDefinition { Name = "F1", FieldType = DtoMIVONEXDataType.MIVONEXInteger });
            other.FieldDefinitions.Add(new DtoStorageDefinition { Name = "Shop", FieldType = DtoMIVONEXDataType.MIVONEXString });
            // The options list both document types and the custom Png media type. The media-type
            // test finds Png next to the default types.
            return new DocumentApiFactory(new DocumentFactoryOptions
            {
                WorkLocally = true,
                DocumentTypes = new List<DtoDocumentTypeDefinition> { InvoiceType("Invoice"), other },
                CustomMediaTypes = new List<DtoMediaType> { new DtoMediaType { MediaTypeName = "Png", MediaTypeMimeType = "image/png" } }
            });
        }

        /// <summary>A filled invoice: values, a dynamic field, a table row, a dynamic table, a custom value, an extension, a page with a text medium and a filled child.</summary>
        private static MIVONEXDocument CreateInvoice(DocumentApiFactory api)
        {
            // The document starts without a type, and Initialize must run before fields exist;
            // FieldRulesAreEnforced shows that adding a dynamic field earlier throws.
            var doc = api.CreateDocumentFactory().CreateMIVONEXDoc(new DtoWorkItemData { ProcessID = 1 });
            doc.Initialize("Invoice");
            doc.Name = "invoice 1";
            // Positions follow InvoiceType, so f[i] is F{i}, and each Set gets the exact CLR type
            // of its field, cast from Values.
            var f = doc.IndexFields;
            f[0].FieldValue.Set((string)Values[0]);
            f[1].FieldValue.Set((double)Values[1]);
            f[2].FieldValue.Set((bool)Values[2]);
            f[3].FieldValue.Set((int)Values[3]);
            f[4].FieldValue.Set((DateTime)Values[4]);
            f[5].FieldValue.Set((decimal)Values[5]);
            f[6].FieldValue.Set((long)Values[6]);
            f[7].FieldValue.Set((short)Values[7]);
            f[8].FieldValue.Set((char)Values[8]);
            // The dynamic field is appended after the nine defined ones and becomes
            // IndexFields[9].
            doc.AddDynamicIndexField(new MIVONEXFieldDefinition("Note", DtoMIVONEXDataType.MIVONEXString)).FieldValue.Set("urgent");
            var row = doc.Tables[0].InsertNewRow();
            row.Cells[0].CellValue.Set("bolts");
            row.Cells[1].CellValue.Set(40);
            // The column is added after the row exists, and that row then has a third cell that
            // can be set, so existing rows gain the new column.
            doc.Tables[0].AddDynamicColumn(new MIVONEXColumnDefinition("Unit", DtoMIVONEXDataType.MIVONEXString));
            row.Cells[2].CellValue.Set("pcs");
            // Appends a dynamic table as Tables[1], with one decimal column and one row holding
            // 0.19.
            doc.AddDynamicTable(new MIVONEXTableDefinition("Taxes").AppendColumnDefinition("Rate", DtoMIVONEXDataType.MIVONEXDecimal)).InsertNewRow().Cells[0].CellValue.Set(0.19m);
            doc.AddCustomValue("Source", "Scan", true);
            doc.SetExtensionData(new Note { Text = "checked" });
            // The Text type comes from the local defaults and maps to text/plain, which the first
            // test asserts.
            var media = new MIVONEXMediaBuilder().CreateMedia("scan", ".txt", api.CreateMediaTypeService().GetMediaType("Text"))
                .WithStream(new MemoryStream(Encoding.UTF8.GetBytes("page one"))).UseCopyOfStream().Finish();
            // Appending the media to the page also adds it to doc.Media and makes it the page's
            // DefaultMedia, as the Assert.Same check shows.
            doc.AppendPage(new MIVONEXPage()).AppendMedia(media);
            // The child is initialized on its own with the Invoice type, and only its F0 is set.
            var child = doc.AppendChild();
            child.Initialize("Invoice");
            child.IndexFields[0].FieldValue.Set("child");
            return doc;
        }

        [Fact]
        public void DocumentIsFilledEditedAndSavedOffline()
        {
            var api = Api();
            var doc = CreateInvoice(api);

            // Get returns the typed value, so the sequence equals Values element by element,
            // including the long and the char.
            Assert.Equal(Values, doc.IndexFields.Take(9).Select(f => f.FieldValue.Get()));
            Assert.True(doc.IndexFields[9].IsDynamic);
            Assert.Equal(new object[] { "bolts", 40, "pcs" }, doc.Tables[0].Rows[0].Cells.Select(c => c.CellValue.Get()));
            Assert.Equal(0.19m, doc.Tables[1].Rows[0].Cells[0].CellValue.Get());
            Assert.Equal("Scan", doc.LoadCustomValue("Source"));
            Assert.Equal("checked", doc.GetExtensionData<Note>().Text);
            Assert.Same(doc.Media[0], doc.Pages[0].DefaultMedia);
            Assert.Equal("text/plain", doc.Media[0].MediaType.MediaTypeMimeType);

            // With pages [first, second], MovePage(0, 1) gives [second, first]. CopyPage(1) copies
            // first and places the copy after both, so the first two stay [second, first].
            var first = doc.Pages[0];
            var second = doc.AppendPage(new MIVONEXPage());
            doc.MovePage(0, 1);
            var copy = doc.CopyPage(1);
            Assert.Equal(new[] { second.ID, first.ID }, doc.Pages.Take(2).Select(p => p.ID));
            // The copy gets a new ID but carries its own media with the same text, so doc.Media
            // grows to two entries while the second page adds none.
            Assert.NotEqual(first.ID, copy.ID);
            Assert.Equal("page one", new StreamReader(copy.DefaultMedia.MediaStream).ReadToEnd());
            Assert.Equal(2, doc.Media.Count);
            // Removing index 0 drops second and leaves [first, copy].
            doc.DeletePage(0);
            Assert.Equal(new[] { first.ID, copy.ID }, doc.Pages.Select(p => p.ID));

            // After AppendChild there are two children. MoveChildDocument(0, 1) puts the original
            // child at index 1, and MoveChildDocumentTo then nests it at position 0 under the new
            // child.
            var child = doc.ChildDocuments[0];
            doc.AppendChild();
            doc.MoveChildDocument(0, 1);
            Assert.Same(child, doc.ChildDocuments[1]);
            doc.MoveChildDocumentTo(child, doc.ChildDocuments[0], 0);
            Assert.Same(child, doc.ChildDocuments[0].ChildDocuments[0]);
            // Moving a document under itself throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => doc.MoveChildDocumentTo(child, child, 0));
            // After the nesting only one top-level child is left, so deleting index 0 empties the
            // list.
            doc.DeleteChildDocument(0);
            Assert.Empty(doc.ChildDocuments);

            // Switching to Receipt replaces the fields with F0, F1 and Shop and drops every table.
            // F0 keeps "ACME" as a same-typed string, while F1, now integer, loses the double and
            // reads null.
            doc.ChangeDocumentType("Receipt", true);
            Assert.Equal(new[] { "F0", "F1", "Shop" }, doc.IndexFields.Select(f => f.FieldName));
            Assert.Equal(new object[] { "ACME", null }, doc.IndexFields.Take(2).Select(f => f.FieldValue.Get()));
            Assert.Equal(DtoMIVONEXDataType.MIVONEXInteger, doc.IndexFields[1].FieldType);
            Assert.Empty(doc.Tables);

            // IsModified is true after the edits, cleared by Save without losing values, and set
            // again by the next field change.
            Assert.True(doc.IsModified);
            doc.Save();
            Assert.False(doc.IsModified);
            Assert.Equal("ACME", doc.IndexFields[0].FieldValue.Get());
            doc.IndexFields[2].FieldValue.Set("Corner shop");
            Assert.True(doc.IsModified);
        }

        [Fact]
        public void CopiedPageKeepsItsMediaWhenTheSourceMediaIsReplaced()
        {
            var doc = CreateInvoice(Api());
            // The copy is taken first. Reading the source stream and assigning it a new one must
            // then leave the copy's "page one" unchanged.
            var copy = doc.CopyPage(0);
            new StreamReader(doc.Media[0].MediaStream).ReadToEnd();
            doc.Media[0].MediaStream = new MemoryStream(Encoding.UTF8.GetBytes("rescanned"));
            Assert.Equal("page one", new StreamReader(copy.DefaultMedia.MediaStream).ReadToEnd());
        }

        [Fact]
        public void FieldRulesAreEnforced()
        {
            // Created without Initialize, so the document has no type yet.
            var doc = Api().CreateDocumentFactory().CreateMIVONEXDoc(new DtoWorkItemData());
            Assert.Throws<InvalidOperationException>(() => doc.AddDynamicIndexField(new MIVONEXFieldDefinition("Note", DtoMIVONEXDataType.MIVONEXString)));
            doc.Initialize("Invoice");
            // Name clashes ignore case: "f0" collides with the defined field F0.
            Assert.Throws<InvalidOperationException>(() => doc.AddDynamicIndexField(new MIVONEXFieldDefinition("f0", DtoMIVONEXDataType.MIVONEXString)));
            // Only dynamic fields can be removed, and F0 is defined by the type.
            Assert.Throws<InvalidOperationException>(() => doc.RemoveDynamicIndexField("F0"));
            // F4 is the DateTime field and F0 the string field. A value of another type throws
            // ArgumentException instead of being converted.
            Assert.Throws<ArgumentException>(() => doc.IndexFields[4].FieldValue.Set("not a date"));
            Assert.Throws<ArgumentException>(() => doc.IndexFields[0].FieldValue.Set(5));
            // Quantity is a defined column of Lines, so it cannot be removed as a dynamic column.
            Assert.Throws<InvalidOperationException>(() => doc.Tables[0].RemoveDynamicColumn("Quantity"));
        }

        [Fact]
        public void ZipPackageRoundTripKeepsStructureValuesAndMedia()
        {
            var api = Api();
            var converter = api.CreateDocumentConverter();
            var doc = CreateInvoice(api);
            // Asks for media streams, extensions and tables, which the round trip below checks in
            // turn.
            var package = converter.ConvertToDtoDocumentPackage(doc, new ExportPackageConversionOptions
            {
                LoadMediaStreams = true, WithExtensions = true, WithTables = true, BaseUri = new Uri("http://localhost/docs")
            });
            var zip = new MemoryStream();
            DocumentApiFactory.CreateZipConverter().CreateDocumentZip(zip, package);
            // Rewinds the zip so that LoadDocumentZip reads it from the start.
            zip.Position = 0;

            // The zip converter is created from a static method of DocumentApiFactory, and the
            // same document converter turns the loaded package back into a document.
            var copy = converter.ConvertToMIVONEXDocument(DocumentApiFactory.CreateZipConverter().LoadDocumentZip(zip));

            Assert.Equal("invoice 1", copy.Name);
            // The dynamic Note field follows the nine defined fields, so the values are Values
            // followed by "urgent".
            Assert.Equal(Values.Concat(new[] { "urgent" }), copy.IndexFields.Select(f => f.FieldValue.Get()));
            Assert.Equal(new object[] { "bolts", 40, "pcs" }, copy.Tables[0].Rows[0].Cells.Select(c => c.CellValue.Get()));
            Assert.Equal(0.19m, copy.Tables.Single(t => t.IsDynamic).Rows[0].Cells[0].CellValue.Get());
            Assert.Equal("Scan", copy.LoadCustomValue("Source"));
            Assert.Equal("checked", copy.GetExtensionData<Note>().Text);
            Assert.Equal("child", copy.ChildDocuments.Single().IndexFields[0].FieldValue.Get());
            // Media keep their IDs across the round trip, so the page's default media still
            // matches the source ID.
            Assert.Equal(doc.Media[0].ID, copy.Pages.Single().DefaultMedia.ID);
            Assert.Equal("page one", new StreamReader(copy.Media[0].MediaStream).ReadToEnd());
            Assert.Equal("Text", copy.Media[0].MediaType.MediaTypeName);
        }

        [Fact]
        public void PackageWithoutStructureNamesChildrenAndZipsMediaWithoutExtension()
        {
            var api = Api();
            var doc = CreateInvoice(api);
            doc.ChildDocuments[0].Name = "child 1";
            // A media with a null extension is appended to the existing page, to check that the
            // zip still stores its bytes and returns them by media ID.
            var media = new MIVONEXMediaBuilder().CreateMedia("photo", null, api.CreateMediaTypeService().GetMediaType("Text"))
                .WithStream(new MemoryStream(Encoding.UTF8.GetBytes("no extension"))).UseCopyOfStream().Finish();
            doc.Pages[0].AppendMedia(media);
            // WithDocumentStructure is false, yet the package still lists the child document under
            // its name.
            var package = api.CreateDocumentConverter().ConvertToDtoDocumentPackage(doc, new ExportPackageConversionOptions
            {
                LoadMediaStreams = true, WithDocumentStructure = false, BaseUri = new Uri("http://localhost/docs")
            });
            Assert.Equal("child 1", package.Document.ChildDocuments.Single().DocumentName);

            var zip = new MemoryStream();
            DocumentApiFactory.CreateZipConverter().CreateDocumentZip(zip, package);
            zip.Position = 0;
            // The loaded package exposes media streams by ID, here the one without an extension.
            Assert.Equal("no extension", new StreamReader(DocumentApiFactory.CreateZipConverter().LoadDocumentZip(zip).Media[media.ID]).ReadToEnd());
        }

        [Fact]
        public void DtoEditsAreAppliedAndFailedConversionsReported()
        {
            var api = Api();
            var doc = CreateInvoice(api);
            // Media streams are not loaded here; only the DTO document is kept for editing.
            var dto = api.CreateDocumentConverter().ConvertToDtoDocumentPackage(doc, new ExportPackageConversionOptions
            {
                WithExtensions = true, WithTables = true, BaseUri = new Uri("http://localhost/docs")
            }).Document;
            dto.DocumentName = "edited";
            dto.IndexFields[0].FieldValue.TypedValue = "Globex";
            // The chained assignment puts the same invalid text into both TypedValue and Text,
            // first for the date field F4 and next for the integer Quantity cell.
            dto.IndexFields[4].FieldValue.TypedValue = dto.IndexFields[4].FieldValue.Text = "not a date";
            dto.Tables[0].Rows[0].Cells[1].CellValue.TypedValue = dto.Tables[0].Rows[0].Cells[1].CellValue.Text = "many";
            dto.Tables[1].Rows.Clear();
            // A two-rectangle image location on page 0 of the first media is attached to F0; after
            // the sync the rectangle tops 20 and 30 are expected on the document field.
            var location = new DtoImageBasedLocation { Type = "MIVONEXImageBasedLocation", MediaID = doc.Media[0].ID, PageIndex = 0 };
            location.Rectangles.Add(new DtoRectangle { Left = 10, Top = 20, Width = 30, Height = 8 });
            location.Rectangles.Add(new DtoRectangle { Left = 10, Top = 30, Width = 50, Height = 8 });
            dto.IndexFields[0].Location = location;
            dto.CustomValues.Clear();

            // Copies the DTO onto the document. Valid edits are applied, while values that fail to
            // convert keep their old document values and are recorded in
            // dto.FailedConvertedValueUpdates with name and raw text.
            DocumentConverting.SynchronizeDocument(doc, dto);

            // Here the failures come as F4 first and Quantity second, each with the text that
            // could not be converted.
            Assert.Equal(new[] { "F4", "Quantity" }, dto.FailedConvertedValueUpdates.Select(f => f.Name));
            Assert.Equal(new[] { "not a date", "many" }, dto.FailedConvertedValueUpdates.Select(f => f.Value));
            Assert.Equal("edited", doc.Name);
            Assert.Equal(new[] { "Globex", Values[4] }, new[] { doc.IndexFields[0], doc.IndexFields[4] }.Select(f => f.FieldValue.Get()));
            Assert.Equal(40, doc.Tables[0].Rows[0].Cells[1].CellValue.Get());
            Assert.Equal(new[] { 20, 30 }, ((MIVONEXImageBasedLocation)doc.IndexFields[0].Location).AllCoordinates.Select(r => r.Top));
            // Rows and custom values cleared on the DTO are also removed from the document.
            Assert.Empty(doc.Tables[1].Rows);
            Assert.Empty(doc.CustomValues);

            var page = doc.Pages[0];
            // An image-based page location is assigned first and then replaced by a text-based one
            // through UpdatePageLocation, after which the page returns a text-based location with
            // the new anchor.
            page.AssignLocationToMedia(new MIVONEXImageBasedPageLocation(doc.Media[0].ID, 0));
            page.GetMediaLocation(doc.Media[0].ID).UpdatePageLocation(new DtoTextBasedPageLocation { MediaID = doc.Media[0].ID, Anchor = "Total" });
            Assert.Equal("Total", ((MIVONEXTextBasedPageLocation)page.GetMediaLocation(doc.Media[0].ID)).Anchor);
        }

        [Fact]
        public void LocalMediaTypesAreTheDefaultsTheCustomOnesAndUnknownNames()
        {
            var service = Api().CreateMediaTypeService();
            // Lookups ignore case: "TEXT" finds the default Text type and "png" finds the custom
            // Png.
            Assert.Equal("text/plain", service.GetMediaType("TEXT").MediaTypeMimeType);
            Assert.Equal("image/png", service.GetMediaType("png").MediaTypeMimeType);
            // Three system media types are listed, in this order.
            Assert.Equal(new[] { "SystemTableList", "SystemCustomExtension", "SystemDocumentTree" }, service.LoadSystemMediaTypes().Select(m => m.MediaTypeName));
            // An unknown name yields a new type whose mime type is "unknown/" plus the name as
            // given. A later lookup with different case returns the same instance, and
            // LoadAllMediaTypes includes it.
            var unknown = service.GetMediaType("Midi");
            Assert.Equal("unknown/Midi", unknown.MediaTypeMimeType);
            Assert.Same(unknown, service.GetMediaType("midi"));
            Assert.Contains(unknown, service.LoadAllMediaTypes());
        }
    }
}
