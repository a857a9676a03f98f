/*
 * Maps document model objects to and from REST transfer objects: locations of fields, rows, cells
 * and pages, table rows and custom extensions. Reads go through GetLocationDto, which turns a
 * stored location into a transfer object. Writes go through the Update* methods. Each one compares
 * the model's location class with the incoming transfer type, updates the location in place when
 * they match, builds a replacement through createLocation or createPageLocation when they differ,
 * and clears it when the incoming value is null. Row updates chain the row location, the cells by
 * position and then the custom extensions, and return the cell values that failed to convert
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities;


namespace MIVONEX.RT.API.Document
{
    internal static class Extensions
    {
        /// <summary>
        /// Any exception from Save is wrapped in a RESTServiceException whose message names the
        /// document ID, and the original is kept as the inner exception.
        /// </summary>
        public static void TrySave(this MIVONEXDocument mivonexDoc)
        {
            try
            {
                mivonexDoc.Save();
            }
            catch (Exception internalEx)
            {
                throw new MIVONEX.Common.Utilities.Exceptions.RESTServiceException(string.Format("Failed to save document '{0}'.", mivonexDoc.ID), internalEx);
            }
        }

        /// <summary>
        /// Returns null when the property key is absent, or when its value is not an image-, text-
        /// or time-based location. The Type string is the runtime class name, the same value that
        /// areSameType and Update later compare against.
        /// </summary>
        public static DtoLocation GetLocationDto(this MIVONEXCustomExtension obj, string loc)
        {
            if (obj.Properties.ContainsKey(loc))
            {
                var location = obj.Properties[loc].Value as MIVONEXLocation;

                var imgLoc = location as MIVONEXImageBasedLocation;

                if (imgLoc != null)
                {
                    var dtoImgLoc = new DtoImageBasedLocation()
                    {
                        Type = location.GetType().Name,
                        MediaID = imgLoc.MediaId,
                        PageIndex = imgLoc.PageIndex,
                        XRes = imgLoc.XRes,
                        YRes = imgLoc.YRes,
                        Rectangles = new List<DtoRectangle>()
                    };
                    // Copies every coordinate in order, so a location with three rectangles yields
                    // a Rectangles list of three.
                    foreach (var item in imgLoc.AllCoordinates)
                    {
                        dtoImgLoc.Rectangles.Add(new DtoRectangle()
                        {
                            Left = item.Left,
                            Top = item.Top,
                            Width = item.Width,
                            Height = item.Height,
                        });
                    }

                    // Legacy Properties.
                    dtoImgLoc.Rectangle = dtoImgLoc.Rectangles.FirstOrDefault();

                    return dtoImgLoc;
                }

                var textLoc = location as MIVONEXTextBasedLocation;

                if (textLoc != null)
                {
                    return new DtoTextBasedLocation()
                    {
                        Type = location.GetType().Name,
                        MediaID = textLoc.MediaId,
                        Length = textLoc.Length,
                        Anchor = textLoc.Anchor,
                        Offset = textLoc.Offset
                    };
                }

                var timeLoc = location as MIVONEXTimeBasedLocation;
                if (timeLoc != null)
                {
                    return new DtoTimeBasedLocation()
                    {
                        Type = location.GetType().Name,
                        MediaID = timeLoc.MediaId,
                        StartTime = timeLoc.StartTime,
                        Duration = timeLoc.Duration
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// areSameType reports false when both sides are null, because the sentinels "null" and
        /// "null2" differ. That case then reaches the last branch and assigns null, so Update is
        /// never called on a null location.
        /// </summary>
        public static void UpdateLocation(this MIVONEXField field, DtoField dto)
        {
            if (areSameType(field.Location, dto.Location))
            {
                field.Location.Update(dto.Location);
            }
            else if (dto.Location != null)
            {
                field.Location = createLocation(dto.Location);
            }
            else
            {
                field.Location = null;
            }
        }
        public static void UpdateCapturedLocation(this MIVONEXField field, DtoField dto)
        {
            if (areSameType(field.CapturedLocation, dto.CapturedLocation))
            {
                field.CapturedLocation.Update(dto.CapturedLocation);
            }
            else if (dto.CapturedLocation != null)
            {
                field.CapturedLocation = createLocation(dto.CapturedLocation);
            }
            else
            {
                field.CapturedLocation = null;
            }
        }

        /// <summary>
        /// A matching class is updated in place. A differing non-null value removes the old page
        /// location and attaches a newly built one to the same page. A null value only removes the
        /// old one.
        /// </summary>
        public static void UpdatePageLocation(this MIVONEXPageLocation mivonexPageLocation, DtoPageLocation dtoPageLocation)
        {
            if (areSameType(mivonexPageLocation, dtoPageLocation))
            {
                mivonexPageLocation.Update(dtoPageLocation);
                return;
            }
            if (dtoPageLocation != null)
            {
                // The owner is kept in a local so the new location can be assigned to the same
                // page after the old one has been removed.
                var page = mivonexPageLocation.owner;
                mivonexPageLocation.internalRemovePageLocation();
                page.AssignLocationToMedia(createPageLocation(dtoPageLocation));
                return;
            }
            mivonexPageLocation.internalRemovePageLocation();
        }

        public static void UpdateLocation(this MIVONEXRow mivonexRow, DtoRow dtoRow)
        {
            if (areSameType(mivonexRow.Location, dtoRow.Location))
            {
                mivonexRow.Location.Update(dtoRow.Location);
            }
            else if (dtoRow.Location != null)
            {
                mivonexRow.Location = createLocation(dtoRow.Location);
            }
            else
            {
                mivonexRow.Location = null;
            }
        }
        public static void UpdateLocation(this MIVONEXCell mivonexCell, DtoCell dtoCell)
        {
            if (areSameType(mivonexCell.Location, dtoCell.Location))
            {
                mivonexCell.Location.Update(dtoCell.Location);
            }
            else if (dtoCell.Location != null)
            {
                mivonexCell.Location = createLocation(dtoCell.Location);
            }
            else
            {
                mivonexCell.Location = null;
            }
        }
        public static void UpdateCapturedLocation(this MIVONEXCell mivonexCell, DtoCell dtoCell)
        {
            if (areSameType(mivonexCell.CapturedLocation, dtoCell.CapturedLocation))
            {
                mivonexCell.CapturedLocation.Update(dtoCell.CapturedLocation);
            }
            else if (dtoCell.CapturedLocation != null)
            {
                mivonexCell.CapturedLocation = createLocation(dtoCell.CapturedLocation);
            }
            else
            {
                mivonexCell.CapturedLocation = null;
            }
        }

        /// <summary>
        /// Dispatches on the transfer object's Type string and casts both sides to that subtype.
        /// Callers reach it only after areSameType has matched the model's class name to dto.Type.
        /// Any other Type value throws ArgumentException.
        /// </summary>
        public static void Update(this MIVONEXLocation loc, DtoLocation dto)
        {
            switch (dto.Type)
            {
                case "MIVONEXImageBasedLocation":
                    var imageLoc = loc as MIVONEXImageBasedLocation;
                    var dtoImageLoc = dto as DtoImageBasedLocation;
                    imageLoc.MediaId = dto.MediaID;
                    // PageIndex is nullable on the transfer object; .Value throws
                    // InvalidOperationException when it is missing.
                    imageLoc.PageIndex = dtoImageLoc.PageIndex.Value;
                    imageLoc.XRes = dtoImageLoc.XRes;
                    imageLoc.YRes = dtoImageLoc.YRes;
                    // The coordinate list is rebuilt from scratch, so rectangles absent from the
                    // transfer object are dropped rather than merged.
                    imageLoc.internalAllCoordinates = new List<MIVONEXRectangle>();
                    foreach (var dtoRectangle in dtoImageLoc.Rectangles)
                    {
                        imageLoc.internalAllCoordinates.Add(MIVONEXRectangle.Create(dtoRectangle.Left, dtoRectangle.Top, dtoRectangle.Width, dtoRectangle.Height));
                    }
                    imageLoc.XRes = dtoImageLoc.XRes;
                    imageLoc.YRes = dtoImageLoc.YRes;
                    break;
                case "MIVONEXTextBasedLocation":
                    var textLoc = loc as MIVONEXTextBasedLocation;
                    var dtoTextLoc = dto as DtoTextBasedLocation;
                    textLoc.MediaId = dto.MediaID;
                    textLoc.Anchor = dtoTextLoc.Anchor;
                    textLoc.Offset = dtoTextLoc.Offset;
                    textLoc.Length = dtoTextLoc.Length;
                    break;
                case "MIVONEXTimeBasedLocation":
                    var timeLoc = loc as MIVONEXTimeBasedLocation;
                    var dtoTimeLoc = dto as DtoTimeBasedLocation;
                    timeLoc.MediaId = dto.MediaID;
                    timeLoc.StartTime = dtoTimeLoc.StartTime;
                    timeLoc.Duration = dtoTimeLoc.Duration;
                    break;
                default:
                    throw new ArgumentException("Invalid location type", "dto");
            }
        }
        /// <summary>
        /// Unlike the other Update, this one dispatches on the model's runtime type and assumes dto
        /// is the matching subtype. MediaId is copied only for image-based page locations; time-
        /// and text-based ones keep their media ID.
        /// </summary>
        public static void Update(this MIVONEXPageLocation loc, DtoPageLocation dto)
        {
            var imageLoc = loc as MIVONEXImageBasedPageLocation;
            if (imageLoc != null)
            {
                var dtoImageLoc = dto as DtoImageBasedPageLocation;

                imageLoc.MediaId = dtoImageLoc.MediaID;
                imageLoc.MediaFrameIndex = dtoImageLoc.MediaFrameIndex;
                imageLoc.XRes = dtoImageLoc.XRes;
                imageLoc.YRes = dtoImageLoc.YRes;
                imageLoc.Width = dtoImageLoc.Width;
                imageLoc.Height = dtoImageLoc.Height;
                return;
            }

            var timeLoc = loc as MIVONEXTimeBasedPageLocation;
            if (timeLoc != null)
            {
                var dtoTimeLoc = dto as DtoTimeBasedPageLocation;
                timeLoc.StartTime = dtoTimeLoc.StartTime;
                timeLoc.Duration = dtoTimeLoc.Duration;
                return;
            }

            var textLoc = loc as MIVONEXTextBasedPageLocation;
            if (textLoc != null)
            {
                var dtoTextLoc = dto as DtoTextBasedPageLocation;
                textLoc.Anchor = dtoTextLoc.Anchor;
                textLoc.Offset = dtoTextLoc.Offset;
                textLoc.Length = dtoTextLoc.Length;
                return;
            }

            throw new ArgumentException("Invalid page location type", "dto");
        }

        /// <summary>
        /// Builds a new model location from the transfer object's runtime type, checking image,
        /// then time, then text. Any other subtype throws ArgumentException.
        /// </summary>
        internal static MIVONEXLocation createLocation(DtoLocation dtoLocation)
        {
            var imageLoc = dtoLocation as DtoImageBasedLocation;
            if (imageLoc != null)
            {
                // The first rectangle goes to the constructor. With no rectangles,
                // convertRectangle(null) supplies a default rectangle and PageIndex.Value still
                // has to be present.
                var newImageLoc = new MIVONEXImageBasedLocation(imageLoc.MediaID, imageLoc.PageIndex.Value, convertRectangle(imageLoc.Rectangles.FirstOrDefault()))
                {
                    XRes = imageLoc.XRes,
                    YRes = imageLoc.YRes,
                };
                // The remaining rectangles are appended in order; for example, three transfer
                // rectangles give the constructor one and append two.
                foreach (var dtoRectangle in imageLoc.Rectangles.Skip(1))
                {
                    newImageLoc.internalAllCoordinates.Add(convertRectangle(dtoRectangle));
                }
                return newImageLoc;
            }

            var timeLoc = dtoLocation as DtoTimeBasedLocation;
            if (timeLoc != null)
            {
                return new MIVONEXTimeBasedLocation(timeLoc.MediaID)
                {
                    StartTime = timeLoc.StartTime,
                    Duration = timeLoc.Duration,
                };
            }

            var textLoc = dtoLocation as DtoTextBasedLocation;
            if (textLoc != null)
            {
                return new MIVONEXTextBasedLocation(textLoc.MediaID)
                {
                    Anchor = textLoc.Anchor,
                    Offset = textLoc.Offset,
                    Length = textLoc.Length,
                };
            }

            throw new ArgumentException("Invalid location type", "dtoLocation");
        }

        internal static MIVONEXPageLocation createPageLocation(DtoPageLocation dtoLocation)
        {
            var imageLoc = dtoLocation as DtoImageBasedPageLocation;
            if (imageLoc != null)
            {
                // The full constructor is used only when all four optional values are present. If
                // XRes is given but Height is missing, the short constructor runs and XRes is not
                // applied.
                if (imageLoc.XRes.HasValue && imageLoc.YRes.HasValue && imageLoc.Width.HasValue && imageLoc.Height.HasValue)
                    return new MIVONEXImageBasedPageLocation(imageLoc.MediaID, imageLoc.MediaFrameIndex, imageLoc.XRes.Value, imageLoc.YRes.Value, imageLoc.Width.Value, imageLoc.Height.Value);

                return new MIVONEXImageBasedPageLocation(imageLoc.MediaID, imageLoc.MediaFrameIndex);
            }

            var timeLoc = dtoLocation as DtoTimeBasedPageLocation;
            if (timeLoc != null)
                return new MIVONEXTimeBasedPageLocation(timeLoc.MediaID) { StartTime = timeLoc.StartTime, Duration = timeLoc.Duration };

            var textLoc = dtoLocation as DtoTextBasedPageLocation;
            if (textLoc != null)
                return new MIVONEXTextBasedPageLocation(textLoc.MediaID) { Anchor = textLoc.Anchor, Offset = textLoc.Offset, Length = textLoc.Length };

            throw new ArgumentException("Invalid location type", "dtoLocation");
        }

        /// <summary>
        /// Compares the transfer object's Type string with the model's class name, for example
        /// "MIVONEXTextBasedLocation" on both sides. The two different null sentinels make a pair
        /// of nulls compare unequal.
        /// </summary>
        private static bool areSameType(MIVONEXLocation mivonexLocation, DtoLocation dtoLocation)
        {
            return (dtoLocation == null ? "null" : dtoLocation.Type) == (mivonexLocation == null ? "null2" : mivonexLocation.GetType().Name);
        }
        /// <summary>
        /// Compares class names rather than a Type property. Both names are uppercased and every
        /// "DTO" or "MIVONEX" is removed, so DtoImageBasedPageLocation and
        /// MIVONEXImageBasedPageLocation both become "IMAGEBASEDPAGELOCATION". The default strings
        /// "dto" and "mivonex" make any null compare unequal.
        /// </summary>
        private static bool areSameType(MIVONEXPageLocation mivonexPageLocation, DtoPageLocation dtoPageLocation)
        {
            string dtoClassName = "dto";
            if (dtoPageLocation != null)
            {
                dtoClassName = dtoPageLocation.GetType().Name.ToUpper();
                dtoClassName = dtoClassName.Replace("DTO", string.Empty);
            }

            string mivonexClassName = "mivonex";
            if (mivonexPageLocation != null)
            {
                mivonexClassName = mivonexPageLocation.GetType().Name.ToUpper();
                mivonexClassName = mivonexClassName.Replace("MIVONEX", string.Empty);
            }

            return dtoClassName == mivonexClassName;
        }
        /// <summary>
        /// A null input yields a default-constructed rectangle instead of null.
        /// </summary>
        private static MIVONEXRectangle convertRectangle(DtoRectangle dtoRectangle)
        {
            MIVONEXRectangle rect = new MIVONEXRectangle();
            if (dtoRectangle != null)
            {
                rect.Top = dtoRectangle.Top;
                rect.Left = dtoRectangle.Left;
                rect.Width = dtoRectangle.Width;
                rect.Height = dtoRectangle.Height;
            }
            return rect;
        }
        /// <summary>
        /// Rows without an ID get a fresh Guid as key. They never match an existing model row, and
        /// several of them cannot collide with each other. Two rows with the same ID make
        /// ToDictionary throw ArgumentException. Null Rows yields an empty dictionary.
        /// </summary>
        public static Dictionary<Guid?, DtoRow> RowsById(this DtoTable dtoTable)
        {
            if (dtoTable.Rows != null)
            {
                return dtoTable.Rows.ToDictionary(k => (Guid?)((k.ID.HasValue) ? k.ID.Value : Guid.NewGuid()), v => v);
            }
            return new Dictionary<Guid?, DtoRow>();
        }
        /// <summary>
        /// Keyed by row ID. Duplicate IDs make ToDictionary throw, and null Rows yields an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<Guid, MIVONEXRow> RowsById(this MIVONEXTable mivonexTable)
        {
            if (mivonexTable.Rows != null)
            {
                return mivonexTable.Rows.ToDictionary(k => k.ID, v => v);
            }
            return new Dictionary<Guid, MIVONEXRow>();
        }
        public static IList<DtoFailedConvertedValueUpdate> AddRow(this MIVONEXTable mivonexTable, DtoRow dtoR, int index)
        {
            // The new row is inserted at index first and then filled from the transfer row, so the
            // failures returned are those of UpdateRow.
            return mivonexTable.InsertNewRow(index).UpdateRow(dtoR);
        }
        /// <summary>
        /// Updates the row location, then each cell, then the extensions. Failed cell conversions
        /// are collected and returned rather than stopping the loop.
        /// </summary>
        public static IList<DtoFailedConvertedValueUpdate> UpdateRow(this MIVONEXRow mivonexRow, DtoRow dtoRow)
        {
            List<DtoFailedConvertedValueUpdate> failedUpdates = new List<DtoFailedConvertedValueUpdate>();
            mivonexRow.UpdateLocation(dtoRow);
            // Cells are paired by position, not by column name. The model row must have at least
            // as many cells as dtoRow, or indexing it throws.
            for (int i = 0; i < dtoRow.Cells.Count; i++)
            {
                     if (DocumentConvertingMethods.UpdateCell(dtoRow.Cells[i], mivonexRow.Cells[i]) == false)
                     {
                        var failedUpdate = new DtoFailedConvertedValueUpdate()
                        {
                            IsField = false,
                            Type = dtoRow.Cells[i].CellType,
                            Name = dtoRow.Cells[i].ColumnName,
                            Value = dtoRow.Cells[i].CellValue.Text
                        };
                        failedUpdates.Add(failedUpdate);
                        // The transfer cell is marked unconverted so the data sent back no longer
                        // claims a typed value for text that failed to convert.
                        dtoRow.Cells[i].CellValue.TypedValue = null;
                        dtoRow.Cells[i].CellValue.IsConverted = false;
                     }
            }
            mivonexRow.UpdateExtensions(dtoRow.CustomExtensions);
            return failedUpdates;
        }

        /// <summary>
        /// A null owner throws. A null list leaves the extensions untouched, while an empty list
        /// removes all of them. Incoming entries are matched to existing streams by type name;
        /// matched streams are kept and non-matching entries become new streams.
        /// </summary>
        public static void UpdateExtensions(this MIVONEXCustomExtension extendableObject, IList<DtoCustomExtension> extensions)
        {
            if (extendableObject == null)
            {
                throw new ArgumentNullException("extendableObject");
            }

            if (extensions != null)
            {
                List<MIVONEXExtensionStream> addedExtensions = new List<MIVONEXExtensionStream>();
                List<MIVONEXExtensionStream> updatedExtensions = new List<MIVONEXExtensionStream>();

                foreach (var extension in extensions)
                {
                    // Only the first stream with this type name is matched. Two incoming entries
                    // with one existing type name both land on the same stream.
                    var extensionStream = extendableObject.extensions.FirstOrDefault(e => (e.ExtensionTypeName == extension.TypeName));
                    
                    // For Updates.
                    if (extensionStream != null)
                        updatedExtensions.Add(extensionStream);
                    
                    // A matched stream keeps its stored content when the JSON is unchanged. When
                    // the JSON differs it is re-zipped and the cached ExtensionObject is cleared,
                    // so the stale object is not reused.
                    if (extensionStream != null && extension.ExtensionJson != extensionStream.extensionAsString)
                    {
                        extensionStream.ExtensionObject = null;
                        extensionStream.ExtensionStream = MIVONEX.Common.Utilities.CustomExtensions.ZipStream(getStream(extension.ExtensionJson));
                        extensionStream.ExtensionTypeName = extension.TypeName;
                        extensionStream.ExtensionTypeQualifiedName = extension.ExtensionTypeQualifiedName;
                        extensionStream.OwnerID = extendableObject.OwnerID;
                    }
                    else if (extensionStream == null)
                    {
                        MIVONEXExtensionStream newStream = new MIVONEXExtensionStream()
                        {
                            ExtensionObject = null,
                            ExtensionStream = MIVONEX.Common.Utilities.CustomExtensions.ZipStream(getStream(extension.ExtensionJson)),
                            ExtensionTypeName = extension.TypeName,
                            ExtensionTypeQualifiedName = extension.ExtensionTypeQualifiedName,
                            OwnerID = extendableObject.OwnerID
                        };
                        addedExtensions.Add(newStream);
                    }
                }

                // Remove all extensions that were not part of the update.
                extendableObject.extensions.Where(e => !updatedExtensions.Contains(e)).ToList().ForEach(de =>
                 {
                     extendableObject.extensions.Remove(de);
                 });

                // New streams are added only after the removal pass. They are not in
                // updatedExtensions, so adding them first would have them removed again.
                addedExtensions.ForEach(ae =>
                {
                    extendableObject.extensions.Add(ae);
                });
            }
        }

        /// <summary>
        /// Writes the string as UTF-8 into a memory stream and rewinds it to position 0 so
        /// ZipStream reads from the start.
        /// </summary>
        static Stream getStream(string value)
        {
            Stream strm = new MemoryStream();

            try
            {
                // The writer is flushed but not disposed, because disposing a StreamWriter also
                // closes the stream being returned.
                StreamWriter writer = new StreamWriter(strm, System.Text.Encoding.UTF8);
                writer.Write(value);
                writer.Flush();
                strm.Position = 0;
                return strm;
            }
            catch (Exception)
            {
                // On failure the partly written stream is disposed before the exception is
                // rethrown, so the caller never receives it.
                strm.Dispose();
                strm = null;
                throw;
            }
        }
    }
}
