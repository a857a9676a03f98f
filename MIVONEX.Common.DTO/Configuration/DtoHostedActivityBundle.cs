namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// One activity bundle which is assigned to the worker machine; nothing in this product reads its content.
    /// </summary>
    public class DtoHostedActivityBundle
    {
    }
}
