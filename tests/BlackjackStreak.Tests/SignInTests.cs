/*
 * Checks that TokenValidator.GetFacebookToken takes the access token claim out of a URL-encoded
 * security token and returns it decoded.
 */
using BlackjackStreakClient.Authentication;
using Xunit;

namespace BlackjackStreak.Tests
{
    public class SignInTests
    {
        [Fact]
        public void FacebookTokenIsReadFromTheSecurityTokensClaims()
        {
            string token = "http%3a%2f%2fschemas.xmlsoap.org%2fws%2f2005%2f05%2fidentity%2fclaims%2fnameidentifier=player%201"
                + "&http%3a%2f%2fwww.facebook.com%2fclaims%2fAccessToken=AAA%2bB%3d"
                + "&Issuer=https%3a%2f%2fexample&ExpiresOn=1328738960";

            Assert.Equal("AAA+B=", TokenValidator.GetFacebookToken(token));
            // A token without that claim gives null.
            Assert.Null(TokenValidator.GetFacebookToken("Issuer=x&ExpiresOn=1"));
        }
    }
}
