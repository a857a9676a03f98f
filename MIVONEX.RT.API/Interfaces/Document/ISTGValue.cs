using System;

namespace MIVONEX.RT.API.Interfaces.Document {
    /// <summary>
    /// Holds a value together with a separately stored displayed text. The obsolete members stay
    /// beside their replacements, so both styles can call the same object.
    /// </summary>
    public interface ISTGValue {
        #region Members

        /// <summary>
        /// <para>Exposes the text behind the value</para>
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the GetText and SetText methods to get and set the value.")]
        String Text { get; set; }

        /// <summary>
        /// <para>Gets the displayed text of this <see cref="MIVONEXValue"/></para>
        /// <para>If no displayed text is set, the underlying value will be returned as text with the string.Format using 'G' as format and using the current culture as provider.</para>
        /// <para>If value is not set, string.Empty is returned.</para>
        /// </summary>
        /// <returns>The displayed text / value as text. Null pointers are replaced with string.Empty.</returns>
        String GetText();

        /// <summary>
        /// <para>Sets the text or value of this <see cref="MIVONEXValue"/>.</para>
        /// </summary>
        void SetText(String value);

        /// <summary>
        /// <para>Gets the value of this <see cref="MIVONEXValue"/></para>
        /// </summary>
        /// <returns>The value as text. The value is formatted using <see cref="string.Format(System.Globalization.CultureInfo,string,object)"/> with invariant culture and 'G' as the format string.</returns>
        string ToString();

        /// <summary>
        /// <para>Indicates whether the value has been converted</para>
        /// </summary>
        Boolean IsConverted { get; }
        #endregion

        #region Methods

        #region GetConvertedValue
        /// <summary>
        /// <para>Gets the converted value</para>
        /// </summary>
        /// <returns>The converted value</returns>
        /// <exception cref="InvalidCastException">The attempted cast was invalid.</exception>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="value"/> is null.</exception>
        /// <exception cref="FormatException">The Value in the Document does not contain a valid string representation of a number of the target type.</exception>
        /// <exception cref="OverflowException">Value in the Document represents a number greater than System.IntXX.MaxValue.</exception>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the Get() or Get<T>() methods instead.")]
        T GetConvertedValue<T>();

        /// <summary>
        /// <para>Gets the converted value</para>
        /// </summary>
        /// <returns>The converted value</returns>
        /// <exception cref="InvalidCastException">The value or the displayed value is not set or the cast was invalid.</exception>
        /// <exception cref="FormatException">The value in the Document, the value and the displayed value in this object or the supplied string are not in a proper format.</exception>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="value"/> is null.</exception>
        /// <exception cref="OverflowException">Supplied string or Value in the Document represents a number greater than System.IntXX.MaxValue.</exception>
        T Get<T>();

        /// <summary>
        /// Gets the converted value for the desired type.
        /// </summary>
        /// <returns>The converted value if possible, otherwise null.</returns>
        object Get();
        #endregion


        #region SetConvertedValue
        /// <summary>
        /// <para>Sets this object to the supplied value</para>
        /// <para>Does not usually set the displayed value</para>
        /// <para>The converted value is set to the supplied value and the string value is set to a formatted string, using 'G' as format and CultureInfo.CurrentCulture as formatter</para>
        /// </summary>
        /// <param name="value">The Value that should be set</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="value"/> is null.</exception>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the Set<T>() method instead.")]
        void SetConvertedValue<T>(T value);

        /// <summary>
        /// <para>Sets this object to the supplied value and sets the correct value and string representation by using the supplied formatter</para>
        /// <para>Does not usually set the displayed value</para>
        /// </summary>
        /// <param name="value">The Value that should be set</param>
        /// <param name="formatter">The formatter which provides the format that the value should be in.</param>
        /// <exception cref="ArgumentNullException">Parameters <paramref name="value"/> and <paramref name="formatter"/> are null.</exception>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the Set<T>() method instead.")]
        void SetConvertedValue<T>(T value, IFormatProvider formatter);

