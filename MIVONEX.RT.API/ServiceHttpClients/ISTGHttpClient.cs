namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// Marks the http clients of the platform's services that <see cref="Cache.HttpClientCache"/> may hold.
    /// </summary>
    public interface ISTGHttpClient
    {
    }
}
