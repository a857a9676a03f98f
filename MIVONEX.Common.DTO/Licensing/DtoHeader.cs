namespace MIVONEX.Common.DTO.Licensing
{
	using Newtonsoft.Json;

	/// <summary>
	/// Contains JWT Token header information
	/// </summary>
	public class DtoHeader
	{
		/// <summary>
		/// Gets or sets the algorithm that was used to sign the token
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "alg" )]
		public string Algorithm { get; set; }

		/// <summary>
		/// Gets or sets the type of the container
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "typ" )]
		public string Type { get; set; }

		/// <summary>
		/// Gets or sets type of the content
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "cty" )]
		public string ContentType { get; set; }
	}
}
