namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// The base endpoints of the services the clients call.
    /// </summary>
    internal interface IClientFactoryOptionsInternal
    {
        /// <summary>
        /// Getters only; the endpoints cannot be changed through this interface.
        /// </summary>
        IServiceEndpoint ConfigurationServiceEndpoint { get; }
        IServiceEndpoint ProcessServiceEndpoint { get; }
        IServiceEndpoint DocumentServiceEndpoint { get; }
    }
}
