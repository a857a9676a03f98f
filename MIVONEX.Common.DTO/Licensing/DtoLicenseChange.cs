/*
 * Holds one audit entry for a license change, serialized with short JSON names.
 * DtoDesigntimeLicenseData carries a list of these under "audits".
 */
namespace MIVONEX.Common.DTO.Licensing
{
	using System;

	using Newtonsoft.Json;

	public class DtoLicenseChange
	{
		/// <summary>
		/// DefaultValueHandling.Ignore on each property keeps default values out of the JSON, so an
		/// empty Guid, a zero token id or a null string is omitted.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "id" )]
		public Guid Id { get; set; }

		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "action" )]
		public DtoLicenseChangeAction ChangeType { get; set; }

		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "date" )]
		public DateTime Timestamp { get; set; }

		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "user" )]
		public string User { get; set; }

		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "desc" )]
		public string Description { get; set; }

		/// <summary>
		/// The string ChangeAction maps to "actionContent", while the enum ChangeType takes
		/// "action".
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "actionContent" )]
		public string ChangeAction { get; set; }

		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "token_id" )]
		public int LicenseTokenId { get; set; }

		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "env_guid" )]
		public Guid EnvironmentGuid { get; set; }
	}
}
