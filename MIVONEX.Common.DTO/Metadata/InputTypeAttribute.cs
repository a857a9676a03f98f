/*
 * Tells a form which input control a property uses and, for list-style inputs, stores the allowed
 * choices as text shaped like a JSON array with single quotes. Every constructor first runs the
 * one-argument form, which presets single-field selection for field pickers. The other
 * constructors then build Values from a semicolon-separated list, a platform dropdown type or an
 * enum type.
 */
using System;
using System.Linq;
using System.Text;

namespace MIVONEX.Common.DTO.Metadata
{
    [AttributeUsageAttribute(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class InputTypeAttribute : Attribute
    {
        private readonly InputType _inputType;
        public InputType InputType { get { return _inputType; } }

        private string _values;
        private Type _type;
        private PlatformDropdownType _platformAction;

        public PlatformDropdownType PlatformData { get { return _platformAction; } }

        public string Values { get { return _values; } }
        public Type Enumeration { get { return _type; } }

        public InputTypeAttribute(InputType inputType)
        {
            _inputType = inputType;

            if (inputType == InputType.fieldPicker)
            {
                _platformAction = PlatformDropdownType.singleFieldSelection;
            }
        }

        public InputTypeAttribute(InputType inputType, string values)
            : this(inputType)
        {
            if (string.IsNullOrWhiteSpace(values))
                throw new ArgumentNullException(nameof(values));

            // Without semicolons the string is stored exactly as given. With semicolons, each
            // non-empty part becomes an entry whose key and value are equal. For example, "a;b"
            // gives [{'Key':'a', 'Value':'a'},{'Key':'b', 'Value':'b'}].
            if (values.Contains(";"))
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("[");
                foreach (var value in values.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    builder.AppendFormat("{{'Key':'{0}', 'Value':'{0}'}},", value);
                }
                // Removes the comma left after the last entry.
                builder.Length--;
                builder.Append("]");

                _values = builder.ToString();
            }
            else
            {
                _values = values;
            }
        }

        public InputTypeAttribute(InputType inputType, PlatformDropdownType platformData)
            : this(inputType)
        {
            // Only enumeration and fieldPicker accept a platform type. The type's name becomes the
            // single entry as both key and value, and it replaces the preset from the chained
            // constructor.
            switch (inputType)
            {
                case InputType.enumeration:
                case InputType.fieldPicker:
                    StringBuilder builder = new StringBuilder();
                    builder.Append("[");
                    builder.AppendFormat("{{'Key':'{0}', 'Value':'{0}'}},", platformData.ToString());
                    builder.Append("]");
                    _platformAction = platformData;
                    _values = builder.ToString();
                    break;
                default:
                    throw new ArgumentException("the platform data attribute is vald only for enumeration and field picker input types");
            }
        }

        public InputTypeAttribute(InputType inputType, Type enumeration)
            : this(inputType)
        {
            _type = enumeration;
            StringBuilder builder = new StringBuilder();
            builder.Append("[");
            // Each enum member becomes an entry keyed by its integer value and labelled by its
            // name. For example, Red=1, Blue=2 gives [{'Key':'1', 'Value':'Red'},{'Key':'2',
            // 'Value':'Blue'}]. The cast to int requires an int-based enum, or unboxing throws
            // InvalidCastException.
            foreach (var kvp in Enum.GetValues(enumeration))
            {
                builder.AppendFormat("{{'Key':'{0}', 'Value':'{1}'}},", (int)kvp, kvp.ToString());
            }
            builder.Length--;
            builder.Append("]");
            _values = builder.ToString();
        }
    }
}
