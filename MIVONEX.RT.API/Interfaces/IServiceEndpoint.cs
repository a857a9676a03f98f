using System;

namespace MIVONEX.RT.API.Interfaces {
    /// <summary>
    /// A very basic interface with a Uri representing a service endpoint with some helpful methods attached.
    /// </summary>
    public interface IServiceEndpoint {
        /// <summary>
        /// The representing Uri endpoint of the service. This is the base Uri or the uri that is loaded from the configuration.
        /// </summary>
        Uri Uri { get; }

        /// <summary>
        /// Constructs a service endpoint with an appendix and returns the value as a Uri. Example http://localhost:8089 + some/appendix/and/path = http://localhost:8089/some/appendix/and/path
        /// </summary>
        /// <param name="appendix">The appendix that we want to add to the current endpoint as an Uri</param>
        /// <returns>The endpoint with the appendix as an Uri</returns>
        Uri ToUriWithAppendix(string appendix);
    }
}
