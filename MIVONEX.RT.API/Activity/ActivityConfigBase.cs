using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Activity
{
    /// <summary>
    /// Base implimentation of activity config
    /// </summary>
    public class ActivityConfigBase<TActivityConfig> : DtoBase<TActivityConfig>
    {
    }
}
