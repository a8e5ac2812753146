using System;

namespace TigerAuthUtils.Interfaces
{
    /// <summary>
    /// Receives the step-by-step debug text of the authentication and OTP utilities.
    /// </summary>
    public delegate void DebugInfoEventHandler(string debugInfo);

    /// <summary>
    /// Checks a user against the authorization service.
    /// </summary>
    public interface IAuthenticationUtils
    {
        event DebugInfoEventHandler DebugInfoEvent;

        /// <summary>
        /// Never throws; a failure is stored on the response's Exception.
        /// </summary>
        IAuthenticationResponse Authenticate(IAuthenticationParameters parameters);
    }

    /// <summary>
    /// The user to check. Without a password the service is asked with a GET, with one by a POST.
    /// </summary>
    public interface IAuthenticationParameters
    {
        string Domain { get; }
        string UserName { get; }
        string Password { get; }
    }

    /// <summary>
    /// The parsed answer of the authorization service.
    /// </summary>
    public interface IAuthenticationResponse
    {
        /// <summary>
        /// True only when the service answered that the user is authorized.
        /// </summary>
        bool Authorized { get; }

        /// <summary>
        /// The failure that kept the check from getting an answer, or null.
        /// </summary>
        Exception Exception { get; }
    }

    /// <summary>
    /// Creates one-time passwords.
    /// </summary>
    public interface IOTPUtils
    {
        event DebugInfoEventHandler DebugInfoEvent;

        /// <summary>
        /// Creates the one-time password for the device at the given IP; empty on failure.
        /// </summary>
        string CreateOTP(string ip);

        string CreateOTP(string s1, string s2, string s3);
    }
}
