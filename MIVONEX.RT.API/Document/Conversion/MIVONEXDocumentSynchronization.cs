/*
 * Copies the state of a DtoDocument onto an existing MIVONEXDocument. It sets the name and
 * validity, then reconciles custom values, pages, index fields, extensions and loaded tables. Most
 * collections follow one pattern: target items whose key is absent from the DTO are removed, items
 * present on both sides are updated, and the remaining DTO items are inserted. Value conversion
 * failures in fields and table rows do not abort the sync; they are gathered in
 * dtoDocument.FailedConvertedValueUpdates. Most other failures are rethrown as
 * MIVONEXDocumentConversionException carrying the document, page or table identity.
 */
namespace MIVONEX.RT.API.Document.Conversion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MIVONEX.Common.DTO.Document;
    using MIVONEX.Common.Utilities.Exceptions;

    internal static class MIVONEXDocumentSynchronization
    {
        /// <summary>
        /// Entry point for a full sync. Custom values, pages and fields are reconciled before
        /// extensions and tables, and each step throws on its own failure. A throw therefore leaves
        /// the earlier steps already applied to the target document.
        /// </summary>
        internal static void UpdateMIVONEXDocument(MIVONEXDocument mivonexDocument, DtoDocument dtoDocument)
        {
            if (mivonexDocument == null)
            {
                throw new ArgumentNullException("mivonexDocument");
            }

            if (dtoDocument == null)
            {
                throw new ArgumentNullException("dtoDocument");
            }

            // The list is replaced on every call, so failures from an earlier sync are not
            // reported again. synchronizeFields and the table loop below append to it, so it must
            // be set before they run.
            dtoDocument.FailedConvertedValueUpdates = new List<DtoFailedConvertedValueUpdate>();
            mivonexDocument.Name = dtoDocument.DocumentName;
            mivonexDocument.IsValid = dtoDocument.IsValid;
            synchronizeCustomValues(mivonexDocument, dtoDocument);
            synchronizePages(mivonexDocument, dtoDocument);
            synchronizeFields(mivonexDocument, dtoDocument);
            Extensions.UpdateExtensions(mivonexDocument, dtoDocument.CustomExtensions);

            if (dtoDocument.Tables != null)
            {
                // Grouping by ToLower makes the duplicate check case-insensitive. For example,
                // tables "Items" and "ITEMS" both fall into group "items", and the exception
                // reports the lowercased name. The check runs before any table is changed.
                var dupes = from t in dtoDocument.Tables
                            group t by t.Name.ToLower()
                            into g
                            select new { TableName = g.Key, Count = g.Count() };

                if (dupes.Any(g => g.Count > 1))
                {
                    throw new MIVONEXDocumentConversionException("Error While synchronizing tables for document " + dtoDocument.DocumentName + ". The Document contains duplicate table names (" + dupes.First(g => g.Count > 1).TableName + "), and this is not allowed.");
                }

                // The when filter lets a MIVONEXDocumentConversionException pass through
                // unchanged, including the one UpdateMIVONEXTable throws. Any other exception is
                // wrapped with the document ID.
                try
                {
                    foreach (var dtoTable in dtoDocument.Tables)
                    {
                        // Tables that are not loaded are skipped entirely, so their rows in the
                        // target document keep their current content.
                        if (dtoTable.IsLoaded)
                        {
                            MIVONEXDocumentSynchronizationHelpers.CheckDynamicTablesAndColumns(mivonexDocument, dtoTable);
                            foreach (var failedConvertedValue in UpdateMIVONEXTable(mivonexDocument, dtoTable))
                            {
                                dtoDocument.FailedConvertedValueUpdates.Add(failedConvertedValue);
                            }
                        }
                    }
                }
                catch (Exception exc) when (!(exc is MIVONEXDocumentConversionException))
                {
                    throw new MIVONEXDocumentConversionException(string.Format("Error saving tables of document {0}.", dtoDocument.ID), exc);
                }
            }
        }

        /// <summary>
        /// Reconciles one table's rows by row ID and returns the conversion failures reported by
        /// UpdateRow and AddRow. The target table is matched by exact, case-sensitive name. First
        /// throws when no table matches, and that exception is wrapped like every other one here.
        /// </summary>
        internal static IList<DtoFailedConvertedValueUpdate> UpdateMIVONEXTable(MIVONEXDocument mivonexDocument, DtoTable dtoTable)
        {
            if (mivonexDocument == null)
            {
                throw new ArgumentNullException("mivonexDocument");
            }

            var failedConvertedValueUpdates = new List<DtoFailedConvertedValueUpdate>();
            try
            {
                var rowsin = dtoTable.RowsById();
                var tableout = mivonexDocument.Tables.First(d => d.TableName == dtoTable.Name);
                var rowsout = tableout.RowsById();
                var toRemove = rowsout.Where(r => !rowsin.ContainsKey(r.Key));
                // newrows pairs each DTO row missing from the target with its position in
                // dtoTable.Rows, so AddRow can place it at that index. The query is deferred, so
                // it is re-evaluated each time it is enumerated.
                var newrows = rowsin.Where(r => !rowsout.ContainsKey(r.Key.Value))
                                    .Select(r => Tuple.Create(dtoTable.Rows.IndexOf(r.Value), r));

                // Rows present on both sides are updated in place. For example, with target rows
                // 1, 2, 3 and DTO rows 2, 3, 4: rows 2 and 3 are updated, row 1 is deleted, and
                // row 4 is added at its DTO index 2.
                foreach (var r in rowsin.Where(r => !newrows.Any(nr => nr.Item2.Key == r.Key)))
                {
                    var rowFailedConvertedValueUpdates = rowsout[r.Key.Value].UpdateRow(r.Value);
                    failedConvertedValueUpdates.AddRange(rowFailedConvertedValueUpdates);
                }

                foreach (var r in toRemove)
                {
                    tableout.DeleteRow(r.Value);
                }

                foreach (var r in newrows)
                {
                    var rowFailedConvertedValueUpdates = tableout.AddRow(r.Item2.Value, r.Item1);
                    failedConvertedValueUpdates.AddRange(rowFailedConvertedValueUpdates);
                }

                // Table extensions are synced last, after all row changes are applied.
                tableout.UpdateExtensions(dtoTable.CustomExtensions);
            }
            catch (Exception exc)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error saving table '{0}' of document '{1}'.", dtoTable.Name, mivonexDocument.ID), exc);
            }

            return failedConvertedValueUpdates;
        }

        /// <summary>
        /// Reconciles a set of extension streams with the DTO list, matching by ID. A null list
        /// counts as empty, so every existing extension is removed.
        /// </summary>
        internal static void synchronizeExtensions(MIVONEXCustomExtension mivonexExtension, IList<DtoCustomExtension> listDtoExtension)
        {
            if (listDtoExtension == null)
            {
                listDtoExtension = new List<DtoCustomExtension>();
            }

            List<MIVONEXExtensionStream> extensionsToDelete = new List<MIVONEXExtensionStream>();
            List<MIVONEXExtensionStream> extensionsToUpdate = new List<MIVONEXExtensionStream>();
            List<DtoCustomExtension> extensionsToInsert = null;

            // Iterates over an array snapshot of the extensions, so the collection is not
            // enumerated directly while items are classified.
            foreach (MIVONEXExtensionStream extension in mivonexExtension.extensions.ToArray())
            {
                if (listDtoExtension.FirstOrDefault(d => d.ID == extension.ID) == null)
                {
                    extensionsToDelete.Add(extension);
                }
                else
                {
                    extensionsToUpdate.Add(extension);
                }
            }

            // Every existing extension has already been sorted into delete or update. What remains
            // are DTO entries whose ID matches no current extension; these become inserts.
            extensionsToInsert = listDtoExtension.Where(d => !extensionsToDelete.Any(e => e.ID == d.ID))
                .Where(d => !extensionsToUpdate.Any(e => e.ID == d.ID))
                .ToList();

            // Removals run before updates and inserts, so the deleted streams are gone before any
            // new data is set.
            foreach (MIVONEXExtensionStream mivonexExtDel in extensionsToDelete)
            {
                mivonexExtension.RemoveExtension(mivonexExtDel);
            }

            foreach (MIVONEXExtensionStream item in extensionsToUpdate)
            {
                synchronizeExtension(item, listDtoExtension.FirstOrDefault(d => d.ID == item.ID));
            }

            foreach (DtoCustomExtension dtoExt in extensionsToInsert)
            {
                // For inserts, the type is resolved from the DTO's assembly-qualified name, and a
                // new extension object is built from the DTO.
                mivonexExtension.SetExtensionData(
                    Type.GetType(dtoExt.ExtensionTypeQualifiedName),
                    MIVONEXDocumentSynchronizationHelpers.CreateExtension(dtoExt));
            }
        }

        /// <summary>
        /// Replaces the stream's object with one built from the DTO. Both stored type names are
        /// recomputed from dtoExtension.TypeName.
        /// </summary>
        private static void synchronizeExtension(MIVONEXExtensionStream mivonexExtension, DtoCustomExtension dtoExtension)
        {
            mivonexExtension.ExtensionObject = MIVONEXDocumentSynchronizationHelpers.CreateExtension(dtoExtension);
            mivonexExtension.ExtensionTypeName = Type.GetType(dtoExtension.TypeName).FullName;
            mivonexExtension.ExtensionTypeQualifiedName = Type.GetType(dtoExtension.TypeName).AssemblyQualifiedName;
        }

        /// <summary>
        /// Runs only when both field lists exist. Duplicate names are rejected case-insensitively
        /// before any field is touched. Field matching below is also case-insensitive.
        /// </summary>
        private static void synchronizeFields(MIVONEXDocument mivonexDocument, DtoDocument dtoDocument)
        {
            try
            {
                if (dtoDocument.IndexFields != null && mivonexDocument.IndexFields != null)
                {
                    var dupes = from f in dtoDocument.IndexFields
                                group f by f.Name.ToLower()
                                into g
                                select new { FieldName = g.Key, Count = g.Count() };

                    if (dupes.Any(g => g.Count > 1))
                    {
                        throw new MIVONEXDocumentConversionException("Error While synchronizing fields for document " + dtoDocument.DocumentName + ". The Document contains duplicate field names (" + dupes.First(g => g.Count > 1).FieldName + "), and this is not allowed.");
                    }

                    foreach (var field in dtoDocument.IndexFields)
                    {
                        // A dynamic DTO field with no dynamic counterpart is first added as a new
                        // definition. This lets the lookup on the next line find it and receive
                        // its value.
                        if (field.IsDynamic && !mivonexDocument.IndexFields.Any(f => f.IsDynamic && f.FieldName.Equals(field.Name, StringComparison.OrdinalIgnoreCase)))
                        {
                            var newField = new MIVONEXFieldDefinition(field.Name, field.FieldType, false);
                            mivonexDocument.AddDynamicIndexField(newField);
                        }

                        // Non-dynamic DTO fields with no matching target field are skipped without
                        // any error.
                        var mivonexField = mivonexDocument.IndexFields.FirstOrDefault(f => f.FieldName.Equals(field.Name, StringComparison.OrdinalIgnoreCase));
                        // UpdateField returning false marks a failed value conversion. The raw
                        // text is recorded as a failure instead of stopping the sync.
                        if (mivonexField != null && !DocumentConvertingMethods.UpdateField(field, mivonexField))
                        {
                            var failedConvertedValueUpdate = new DtoFailedConvertedValueUpdate()
                            {
                                IsField = true,
                                Type = field.FieldType,
                                Name = field.Name,
                                Value = field.FieldValue.Text,
                            };

                            dtoDocument.FailedConvertedValueUpdates.Add(failedConvertedValueUpdate);

                            // The DTO field value is reset to untyped, unconverted and unset. This
                            // keeps the DTO from still holding a value that the target rejected.
                            field.FieldValue.TypedValue = null;
                            field.FieldValue.IsConverted = false;
                            field.FieldValue.IsSet = false;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error saving fields of document '{0}'.", dtoDocument.ID), exc);
            }
        }

        /// <summary>
        /// Reconciles document custom values by exact key. Duplicate keys raise
        /// InvalidOperationException, which the catch below wraps with the document ID.
        /// </summary>
        private static void synchronizeCustomValues(MIVONEXDocument mivonexDocument, DtoDocument dtoDocument)
        {
            try
            {
                if (dtoDocument.CustomValues != null)
                {
                    var dupes = from c in dtoDocument.CustomValues
                                group c by c.Key
                                into g
                                where g.Count() > 1
                                select g;
                    if (dupes.Any())
                    {
                        throw new InvalidOperationException("Duplicate keys are not allowed for custom values");
                    }
                }

                // A null or empty DTO list clears all target values. ToList takes a snapshot
                // because RemoveCustomValue changes the collection being read.
                if (dtoDocument.CustomValues == null || dtoDocument.CustomValues.Count == 0)
                {
                    foreach (var cv in mivonexDocument.CustomValues.ToList())
                    {
                        mivonexDocument.RemoveCustomValue(cv.Key);
                    }

                    return;
                }

                var cin = dtoDocument.CustomValues;
                var cout = mivonexDocument.CustomValues;

                // deleted is materialized before any change, because it reads the target
                // collection. created stays deferred, but removing keys that are absent from the
                // DTO does not change its result.
                var deleted = cout.Where(r => !cin.Any(c => c.Key == r.Key)).ToList();
                var created = cin.Where(r => !cout.Any(c => c.Key == r.Key));

                // Keys present on both sides are rewritten with the flag false, and a null value
                // becomes an empty string. For example, with target {a, b} and DTO {b, c}: b is
                // rewritten, a is removed, and c is added with the flag true.
                foreach (var dtoValue in cin.Where(r => !created.Any(nr => nr.Key == r.Key)))
                {
                    mivonexDocument.AddCustomValue(dtoValue.Key, dtoValue.Value ?? string.Empty, false);
                }

                foreach (var mivonexDeleted in deleted)
                {
                    mivonexDocument.RemoveCustomValue(mivonexDeleted.Key);
                }

                foreach (var dtoNew in created)
                {
                    // New keys pass their value through unchanged, including null.
                    mivonexDocument.AddCustomValue(dtoNew.Key, dtoNew.Value, true);
                }
            }
            catch (Exception exc)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error saving custom values of document '{0}'.", dtoDocument.ID), exc);
            }
        }

        /// <summary>
        /// Page-level copy of the document custom value sync, with the same rules. Errors carry the
        /// page ID.
        /// </summary>
        private static void synchronizeCustomValues(MIVONEXPage mivonexPage, DtoPage dtoPage)
        {
            try
            {
                if (dtoPage.CustomValues != null)
                {
                    var dupes = from c in dtoPage.CustomValues
                                group c by c.Key
                                into g
                                where g.Count() > 1
                                select g;
                    if (dupes.Any())
                    {
                        throw new InvalidOperationException("Duplicate keys are not allowed for custom values");
                    }
                }

                if (dtoPage.CustomValues == null || dtoPage.CustomValues.Count == 0)
                {
                    foreach (var cv in mivonexPage.CustomValues.ToList())
                    {
                        mivonexPage.RemoveCustomValue(cv.Key);
                    }

                    return;
                }

                var cin = dtoPage.CustomValues;
                var cout = mivonexPage.CustomValues;

                var deleted = cout.Where(r => !cin.Any(c => c.Key == r.Key)).ToList();
                var created = cin.Where(r => !cout.Any(c => c.Key == r.Key));

                foreach (var dtoValue in cin.Where(r => !created.Any(nr => nr.Key == r.Key)))
                {
                    mivonexPage.AddCustomValue(dtoValue.Key, dtoValue.Value ?? string.Empty, false);
                }

                foreach (var mivonexDeleted in deleted)
                {
                    mivonexPage.RemoveCustomValue(mivonexDeleted.Key);
                }

                foreach (var dtoNew in created)
                {
                    mivonexPage.AddCustomValue(dtoNew.Key, dtoNew.Value, true);
                }
            }
            catch (Exception exc)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error saving custom values of page '{0}'.", dtoPage.ID), exc);
            }
        }

        /// <summary>
        /// Matches pages by ID. A null DTO page list marks every existing page for deletion.
        /// </summary>
        private static void synchronizePages(MIVONEXDocument mivonexDocument, DtoDocument dtoDocument)
        {
            List<MIVONEXPage> pagesToDelete = new List<MIVONEXPage>();
            List<MIVONEXPage> pagesToUpdate = new List<MIVONEXPage>();
            List<DtoPage> pagesToAdd = new List<DtoPage>();

            foreach (var page in mivonexDocument.Pages)
            {
                if (dtoDocument.Pages == null || dtoDocument.Pages.FirstOrDefault(d => d.ID == page.ID) == null)
                {
                    pagesToDelete.Add(page);
                }
                else
                {
                    pagesToUpdate.Add(page);
                }
            }

            if (dtoDocument.Pages != null)
            {
                pagesToAdd = dtoDocument.Pages.Where(d => !pagesToDelete.Any(e => e.ID == d.ID))
                .Where(d => !pagesToUpdate.Any(e => e.ID == d.ID))
                .ToList();
            }

            // Updates run first, so each kept page already holds its DTO PageIndex when the pages
            // are reordered. Deletions follow, and new pages are appended last.
            updateModifiedPages(dtoDocument, pagesToUpdate);
            MIVONEXDocumentSynchronizationHelpers.ReorderMivonexPages(mivonexDocument, dtoDocument);
            MIVONEXDocumentSynchronizationHelpers.DeleteRemovedPages(pagesToDelete);
            insertAddedPages(mivonexDocument, pagesToAdd);
        }

        /// <summary>
        /// The DTO page lookup cannot come back empty, because pagesToUpdate holds only pages whose
        /// ID was found in dtoDocument.Pages.
        /// </summary>
        private static void updateModifiedPages(DtoDocument dtoDocument, List<MIVONEXPage> pagesToUpdate)
        {
            foreach (var mivonexPage in pagesToUpdate)
            {
                var dtoPage = dtoDocument.Pages.FirstOrDefault(p => p.ID == mivonexPage.ID);
                mivonexPage.PageIndex = dtoPage.PageIndex;
                mivonexPage.PageFlags = dtoPage.PageFlags;
                mivonexPage.IsFrontPage = dtoPage.IsFront;
                mivonexPage.IsVisible = dtoPage.IsVisible;
                mivonexPage.defaultMediaIdentifier = dtoPage.DefaultMediaId;

                synchronizeCustomValues(mivonexPage, dtoPage);

                // Media assignments are replaced only for loaded pages. For unloaded pages the
                // existing assignments stay. A loaded page with null Media ends up with no media.
                if (dtoPage.IsLoaded)
                {
                    mivonexPage.internalMedia.Clear();
                    if (dtoPage.Media != null)
                    {
                        foreach (DtoMedia media in dtoPage.Media)
                        {
                            mivonexPage.internalAssignMediaToPage(media.ID.ToString());
                        }
                    }
                }

                Extensions.UpdateExtensions(mivonexPage, dtoPage.CustomExtensions);
                // Locations are synced after media, on the kept page.
                synchronizePageLocations(mivonexPage, dtoPage);
            }
        }

        /// <summary>
        /// Each DTO page without a target counterpart is appended, then its custom values, media
        /// IDs and extensions are copied onto it.
        /// </summary>
        private static void insertAddedPages(MIVONEXDocument mivonexDocument, List<DtoPage> pagesToAdd)
        {
            foreach (var dtoPage in pagesToAdd)
            {
                var newMivonexPage = mivonexDocument.AppendPage(new MIVONEXPage()
                {
                    ID = dtoPage.ID,
                    PageIndex = dtoPage.PageIndex,
                    IsVisible = dtoPage.IsVisible,
                    IsFrontPage = dtoPage.IsFront,
                    PageFlags = dtoPage.PageFlags,
                    defaultMediaIdentifier = dtoPage.DefaultMediaId,
                });

                synchronizeCustomValues(newMivonexPage, dtoPage);

                if (dtoPage.Media != null)
                {
                    foreach (DtoMedia media in dtoPage.Media)
                    {
                        newMivonexPage.internalMedia.Add(media.ID.ToString());
                    }
                }

                Extensions.UpdateExtensions(newMivonexPage, dtoPage.CustomExtensions);
                // Locations are added after media because the check reads internalMedia. A
                // location whose media ID is not among the page's media is dropped.
                if (dtoPage.PageLocations != null)
                {
                    foreach (DtoPageLocation dtoPageLocation in dtoPage.PageLocations)
                    {
                        MIVONEXPageLocation mivonexPageLocation = Extensions.createPageLocation(dtoPageLocation);
                        if (newMivonexPage.internalMedia.Contains(mivonexPageLocation.MediaId.ToString()))
                        {
                            newMivonexPage.AssignLocationToMedia(mivonexPageLocation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles a page's locations by media ID rather than by a location ID. A null DTO
        /// location list deletes every existing location. Deletions, updates and inserts run in
        /// that order.
        /// </summary>
        private static void synchronizePageLocations(MIVONEXPage mivonexPage, DtoPage dtoPage)
        {
            List<MIVONEXPageLocation> pageLocationsToDelete = new List<MIVONEXPageLocation>();
            List<MIVONEXPageLocation> pageLocationsToUpdate = new List<MIVONEXPageLocation>();
            List<DtoPageLocation> pageLocationsToAdd = new List<DtoPageLocation>();

            foreach (var mivonexPageLocation in mivonexPage.internalPageLocations)
            {
                if (dtoPage.PageLocations == null || dtoPage.PageLocations.FirstOrDefault(l => l.MediaID == mivonexPageLocation.MediaId) == null)
                {
                    pageLocationsToDelete.Add(mivonexPageLocation);
                }
                else
                {
                    pageLocationsToUpdate.Add(mivonexPageLocation);
                }
            }

            if (dtoPage.PageLocations != null)
            {
                pageLocationsToAdd = dtoPage.PageLocations.Where(d => !pageLocationsToDelete.Any(e => e.MediaId == d.MediaID))
                .Where(d => !pageLocationsToUpdate.Any(e => e.MediaId == d.MediaID))
                .ToList();
            }

            MIVONEXDocumentSynchronizationHelpers.DeleteRemovedPageLocations(pageLocationsToDelete);
            MIVONEXDocumentSynchronizationHelpers.UpdateModifiedPageLocations(dtoPage, pageLocationsToUpdate);
            MIVONEXDocumentSynchronizationHelpers.InsertAddedPageLocations(mivonexPage, pageLocationsToAdd);
        }
    }
}
