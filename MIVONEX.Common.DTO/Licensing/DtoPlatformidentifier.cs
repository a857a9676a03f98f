namespace MIVONEX.Common.DTO.Licensing
{
	using System;

	using Newtonsoft.Json;

	/// <summary>
	/// Object that matches platform identifier json container
	/// Note! This container cannot verify json signature, since it needs
	///       json string to the signature. However, the container can be
	///       deserialized. Signature verify should happen before deserialization.
	/// 
	/// Matching JSON
	/// -------------
	/// {
	///     masterKey              : string,
	///     systemGuid             : guid,
	///     existingLicenseId      : int,
	///     existingLicenseSignature   : string,
	///     platformIdentifier     : sting
	/// }
	/// </summary>
	public class DtoPlatformIdentifier
	{
		/// <summary>
		/// Master key of the system
		/// </summary>
		[JsonProperty( PropertyName = "masterKey" )]
		public string MasterKey { get; set; }

		/// <summary>
		/// Platform Identifier of the system
		/// </summary>
		[JsonProperty( PropertyName = "systemGuid" )]
		public Guid SystemGuid { get; set; }

		/// <summary>
		/// Id of the latest license token, should always be zero.
		/// Will be incremented after each license change.
		/// </summary>
		[JsonProperty( PropertyName = "existingLicenseId" )]
		public int ExistingLicenseId { get; set; }

		/// <summary>
		/// Signature of the latest license token, should be empty
		/// string to convey this is the first license.
		/// </summary>
		[JsonProperty( PropertyName = "existingLicenseSignature" )]
		public string ExistingLicenseSignature { get; set; }

		/// <summary>
		/// Platform identifier that was used to calculate the signature
		/// </summary>
		[JsonProperty( PropertyName = "platformIdentifier" )]
		public string PlatformIdentity { get; set; }

		/// <summary>
		/// Timestamp in UTC format
		/// </summary>
		public DateTime Timestamp { get; set; }
	}
}
