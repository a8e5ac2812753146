using System;
using System.Net;

namespace TigerAuthUtils.Authentication
{
    /// <summary>
    /// A WebClient whose requests take the given timeout.
    /// </summary>
    class AuthenticationWebClient : WebClient
    {
        private int m_timeout;

        /// <param name="timeout">Request timeout in milliseconds.</param>
        public AuthenticationWebClient(int timeout)
        {
            m_timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = m_timeout;
            return request;
        }
    }
}
