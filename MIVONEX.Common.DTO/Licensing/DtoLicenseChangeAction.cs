using System.Linq;
using MIVONEX.Common.DTO.Enumerations;

namespace MIVONEX.Common.DTO.Licensing
{
    /// <summary>
    /// Defines actions that trigger license changes on license server.
    /// </summary>
    public enum DtoLicenseChangeAction
    {
        /// <summary>
        /// Not known action, error happened on the client
        /// </summary>
        Unknown = 0x00, 
        /// <summary>
        /// License was consumed from the server.
        /// </summary>
        Push = 0x01, 
        /// <summary>
        /// License was released from the client.
        /// </summary>
        Pull = 0X02, 
        /// <summary>
        /// License license is merged. Happens when previous client instance is not properly released the license.
        /// License is taken to the new client instance.
        /// </summary>
        Merge = 0x03, 
        /// <summary>
        /// License is split.
        /// </summary>
        Split = 0x04,
        /// <summary>
        /// License is released because of the transaction rollback.
        /// </summary>
        AbortTransaction = 0x05,
        /// <summary>
        /// License is suscessfully released because of the transaction commit.
        /// </summary>
        FinishTransaction = 0x06, 
        /// <summary>
        /// License was pushed but transaction is aborted. Volume counts are updated on the license client
        /// object that is still alive.
        /// </summary>
        Update = 0x07,
        /// <summary>
        /// License was updated to another license with more volume or some additional modules.
        /// </summary>
        Added = 0x08,
        /// <summary>
        /// License was registered with registration key.
        /// </summary>
        Registration = 0x09,
        /// <summary>
        /// License was subscribtion-renewed online.
        /// </summary>
        Renewed = 0x0A
    }
    


}
