namespace MIVONEX.Common.DTO.Licensing
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// Container used to hold activity license token
	/// 
	/// Matching JSON
	/// -------------
	/// {
	///   id       : number
	///   license_id : string
	///   ins      : Date
	///   exp      : Date,
	///   token    : string,
	///   env_guid : string
	/// }
	/// </summary>
	public class DtoActivityLicenseEntry
	{
		/// <summary>
		/// Internal instance that caches the JSON
		/// object
		/// </summary>
		private DtoActivityLicenseData _cache;

		/// <summary>
		/// Hash calculated using token, used 
		/// to verify if the license has been changed.
		/// </summary>
		private int _cacheHash;

		/// <summary>
		/// Id of the activity license
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "id" )]
		public Guid Id { get; set; }

		/// <summary>
		/// Id of the activity license type
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "license_id" )]
		public Guid LicenseId { get; set; }

		/// <summary>
		/// Timestamp when the license was inserted in UTC format
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "ins" )]
		public DateTime InsertedAt { get; set; }

		/// <summary>
		/// Expiration date of the license in UTC format
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "exp" )]
		public DateTime ExpirationDate { get; set; }

		/// <summary>
		/// Id of the environment where this license
		/// has been pushed to.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "env_guid" )]
		public Guid PushedToEnvironment { get; set; }

		/// <summary>
		/// Actual license token for the platform component
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "token" )]
		public string LicenseToken { get; set; }

		/// <summary>
		/// Method used to from license token claim that matched 
		/// current hash.
		/// </summary>
		/// <returns>
		/// Actual license payload
		/// </returns>
		public DtoActivityLicenseData GetActivityLicense()
		{
			// Caches the object if necessary
			if ( _cache == null || _cacheHash != LicenseToken.GetHashCode() )
			{
				// The payload is decoded again only when nothing is cached or the token's hash
				// code differs from the one recorded at the last decode. Assigning a new token
				// therefore invalidates the cache without an explicit reset.
				_cache = JwtReader.GetPayload<DtoActivityLicenseData>( LicenseToken );
				// The hash is recorded only after a successful decode. If GetPayload throws, the
				// previous cache and hash stay, and the next call tries again.
				_cacheHash = LicenseToken.GetHashCode();
			}

			// return content
			return _cache;
		}
	}
}
