namespace MIVONEX.Common.DTO.Licensing
{
	/// <summary>
	/// Contains licensed id and signature
	/// </summary>
	public class DtoLicenseId
	{
		/// <summary>
		/// Id of the license
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Signature of the license
		/// </summary>
		public string Signature { get; set; }
	}
}
