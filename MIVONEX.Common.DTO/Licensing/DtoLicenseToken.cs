namespace MIVONEX.Common.DTO.Licensing
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// Container for exchanging license tokens within
	/// a signed json response.
	/// </summary>
	public class DtoLicenseToken
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DtoLicenseToken()
		{
		}

		/// <summary>
		/// Internal 0ne-to-one id matching to the database instance. Value
		/// zero means, that this token is visible for platform components.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore )]
		public int Id { get; set; }

		/// <summary>
		/// Gets or sets the token, this is typically url safe base64 string
		/// decodable. Not HTML safe.
		/// </summary>
		public string Token { get; set; }

		/// <summary>
		/// Gets or sets timestamp in UTC format indicating when the container was created
		/// </summary>
		public DateTime Timestamp { get; set; }
	}
}
