using System;
using TigerAuthUtils.Interfaces;
using TigerAuthUtils.Authentication;
using TigerAuthUtils.OTP;

namespace TigerAuthUtils
{
    /// <summary>
    /// Hands out the authentication and OTP utilities, whose classes are internal.
    /// </summary>
    public static class TigerAuthUtilsFactory
    {
        /// <summary>
        /// Gets the OTP utilities for the given user. The one-time password is made with the
        /// device's key service.
        /// </summary>
        public static IOTPUtils GetOTPUtils(string user)
        {
            return new RemoteOTPUtils();
        }

        /// <summary>
        /// Gets the utilities that check a user against the authorization service.
        /// </summary>
        public static IAuthenticationUtils GetAuthenticationUtils()
        {
            return new HttpAuthenticationUtils();
        }
    }
}
