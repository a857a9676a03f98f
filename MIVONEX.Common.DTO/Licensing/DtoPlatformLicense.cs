namespace MIVONEX.Common.DTO.Licensing
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using Newtonsoft.Json;

	/// <summary>
	/// Object used to hold single platform license.
	/// 
	/// Matching JSON:
	/// 
	/// {
	///     id       : number,
    ///     name     : string,
    ///     type     : string,
    ///     exp      : Date
    /// }
	/// </summary>
	public class DtoPlatformLicense
	{
		/// <summary>
		/// Constructor. Forces initialization of used values. Note that this should not be used
		/// to touch fields that are zero by default.
		/// </summary>
		public DtoPlatformLicense()
		{
			// Max and Used are never null after construction. Empty builds a new instance on each
			// call, so two licenses never share a counter object.
			this.Max = DtoVolumeData.Empty;
			this.Used = DtoVolumeData.Empty;
		}

		/// <summary>
		/// Constructor for new tonsoft serializer. It properly assigns license usage
		/// without overwriting the constructor values for <see cref="Max"/> and <see cref="Used"/>.
		/// Note that the rest of the inputs must be primitive types, otherwise they're
		/// not filled with data.
		/// </summary>
		/// <param name="max">
		/// Maximum license usages
		/// </param>
		/// <param name="used">
		/// License that is used
		/// </param>
		[JsonConstructor]
		[SuppressMessage( "Microsoft.Performance",
			"CA1811:AvoidUncalledPrivateCode",
			Justification = "This is called by newtonsoft json during deserialization. It's the way to keep Max and Used properties initialized but not, if the json already contains them." )]
		DtoPlatformLicense( DtoVolumeData max, DtoVolumeData used )
		{
			// Newtonsoft passes the JSON "max" and "used" values here by name. An absent value
			// arrives as null and becomes Empty, so the object never ends up with null counters.
			// The remaining properties are then set through their setters only when present in the
			// JSON. AllowedActions therefore keeps Split | Merge when "actions" is missing.
			this.Max = max ?? DtoVolumeData.Empty;
			this.Used = used ?? DtoVolumeData.Empty;
		}

		/// <summary>
		/// Gets or sets for actions that are allowed to execute for this license
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Include,
			PropertyName = "actions" )]
		public DtoLicenseAction AllowedActions { get; set; } = DtoLicenseAction.Split | DtoLicenseAction.Merge;

		/// <summary>
		/// Gets or sets the internal instance id, this does not match the database id, instead this
		/// is just an id inside the token document.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "id" )]
		public Guid Id { get; set; }

		/// <summary>
		/// Gets or sets the author defined name
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "name" )]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets type identifier, note that this must match the pre-defined type inside the platfrom
		/// to be used.
		/// </summary>
		[JsonProperty( PropertyName = "type" )]
		public string Type { get; set; }

		/// <summary>
		/// Gets or sets expiration date in UTC format
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "exp" )]
		public DateTime ExpirationDate { get; set; }

		/// <summary>
		/// Gets or sets maximum license usage counters
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "max" )]
		public DtoVolumeData Max { get; set; }

		/// <summary>
		/// Gets or sets used license volumes, since platform can allow used license to go
		/// over license max limit, it's important to interpret these correctly on the server
		/// side.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "used" )]
		public DtoVolumeData Used { get; set; }

		/// <summary>
		/// Gets or sets for volumes that are unlimited and are not going to hit any limit.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "unlimited" )]
		public DtoVolumeTypes UnlimitedVolume { get; set; }

		/// <summary>
		/// Gets or sets license grace data
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "grace" )]
		public DtoGraceVolume GraceVolume { get; set; }

		/// <summary>
		/// Gets or sets the license volume clock duration from the license installation timestamp
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "exp_in" )]
		public int ExpiresAfterDays { get; set; }

		/// <summary>
		/// Gets or sets an UTC timestamp when this license instance was inserted into the database
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "ins" )]
		public DateTime InsertedAt { get; set; }

		/// <summary>
		/// Sets or gets the environment where this platform license applies to, this value
		/// will be zero if the license comes from the master.
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "env_guid" )]
		public Guid PushedToEnvironment { get; set; }

		/// <summary>
		/// Gets or sets next planned renew date in UTC format
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore,
			PropertyName = "nextRenew" )]
		public DateTime NextRenewDate { get; set; }
	}
}
