/*
 * Plain property bag for one activity license. DtoActivityLicenseEntry fills it by decoding its
 * token payload through JwtReader.GetPayload and caches the result.
 */
namespace MIVONEX.Common.DTO.Licensing
{
	using System;

	public class DtoActivityLicenseData
	{
		public Guid LicenseId { get; set; }
		
		public string SerialNumber { get; set; }
		
		public string Vendor { get; set; }
		
		public string Name { get; set; }
		
		public string Description { get; set; }
		
		public string PlatformIdentifier { get; set; }
	   
		public DateTime ExpirationDate { get; set; }
	   
		public int ExpiresAfterDays { get; set; }
		
		public string LicensePayload { get; set; }
	}
}
