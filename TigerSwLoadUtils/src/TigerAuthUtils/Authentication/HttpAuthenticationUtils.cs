/*
 * Authenticates a domain user against a remote check endpoint over HTTPS and wraps the reply in an
 * HttpAuthenticationResponse. Authenticate calls GetServerResponse. That method installs a
 * certificate check, then either sends a GET that carries the domain and user name or, when a
 * password is given, POSTs a form with all three values. No failure leaves Authenticate as an
 * exception. Each one is logged through DebugInfoEvent and stored on the returned response.
 */
using System;
using System.Text;
using System.Net;
using TigerAuthUtils.Interfaces;
using System.Collections.Specialized;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace TigerAuthUtils.Authentication
{
    class HttpAuthenticationUtils : IAuthenticationUtils
    {
        public event DebugInfoEventHandler DebugInfoEvent;

        /// <summary>
        /// Raises DebugInfoEvent only when a handler is attached, so logging calls do nothing when
        /// there are no subscribers.
        /// </summary>
        private void ReportDebugInfo(string debugInfo)
        {
            if (null != DebugInfoEvent)
            {
                DebugInfoEvent(debugInfo);
            }
        }

        /// <summary>
        /// Held in a static field so the same delegate instance is assigned on every request.
        /// </summary>
        private static RemoteCertificateValidationCallback s_remoteCertificateValidationCallback = new RemoteCertificateValidationCallback(OnRemoteCertificateValidationCallback);
        
        /// <summary>
        /// Accepts a server certificate only when the TLS handshake reported no policy errors. A
        /// name mismatch, a chain problem or a missing certificate each fail the request.
        /// </summary>
        static bool OnRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private string GetServerResponse(string domain, string username, string password)
        {
            string serverResponse = string.Empty;

            ReportDebugInfo("Getting server response ... " + System.Environment.NewLine + System.Environment.NewLine);
            // ServicePointManager is process-wide, so from here on this callback also applies to
            // other HTTPS requests it handles in the same process.
            ServicePointManager.ServerCertificateValidationCallback = s_remoteCertificateValidationCallback;
            
            // A null or empty password selects the GET path, where only the domain and user name
            // go into the query. Null parts are escaped as empty strings.
            if (string.IsNullOrEmpty(password))
            {
                // There is custom implementation in SAS where user is given with the request
                string requestString = "https://sas.example:8443/control/check?user=" + Uri.EscapeDataString(domain ?? string.Empty) + "/" + Uri.EscapeDataString(username ?? string.Empty);
                AuthenticationWebClient webClient = new AuthenticationWebClient(600000);

                // Allows up to three attempts. Each failure counts 3 to 2 to 1, and a failure
                // while the counter is 1 throws with the last error as the inner exception.
                // Setting the counter to 0 on success ends the loop.
                int retryCounter = 3;
                while (retryCounter > 0)
                {
                    try
                    {
                        ReportDebugInfo("\tRetry counter value = " + retryCounter.ToString() + " , Downloading web resource from URL = " + requestString + System.Environment.NewLine);
                        Byte[] response = webClient.DownloadData(requestString);

                        // The GET reply is decoded as ASCII, while the POST reply below is decoded
                        // as UTF-8.
                        serverResponse = Encoding.ASCII.GetString(response);

                        ReportDebugInfo("\tReceived web resource = " + serverResponse + System.Environment.NewLine);
                        ReportDebugInfo(System.Environment.NewLine + "Getting server response ... Ready" + System.Environment.NewLine + System.Environment.NewLine);                        
                        retryCounter = 0;
                    }
                    catch (Exception err)
                    {
                        if (retryCounter > 1)
                        {
                            retryCounter--;
                        }
                        else
                        {
                            throw new Exception("Failed to get server response.", err);
                        }
                    }
                }
            }
            else 
            {
                // The POST path makes a single attempt, and any exception goes straight to
                // Authenticate.
                using (var httpClient = new System.Net.WebClient())
                {
                    //Note: 'https' instead of the 'http'
                    var values = new NameValueCollection();
                    values.Add("user", username);
                    values.Add("group", domain);
                    values.Add("pwd", password);

                    var response = httpClient.UploadValues("https://sas.example:8443/control/check", "POST", values);
                    serverResponse = Encoding.UTF8.GetString(response);
                }
            }
            
            return serverResponse;
        }

        public IAuthenticationResponse Authenticate(IAuthenticationParameters parameters)
        {
            HttpAuthenticationResponse response = new HttpAuthenticationResponse();

            try
            {               
                // Exceptions from the request and from parsing the reply both land in the catch
                // below.
                response.ParseServerResponse(GetServerResponse(parameters.Domain, parameters.UserName, parameters.Password));
            }
            catch (Exception err)
            {
                string exception = "Authenticate exception: " + err.Message;
                ReportDebugInfo(exception);
            	// Callers find failures here rather than as thrown exceptions, and the response is
            	// returned either way.
            	response.Exception = err;
            }

            return response;
        }
    }
}
