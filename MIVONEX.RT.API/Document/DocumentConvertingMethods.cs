/*
 * Copies data between transport objects and live document objects in both directions. UpdateField
 * and UpdateCell push an incoming DtoField or DtoCell onto an existing field or cell. They apply
 * the value first, converted through DocumentShared.CorrectProvidedValue to the CLR type matching
 * the target's configured type, and copy the captured value, confidence, flags, locations and
 * extensions only when that step succeeds. ConvertToDtoField goes the other way, building a new
 * DtoField from a field and turning each attached extension stream into a DtoCustomExtension
 * through ConvertToDtoExtension. The class keeps no state of its own, so all changes land on the
 * objects passed in.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using System;
using System.Linq;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Container class for all methods related to converting MIVONEXField and MIVONEXCell to dto's and back
    /// </summary>
    class DocumentConvertingMethods
    {
        /// <summary>
        /// Update an MIVONEX MIVONEXField based on a DtoField being passed to it
        /// </summary>
        /// <param name="dtoField"></param>
        /// <param name="mivonexField"></param>
        /// <returns></returns>
        public static bool UpdateField(DtoField dtoField, MIVONEXField mivonexField)
        {
            // Only ArgumentException is caught, which is the type CorrectProvidedValue uses to
            // report a mismatched or unconvertible value. When it fires the method returns false
            // before any later property is copied, so the captured value, confidence, flags,
            // locations and extensions keep their previous contents.
            try {
                //use proper provided type
                if (dtoField.FieldValue.TypedValue == null) {
                    // With no typed value only the text is stored, and no check against the
                    // configured field type is made.
                    mivonexField.FieldValue.SetText(dtoField.FieldValue.Text);
                } else {
                    string text = dtoField.FieldValue.Text;

                    // The switch uses the target field's configured type, not the runtime type of
                    // the dto value: the value is converted to that type and then unboxed with the
                    // matching cast. For example, a MIVONEXInteger field given a TypedValue of 3.7
                    // (double) goes through Convert.ToInt32, which rounds to 4, and int 4 is
                    // stored alongside the dto's text. Each cast matches the boxed type
                    // CorrectProvidedValue returns for the same case, so the casts line up with
                    // the conversions.
                    switch (mivonexField.FieldType)
                    {
                        case DtoMIVONEXDataType.MIVONEXString:
                            mivonexField.FieldValue.Set((String)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXDouble:
                            mivonexField.FieldValue.Set((Double)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXBoolean:
                            mivonexField.FieldValue.Set((Boolean)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXInteger:
                            mivonexField.FieldValue.Set((int)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXDateTime:
                            mivonexField.FieldValue.Set((DateTime)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXDecimal:
                            mivonexField.FieldValue.Set((decimal)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXLong:
                            mivonexField.FieldValue.Set((Int64)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXShort:
                            mivonexField.FieldValue.Set((short)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXChar:
                            mivonexField.FieldValue.Set((char)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                        // For a configured type not listed above, CorrectProvidedValue throws
                        // ArgumentException in its own default branch, so this path always ends in
                        // the catch and the method returns false.
                        default:
                            mivonexField.FieldValue.Set((string)DocumentShared.CorrectProvidedValue(dtoField.FieldValue.TypedValue, mivonexField.FieldType), text);
                            break;
                    }
                }
            } catch (ArgumentException) {
                // false tells the caller the typed value did not fit the field's configured type
                // and that no metadata was applied.
                return false;
            }
            //set other parameters as follows
            mivonexField.SetCapturedValue(dtoField.CapturedValue);

            mivonexField.Confidence = dtoField.Confidence;
            mivonexField.IsValid = dtoField.IsValid;
            mivonexField.IsDynamic = dtoField.IsDynamic;
            mivonexField.UpdateLocation(dtoField);
            mivonexField.UpdateCapturedLocation(dtoField);

            mivonexField.UpdateExtensions(dtoField.CustomExtensions);

            //fix up the field value data so it reflects the correct information
            mivonexField.FieldValue.IsSet = (dtoField.FieldValue.IsSet || dtoField.FieldValue.Text != null || dtoField.FieldValue.TypedValue != null);
            // The IsSet assignment above overrides whatever flag SetText or Set left behind: it is
            // true when the dto marked the value as set or carried non-null text or a non-null
            // typed value. For example, IsSet false with Text "12" and no typed value still yields
            // true.
            return true;
        }

        /// <summary>
        /// Update an MIVONEXCell based on a DtoCell being passed in
        /// </summary>
        /// <param name="dtoCell"></param>
        /// <param name="mivonexCell"></param>
        /// <returns></returns>
        public static bool UpdateCell(DtoCell dtoCell, MIVONEXCell mivonexCell)
        {
            // Mirrors UpdateField for table cells, keyed on CellType and CellValue instead of
            // FieldType and FieldValue, with the same order: value first, and a rejected value
            // returns false before any metadata is copied.
            try {
                //use proper provided type
                if (dtoCell.CellValue.TypedValue == null) {
                    mivonexCell.CellValue.SetText(dtoCell.CellValue.Text);
                } else {
                    string text = dtoCell.CellValue.Text;

                    switch (mivonexCell.CellType)
                    {
                        case DtoMIVONEXDataType.MIVONEXString:
                            mivonexCell.CellValue.Set((String)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXDouble:
                            mivonexCell.CellValue.Set((Double)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXBoolean:
                            mivonexCell.CellValue.Set((Boolean)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXInteger:
                            mivonexCell.CellValue.Set((int)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXDateTime:
                            mivonexCell.CellValue.Set((DateTime)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXDecimal:
                            mivonexCell.CellValue.Set((decimal)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXLong:
                            mivonexCell.CellValue.Set((Int64)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXShort:
                            mivonexCell.CellValue.Set((short)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        case DtoMIVONEXDataType.MIVONEXChar:
                            mivonexCell.CellValue.Set((char)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                        // Unlisted cell types are rejected by CorrectProvidedValue's default
                        // branch, so this path returns false through the catch below.
                        default:
                            mivonexCell.CellValue.Set((string)DocumentShared.CorrectProvidedValue(dtoCell.CellValue.TypedValue, mivonexCell.CellType), text);
                            break;
                    }
                }
            } catch (ArgumentException) {
                return false;
            }
            //set other parameters as follows
            mivonexCell.SetCapturedValue(dtoCell.CapturedValue);

            mivonexCell.Confidence = dtoCell.Confidence;
            mivonexCell.IsValid = dtoCell.IsValid;
            mivonexCell.IsDynamic = dtoCell.IsDynamic;
            mivonexCell.UpdateLocation(dtoCell);
            mivonexCell.UpdateCapturedLocation(dtoCell);

            mivonexCell.UpdateExtensions(dtoCell.CustomExtensions);

            //fix up the field value data so it reflects the correct information
            mivonexCell.CellValue.IsSet = (dtoCell.CellValue.IsSet || dtoCell.CellValue.Text != null || dtoCell.CellValue.TypedValue != null);
            // As with fields, the cell's IsSet flag has just been forced true whenever the dto
            // flagged it or supplied non-null text or a typed value.
            return true;
        }

        /// <summary>
        /// IsLoaded is taken from the caller's flag rather than from the stream, OwnerID becomes
        /// ParentID, and the extension body travels as the stream's string form in ExtensionJson.
        /// </summary>
        internal static DtoCustomExtension ConvertToDtoExtension(MIVONEXExtensionStream extension, bool extensionIsLoaded)
        {
            return new DtoCustomExtension() {
                ID = extension.ID,
                ParentID = extension.OwnerID,
                TypeName = extension.ExtensionTypeName,
                IsLoaded = extensionIsLoaded,
                ExtensionJson = extension.extensionAsString,
                ExtensionTypeQualifiedName = extension.ExtensionTypeQualifiedName
            };
        }

        /// <summary>
        /// Convert a given MIVONEXField to a DtoField ready for Xml Serialization
        /// </summary>
        /// <param name="mivonexField"></param>
        /// <returns></returns>
        public static DtoField ConvertToDtoField(MIVONEXField mivonexField, bool extensionsAreLoaded)
        {
            // ConvertedValue and FieldValue.TypedValue each come from their own call to
            // FieldValue.Get(). Location and CapturedLocation are built only when present and
            // otherwise stay null. CustomExtensions is null rather than an empty list when the
            // field has no extensions, so consumers must handle null, and every extension receives
            // the same extensionsAreLoaded flag.
            return new DtoField() {
                Name = mivonexField.FieldName,
                CapturedValue = mivonexField.GetCapturedValue(),
                Value = mivonexField.CapturedValue,
                ConvertedValue = mivonexField.FieldValue.Get(),
                FieldValue = new DtoValue() {
                    Text = mivonexField.FieldValue.GetText(),
                    IsConverted = mivonexField.FieldValue.IsConverted,
                    IsSet = mivonexField.FieldValue.IsSet,
                    TypedValue = mivonexField.FieldValue.Get()
                },
                FieldType = mivonexField.FieldType,
                Confidence = mivonexField.Confidence,
                IsValid = mivonexField.IsValid,
                IsDynamic = mivonexField.IsDynamic,
                Location = (mivonexField.Location == null) ? null : mivonexField.GetLocationDto("Location"),
                CapturedLocation = (mivonexField.CapturedLocation == null) ? null : mivonexField.GetLocationDto("CapturedLocation"),
                CustomExtensions = ((mivonexField.extensions != null && mivonexField.extensions.Count > 0) ? (from extension in mivonexField.extensions select ConvertToDtoExtension(extension, extensionsAreLoaded)).ToList() : null)
            };
        }

    }

}
