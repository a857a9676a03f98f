namespace MIVONEX.Common.DTO.JSONConverters
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	///     Json convert that writes raw json strings to json document instead of doing serialization.<br />
	///     Note: JSON only, not XML. It inserts the string as is, without checking the validity.<br />
	///     Note: Only supports writing, not reading
	/// </summary>
	public class RawJsonConverter : JsonConverter
	{
		#region Serialization Methods

		public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
		{
			// A null value or writer produces no output here.
			if ( value != null && writer != null )
			{
				// The text is inserted verbatim, so a value that is not valid JSON yields a broken
				// document.
				writer.WriteRawValue( value.ToString() );
			}
		}

		public override object ReadJson(
			JsonReader reader,
			Type objectType,
			object existingValue,
			JsonSerializer serializer )
		{
			throw new NotSupportedException();
		}

		#endregion

		#region Public Methods and Operators

		public override bool CanConvert( Type objectType )
		{
			// Cannot deserialze so can only convert object -> Json string
			// there has to be a WriteJson override for this to be used in
			// cs -> Json direction.
			return typeof( string ).IsAssignableFrom( objectType );
		}

		/// <summary>
		/// With reading off, strings are deserialized normally and ReadJson is never reached.
		/// </summary>
		public override bool CanRead => false;

		#endregion
	}
}
