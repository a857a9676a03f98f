namespace MIVONEX.Common.DTO.Licensing
{
	using System;

	/// <summary>
	/// Container for design time to response to platforms
	/// platformidentifier json request.
	/// </summary>
	public class DtoSystemState
	{
		/// <summary>
		/// Platform identifier of this system
		/// </summary>
		public string PlatformIdentifier { get; set; }

		/// <summary>
		/// System guid of this system
		/// </summary>
		public Guid SystemGuid { get; set; }

		/// <summary>
		/// version of this system guid
		/// </summary>
		public string SystemGuidVersion { get; set; }
	}
}
