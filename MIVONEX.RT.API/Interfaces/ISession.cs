/*
 * Internal async calls that ping both authentication services, log in and log out, each returning
 * a string.
 */
using System.Threading.Tasks;

namespace MIVONEX.RT.API.Interfaces {
    internal interface ISession {
        Task<string> PingAuthenticationServiceAsync();
        Task<string> PingWindowsAuthenticationServiceAsync();
        Task<string> LoginAsync();
        Task<string> LogoutAsync();
    }
}
