namespace MIVONEX.Common.DTO.Settings
{
	/// <summary>
	/// Value and TimeStamp are stored as the given strings, without parsing or validation.
	/// </summary>
	public class DtoSystemSetting
	{
		/// <summary>
		/// Gets or sets the Key
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// Gets or sets the string value of the setting.
		/// </summary>
		public string Value { get; set; }
		
		/// <summary>
		/// Mod Stamp for the setting. Read-only
		/// </summary>
		public string TimeStamp { get; set;  }
	}
}
