namespace MIVONEX.Common.DTO.Licensing
{
	using System;
	using System.Collections.Generic;

	using Newtonsoft.Json;

	/// <summary>
	/// Container used to for verify of internal license token
	/// container
	/// 
	/// Mathing JSON
	/// ------------
	///	{
	///		Version                   : int,
	///		SystemGuid                : guid,
	///		SystemGuidVersion         : string,
	///		Timestamp                 : DateTime,
	///		PreviousSignatureIsValid  : bool,
	///		PreviousSignature         : string,
	///		PreviousTokenId           : int,
	///		PlatformLicenses          : [ ],
	///		ActivityLicenses          : [ ],
	///		AddedLicenseSignatures    : [ ],
	///		AddedLicense              : object
	/// }
	/// </summary>
	public class DtoLicenseDataCommon
	{
		/// <summary>
		/// Container version
		/// </summary>
		[JsonProperty( PropertyName = "version" )]
		public int Version { get; set; }

		/// <summary>
		/// System guid
		/// </summary>
		[JsonProperty( PropertyName = "system_guid" )]
		public Guid SystemGuid { get; set; }

		/// <summary>
		/// System guid version
		/// </summary>
		[JsonProperty( PropertyName = "system_guid_version" )]
		public string SystemGuidVersion { get; set; }

		/// <summary>
		/// Timestamp as UTC format
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "timestamp" )]
		public DateTime Timestamp { get; set; }

		/// <summary>
		/// Comment of the license
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "comment" )]
		public string Comment { get; set; }

		/// <summary>
		/// Indicates whether the signature of the system is valid
		/// or not.
		/// </summary>
		[JsonProperty( PropertyName = "prevSigValid" )]
		public bool PreviousSignatureIsValid { get; set; }

		/// <summary>
		/// Previous token signature
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "prevSig" )]
		public string PreviousSignature { get; set; }

		/// <summary>
		/// Token id of this token, current
		/// token should be always one more
		/// </summary>
		[JsonProperty( PropertyName = "prevId" )]
		public int PreviousTokenId { get; set; }

		/// <summary>
		/// Optional added platform license
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "addedLicense" )]
		public DtoLicenseToken AddedLicense { get; set; }

		/// <summary>
		/// List of platform licenses
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "platformLicenses" )]
		public IList<DtoPlatformLicense> PlatformLicenses { get; set; } = new List<DtoPlatformLicense>();

		/// <summary>
		/// Container holding activity licenses
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "activityLicenses" )]
		public IList<DtoActivityLicenseEntry> ActivityLicenses { get; set; } = new List<DtoActivityLicenseEntry>();

		/// <summary>
		/// Container for license signatures.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "addedLicenseSignatures" )]
		public IList<DtoLicenseId> AddedLicenseSignatures { get; set; } = new List<DtoLicenseId>();
	}
}
