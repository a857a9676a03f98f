namespace MIVONEX.Common.DTO.Licensing
{
	/// <summary>
	/// These are properties rather than const, so they cannot be used in switch case labels or
	/// attribute arguments.
	/// </summary>
	public static class DtoLicenseContentTypes
	{
		/// <summary>
		/// JWT claim type for design time license changes
		/// </summary>
		public static string SingleActivityLicense => "activity_license";

		/// <summary>
		/// JWT claim typ efor platform license tokens
		/// </summary>
		public static string PlatformLicense => "platform_license";

		/// <summary>
		/// JWT claim typ efor platform license tokens
		/// </summary>
		public static string InSystemLicense => "in_system_license";
	}
}
