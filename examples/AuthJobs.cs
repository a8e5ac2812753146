using System;
using TigerAuthUtils;
using TigerAuthUtils.Interfaces;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>
        /// Otp IP: creates the FACTORY account's one-time password with the key service at IP.
        /// </summary>
        static int Otp(string[] args)
        {
            IOTPUtils otpUtils = TigerAuthUtilsFactory.GetOTPUtils("FACTORY");
            otpUtils.DebugInfoEvent += Console.Write;
            string otp = otpUtils.CreateOTP(args[0]);
            Console.WriteLine();
            Console.WriteLine("OTP: " + otp + " (" + otp.Length + " characters)");
            return otp.Length == 16 ? 0 : 1;
        }

        /// <summary>
        /// Authenticate DOMAIN USER [PASSWORD]: checks the user against the authorization service.
        /// </summary>
        static int Authenticate(string[] args)
        {
            IAuthenticationUtils authenticationUtils = TigerAuthUtilsFactory.GetAuthenticationUtils();
            authenticationUtils.DebugInfoEvent += Console.Write;
            IAuthenticationResponse response = authenticationUtils.Authenticate(
                new AuthenticationParameters(args[0], args[1], args.Length > 2 ? args[2] : null));
            if (response.Exception != null)
            {
                Console.WriteLine("Authentication failed: " + response.Exception.Message
                    + (response.Exception.InnerException != null ? " " + response.Exception.InnerException.Message : ""));
                return 1;
            }
            Console.WriteLine(response.Authorized ? "User is authorized." : "User is not authorized: the service refused.");
            return response.Authorized ? 0 : 3;
        }

        /// <summary>
        /// The user to check, as the caller hands it in.
        /// </summary>
        class AuthenticationParameters : IAuthenticationParameters
        {
            public AuthenticationParameters(string domain, string userName, string password)
            {
                Domain = domain;
                UserName = userName;
                Password = password;
            }

            public string Domain { get; private set; }
            public string UserName { get; private set; }
            public string Password { get; private set; }
        }
    }
}
