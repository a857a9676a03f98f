using System;
using System.Threading.Tasks;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API
{
	/// <summary>
	/// Wraps an authenticator, which must not be null. Logging in and out read and replace its
	/// AuthenticationToken.
	/// </summary>
	internal class Session : ISession
	{
		private readonly Authenticator _authenticator;

		public Session(Authenticator authenticator)
		{
			if (authenticator == null)
			{
				throw new ArgumentNullException("authenticator");
			}

			_authenticator = authenticator;
		}

		public Task<string> PingAuthenticationServiceAsync()
		{
			return _authenticator.PingAsync();
		}

		public Task<string> PingWindowsAuthenticationServiceAsync()
		{
			return _authenticator.PingWindowsAuthServiceAsync();
		}

		/// <summary>
		/// Logs in with the authenticator's credentials.
		/// </summary>
		/// <returns>The name of the user logged in.</returns>
		public Task<string> LoginAsync()
		{
			// Authenticate runs on a thread-pool thread, so the caller is not blocked. Its
			// exceptions surface through the returned task.
			return Task.Run(() =>
			{
				_authenticator.Authenticate();
				return _authenticator.AuthenticationToken.Username;
			});
		}

		/// <summary>
		/// Drops the token of the login.
		/// </summary>
		/// <returns>The name of the user logged out.</returns>
		public Task<string> LogoutAsync()
		{
			// With no token held, logout returns null instead of throwing.
			var userName = _authenticator.AuthenticationToken?.Username;
			_authenticator.AuthenticationToken = null;
			return Task.FromResult(userName);
		}
	}
}
