/*
 * Builds a description of each property of a DTO type for editors and validation, and adds access
 * to properties by name and XML serialization. The shown derived classes pass themselves as T, so
 * reflection runs over typeof(T)'s public properties, including the ones declared here.
 * GenerateValidationModel walks those properties and skips excluded ones. It fills display data
 * through extractDisplayData and getDisplayAttributes, then validation rules through
 * getValidationAttributes, then read-only flags. Metadata rebuilds this list on every read, and
 * SerializeMetadata decides whether Json.NET writes it out.
 */
using Newtonsoft.Json;
using MIVONEX.Common.DTO.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Base class for all DTO related classes
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class DtoBase<T> : CrossDomainDto, IDtoBase
    {
        /// <summary>
        /// Generates the validation model.
        /// </summary>
        /// <returns>The list of metadata items</returns>
        protected IList<DtoMetadata> GenerateValidationModel()
        {
            var result = new List<DtoMetadata>();

            // The public properties of T include those inherited from this base; the ones marked
            // [Ignore] drop out through the attribute check below.
            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                // Excluded by name, so Metadata is left out before its attributes are read.
                if (propertyInfo.Name == "Metadata")
                {
                    continue;
                }

                var metadataItem = new DtoMetadata();
                metadataItem.Identifier = Guid.NewGuid();
                metadataItem.PropertyName = propertyInfo.Name;

                // A property with no attributes at all is added with only its own name as display
                // name; it gets no Validations list and is never checked for Key or Ignore.
                var attrs = propertyInfo.GetCustomAttributes(true).Cast<Attribute>().ToList();
                if (attrs == null || attrs.Count == 0)
                {
                    metadataItem.DisplayName = propertyInfo.Name;
                    result.Add(metadataItem);
                    continue;
                }

                // Key and Ignore properties are left out of the result entirely, such as ID on the
                // storage definition.
                if (attrs.Any(x => x is KeyAttribute || x is IgnoreAttribute))
                {
                    continue;
                }

                extractDisplayData(metadataItem, attrs, propertyInfo.Name);
                result.Add(metadataItem);

                // The list must exist before getValidationAttributes runs, because that method
                // appends to it.
                metadataItem.Validations = new List<Validation>();
                // SingleOrDefault throws InvalidOperationException if a property carries two
                // InputType attributes; the exact type match skips subclasses.
                var inputTypeAttribute = (InputTypeAttribute)attrs.SingleOrDefault(x => x.GetType() == typeof(InputTypeAttribute));
                if (inputTypeAttribute != null)
                {
                    metadataItem.InputType = inputTypeAttribute.InputType;
                    if (!string.IsNullOrEmpty(inputTypeAttribute.Values))
                    {
                        // Values is read as a JSON array of key/value pairs and copied pair by
                        // pair into a new dictionary.
                        var valuesList = JsonConvert.DeserializeObject<List<KeyValuePair<string, string>>>(inputTypeAttribute.Values);
                        metadataItem.Values = new SerializableDictionary<string, string>();
                        foreach (var item in valuesList)
                        {
                            metadataItem.Values.Add(item);
                        }
                    }

                    metadataItem.PlatformData = inputTypeAttribute.PlatformData;
                }

                var variableAttribute = (VariableInputAttribute)attrs.SingleOrDefault(x => x.GetType() == typeof(VariableInputAttribute));
                if (variableAttribute != null)
                {
                    metadataItem.UseVariable = variableAttribute.UseVariable;
                }

                // Validation attributes are excluded here, so this loop sees only the rest; of
                // those, only ReadOnlyAttribute adds an entry, whose Value is "True" or "False"
                // from the boxed bool.
                var validationAttributes = getValidationAttributes(metadataItem, attrs);
                foreach (var item in attrs.Where(x => !validationAttributes.Contains(x)))
                {
                    var parsedItem = item as ReadOnlyAttribute;
                    if (parsedItem != null)
                    {
                        metadataItem.Validations.Add(new Validation(item, parsedItem.IsReadOnly));
                        metadataItem.IsReadOnly = parsedItem.IsReadOnly;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// DisplayName comes from DisplayNameAttribute or else the property name, and Description
        /// from DescriptionAttribute or else the display name; a DisplayAttribute then overrides
        /// any non-blank part. For FieldType with [Display(Name = "Field Type")], DisplayName ends
        /// as "Field Type" while Description stays "FieldType".
        /// </summary>
        private static void extractDisplayData(DtoMetadata metadataItem, List<Attribute> attrs, string propertyName)
        {
            var metadataDisplayName = attrs.FirstOrDefault(x => x.GetType() == typeof(DisplayNameAttribute)) as DisplayNameAttribute;
            metadataItem.DisplayName = metadataDisplayName != null ? metadataDisplayName.DisplayName : propertyName;

            var metadataDescription = attrs.FirstOrDefault(x => x.GetType() == typeof(DescriptionAttribute)) as DescriptionAttribute;
            metadataItem.Description = metadataDescription != null ? metadataDescription.Description : metadataItem.DisplayName;

            getDisplayAttributes(metadataItem, attrs);
        }

        /// <summary>
        /// Returns every attribute deriving from ValidationAttribute, matched or not, so unmatched
        /// ones also drop out of the read-only pass; the sequence is lazy and is filtered again on
        /// each enumeration. MinLength(3) yields Value "3", Required and EmailAddress yield "true",
        /// and RegularExpression yields its pattern.
        /// </summary>
        private static IEnumerable<Attribute> getValidationAttributes(DtoMetadata metadataItem, List<Attribute> attrs)
        {
            var foundAttributes = attrs.Where(x => x.GetType().IsSubclassOf(typeof(ValidationAttribute)));

            foreach (ValidationAttribute item in foundAttributes)
            {
                var minLength = item as MinLengthAttribute;
                if (minLength != null)
                {
                    metadataItem.Validations.Add(new Validation(item, minLength.Length.ToString()));
                }

                if (item is RequiredAttribute)
                {
                    metadataItem.Validations.Add(new Validation(item, "true"));
                    metadataItem.IsRequired = true;
                }

                var maxLength = item as MaxLengthAttribute;
                if (maxLength != null)
                {
                    metadataItem.Validations.Add(new Validation(item, maxLength.Length.ToString()));
                }

                if (item is EmailAddressAttribute)
                {
                    metadataItem.Validations.Add(new Validation(item, "true"));
                }

                var regularExpression = item as RegularExpressionAttribute;
                if (regularExpression != null)
                {
                    metadataItem.Validations.Add(new Validation(item, regularExpression.Pattern));
                }
            }

            return foundAttributes;
        }

        private static void getDisplayAttributes(DtoMetadata metadataItem, List<Attribute> attrs)
        {
            var displayAttributes = attrs.FirstOrDefault(x => x.GetType() == typeof(DisplayAttribute)) as DisplayAttribute;
            if (displayAttributes != null)
            {
                var name = displayAttributes.GetName();
                if (!string.IsNullOrWhiteSpace(name))
                {
                    metadataItem.DisplayName = name;
                }

                var groupName = displayAttributes.GetGroupName();
                if (!string.IsNullOrWhiteSpace(groupName))
                {
                    metadataItem.GroupName = groupName;
                }

                var description = displayAttributes.GetDescription();
                if (!string.IsNullOrWhiteSpace(description))
                {
                    metadataItem.Description = description;
                }

                var order = displayAttributes.GetOrder();
                // Order is copied only when it is set and positive; 0 or a negative order leaves
                // the item's default.
                if (order.HasValue && order.Value > 0)
                {
                    metadataItem.Order = order.Value;
                }
            }
        }

        /// <summary>
        /// Gets the description of the DTO data.
        /// </summary>
        [Ignore]
        public IList<DtoMetadata> Metadata
        {
            // Rebuilt on every read, so each read returns a new list with fresh Identifier GUIDs.
            get { return GenerateValidationModel(); }
        }

        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        /// <value>
        /// The type identifier.
        /// </value>
        [Ignore]
        public string TypeIdentifier
        {
            get
            {
                // Runtime type name, so a DtoStorageDefinition instance returns
                // "DtoStorageDefinition".
                return GetType().Name;
            }
        }

        [Ignore]
        [JsonIgnore]
        public bool SerializeMetadata
        {
            get
            {
                return _serializeMetadata;
            }
            set
            {
                _serializeMetadata = value;
            }
        }

        /// <summary>
        /// Json.NET calls this through its ShouldSerialize naming convention to decide whether
        /// Metadata is written; the default is true.
        /// </summary>
        public bool ShouldSerializeMetadata()
        {
            return SerializeMetadata;
        }

        private bool _serializeMetadata = true;

        /// <summary>
        /// Gets or sets the <see cref="System.Object" /> with the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="System.Object" />.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns>the object reference for the field</returns>
        [Ignore]
        public object this[string index]
        {
            get
            {
                // The name is looked up on T and is case-sensitive. An unknown name reads as null,
                // and a write to it is dropped. SetValue throws if the value does not fit the
                // property type.
                PropertyInfo propertyInfo = typeof(T).GetProperty(index);
                return propertyInfo != null ? propertyInfo.GetValue(this) : null;
            }

            set
            {
                PropertyInfo propertyInfo = typeof(T).GetProperty(index);
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Checks whether a property is defined
        /// </summary>
        /// <param name="propertyName">the name of the property to check for</param>
        /// <returns>true if the property is defined, otherwise false</returns>
        public bool HasProperty(String propertyName)
        {
            // Checks the runtime type rather than T, unlike the indexer and GetPropertyType.
            return GetType().GetProperty(propertyName) != null;
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>the serialized instance bytes</returns>
        public virtual byte[] Serialize()
        {
            // Serializes as T and returns the XML bytes from the memory stream, which the using
            // block then disposes.
            var serializer = new XmlSerializer(typeof(T));
            using (var stm = new MemoryStream())
            {
                serializer.Serialize(stm, this);
                return stm.ToArray();
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The property type</returns>
        public Type GetPropertyType(string propertyName)
        {
            // An unknown name makes GetProperty return null, so this throws
            // NullReferenceException.
            return typeof(T).GetProperty(propertyName).PropertyType;
        }
    }
}
