/*
 * Builds the input document sent to Vantage to start a work item: a named document with file
 * streams, custom key/value pairs and child documents. The factories fill Files from one stream or
 * from a collection. The fluent AddCustomValue methods append to CustomValues and return the same
 * instance for chaining.
 */
using System.Collections.Generic;
using System.IO;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;
using Newtonsoft.Json;

namespace Torlatix.Vantage.Connectors.UiPath.Activities
{
    /// <summary>
    /// Advanced class to work with Vantage skill in Activities library with UiPath
    /// </summary>
    public class InputSkillDocument : SkillDocumentWithFiles
    {
        public static InputSkillDocument CreateDocument(string documentName, string fileName, Stream fileStream)
        {
            return new InputSkillDocument
            {
                DocumentName = documentName,
                Files =
                {
                    { fileName, fileStream }
                }
            };
        }

        /// <summary>
        /// Pairs are added in the collection's enumeration order, and streams are passed to Files
        /// as given, not read here.
        /// </summary>
        public static InputSkillDocument CreateDocument(string documentName, ICollection<KeyValuePair<string, Stream>> files)
        {
            var document = new InputSkillDocument();
            document.DocumentName = documentName;
            foreach (var file in files)
            {
                document.Files.Add(file.Key, file.Value);
            }
            return document;
        }

        /// <summary>
        /// Newtonsoft.Json skips this property. It returns the inherited ChildDocuments collection
        /// itself, so adding to it adds children, and the empty private setter discards any
        /// assignment.
        /// </summary>
        [JsonIgnore]
        public ICollection<SkillDocument> ChildDocumentsCollection
        {
            get
            {
                return this.ChildDocuments;
            }
            private set {}
        }

        /// <summary>
        /// No check for an existing key is made here.
        /// </summary>
        public InputSkillDocument AddCustomValue(string key, string value)
        {
            this.CustomValues.Add(new CustomValue
            {
                Key = key,
                Value = value
            });
            return this;
        }

        public InputSkillDocument AddCustomValues(ICollection<KeyValuePair<string,string>> customValues)
        {
            foreach (var item in customValues)
            {
                this.AddCustomValue(item.Key, item.Value);
            }
            return this;
        }
    }
}
