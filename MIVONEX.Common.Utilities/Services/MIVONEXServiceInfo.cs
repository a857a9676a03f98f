/*
 * Describes one service and turns its settings into addresses and a reachability check. Addresses
 * come from the process app settings using keys built from Name. An explicit "...ServiceEndpoint"
 * setting wins; otherwise "...ServiceAddress" is used with the configured or default port;
 * otherwise a localhost address with ServiceDefaultSubpath. CheckServiceAsync sends an HTTP
 * OPTIONS request to that address and turns any failure into a readable diagnostic text.
 */
using log4net;
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Utilities.Settings;
using MIVONEX.OEM;
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.ServiceModel;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities.Logging;

namespace MIVONEX.Common.Utilities.Services
{
	public class MIVONEXServiceInfo
	{
        private IAppSettings _appSettings;
        /// <summary>
        /// Created as a new AppSettings on the first read, unless another implementation was
        /// assigned first through the internal setter.
        /// </summary>
        internal IAppSettings AppSettings
        {
            get
            {
                return _appSettings ?? (_appSettings = new AppSettings());
            }
            set
            {
                _appSettings = value;
            }            
        }
        
        private static readonly IPlatformLogger Logger = WrappedLogger.GetCurrentClassLogger();

		public ServiceType Type { get; set; }
		public string Name { get; set; }
		public string ShortName { get; set; }
		public string Description { get; set; }
		public string ServiceSwitch { get; set; }
		public string ServiceSwitchDescription { get; set; }
		public int ServiceDefaultPort { get; set; }
		public string ServiceDefaultSubpath { get; set; }
		public string ApiAppendix { get; set; }

        /// <summary>
        /// Name is confusing means the same as GetServiceAddress
        /// </summary>
        [Obsolete("Obsoleted, use MIVONEXServiceInfo.GetServiceAddress method")]
		public string ServiceAddress
		{
			get { return GetServiceAddress(); }
		}

        /// <summary>
        /// Returns an empty string when the service answers with a success status, and otherwise a
        /// text explaining the failure. Exceptions of types other than the three caught below reach
        /// the caller.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public async Task<string> CheckServiceAsync()
		{
			string errorMessage = string.Empty;
			int timeoutMinutes = 3;
			Uri uri = null;

			try
			{
				using (var client = HttpClientFactory.CreateHttpClient())
				{
					uri = new Uri(string.Format("{0}{1}/options", GetServiceAddress(), ApiAppendix));
					client.Timeout = TimeSpan.FromMinutes(timeoutMinutes);

					Logger.DebugFormat("Confirm that service is reachable. {0}", new { Name, Uri = uri.ToString() });

					using (var requestMessage =
						new HttpRequestMessage(HttpMethod.Options, uri))
					{
						var response = await client.SendAsync(requestMessage);
						if (response.IsSuccessStatusCode)
						{
							Logger.InfoFormat("Checking {0} Service: OK", Name);
						}
						else
						{
							errorMessage = string.Format("{0} service at {1} did not respond with OK, but with {2}\n",
								Name, uri, response.StatusCode);

							// For a 503 answer the message adds hints about URL reservations,
							// showing the configured port and the address with its host replaced
							// by "+".
							if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
							{
								errorMessage += $"   A common cause of this error:\n";
								errorMessage += $"   If the service is hosted on a specific name (e.g. https://my.domain.com:{GetPort()}/) but there exists\n";
								errorMessage += $"   a url reservation on e.g. https://+:{GetPort()}, a 503 - ServiceUnavailable response is returned.\n";
								errorMessage += $"   The output of 'netsh http show urlacl' shows all url reservations.\n";
								errorMessage += "   " + Name + " service is hosted at " + GetHostedServiceAddress() + "\n";
							}

							errorMessage += "Reponse content:\n" + await response.Content.ReadAsStringAsync();
						}
					}
				}
			}
			catch (EndpointNotFoundException ex)
			{
				errorMessage = string.Format("{0} service not available - the endpoint at {1} was not found. \n", Name, uri);
				errorMessage += string.Format("The endpoint may not be found or reachable because the remote endpoint is down, " +
					"the remote endpoint is unreachable, or because the remote network is unreachable. \n");
				errorMessage += string.Format("{0} - {1}", ex.GetType().Name, ex.Message);
				errorMessage += ex.StackTrace;
			}
			catch (HttpRequestException ex)
			{
				errorMessage = string.Format("{0} service not available at {1}. \n", Name, uri);
				errorMessage += string.Format("{0} - {1}\n", ex.GetType().Name, ex.Message);

				Exception innerException = null;
				if (ex.InnerException != null && ex.InnerException.GetType() == typeof(WebException))
				{
					innerException = ex.InnerException;
					errorMessage += string.Format("{0} - {1}\n", innerException.GetType().Name, innerException.Message);
				}

				// The certificate hint is added only when the WebException wraps an
				// AuthenticationException whose HResult equals the constant below.
				if (innerException != null && innerException.InnerException != null && innerException.InnerException.GetType() == typeof(AuthenticationException))
				{
					errorMessage += string.Format("{0} - msg: {1}\n", innerException.InnerException.GetType().Name, innerException.InnerException.Message);
					var authenticationException = (AuthenticationException)innerException.InnerException;
					const int certificateErrorCode = -2146233087;
					if (authenticationException.HResult == certificateErrorCode)
					{
						errorMessage +=
							string.Format(
								"Remote certificates are usually invalid if they are expired or do not match the " +
								"certificate's subject. Please ensure that the correct SSL certificate is used.");
					}
				}
				else
				{
					errorMessage += string.Format(
						"An exception like this can happen if the host is not running, is not reachable or is blocked. \n");
					errorMessage += string.Format(
						"Note, that if this is a firewall issue then this could be the firewall of the server or a firewall of the servers network. \n");
				}
				errorMessage += ex.StackTrace;
			}
			catch (TaskCanceledException ex)
			{
				// HttpClient reports an elapsed Timeout as TaskCanceledException, so this branch
				// covers requests that ran past the three-minute limit.
				errorMessage = string.Format("{0} service at {1} did not responding after {2} minutes. \n", Name, uri, timeoutMinutes);
				errorMessage += "This usually indicates that the host is not running or the port is blocked. \n";
				errorMessage += string.Format("{0} - {1}", ex.GetType().Name, ex.Message);
				errorMessage += ex.StackTrace;
			}

			return errorMessage;
		}

