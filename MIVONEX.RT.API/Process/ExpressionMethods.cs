using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities;
using MIVONEX.RT.API.Document;

namespace MIVONEX.RT.API.Process
{
	/// <summary>
	/// This helper class contains methods that can be used to build expressions. These expressions are intended for use for auto classification, auto extraction rules and other actions.
	/// </summary>
	public class ExpressionMethods
	{
		/// <summary>
		/// This instance is handed to the JScript program, which calls its members by name from
		/// expression text, so renaming a public member breaks any expression that uses it. Helpers
		/// return false, null or empty rather than throwing, so bad input fails the condition. This
		/// field holds the draw from the most recent in-range probability call and is 0 before any
		/// draw.
		/// </summary>
		private int _lastRandom;
		/// <summary>
		/// The seed is the current tick count cast to int, which keeps only its low 32 bits.
		/// </summary>
		private Random _rnd = new Random((int)DateTime.UtcNow.Ticks);

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ExpressionMethods"/> class.
		/// </summary>
		internal ExpressionMethods()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns if the regular expression given matches the value pass in (to be used as a condition). DATA INTRINSIC
		/// </summary>
		/// <param name="value">The supplied value.</param>
		/// <param name="regularExpression">The regular expression.</param>
		/// <returns>true if regular expression = value.</returns>
		/// <example>This JS snippet shows how <paramref name="regularExpression" /> and <paramref name="value" /> is called in an expression:
		/// <code><![CDATA[
		/// ( this.regexMatch(rootDocument.Value("CO_ORD"), /^(\d{2}):(\d{4}):(\d{2}.*) *$/gm) )
		///]]>
		///</code>
		/// </example>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "used in JS class with initialized class")]
		public bool regexMatch(object value, object regularExpression)
		{
			// A null on either side is a non-match, not an error.
			if (value == null || regularExpression == null) {
				return false;
			}
			try {
				// The value is lowercased and IgnoreCase is also set. An invalid pattern throws
				// and is caught, giving false.
				return Regex.IsMatch(value.ToString().ToLowerInvariant(), regularExpression.ToString(), RegexOptions.IgnoreCase);
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Determines if a custom value (document tag) with the specified key is present on this document.
		/// </summary>
		/// <param name="rootDocument">The root document.</param>
		/// <param name="valueKey">The key of the custom value.</param>
		/// <returns>true if the specified custom value key exists on the given document, otherwise; false</returns>
		/// <example>This JS snippet shows an example of usage of this function First checks if the particular value
		///exists then checks whether it is Purchase Invoice Number is empty
		///<code><![CDATA[
		///(this.containsCustomValue(rootDocument, 'CustomValue') && rootDocument.getCustomValue('CustomValue') != '')
		/// ]]></code>
		/// </example>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		public bool containsCustomValue(MIVONEXDocument rootDocument, string valueKey)
		{
			if (rootDocument == null) {
				return false;
			}
			try {
				// Keys compare case-insensitively. A null valueKey matches nothing, and a null key
				// in the collection throws and yields false.
				return rootDocument.CustomValues.FirstOrDefault(cv => cv.Key.Equals(valueKey, StringComparison.InvariantCultureIgnoreCase)) != null;
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Determines whether the specified field name is defined on this document.
		/// </summary>
		/// <param name="rootDocument">The root document.</param>
		/// <param name="fieldName">The field name to check.</param>
		/// <returns><c>true</c> if the specified field name is defined; otherwise, <c>false</c>.</returns>
		/// <example>This JS snippet shows an example of usage of this function of containsField Where first it will check the condition wherether a particular field
		///exist in a document then it checks if the conditions are met.
		///<code><![CDATA[
		///((rootDocument.getField('InvoiceNumber') != null)&& (rootDocument.getField('InvoiceNumber') > 3000000000))
		/// ]]></code></example>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public bool containsField(MIVONEXDocument rootDocument, string fieldName)
		{
			if (rootDocument == null) {
				return false;
			}
			try {
				// Field names compare case-insensitively, and the first match wins if names
				// repeat.
				return rootDocument.IndexFields.FirstOrDefault(cv => cv.FieldName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase)) != null;
			}
			catch {
				return false;
			}
		}

	/// <summary>
	/// Determines whether boolean field value is true or not
	/// </summary>
	/// <param name="rootDocument">The root document.</param>
	/// <param name="fieldName">The field name.</param>
	/// <returns><c>true</c> if [is bool field true] [the specified field name]; otherwise, <c>false</c>.</returns>
	/// <example>This JS snippet shows an example of usage of this function of isBoolFieldTrue Where first it will check which field is boolean
	///then it will check weather a boolean value is true or not.
	///<code><![CDATA[
	///(rootDocument.isBoolFieldTrue('Date'))
	/// ]]></code></example>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public bool isBoolFieldTrue(MIVONEXDocument rootDocument, string fieldName)
		{
			if (rootDocument == null) {
				return false;
			}
			try {
				var fld = rootDocument.IndexFields.FirstOrDefault(cv => cv.FieldName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
				// Only fields typed MIVONEXBoolean count; any other type, or a missing field,
				// gives false.
				if (fld == null || fld.FieldType != DtoMIVONEXDataType.MIVONEXBoolean) {
					return false;
				}
				// For an unconverted value, only the text "true" in any case counts, so "1" or
				// "yes" give false.
				if (!fld.FieldValue.IsConverted) {
					return string.Equals(fld.FieldValue.GetText(), "true", StringComparison.InvariantCultureIgnoreCase);
				}
				return fld.FieldValue.Get<bool>();
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Determines whether the boolean field given is false.
		/// </summary>
		/// <param name="rootDocument">The root document.</param>
		/// <param name="fieldName">The field name.</param>
		/// <returns><c>true</c> if [is bool field false] [the specified field name]; otherwise, <c>false</c>.</returns>
		/// <example>This JS snippet shows an example of usage of this function of isBoolFieldFalse 
		/// <code><![CDATA[
		///(rootDocument.isBoolFieldFalse('Date'))
		///]]></code></example>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public bool isBoolFieldFalse(MIVONEXDocument rootDocument, string fieldName)
		{
			if (rootDocument == null) {
				return false;
			}
			try {
				var fld = rootDocument.IndexFields.FirstOrDefault(cv => cv.FieldName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
				// As in isBoolFieldTrue, a missing or non-boolean field gives false. This means
				// isBoolFieldTrue and isBoolFieldFalse can both be false for the same field.
				if (fld == null || fld.FieldType != DtoMIVONEXDataType.MIVONEXBoolean) {
					return false;
				}
				// For an unconverted value, only the text "false" in any case counts.
				if (!fld.FieldValue.IsConverted) {
					return string.Equals(fld.FieldValue.GetText(), "false", StringComparison.InvariantCultureIgnoreCase);
				}
				return !fld.FieldValue.Get<bool>();
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Determines a result based on the given percentage probability.
		/// </summary>
		/// <param name="percentage">The percentage.</param>
		/// <returns><c>true</c> if [is probability] [the specified percentage]; otherwise, <c>false</c>.</returns>
		/// <example>This JS snippet shows how the probability is used as the condition using a 50% likely chance of happening:
		///<code><![CDATA[
		///(this.probability(50))
		///]]></code></example>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method must not be static as gets executed from the JS engine")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "used in JS class with initialized class")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public bool probability(int percentage)
		{
			// Out-of-range percentages return false without drawing, so lastRnd keeps its earlier
			// value.
			if (percentage < 0 || percentage > 100) {
				return false;
			}
			try {
				// Next(0, 100) yields 0 to 99, so 0 never passes and 100 always passes. A value of
				// 30 passes for draws 0 to 29, about 30% of calls.
				_lastRandom = _rnd.Next(0, 100);
				return _lastRandom < percentage;
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// This method runs a check to see if the checkingValue contains the valueToCheck at the start.
		/// </summary>
		/// <param name="checkingValue">This is the value in question being compared</param>
		/// <param name="valueToCheck">This is the supplied value that will be used in the startsWith function. If this is found to be at the start of the checkingValue true will be returned</param>
		/// <returns>True if the value supplied is found to be what <paramref name="checkingValue" /> starts with</returns>
		/// <example>This JS snippet shows how checkStartsWith is used as a condition:
		///<code><![CDATA[
		///(this.checkStartsWith(rootDocument.Value('Text'), '01'))
		///]]></code></example>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "used in JS class with initialized class")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public bool checkStartsWith(object checkingValue, object valueToCheck)
		{
			if (checkingValue == null || valueToCheck == null) {
				return false;
			}
			try {
				// Both sides go through ToString and the comparison ignores case, so "INV01"
				// starts with "inv".
				return checkingValue.ToString().StartsWith(valueToCheck.ToString(), StringComparison.InvariantCultureIgnoreCase);
			}
			catch {
				return false;
			}
		}

	/// <summary>
	/// Checks the ends with.
	/// </summary>
	/// <param name="checkingValue">The checking value.</param>
	/// <param name="valueToCheck">The value to check.</param>
	/// <returns><c>true</c> if [checking value] ends with [ the specified value to check]; otherwise, <c>false</c>.</returns>
	/// <example>This JS snippet shows how checkEndsWith is used as an condition:
	/// <code><![CDATA[
	/// ( this.checkEndsWith(rootDocument.Value(CO_ORD), '68') && this.checkContains(this.GetFieldCapturedValue(rootDocument, 'INV_AMT'),  ',')  && this.checkContains(this.GetFieldCapturedValue(rootDocument, 'INVOICE_TO'), 'company name') ) }
	///]]></code>
	/// </example>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "used in JS class with initialized class")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public bool checkEndsWith(object checkingValue, object valueToCheck)
		{
			if (checkingValue == null || valueToCheck == null) {
				return false;
			}
			try {
				// Same rules as checkStartsWith, applied to the end: "A68" ends with "68".
				return checkingValue.ToString().EndsWith(valueToCheck.ToString(), StringComparison.InvariantCultureIgnoreCase);
			}
			catch {
				return false;
			}
		}

	/// <summary>
	/// Checks to see if the <paramref name="checkingValue" /> argument contains <paramref name="valueToCheck" />
	/// </summary>
	/// <param name="checkingValue">The value to check against</param>
	/// <param name="valueToCheck">The value contained within <paramref name="checkingValue" /></param>
	/// <returns></returns>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "used in JS class with initialized class")]
	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
	public bool checkContains(object checkingValue, object valueToCheck)
		{
			if (checkingValue == null || valueToCheck == null) {
				return false;
			}
			try {
				// Both sides are lowercased because string.Contains compares ordinally; this way
				// "ABC" contains "b".
				return checkingValue.ToString().ToLowerInvariant().Contains(valueToCheck.ToString().ToLowerInvariant());
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Failure method that will be inserted into the expression when a syntax error has occured during the building of it
		/// </summary>
		/// <returns>false</returns>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "used in JS class with initialized class")]
		public bool failExpression()
		{
			//This does nothing bar to fail the method. No need testing.
			return false;
		}

		/// <summary>
		/// Gets the field for the <paramref name="rootDocument" /> and the given name <paramref name="fieldName" />
		/// </summary>
		/// <param name="rootDocument">The document in question</param>
		/// <param name="fieldName">The field name to look for</param>
		/// <returns>Field value held in the document</returns>
		/// <example>This JS snippet shows an example of how a field is used for a condition within Auto Extraction:
		/// <code><![CDATA[((this.toLowerCase(this.getField(rootDocument, 'AIR_NUM')) &lt; 501) || this.containsField(rootDocument, 'INVOICE_TO'))]]>
		///</code>
		/// </example>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		public object getField(MIVONEXDocument rootDocument, string fieldName)
		{
			if (rootDocument == null) {
				return null;
			}
			try {
				// The result separates three cases: a missing field gives null, a present but
				// unset field gives an empty string, and otherwise the value is returned.
				var fld = rootDocument.IndexFields.FirstOrDefault(f => f.FieldName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
				if (fld != null) {
					if (fld.FieldValue.IsConverted) {
						var val = fld.FieldValue.Get<object>();
						// Converted strings are lowercased. Other typed values, such as numbers,
						// are returned unchanged, so script comparisons like < 501 stay numeric.
						return val is string ? val.ToString().ToLowerInvariant() : val;
					}
					if (fld.FieldValue.IsSet) {
						return fld.FieldValue.GetText().ToLowerInvariant();
					}
					return String.Empty;
				}
				return null;
			}
			catch {
				return null;
			}
		}

	/// <summary>
	/// Gets the field text value.
	/// </summary>
	/// <param name="rootDocument">The root document.</param>
	/// <param name="fieldName">The field name.</param>
	/// <returns>System.String.</returns>
	/// <example>This JS snippet shows how to call this method:
	///<code><![CDATA[
	///(this.GetFieldTextValue(rootDocument, 'Other'))
	///]]></code></example>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public string GetFieldTextValue(MIVONEXDocument rootDocument, string fieldName)
		{
			if (rootDocument == null) {
				return null;
			}
			try {
				var fld = rootDocument.IndexFields.FirstOrDefault(f => f.FieldName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
				// Unlike getField, an unset field gives null rather than an empty string.
				return fld == null || !fld.FieldValue.IsSet ? null : fld.FieldValue.GetText()?.ToLowerInvariant();
			}
			catch {
				return null;
			}
		}

		/// <summary>
		/// Returns the converted value of a field, or null when the document or field is missing or
		/// the value is unconverted.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public object GetFieldTypedValue(MIVONEXDocument rootDocument, string fieldName)
		{
			if (rootDocument == null) {
				return null;
			}
			try {
				var fld = rootDocument.IndexFields.FirstOrDefault(f => f.FieldName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
				// Unconverted fields give null even when text is set; GetFieldTextValue returns
				// that text.
				if (fld == null || !fld.FieldValue.IsConverted) {
					return null;
				}
				// Only MIVONEXString values are lowercased. If such a value is not a string, the
				// cast throws and null is returned.
				return fld.FieldType == DtoMIVONEXDataType.MIVONEXString ? ((string)fld.FieldValue.Get())?.ToLowerInvariant() : fld.FieldValue.Get();
			}
			catch {
				return null;
			}
		}

	/// <summary>
	/// Gets the captured value of the field.
	/// </summary>
	/// <param name="rootDocument">The root document.</param>
	/// <param name="fieldName">Name of the field.</param>
	/// <returns>System.String.</returns>
	/// <example>This JS snippet shows how the method is used with the correct parameters:
	///<code><![CDATA[
	///(this.GetFieldCapturedValue(rootDocument, 'Other')
	/// ]]></code></example>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		public string GetFieldCapturedValue(MIVONEXDocument rootDocument, string fieldName)
		{
			if (rootDocument == null) {
				return null;
			}
			try {
				var fld = rootDocument.IndexFields.FirstOrDefault(f => f.FieldName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase));
				// A missing field gives null, while a present field with no captured value gives
				// an empty string.
				return fld == null ? null : fld.GetCapturedValue()?.ToLowerInvariant() ?? "";
			}
			catch {
				return null;
			}
		}

		/// <summary>
		/// Gets the custom values for the <paramref name="rootDocument" /> and the given key <paramref name="valueKey" />.
		/// </summary>
		/// <param name="rootDocument">The document in question</param>
		/// <param name="valueKey">The key of the custom value</param>
		/// <returns>The custom value</returns>
		/// <example>This JS snippet shows an example of how the <paramref name="valueKey" /> is called for an condition within auto extraction:
		/// <code><![CDATA[
		/// ((this.toLowerCase(this.getCustomValue(rootDocument, 'INVOICE_TO')).contains('sample'))</code>
		/// ]]></example>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "We'll only check on MIVONEXDocs and not on MIVONEXPages.")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "executed inside jsEngine, so it is OK to catch generic exceptions; any failure should fail")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		public string getCustomValue(MIVONEXDocument rootDocument, string valueKey)
		{
			if (rootDocument == null) {
				return String.Empty;
			}
			try {
				// A missing key and an empty value both give an empty string; containsCustomValue
				// tells them apart.
				var value = rootDocument.LoadCustomValue(valueKey);
				return value == null ? String.Empty : value.ToLowerInvariant();
			}
			catch {
				return String.Empty;
			}
		}

	/// <summary>
	/// Runs a check and returns an int pertaining to the amount of child documents that <paramref name="rootDocument" /> contains
	/// </summary>
	/// <param name="rootDocument">The document in question</param>
	/// <returns>Int of the amount of child documents</returns>
	[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		public int getChildCount(MIVONEXDocument rootDocument)
		{
			// A null document counts as having no children.
			return rootDocument == null ? 0 : rootDocument.ChildDocuments.Count;
		}

	/// <summary>
	/// Gets the last rnd.
	/// </summary>
	/// <value>The last rnd.</value>
	/// <example>This JS snippet shows how the last random number is used in conjunction with the random number method to make sure a random number is chosen:
	/// <code><![CDATA[
	/// ((this.probability(70) || this.probability(70) || this.probability(70)) && (this.LastRnd > -1 && this.LastRnd < 50))
	/// ]]></code>
	/// </example>
		public int lastRnd => _lastRandom;

		/// <summary>
		/// Returns a string containing the document type name.
		/// </summary>
		/// <param name="rootDocument">The document.</param>
		/// <returns>System.String.</returns>
		/// <example>This JS snippet shows how the DocumentTypeName method is used when it is checking the start of a document:
		/// <code><![CDATA[((rootDocument.Value("CO_ORD") && this.checkStartsWith(this.getDocumentTypeName(rootDocument), 'Invoice')) && (!(' + firstPageCapture + ') || rootDocument.IsFirstPage))]]></code>
		/// </example>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "injected in JS, so must not be static")]
		public string getDocumentTypeName(MIVONEXDocument rootDocument)
		{
			if (rootDocument == null) {
				return String.Empty;
			}
			// The name is lowercased like the other string getters, so literals compared with ==
			// in expressions must be lowercase to match.
			return rootDocument.DocumentType != null ? rootDocument.DocumentType.ToLowerInvariant() : String.Empty;
		}

		#endregion
	}
}
