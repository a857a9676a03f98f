namespace MIVONEX.Common.DTO.Designer
{
    /// <summary>
    /// A design-time activity bundle, as IActivityBundleStorage loads and stores it.
    /// </summary>
    public class DtoActivityBundle
    {
    }
}
