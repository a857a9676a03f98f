using System;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Attribute to set override the default converter type (XmlValueConverter).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class StorageConverterAttribute : Attribute
    {
        IStorageValueConverter _converter;
        Type _valueConverterType;

        /// <summary>
        /// Constructor.
        /// </summary>
        public StorageConverterAttribute(Type valueConverterType)
        {
            // Defaults; named arguments on the attribute can override them.
            IsExternal = true;
            SkipEmptyList = false;
            _valueConverterType = valueConverterType;
            // The type needs a public parameterless constructor; a type that is not an
            // IStorageValueConverter leaves the converter null.
            _converter = Activator.CreateInstance(_valueConverterType) as IStorageValueConverter;
        }

        /// <summary>
        /// Returns the value type converter type.
        /// </summary>
        public Type ValueConverterType
        {
            get { return _valueConverterType; }
        }

        /// <summary>
        /// Flags are copied on every read, not in the constructor, because named attribute
        /// arguments are assigned only after the constructor runs. The one converter instance is
        /// reused, so each read overwrites its settings.
        /// </summary>
        internal IStorageValueConverter Converter
        {
            get
            {
                _converter.IsBinary = IsBinary;
                _converter.IsDelayed = IsDelayed;
                _converter.IsExternal = IsExternal;
                _converter.PropertyIdentifer = PropertyIdentifer;
                _converter.SkipEmptyList = SkipEmptyList;
                return _converter;
            }
        }

        /// <summary>
        /// Target an instance property as being binary. 
        /// </summary>
        /// <remarks>
        /// This should only be used in cases where the media format cannot be used.
        /// </remarks>
        public bool IsBinary { get; set; }

        /// <summary>
        /// Gets or sets the IsExternal flag.
        /// </summary>
        public bool IsExternal { get; set; }

        /// <summary>
        /// Gets or sets the IsDelayed flag.
        /// </summary>
        public bool IsDelayed { get; set; }

        public string PropertyIdentifer { get; set; }

        public bool SkipEmptyList { get; set; }
    }
}
