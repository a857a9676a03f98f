/*
 * Lets Newtonsoft.Json read System.Security.Claims.Claim objects back from JSON by taking the
 * claim's string properties and passing them to the Claim constructor. Writing is left to the
 * default serializer.
 */
namespace MIVONEX.Common.DTO.JSONConverters
{
	using System;
	using System.Security.Claims;

	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	///     JSON converter that converts serialized Claims into .net
	///     Claims. Makes sure the right type is used
	/// </summary>
	public class ClaimsConverter : JsonConverter
	{
		private const string CLAIM_TYPE_PROPERTY = "Type";

		private const string CLAIM_VALUE_PROPERTY = "Value";

		private const string CLAIM_ISSUER_PROPERTY = "Issuer";

		private const string CLAIM_VALUETYPE_PROPERTY = "ValueType";

		private const string CLAIM_ORIGINAL_ISSUER_PROPERTY = "OriginalIssuer";

		private const string CLAIM_IDENTITY_PROPERTY = "Subject";

		#region Public Methods and Operators

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof( Claim );
		}

		/// <summary>
		/// Loads the whole JSON object first, then passes Type, Value, ValueType, Issuer and
		/// OriginalIssuer in the order the Claim constructor expects. A property missing from the
		/// JSON reads as null.
		/// </summary>
		public override object ReadJson(
			JsonReader reader,
			Type objectType,
			object existingValue,
			JsonSerializer serializer)
		{
			var item = JObject.Load( reader );

			return new Claim(
				item.Value<string>( CLAIM_TYPE_PROPERTY ),
				item.Value<string>( CLAIM_VALUE_PROPERTY ),
				item.Value<string>( CLAIM_VALUETYPE_PROPERTY ),
				item.Value<string>( CLAIM_ISSUER_PROPERTY ),
				item.Value<string>( CLAIM_ORIGINAL_ISSUER_PROPERTY ) );
		}

		/// <summary>
		/// Because this is false, Newtonsoft writes Claims with its default serialization and does
		/// not call WriteJson.
		/// </summary>
		public override bool CanWrite => false;

		public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
