namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// One activity bundle which is assigned to the worker machine. Nothing in this product reads its content yet.
    /// </summary>
    public class DtoHostedActivityBundle
    {
    }
}
