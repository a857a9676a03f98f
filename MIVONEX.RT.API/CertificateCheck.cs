using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// Validates the TLS certificates of the platform's services: only certificates without errors are accepted.
    /// </summary>
    internal static class CertificateCheck
    {
        /// <summary>
        /// Installs the certificate validation for all connections of this process.
        /// </summary>
        public static void EnableCertificateCheck()
        {
            // This callback applies to the whole application domain and replaces any callback set
            // before. Every connection that goes through ServicePointManager is checked by it.
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            // A failure is reported first and then the connection is refused.
            SslCertificateMonitor.Report(certificate, sslPolicyErrors);
            return false;
        }
    }
}
