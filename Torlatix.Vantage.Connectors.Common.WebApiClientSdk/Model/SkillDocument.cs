/*
 * Extends DocumentDefinition with an ID, string extensions and child documents, and defines
 * equality by DocumentName, which Archivator uses to reject duplicate children.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SkillDocument : DocumentDefinition, IEquatable<SkillDocument>
    {
        public string ID { get; set; }

        public Dictionary<string, string> Extensions { get; set; } = new Dictionary<string, string>();

        public List<SkillDocument> ChildDocuments { get; set; } = new List<SkillDocument>();

        public IndexField GetIndexFieldByName(string fieldName) =>
            this.IndexFields.FirstOrDefault(e => e.Name == fieldName);

        public Table GetTableByName(string tableName) => this.Tables.FirstOrDefault(e => e.Name == tableName);

        public bool Equals(SkillDocument other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A document with no name equals only itself, so a null or empty name on either side
            // gives false for distinct instances.
            if (string.IsNullOrEmpty(this.DocumentName) || string.IsNullOrEmpty(other.DocumentName))
            {
                return false;
            }

            // Ordinal and case-sensitive, so Invoice and invoice differ.
            return this.DocumentName.Equals(other.DocumentName);
        }

        /// <summary>
        /// Hashes the name in the same way Equals compares it; a null name hashes to 0.
        /// </summary>
        public override int GetHashCode() => this.DocumentName?.GetHashCode() ?? 0;
    }
}
