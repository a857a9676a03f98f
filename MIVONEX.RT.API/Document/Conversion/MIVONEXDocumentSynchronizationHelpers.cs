/*
 * Applies parts of an incoming DTO document onto a MIVONEX document: registering dynamic tables
 * and columns, rebuilding extensions, deleting pages and page locations, inserting and updating
 * locations, and reordering pages. Each helper acts on objects or lists the caller passes in. None
 * of them works out itself which pages or locations were added or removed.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities.Exceptions;



namespace MIVONEX.RT.API.Document.Conversion
{
    internal static class MIVONEXDocumentSynchronizationHelpers
    {
        #region Tables
        /// <summary>
        /// There are three outcomes. A dynamic DTO table with no dynamic table of the same name
        /// (ignoring case) is added whole. Otherwise a table of that name, dynamic or not, has
        /// duplicate column names rejected and missing dynamic columns appended. A non-dynamic DTO
        /// table with no match changes nothing.
        /// </summary>
        internal static void CheckDynamicTablesAndColumns(MIVONEXDocument mivonexDocument, DtoTable dtoTable)
        {
            if (dtoTable.IsDynamic && !mivonexDocument.Tables.Any(t => t.IsDynamic && t.TableName.Equals(dtoTable.Name, StringComparison.OrdinalIgnoreCase)))
            {
                MIVONEXTableDefinition tblDef = GetDynamicTybleDefinition(dtoTable);

                mivonexDocument.AddDynamicTable(tblDef);
            }
            else
            {
                //check if columns are added to existing dynamic tables
                var mivonexTable = mivonexDocument.Tables.FirstOrDefault(t => t.TableName.Equals(dtoTable.Name, StringComparison.OrdinalIgnoreCase));
                if (mivonexTable != null)
                {
                    // Names are compared lower-cased, so "Amount" and "amount" count as
                    // duplicates; the exception names the first duplicate group found.
                    var duplicateColumns = dtoTable.ColumnDefinitions.GroupBy(t => t.Name.ToLower(), f => f, (key, group) => new { ColumnName = key, Count = group.Count() });
                    if (duplicateColumns.Any(g => g.Count > 1))
                        throw new MIVONEXDocumentConversionException("Error While synchronizing table "
                                                                + mivonexTable.TableName + " for document " + mivonexDocument.Name + ". The table contains duplicate column names (" + duplicateColumns.First(g => g.Count > 1).ColumnName + "), and this is not allowed.");

                    foreach (var colDef in dtoTable.ColumnDefinitions)
                    {
                        // A column is added only when it is dynamic in the DTO and no dynamic
                        // column of that name exists; columns are never removed here.
                        if (colDef.IsDynamic && !mivonexTable.ColumnDefinition.Any(c => c.IsDynamic && c.Name.Equals(colDef.Name, StringComparison.OrdinalIgnoreCase)))
                        {
                            MIVONEXColumnDefinition mivonexColDef = new MIVONEXColumnDefinition(colDef.Name, colDef.ColumnType);
                            mivonexColDef.IsDynamic = colDef.IsDynamic;
                            mivonexTable.AddDynamicColumn(mivonexColDef);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Copies the columns in DTO order, keeping each column's type and dynamic flag.
        /// </summary>
        internal static MIVONEXTableDefinition GetDynamicTybleDefinition(DtoTable dtoTable)
        {
            MIVONEXTableDefinition tblDef = new MIVONEXTableDefinition(dtoTable.Name); ;
            foreach (var c in dtoTable.ColumnDefinitions)
            {
                tblDef.AppendColumnDefinition(c.Name, c.ColumnType, c.IsDynamic);
            }

            return tblDef;
        }
        #endregion Tables

        #region Extensions
        /// <summary>
        /// Extensions read from JSON arrive as JObject and are rebuilt as the type named in
        /// TypeName. Null is returned if that name does not resolve or the type does not derive
        /// from MIVONEXExtensionBase. Type.GetType needs an assembly-qualified name for types
        /// outside the calling assembly and core library. Other values are cast directly, giving
        /// null if they are not extensions.
        /// </summary>
        internal static MIVONEXExtensionBase CreateExtension(DtoCustomExtension dtoExtension)
        {
            if (dtoExtension.Extension is JObject jObject)
            {
                Type extensionType = Type.GetType(dtoExtension.TypeName);
                if (extensionType == null || !typeof(MIVONEXExtensionBase).IsAssignableFrom(extensionType))
                    return null;
                return jObject.ToObject(extensionType) as MIVONEXExtensionBase;
            }
            return dtoExtension.Extension as MIVONEXExtensionBase;
        }
        #endregion Extensions


        #region
        /// <summary>
        /// Pages are deleted while their attached media are kept.
        /// </summary>
        internal static void DeleteRemovedPages(List<MIVONEXPage> pagesToDelete)
        {
            foreach (var item in pagesToDelete)
            {
                item.Delete(deleteAttachedMedia: false);
            }
        }
        #endregion


        #region Ordering
        /// <summary>
        /// Ordering logic aligend with soap web service 
        /// </summary>
        /// <param name="mivonexDoc"></param>
        /// <param name="doc"></param>

        internal static void ReorderMivonexPages(MIVONEXDocument mivonexDoc, DtoDocument doc)
        {
            // A null page list becomes empty, which gives every page the same sort key and so
            // leaves the order unchanged.
            if (doc.Pages == null)
            {
                doc.Pages = new List<DtoPage>();
            }

            // Only DTO page IDs that exist in the MIVONEX document are kept, so IndexOf below
            // yields each matched page's DTO rank.
            var dtoOrderedPageIds = doc
                                        .Pages
                                        .Select(dp => dp.ID)
                                        .Where(id => mivonexDoc.Pages.Any(p => p.ID == id))
                                        .ToList();

            // Pages missing from the DTO get -1 and sort first, and OrderBy is stable so ties keep
            // their current order. For example, pages A, B, C with DTO order C, A give ranks A=1,
            // B=-1, C=0, so the target order is B, C, A.
            var mivonexOrder = mivonexDoc
                                .Pages
                                .OrderBy(p => dtoOrderedPageIds.IndexOf(p.ID))
                                .ToList();


            // The lists are guaranteed to be the same size and have the same items in them
            for (int i = 0; i < mivonexDoc.Pages.Count; i++)
            {
                var item = mivonexOrder[i];

                // Only pages not already in place are moved, passing the page's current index and
                // its target index i.
                if (mivonexDoc.Pages[i] != item)
                {
                    // We use .IndexOf because Browser order numbers
                    // and Database order numbers may be different
                    int currentIndex = mivonexDoc.Pages.IndexOf(item);
                    mivonexDoc.MovePage(currentIndex, i);
                }
            }
        }
        #endregion

        #region Modify & Create
        /// <summary>
        /// Each location is matched to the DTO location with the same media ID; when none matches,
        /// null is passed to UpdatePageLocation.
        /// </summary>
        internal static void UpdateModifiedPageLocations(DtoPage dtoPage, List<MIVONEXPageLocation> pageLocationsToUpdate)
        {
            foreach (var mivonexPageLocation in pageLocationsToUpdate)
            {
                //Get the new coordinates from the DTO
                var plocation = dtoPage.PageLocations.FirstOrDefault(p => p.MediaID == mivonexPageLocation.MediaId);
                Extensions.UpdatePageLocation(mivonexPageLocation, plocation);
            }
        }

        internal static void DeleteRemovedPageLocations(List<MIVONEXPageLocation> pageLocationsToDelete)
        {
            foreach (var stgpageLocation in pageLocationsToDelete)
            {
                stgpageLocation.internalRemovePageLocation();
            }
        }

        /// <summary>
        /// A location is assigned only when its media ID, as a default-format Guid string, is found
        /// in the page's internalMedia; otherwise it is created and then dropped.
        /// </summary>
        internal static void InsertAddedPageLocations(MIVONEXPage mivonexPage, List<DtoPageLocation> pageLocationsToAdd)
        {
            foreach (var item in pageLocationsToAdd)
            {
                MIVONEXPageLocation pl = Extensions.createPageLocation(item);
                var media = mivonexPage.internalMedia.Contains(pl.MediaId.ToString());
                if (media)
                {
                    mivonexPage.AssignLocationToMedia(pl);
                }
            }
        }
        #endregion Modify & Create
    }
}
