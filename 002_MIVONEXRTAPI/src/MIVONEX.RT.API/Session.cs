using System;
using System.Threading.Tasks;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API
{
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
	}
}
