namespace MIVONEX.Common.DTO.Licensing
{
	using System;

	using Newtonsoft.Json;

	/// <summary>
	/// Container for transferring add/remove license content types for the
	/// rt side
	/// </summary>
	public class DtoTransitioningToken
	{
		/// <summary>
		/// Environment (sub-license) identifier or <code>Guid.Empty</code>
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "env_guid" )]
		public Guid EnvironmentId { get; set; }

		/// <summary>
		/// Value related to who generated designtime license,
		/// null if none is specified.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "id" )]
		public Guid Id { get; set; }
		
		/// <summary>
		/// Gets or sets what action is performed to the license
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "action" )]
		public DtoLicenseChangeAction ChangeAction { get; set; }

		/// <summary>
		/// Content of the platform license token
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "token" )]
		public DtoLicenseToken Token { get; set; }
	}
}
