using System;
using TigerAuthUtils.Interfaces;

namespace TigerAuthUtils.Authentication
{
    /// <summary>
    /// The answer of the authorization service: its first line is AUTHORIZED or REFUSED.
    /// </summary>
    class HttpAuthenticationResponse : IAuthenticationResponse
    {
        public bool Authorized { get; private set; }

        public Exception Exception { get; set; }

        /// <summary>
        /// Reads the service's answer; any other answer than AUTHORIZED or REFUSED throws.
        /// </summary>
        public void ParseServerResponse(string serverResponse)
        {
            string answer = (serverResponse ?? string.Empty).Trim().Split('\n')[0].Trim();
            if (answer == "AUTHORIZED")
            {
                Authorized = true;
            }
            else if (answer == "REFUSED")
            {
                Authorized = false;
            }
            else
            {
                throw new Exception("Failed to parse server response: " + answer);
            }
        }
    }
}
