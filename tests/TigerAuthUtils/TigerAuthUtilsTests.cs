/*
 * Runs the key service and authorization service scripts through StandIn and checks the
 * factory-made utilities against them, both with and without the services listening. CreateOTP
 * must return a 16-character lowercase hex string that differs between calls. When port 30301 is
 * free it must return an empty string and emit a debug message. Authenticate must report an
 * exception when nothing listens on 8443, and a refusal without an exception when the service
 * answers. A plain parse test covers the reply words.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using TigerAuthUtils;
using TigerAuthUtils.Authentication;
using TigerAuthUtils.Interfaces;
using Tests.FTPUtils;

namespace Tests.TigerAuthUtils
{
    /// <summary>
    /// One-time passwords with the device's key service and the check against the authorization
    /// service, both through their stand-ins.
    /// </summary>
    [Collection("Device stand-ins")]
    public class TigerAuthUtilsTests
    {
        /// <summary>
        /// A settable implementation of the parameter interface, used to build each request.
        /// </summary>
        class Parameters : IAuthenticationParameters
        {
            public string Domain { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        [Fact]
        public void CreateOTPDerivesPasswordFromKeyService()
        {
            using (StandIn keyService = new StandIn("stubs/otp/otp_key_server.py", ""))
            {
                IOTPUtils otpUtils = TigerAuthUtilsFactory.GetOTPUtils("FACTORY");
                // Two calls against the same service must produce different passwords.
                string first = otpUtils.CreateOTP("127.0.0.1");
                string second = otpUtils.CreateOTP("127.0.0.1");
                Assert.Equal(16, first.Length);
                Assert.Matches("^[0-9a-f]{16}$", first);
                Assert.NotEqual(first, second);
            }
        }

        [Fact]
        public void CreateOTPWithoutKeyServiceIsEmpty()
        {
            // The key service from another test may still hold its port; waiting until the port is
            // free ensures that nothing answers.
            StandIn.WaitForFreePort(30301);
            string debug = string.Empty;
            IOTPUtils otpUtils = TigerAuthUtilsFactory.GetOTPUtils("FACTORY");
            // Debug text is accumulated so the failure message can be checked after the call.
            otpUtils.DebugInfoEvent += text => debug += text;
            Assert.Equal(string.Empty, otpUtils.CreateOTP("127.0.0.1"));
            Assert.Contains("Failed to get key2.", debug);
        }

        [Fact]
        public void AuthenticationServiceRefuses()
        {
            // The service is reached as sas.example through the hosts entry, with its certificate
            // trusted; as root the stand-in sets both up, as .ci/run does.
            if (Environment.UserName == "root")
            {
                using (Process setup = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + Path.Combine(StandIn.RepositoryRoot, "stubs/sas/sas_server.py") + "\" --setup") { UseShellExecute = false }))
                {
                    setup.WaitForExit();
                    // The setup run must finish with exit code 0 before any request is made.
                    Assert.Equal(0, setup.ExitCode);
                }
            }
            else if (!File.ReadAllText("/etc/hosts").Contains("sas.example"))
            {
                // Without root and without a hosts entry the name cannot resolve, so the test only
                // prints a note and returns, which xunit reports as passed.
                Console.WriteLine("AuthenticationServiceRefuses skipped: no hosts entry for sas.example and not root.");
                return;
            }

            IAuthenticationUtils authenticationUtils = TigerAuthUtilsFactory.GetAuthenticationUtils();
            // Waiting until 8443 is free makes sure the first request meets no listener.
            StandIn.WaitForFreePort(8443);
            // An unreachable service yields a response that carries the exception, rather than a
            // throw.
            IAuthenticationResponse unreachable = authenticationUtils.Authenticate(new Parameters { Domain = "D", UserName = "user" });
            Assert.NotNull(unreachable.Exception);
            Assert.False(unreachable.Authorized);

            using (new StandIn("stubs/sas/sas_server.py", ""))
            {
                // The two requests differ only in Password. Both reach the service and come back
                // refused, with no exception.
                IAuthenticationResponse get = authenticationUtils.Authenticate(new Parameters { Domain = "D", UserName = "user" });
                IAuthenticationResponse post = authenticationUtils.Authenticate(new Parameters { Domain = "D", UserName = "user", Password = "pw" });
                Assert.Null(get.Exception);
                Assert.False(get.Authorized);
                Assert.Null(post.Exception);
                Assert.False(post.Authorized);
            }
        }

        [Fact]
        public void ServerResponseIsParsed()
        {
            HttpAuthenticationResponse response = new HttpAuthenticationResponse();
            // AUTHORIZED followed by either line ending sets Authorized, and REFUSED on the same
            // object sets it back to false.
            response.ParseServerResponse("AUTHORIZED\n");
            Assert.True(response.Authorized);
            response.ParseServerResponse("REFUSED\r\n");
            Assert.False(response.Authorized);
            // Text that is neither word throws exactly Exception.
            Assert.Throws<Exception>(() => response.ParseServerResponse("<html>error</html>"));
        }
    }
}
