/*
 * Settings type that holds no data; its only member is an empty constructor.
 */
namespace MIVONEX.Common.DTO.Settings
{
	public class DtoEnvironmentSetting
	{
		public DtoEnvironmentSetting()
		{
		}
	}
}
