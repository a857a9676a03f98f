/*
 * Fetches the results of a Vantage work item and hands them to the workflow: the produced files,
 * the result document, and optional copies of chosen fields and tables into workflow variables.
 * Execute downloads the work item into fields on the background thread. EndExecute then publishes
 * the files, walks the document tree with Map to fill the variables named in Mapping, rewrites
 * field type names for UiPath and publishes the document. A failure to set one variable is logged
 * as a warning, while a key matched twice in the tree throws.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions;
using Torlatix.Vantage.Connectors.UiPath.Activities.Properties;

namespace Torlatix.Vantage.Connectors.UiPath.Activities
{
    [Category("TORLATIX Vantage")]
    [DisplayName("Map Skill Results")]
    [Description("Activity for UiPath, which is used for getting the processing results from TORLATIX Vantage.")]
    public class VantageMappingService : AsyncSkillVantageActivity
    {
        #region Public Properties

        #region Settings

        /// <summary>
        /// Keys have the form DocumentType_Name from the result tree, and values are workflow
        /// variable names. For a document of type Invoice with a field Total, the key Invoice_Total
        /// copies that field's value into the variable it names.
        /// </summary>
        [Category("Settings")]
        [DisplayName("Mapping")]
        [Description("Dictionary of mapping between Vantage and UiPath fields.")]
        public InArgument<Dictionary<string, string>> Mapping { get; set; }

        #endregion Settings

        #region Input

        [Category("Input")]
        [DisplayName("Work Item Id")]
        [Description("Identifier of work item in Vantage.")]
        [RequiredArgument]
        public InArgument<int> WorkItemId { get; set; }

        #endregion Input

        #region Output        
        [Category("Output")]
        [DisplayName("Files")]
        [Description("Array of 'file name', 'file as byte array' pairs with all the files generated as a result of processing in Vantage.")]
        public OutArgument<IEnumerable<KeyValuePair<string, byte[]>>> OutputFiles { get; set; }

        [Category("Output")]
        [DisplayName("SkillResult")]
        [Description("The instance of Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.SkillDocument, represented the skill processing result")]
        public OutArgument<SkillDocument> SkillResult { get; set; }

        #endregion Output

        #endregion Public Properties

        protected override void BeginExecute(AsyncCodeActivityContext context)
        {
            base.BeginExecute(context);

            _workItemId = WorkItemId.Get(context);
            Validator.Default.ValidateParam(_workItemId, "WorkItemId");            
            
            // May be null, in which case EndExecute skips mapping but still publishes the files
            // and the document.
            _mapping = Mapping.Get(context);
        }

        protected override void EndExecute(AsyncCodeActivityContext context)
        {
            base.EndExecute(context);
            // A null file set, including one from a null work item result, publishes an empty list
            // and returns early, so neither mapping nor SkillResult runs.
            if (_files == null)
            {
                _log.WriteTrace("Set of files from Vantage was empty.");
                OutputFiles.Set(context, new List<KeyValuePair<string, byte[]>>());
                return;
            }

            OutputFiles.Set(context, _files);
            if (_mapping == null || _mapping.Count == 0)
            {
                _log.WriteTrace("Mapping doesn't set.");
            }
            else if (_skillDocument != null)
            {
                _log.WriteTrace("Trying mapping using work item results...");
                // A fresh dictionary per run records every key already mapped anywhere in the
                // tree, so Map can detect a second match.
                var mappedFields = new Dictionary<string, string>();
                Map(context, _skillDocument, _mapping, mappedFields);
            }

            if(_skillDocument == null)
            {
                _log.WriteTrace("No resulting skill document extracted...");
                return;
            }
            // Type names are rewritten after mapping, on the same document object that SkillResult
            // then exposes. For example, a field typed Integer is published as Int32.
            UpdateFieldTypes(_skillDocument);
            SkillResult.Set(context, _skillDocument);
        }

        /// <summary>
        /// Visits the document's fields, then its tables, then each child recursively and depth
        /// first, with one mappedFields dictionary shared across the whole tree.
        /// </summary>
        private void Map(AsyncCodeActivityContext context, SkillDocument document, IDictionary<string, string> mapping, IDictionary<string, string> mappedFields)
        {
            _log.WriteTrace($"Document {document.DocumentName}:{document.DocumentType}");
            foreach (IndexField field in document.IndexFields)
            {
                _log.WriteTrace($"Indexed field {field.Name} : {field.Value}");
                foreach (var pair in _mapping)
                {
                    // A field matches only when DocumentType_FieldName equals a key exactly, since
                    // the string == operator is ordinal and case-sensitive.
                    if (string.Format("{0}_{1}", document.DocumentType, field.Name) == pair.Key)
                    {
                        // A second document of the same type with the same field name, anywhere in
                        // the tree, hits an already mapped key and throws, since one variable
                        // cannot take both values.
                        if (mappedFields.TryGetValue(pair.Key, out var duplicatedValue))
                        {
                            throw new InvalidOperationException(string.Format(Resources.FailedMapNotSingleDocumentField, document.DocumentType, field.Name));
                        }
                        mappedFields.Add(pair.Key, field.Value);
                        // SetValue catches its own failures, so a bad variable name or an
                        // unconvertible value only logs a warning and mapping continues.
                        SetValue(context.DataContext, pair.Value, field.Value);
                        _log.WriteTrace($"Mapped field {pair.Key} = {field.Value}");
                        break;
                    }
                }
            }

            foreach (Table table in document.Tables)
            {
                _log.WriteTrace($"Document table {table.Name}");
                foreach (var pair in _mapping)
                {
                    if (string.Format("{0}_{1}", document.DocumentType, table.Name) == pair.Key)
                    {
                        if (mappedFields.TryGetValue(pair.Key, out var duplicatedValue))
                        {
                            throw new InvalidOperationException(string.Format(Resources.FailedMapNotSingleDocumentTable, document.DocumentType, table.Name));
                        }
                        // The table's text form only marks the key as used for the duplicate
                        // check; the variable receives a DataTable built by SetTable.
                        mappedFields.Add(pair.Key, table.ToString());
                        SetTable(context.DataContext, pair.Value, table);
                        _log.WriteTrace($"Mapped table {pair.Key} = {table.Name}");
                    }
                }
            }

            foreach (SkillDocument child in document.ChildDocuments)
            {
                Map(context, child, mapping, mappedFields);
            }
        }

        /// <summary>
        /// Collects, in pre-order, every document in the subtree whose DocumentType equals docType,
        /// the root included.
        /// </summary>
        private void GetDocumentsByType(SkillDocument document, List<SkillDocument> filteredDocuments, string docType)
        {
            if (document.DocumentType == docType)
            {
                filteredDocuments.Add(document);
            }
            foreach (SkillDocument childDocument in document.ChildDocuments)
            {
                GetDocumentsByType(childDocument, filteredDocuments, docType);
            }
        }

        /// <summary>
        /// Rewrites every field's Type in place, throughout the tree, via ToUiPathType.
        /// </summary>
        private void UpdateFieldTypes(SkillDocument document)
        {
            foreach (IndexField field in document.IndexFields)
            {
                field.Type = field.Type.ToUiPathType();
            }
            foreach (SkillDocument child in document.ChildDocuments)
            {
                UpdateFieldTypes(child);
            }
        }

        /// <summary>
        /// Builds a DataTable named after the Vantage table, with one string column per header
        /// entry and one row per row entry, and assigns it to the named workflow variable. For
        /// example, headers Item and Qty with the row pen, 2 give a two-column table with a single
        /// row. Only a DataTable-typed variable is accepted, and every failure is caught and logged
        /// as a warning.
        /// </summary>
        private void SetTable(WorkflowDataContext context, string name, Table value)
        {
            try
            {
                Validator.Default.ValidateParam(name, "Name Variable");
                // The property collection's indexer returns null for an unknown name, which falls
                // through the type check below and is reported the same way as a wrong type.
                System.ComponentModel.PropertyDescriptor variable = context?.GetProperties()[name];
                if (variable?.PropertyType == typeof(DataTable))
                {
                    DataTable dataTable = new DataTable(value.Name);
                    foreach (var header in value.Header)
                    {
                        dataTable.Columns.Add(header, typeof(string));
                    }                    
                    foreach (var values in value.Rows)
                    {
                        // Row values are added by position, so each row's order must follow the
                        // header's column order.
                        dataTable.Rows.Add(values.ToArray());
                    }
                    variable.SetValue(context, dataTable);
                }
                else
                {
                    throw new InvalidOperationException(Resources.IncorrectVariableType);
                }
            }
            catch (Exception fail)
            {
                _log.WriteWarning(String.Format(Resources.FailedToSetValue, name, fail.Message));
            }
        }

        /// <summary>
        /// Converts the text to the variable's declared type: DateTime, Int32, Int64, Int16,
        /// Boolean, Decimal, Double, Char or String. Any other type, an unknown name or a failed
        /// conversion is logged as a warning instead of stopping the mapping.
        /// </summary>
        private void SetValue(WorkflowDataContext context, string name, string value)
        {
            try
            {
                Validator.Default.ValidateParam(name, "Name Variable");
                Validator.Default.ValidateParam(value, "Value Variable");
                System.ComponentModel.PropertyDescriptor variable = context?.GetProperties()[name];
                if (variable?.PropertyType == typeof(DateTime))
                {
                    variable.SetValue(context, Convert<DateTime>(value));
                }
                else if (variable?.PropertyType == typeof(Int32))
                {
                    variable.SetValue(context, Convert<Int32>(value));
                }
                else if (variable?.PropertyType == typeof(Int64))
                {
                    variable.SetValue(context, Convert<Int64>(value));
                }
                else if (variable?.PropertyType == typeof(Int16))
                {
                    variable.SetValue(context, Convert<Int16>(value));
                }
                else if (variable?.PropertyType == typeof(Boolean))
                {
                    variable.SetValue(context, Convert<Boolean>(value));
                }
                else if (variable?.PropertyType == typeof(Decimal))
                {
                    variable.SetValue(context, Convert<Decimal>(value));
                }
                else if (variable?.PropertyType == typeof(Double))
                {
                    variable.SetValue(context, Convert<Double>(value));
                }
                else if (variable?.PropertyType == typeof(Char))
                {
                    variable.SetValue(context, Convert<Char>(value));
                }
                else if (variable?.PropertyType == typeof(String))
                {
                    variable.SetValue(context, value);
                }
                else
                {
                    throw new InvalidOperationException(Resources.IncorrectVariableType);
                }
            }
            catch (Exception fail)
            {
                _log.WriteWarning(String.Format(Resources.FailedToSetValue, name, fail.Message));
            }
        }

        /// <summary>
        /// Uses the type's TypeConverter, whose ConvertFromString parses with the current culture.
        /// For example, "42" for Int32 gives 42, while "abc" fails and is rethrown as an
        /// InvalidOperationException whose message includes the value, the target type and the
        /// original exception text.
        /// </summary>
        private T Convert<T>(string value)
        {
            try
            {
                return ((T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(value));
            }
            catch(Exception fail)
            {
                throw new InvalidOperationException(String.Format(Resources.FailedToConvert, value, typeof(T), fail));
            }
        }

        #region Skill Document actions
        /// <summary>
        /// These fields are written by Execute on the background thread and read by EndExecute
        /// after it completes.
        /// </summary>
        private IEnumerable<KeyValuePair<string, byte[]>> _files;
        private SkillDocument _skillDocument;
        private IDictionary<string, string> _mapping;
        private int _workItemId;

        protected override void Execute(VantageApiClient api)
        {
            // The null-conditional reads leave _files and _skillDocument null when the API returns
            // no result, which EndExecute treats as an empty file set.
            var resultHolder = api.GetWorkItemAsync(_workItemId, _log).Result;
            _files = resultHolder?.Files;
            _skillDocument = resultHolder?.Document;
        }
        #endregion Skill Document actions
    }
}