        /// <summary>
        /// <para>Sets this object to the supplied value</para>
        /// <para>The converted value is set to the supplied value and the string value is set to the supplied formatted string</para>
        /// <para>Does not usually set the displayed value</para>
        /// </summary>
        /// <param name="value">The Value that should be set</param>
        /// <param name="formattedValue">The formatted string value of the supplied value</param>
        /// <exception cref="ArgumentNullException">Parameters <paramref name="value"/> and <paramref name="formattedValue"/> are null.</exception>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the Set<T>() method instead.")]
        void SetConvertedValue<T>(T value, String formattedValue);
        #endregion

        #region Sets
        /// <summary>
        /// <para>Sets the value and the text / formatted version to the given value.</para>
        /// <para>The text will be the value with 'G' as format and <see cref="System.Globalization.CultureInfo.CurrentCulture"/> as provider.</para>
        /// </summary>
        /// <param name="value">The value and text that should show.</param>
        void Set(String value);
        /// <summary>
        /// <para>Sets the value to the given parameter and the text (displayText) to the supplied parameter displayText.</para>
        /// </summary>
        /// <param name="value">The value that should be set</param>
        /// <param name="displayText">The displayed and formatted text.</param>
        void Set(String value, String displayText);
        /// <summary>
        /// <para>Sets the value and the text to the given params.</para>
        /// <para>The value will be the Parameter <paramref name="value"/></para>
        /// <para>The text / formatted value will be <see cref="string.Format(IFormatProvider, String, object)"/> using 'G' and <paramref name="provider"/></para>
        /// </summary>
        /// <param name="value">The value that will be set and will be converted using 'G' as formatter and <paramref name="provider"/> as formatProvider.</param>
        /// <param name="provider">The provider for the conversion</param>
        void Set(String value, IFormatProvider provider);

        /// <summary>
        /// Each typed Set comes in a pair: one takes the displayed text as given, the other a
        /// provider used to build it. There is no one-argument typed overload; only Set(String)
        /// takes a single argument. Set(s, null) with a string s does not compile, because null
        /// fits both String and IFormatProvider. Cast the null, as in (String)null.
        /// </summary>
        void Set(Boolean value, String displayText);
        void Set(Boolean value, IFormatProvider provider);

        void Set(Char value, String displayText);
        void Set(Char value, IFormatProvider provider);

        void Set(DateTime value, String displayText);
        void Set(DateTime value, IFormatProvider provider);

        /// <summary>
        /// Decimal and Double are separate overloads, so 1.5m and 1.5 store different value types.
        /// A float argument binds to the Double overload, since that is its only implicit widening
        /// here.
        /// </summary>
        void Set(Decimal value, String displayText);
        void Set(Decimal value, IFormatProvider provider);

        /// <summary>
        /// With 'G', as the String overloads document, 1234.5 is formatted as "1234.5" under the
        /// invariant culture and as "1234,5" under de-DE.
        /// </summary>
        void Set(Double value, String displayText);
        void Set(Double value, IFormatProvider provider);

        /// <summary>
        /// An integer literal such as 5 binds to Int32. 5L binds to Int64, and a byte binds to
        /// Int16, because short is the better conversion target than int.
        /// </summary>
        void Set(Int32 value, String displayText);
        void Set(Int32 value, IFormatProvider provider);

        void Set(Int16 value, String displayText);
        void Set(Int16 value, IFormatProvider provider);

        void Set(Int64 value, String displayText);
        void Set(Int64 value, IFormatProvider provider);
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// <para>Indicates whether the value was set at some point.</para>
        /// <para>If <see cref="Unset"/> has been called, it may not necessarely indicate that the value is set anymore, if the value types differ.</para>
        /// </summary>
        Boolean IsSet { get; }
        #endregion

        #region additional

        /// <summary>
        /// Unsets the values. Same as setting value to null through Set(string).
        /// </summary>
        void Unset();

        #endregion
    }
}
