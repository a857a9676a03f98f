using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represents page location.
    /// </summary>
    public interface ISTGPageLocation : ISTGLocation, IModificationSubject
    {
        /// <summary>
        /// Gets reference to media.
        /// </summary>
        ISTGMedia Media { get; }
    }
}
