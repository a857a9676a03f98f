namespace MIVONEX.Common.DTO.Licensing
{
	using System.Collections.Generic;

	using Newtonsoft.Json;

	/// <summary>
	/// This cluster of objects is used to serialize json for
	/// json transfers between RD and RT.
	/// 
	/// Matching JSON
	/// -------------
	/// {
	///		Version                : int,
	///		SystemGuid             : guid,
	///		SystemGuidVersion      : string,
	///		Timestamp              : DateTime,
	///		PreviousSignatureValid : bool,
	///		PreviousSignature      : string,
	///		PreviousId             : int,
	///		PlatformLicenses       : [],
	/// 	ActivityLicenses       : [],
	/// 	AddedLicense           : object, ( optional )
	/// 	AddedLicenseSignatures : [], ( optional )
	/// 	MasterKey              : string
	/// 	PlatformIdentifier     : string
	/// 	Audits   			   : [] ( optional )
	/// }
	/// </summary>
	public class DtoDesigntimeLicenseData : DtoLicenseDataCommon
	{
		/// <summary>
		/// Master key of the system
		/// </summary>
		[JsonProperty( PropertyName = "masterKey" )]
		public string MasterKey { get; set; }

		/// <summary>
		/// Platform Identifier of the system
		/// </summary>
		[JsonProperty( PropertyName = "platformIdentifier" )]
		public string PlatformIdentifier { get; set; }

		/// <summary>
		/// if an existing license is changed, the with will contain 
		/// this field that contains id if that license, otherwise
		/// the value shall be zero.
		/// </summary>
		[JsonProperty( PropertyName = "existingLicenseId", DefaultValueHandling = DefaultValueHandling.Ignore )]
		public int ExistingLicenseId { get; set; }

		/// <summary>
		/// if an existing license is changed, the for will contain
		/// this field that contains signature of that license,
		/// otherwise this field should be an empty string.
		/// </summary>
		[JsonProperty( PropertyName = "existingLicenseSignature", DefaultValueHandling = DefaultValueHandling.Ignore )]
		public string ExistingLicenseSignature { get; set; }

		/// <summary>
		/// Container holding added platform licenses
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "transitLicenses" )]
		public IList<DtoTransitioningToken> LicensesInTransition { get; set; }

		/// <summary>
		/// Container holding audits of this change
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "audits" )]
		public IList<DtoLicenseChange> Audits { get; set; } = new List<DtoLicenseChange>();
	}
}
