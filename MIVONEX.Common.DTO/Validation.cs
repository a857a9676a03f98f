using System;
using System.ComponentModel.DataAnnotations;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Describes a single validation rule of a DTO property.
    /// </summary>
    public class Validation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Validation"/> class.
        /// </summary>
        /// <param name="attribute">The validation attribute.</param>
        /// <param name="value">The value.</param>
        public Validation(ValidationAttribute attribute, string value)
        {
            // A null attribute leaves Name, ErrorMessage and Value null instead of throwing.
            if (attribute != null)
            {
                // The runtime type name, for example "RequiredAttribute" for [Required].
                Name = attribute.GetType().Name;
                ErrorMessage = attribute.ErrorMessage;
                Value = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Validation"/> class.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public Validation(Attribute attribute, object value)
        {
            // value is checked first, so a null value throws even when attribute is null.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // This overload never sets ErrorMessage, so it stays null.
            if (attribute != null)
            {
                Name = attribute.GetType().Name;
                Value = value.ToString();
            }
        }

        /// <summary>
        /// Gets the name of the validation rule.
        /// </summary>
        /// <value>
        /// The name of the validation rule.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; private set; }
    }
}
