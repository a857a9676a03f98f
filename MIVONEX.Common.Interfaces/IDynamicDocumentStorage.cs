using MIVONEX.Common.Interfaces.Runtime;

namespace MIVONEX.Common.Interfaces
{
    /// <summary>
    /// A document storage which is created for a document storage connection.
    /// </summary>
    public interface IDynamicDocumentStorage : IDynamicStorage, IDocumentStorage
    {
    }

    /// <summary>
    /// A media storage which is created for a document storage connection.
    /// </summary>
    public interface IDynamicDocumentMediaStorage : IDynamicStorage, IDocumentMediaStorage
    {
    }

    /// <summary>
    /// An event-driven stream storage which is created for a document storage connection.
    /// </summary>
    public interface IDynamicEventDrivenStreamStorage : IDynamicStorage, IEventDrivenStreamStorage
    {
    }
}