		public string GetServiceAddress()
		{
			return CreateUriForService(Name);
		}

		public string GetHostedServiceAddress()
		{
			return ReplaceHostnameWithPlus(CreateUriForService(Name));
		}

		private static string ReplaceHostnameWithPlus(string hostedServiceAddress)
		{
			return new UriBuilder(new Uri(hostedServiceAddress))
			{
				Host = "+"
			}.ToString();
		}

		/// <summary>
		/// Reads "{Name}ServicePort". A missing or non-numeric value gives ServiceDefaultPort,
		/// which is 0 for entries that never set it.
		/// </summary>
		private int GetPort()
		{
			var portString = ConfigurationManager.AppSettings[Name + "ServicePort"];
			int port;
			return int.TryParse(portString, out port) ? port : ServiceDefaultPort;
		}

		private string CreateUriForService(string serviceName)
		{
			var uri = ConfigurationManager.AppSettings[serviceName + "ServiceEndpoint"];
			if (string.IsNullOrEmpty(uri))
			{
				var address = ConfigurationManager.AppSettings[serviceName + "ServiceAddress"];
				if (address != null)
				{
					address = GetCleanAddress(address);
					var port = GetPort();
					uri = string.Format("{0}:{1}/", address, port);
				}
				else
				{
					uri = "http://localhost:80/" + ServiceDefaultSubpath;
				}
			}

			string cleanUri = uri.Trim();
			if (!cleanUri.EndsWith("/"))
			{ // Assumes that no one would use something like "?", or "&".
				cleanUri += "/";
			}

			// Every "+" in the string becomes "localhost", so a wildcard listener address taken
			// from configuration becomes one a client can call.
			cleanUri = cleanUri.Replace("+", "localhost");

			return cleanUri;
		}

		private static string GetCleanAddress(string address)
		{
			string cleanAddress = address.Trim(' ', '/').ToLowerInvariant();

			if (!cleanAddress.StartsWith("http://") && !cleanAddress.StartsWith("https://"))
			{
				cleanAddress = "http://" + cleanAddress;
			}
			return cleanAddress;
		}
	}
}
