namespace MIVONEX.Common.DTO.Licensing
{
	using System;
	using System.Collections.Generic;

	using Newtonsoft.Json;

	/// <summary>
	///	This cluster of objects is used to serialize json for
	///	json transfers between RT and platform rests. Similar
	///	design time object exists for RD -> RT message.
	///
	///	Matching JSON
	///	-------------
	///	{
	///		Version                : int,
	///		SystemGuid             : guid,
	///		Timestamp              : DateTime,
	///		PreviousSignatureValid : bool,
	///		PreviousSignature      : string,
	///		PreviousId             : int,
	///		PlatformLicenses       : [],
	///		ActivityLicenses       : [],
	///		TotalUsedVolumes       : object
	///		ChargedVolumes         : object,
	///	}
	/// </summary>
	public class DtoLicenseData : DtoLicenseDataCommon
	{
		/// <summary>
		/// Total volumes used
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "totalVol" )]
		public DtoVolumeData TotalUsedVolumes { get; set; }

		/// <summary>
		/// Cumulated charged volumes from all of the licenses
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "chargedVol" )]
		public DtoVolumeData ChargedVolumes { get; set; }

		/// <summary>
		/// Activity license templates to be removed from the system
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "activityLicensesToBeRemoved" )]
		public IList<Guid> ActivityLicensesToRemove { get; set; }

		/// <summary>
		/// Platform license templates to be removed from the system
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "platformLicensesToBeRemoved" )]
		public IList<Guid> PlatformLicensesToRemove { get; set; }

		/// <summary>
		/// Platform licenses that have been removed from the system
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "removedPlatformLicenses" )]
		public IList<DtoPlatformLicense> RemovedPlatformLicenses { get; set; }

		/// <summary>
		/// Removed activity licenses
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "removedActivityLicenses" )]
		public IList<DtoActivityLicenseEntry> RemovedActivityLicenses { get; set; }
	}
}
