using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security.Authentication;
using System.Security.Principal;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.Common.Utilities.Services;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// Represents a log in initiator entity, settngs its properties or calling its public methods, will lead to
    /// actual authentication attempts being made on the server side.
    /// </summary>
    public class MIVONEXLogin
	{
        /// <summary>
        /// The static constructor runs once, before any static member of this class is first used.
        /// This guarantees certificate checking is switched on before SetCredential, Login or
        /// Logout can reach the server.
        /// </summary>
        static MIVONEXLogin()
        {
            CertificateCheck.EnableCertificateCheck();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXLogin"/> class.
        /// </summary>
        private MIVONEXLogin()
		{
		}

	    #region Public Methods
		/// <summary>
		/// Represents the method that must be invoked to set the username and password for the login.
        /// MIVONEXLogin can still be used directly through this method. If for some reason this method 
        /// is called multiple times (while MIVONEXLogin already has some login credentials added) 
        /// then an AuthenticationException will be thrown.
		/// </summary>
		/// <param name="username">Username of the user</param>
		/// <param name="password">Password which user entered in the password box</param>
		public static void SetCredential(string username, string password)
		{
		    // The string pair is wrapped so both overloads share the null check and the
		    // already-started guard.
		    SetCredential(new NetworkCredential(username, password));
		}

		/// <summary>
		/// Represents the method that must be invoked to set login credentials for the login.
        /// MIVONEXLogin can still be used directly through this method. If for some reason this method
        /// is called multiple times (while MIVONEXLogin already has some login credentials added) 
        /// then an AuthenticationException will be thrown.
		/// </summary>
		/// <param name="credential">Authenticated user credentials <see cref="NetworkCredential"/></param>
		/// <exception cref="ArgumentNullException">If credential is null.</exception>
		public static void SetCredential(NetworkCredential credential)
		{
		    if (credential == null) 
            {
		        throw new ArgumentNullException("credential");
		    }
            // Every static member goes through the shared default client factory. That is how
            // credentials set here become the ones Login authenticates with.
            Authenticator authenticator = ClientFactory.InternalDefault.GetAuthenticator();
		    // The guard must run before the setter so that an authenticator whose login has
		    // already started is never given new credentials.
		    ValidateInstance(authenticator);
           	authenticator.SetUserPasswordAuth(credential.UserName, credential.Password);
		}

        /// <summary>
        /// Represents the method that must be invoked to set Windows-based credentials identity.
        /// 
        /// MIVONEXLogin can still be used directly through this method. If for some reason this method
        /// is called multiple times (while MIVONEXLogin already has some login credentials added) 
        /// then an AuthenticationException will be thrown.
        /// </summary>
        /// <param name="identity"><see cref="WindowsIdentity"/></param>
        /// <exception cref="AuthenticationException">If MIVONEXLogin already has some login credentials added</exception>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "identity", Justification = "won't change the API now")]
        public static void SetCredential(WindowsIdentity identity)
        {
            var authenticator = ClientFactory.InternalDefault.GetAuthenticator();
            ValidateInstance(authenticator);
            // Only the authentication method is switched. The identity argument is not passed on,
            // so the authenticator decides which Windows identity is used.
            authenticator.SetWindowsAuthMethod();
        }

        /// <summary>
        /// Service can use Windows Authentication only if this property is set to true
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "apparently part of the API, but I doubt anyone should have been able to actually touch the property since the instance was always private/internal")]
        public bool UseWindowsAuthentication { get; private set; }

        /// <summary>
        /// Obsolete method. Kept for compatibility reasons only. Would be removed in next major release.
        /// Use 'SetCredential' instead of it.
        /// </summary>
        /// <param name="credential">Authenticated user credentials <see cref="NetworkCredential"/></param>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Due to misleading method name an equivalent 'SetCredential' method is used instead.")]
        public static void AddCredential(NetworkCredential credential)
        {
            SetCredential(credential);
        }

        /// <summary>
        /// Obsolete method. Kept for compatibility reasons only. Would be removed in next major release.
        /// Use 'SetCredential' instead of it.
        /// </summary>
        /// <param name="identity"><see cref="WindowsIdentity"/></param>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Due to misleading method name an equivalent 'SetCredential' method is used instead.")]
        public static void AddCredential(WindowsIdentity identity)
        {
            SetCredential(identity);

        }

        /// <summary>
        /// Obsolete method. Kept for compatibility reasons only. Would be removed in next major release.
        /// Use 'SetCredential' instead of it.
        /// </summary>
        /// <param name="username">Username of the user</param>
        /// <param name="password">Password which user entered in the password box</param>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Due to misleading method name an equivalent 'SetCredential' method is used instead.")]
        public static void AddCredential(string username, string password)
        {
            SetCredential(username, password);
        }
				
	    /// <summary>
		/// Represents the method that must be invoked to initiate the actual login.
	    /// if this method If for some reason this method is called before setting any credentials on the 
        /// MIVONEXLogin instance (via SetCredential/AddCredential methods) then a MIVONEXLoginNotCompleteException
        /// will be thrown. 
        /// If the method is called successfully but the server for some reason does not return 
		/// an OK status (e.g., the username/password credentials are incorrect), a 
		/// MIVONEXUnauthorizedException exception is thrown.
		/// </summary>
        /// <returns></returns>
        /// <exception cref="MIVONEXLoginNotCompleteException">If called without credentials being added earlier.</exception>
        /// <exception cref="MIVONEXUnauthorizedException">If the authentication attempt failed.</exception>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Can't do more than put a using around the HttpClientHandler. CA is weird.")]
		public static bool Login()
		{
		    try
		    {
                return ClientFactory.InternalDefault.GetAuthenticator().Authenticate();
            }
		    catch (MIVONEXUnauthorizedException)
		    {
                // The token is cleared on a rejected login so that a later call cannot carry a
                // token from an earlier session. The bare throw keeps the original stack.
                ClientFactory.InternalDefault.GetAuthenticator().AuthenticationToken = null;
                throw;
            }
            catch (UnauthorizedAccessException ex)
		    {
                ClientFactory.InternalDefault.GetAuthenticator().AuthenticationToken = null;
                // UnauthorizedAccessException is wrapped so callers only need to handle
                // MIVONEXUnauthorizedException for a failed login. The token is cleared first, as
                // in the branch above.
                throw new MIVONEXUnauthorizedException("An error occurred while trying to login. See inner exception for details.", ex);
            }
		}

        /// <summary>
        /// Logs out a user.
        /// </summary>
        public static void Logout()
        {
            var authenticator = ClientFactory.InternalDefault.GetAuthenticator();
            // The token is cleared on the authenticator fetched here before the factory is
            // cleared. Otherwise that instance would still hold it for anyone who kept a
            // reference.
            authenticator.AuthenticationToken = null;
            ClientFactory.Clear();
        }
        #endregion //Public Methods

        #region Private Methods

	    /// <summary>
	    /// Credentials may only be set before the first login attempt has started on the shared
	    /// authenticator. After that the caller must go through Logout, which clears the token and
	    /// the client factory, as the exception message says.
	    /// </summary>
	    private static void ValidateInstance(Authenticator x)
	    {
	        if (x.FirstLoginStarted)
	        {
	            throw new AuthenticationException("Authentication credentials already added, use Logout method to change credentials");
	        }
	    }

        #endregion //Private Methods
	}
}
