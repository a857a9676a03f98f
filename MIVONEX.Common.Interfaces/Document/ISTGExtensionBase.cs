using System;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represents extension base.
    /// </summary>
    public interface ISTGExtensionBase
    {
        /// <summary>
        /// When set to true, the data related to extension will be stored as a binary file, which length 
        /// will not be limited by definition of the service repository.
        /// </summary>
        Boolean UseFileStreamStorage { get; set; }
    }
}
