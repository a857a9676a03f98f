using System;
using System.Linq;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent value that can hold different representations, for example italic, or it can hold only a single
    /// representation.
    /// </summary>
    public interface ISTGValue : IModificationSubject
    {
        /// <summary>
        /// Gets or sets standard text representation of the value.
        /// </summary>
        String Text { get; set; }
        
        /// <summary>
        /// Gets boolean value indicator whether the field has been converted from captured values.
        /// </summary>
        Boolean IsConverted { get; }

        /// <summary>
        /// Gets the converted value. 
        /// </summary>
        /// <typeparam name="T">Type to convert to.</typeparam>
        /// <returns>Converted value.</returns>
        T GetConvertedValue<T>();

        /// <summary>
        /// Sets value. The value is stored in symbolic way and conversion of it is done lazily when user want to read the converted
        /// value.
        /// </summary>
        /// <typeparam name="T">Type of value to convert to.</typeparam>
        /// <param name="value">Value.</param>
        void SetConvertedValue<T>(T value);

        /// <summary>
        /// Sets a value using a specific format provider.
        /// </summary>
        /// <typeparam name="T">Type of value to convert to.</typeparam>
        /// <param name="value">Value.</param>
        /// <param name="formatter">Format provider.</param>
        void SetConvertedValue<T>(T value, IFormatProvider formatter);

        /// <summary>
        /// Sets theialue using a formatted representation of the value. For example a date time, presented by a string representing value in standard representation.
        /// </summary>
        /// <typeparam name="T">Type of value to convert to.</typeparam>
        /// <param name="value">Value.</param>
        /// <param name="formattedValue">Formatted value.</param>
        void SetConvertedValue<T>(T value, String formattedValue);
    }
}
