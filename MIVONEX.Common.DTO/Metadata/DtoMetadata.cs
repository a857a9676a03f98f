/*
 * Describes how one property appears in a metadata-driven form: its label, input type, group,
 * order, variable use, read-only and required flags, description and platform data. Values and
 * Validations can only be set inside this assembly, and the empty constructor leaves both null.
 */
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO.Metadata
{
    public class DtoMetadata : CrossDomainDto
    {
        public string PropertyName { get; set; }
        public string DisplayName { get; set; }
        public InputType InputType { get; set; }
        public string GroupName { get; set; }
        public int Order { get; set; }
        public bool UseVariable { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsRequired { get; set; }
        public IDictionary<string, string> Values { get; internal set; }
        public IList<Validation> Validations { get; internal set; }
        public Guid Identifier { get; set; }
        public string Description { get; set; }
        public PlatformDropdownType PlatformData { get; set; }
        public DtoMetadata()
        {

        }
    }
}
