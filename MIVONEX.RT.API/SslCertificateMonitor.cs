using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// Records the TLS certificate errors of the service connections made between <see cref="HookIn"/> and <see cref="HookOut"/>.
    /// </summary>
    public class SslCertificateMonitor
    {
        /// <summary>
        /// Shared by every monitor in the process. Each access locks the list, so hooking in,
        /// hooking out and reporting may happen on different threads.
        /// </summary>
        private static readonly List<SslCertificateMonitor> _monitors = new List<SslCertificateMonitor>();

        private SslCertificateMonitor()
        {
        }

        /// <summary>
        /// True if a service presented a certificate that was refused.
        /// </summary>
        public bool IsSslError { get; private set; }

        /// <summary>
        /// Describes the refused certificate.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Enables the certificate check and starts recording its errors.
        /// </summary>
        public static SslCertificateMonitor HookIn()
        {
            // Runs on every HookIn, and HookOut never turns the check off again.
            CertificateCheck.EnableCertificateCheck();
            var monitor = new SslCertificateMonitor();
            lock (_monitors)
            {
                _monitors.Add(monitor);
            }
            return monitor;
        }

        /// <summary>
        /// Stops recording.
        /// </summary>
        public void HookOut()
        {
            lock (_monitors)
            {
                _monitors.Remove(this);
            }
        }

        internal static void Report(X509Certificate certificate, SslPolicyErrors sslPolicyErrors)
        {
            // A missing certificate still yields a message, with an empty subject.
            var message = $"The SSL certificate '{certificate?.Subject}' of the service was refused: {sslPolicyErrors}.";
            lock (_monitors)
            {
                // Every monitor hooked in at the time records the error, not just the caller's. A
                // later error overwrites ErrorMessage, and IsSslError is never reset to false.
                foreach (var monitor in _monitors)
                {
                    monitor.IsSslError = true;
                    monitor.ErrorMessage = message;
                }
            }
        }
    }
}
