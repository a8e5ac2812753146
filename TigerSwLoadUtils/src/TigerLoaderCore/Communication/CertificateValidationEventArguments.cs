using System;
using System.Security.Cryptography.X509Certificates;

namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// EventArgs for certificate validation
    /// </summary>
    public class CertificateValidationEventArguments : EventArgs
    {
        /// <summary>
        /// Constructor class
        /// </summary>
        /// <param name="certificate"></param>
        public CertificateValidationEventArguments(X509Certificate certificate)
        {
            // Stores the certificate as given; ToString below dereferences it, so a null
            // certificate makes ToString throw.
            this.Certificate = certificate;
            // Starts as not valid, so the certificate is rejected unless a handler explicitly sets
            // Valid to true.
            this.Valid = false;
        }

        /// <summary>
        /// Returns certificate details as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Certificate.ToString();
        }

        /// <summary>
        /// Gets certificate
        /// </summary>
        public X509Certificate Certificate { get; private set; }

        /// <summary>
        /// Gets/Sets Valid
        /// </summary>
        public bool Valid { get; set; }
    }
}
