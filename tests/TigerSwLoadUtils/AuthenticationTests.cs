/*
 * Checks AuthenticationManager.CheckAuthenticationKey, which reports through the static
 * CheckAuthenticationKeyReadyEvent rather than a return value. Check subscribes a handler for one
 * call and removes it in finally, so no handler outlives its test. The tests read the result
 * straight after the call, which relies on the event being raised during it.
 */
using System;
using System.Globalization;
using TigerSwLoadUtils.Authentication;
using Xunit;

namespace Tests.TigerSwLoadUtils
{
    public class AuthenticationTests
    {
        private static AuthenticationResponse Check(DateTime lastAuthentication, DateTime lastStartup, int maxDays)
        {
            AuthenticationResponse result = null;
            AuthenticationManager.CheckAuthenticationKeyReadyEventHandler handler = delegate(AuthenticationResponse response) { result = response; };
            AuthenticationManager.CheckAuthenticationKeyReadyEvent += handler;
            try
            {
                // Both dates are passed as sortable "s" strings in the invariant culture.
                AuthenticationManager.CheckAuthenticationKey(new AuthenticationParameters(
                    lastAuthentication.ToString("s", CultureInfo.InvariantCulture), lastStartup.ToString("s", CultureInfo.InvariantCulture), maxDays));
            }
            finally
            {
                AuthenticationManager.CheckAuthenticationKeyReadyEvent -= handler;
            }
            return result;
        }

        [Fact]
        public void DaysLeftCountWholeDaysSinceTheLastAuthentication()
        {
            // Five days and an hour ago against a 30-day limit leaves 25 whole days.
            AuthenticationResponse response = Check(DateTime.Now.AddDays(-5).AddHours(-1), DateTime.Now.AddHours(-1), 30);

            Assert.True(response.Result);
            Assert.Equal("25", response.DaysLeft);
            Assert.StartsWith("25 days remaining", AuthenticationManager.GetDaysLeftMessage(response.DaysLeft));
        }

        [Fact]
        public void AuthenticationOlderThanItsLimitHasExpired()
        {
            // At exactly the 30-day limit, Result is false and the response carries neither days
            // left nor an exception.
            AuthenticationResponse response = Check(DateTime.Now.AddDays(-30), DateTime.Now.AddHours(-1), 30);

            Assert.False(response.Result);
            Assert.Null(response.DaysLeft);
            Assert.Null(response.Exception);
        }

        [Theory]
        [InlineData(0, 2, "AuthenticationKey syntax error 2 !")]
        [InlineData(2, 0, "AuthenticationKey syntax error 4 !")]
        public void ClockSetBackBeforeAStoredDateFails(int authenticationDaysAhead, int startupDaysAhead, string message)
        {
            // Each row puts one stored date a day in the future. A future last authentication
            // gives error 2, a future last startup error 4, and Result stays null.
            AuthenticationResponse response = Check(DateTime.Now.AddDays(authenticationDaysAhead - 1), DateTime.Now.AddDays(startupDaysAhead - 1), 30);

            Assert.Null(response.Result);
            Assert.Equal(message, response.Exception.Message);
        }

        [Fact]
        public void UnreadableDateFails()
        {
            AuthenticationResponse result = null;
            AuthenticationManager.CheckAuthenticationKeyReadyEventHandler handler = delegate(AuthenticationResponse response) { result = response; };
            AuthenticationManager.CheckAuthenticationKeyReadyEvent += handler;
            // The second date cannot be parsed, which gives error 1.
            AuthenticationManager.CheckAuthenticationKey(new AuthenticationParameters("2026-01-01", "not a date", 30));
            AuthenticationManager.CheckAuthenticationKeyReadyEvent -= handler;

            Assert.Null(result.Result);
            Assert.Equal("AuthenticationKey syntax error 1 !", result.Exception.Message);
        }
    }
}
