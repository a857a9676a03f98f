namespace MIVONEX.Common.Interfaces
{
    /// <summary>
    /// Marks a service which can be registered in the IOCContainer.
    /// </summary>
    public interface IIOCContainerItem
    {
    }

    /// <summary>
    /// Common base of the storages.
    /// </summary>
    public interface ISTGStorageBase
    {
    }
}
