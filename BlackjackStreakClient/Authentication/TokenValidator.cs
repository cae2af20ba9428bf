#region Using Directives

using System;

#endregion

namespace BlackjackStreakClient.Authentication
{
    /// <summary>
    /// Reads the claims of a simple web token.
    /// </summary>
    public class TokenValidator
    {
        /// <summary>
        /// The claim that holds the player's Facebook access token.
        /// </summary>
        private const string FacebookAccessTokenClaim = "http://www.facebook.com/claims/AccessToken";

        /// <summary>
        /// Gets the Facebook access token from a security token.
        /// </summary>
        /// <param name="securityToken">The URL-encoded claims, joined by '&amp;'.</param>
        /// <returns>The access token, or null when the token has none.</returns>
        public static string GetFacebookToken(string securityToken)
        {
            // Claims are name=value pairs joined by '&'. Split is called on securityToken
            // directly, so the argument must not be null.
            foreach (string claim in securityToken.Split('&'))
            {
                int separator = claim.IndexOf('=');
                // Only the first '=' separates, so a value may itself contain '='. Claims with no
                // '=' or an empty name are skipped, and names are compared only after
                // URL-decoding.
                if (separator > 0 && Uri.UnescapeDataString(claim.Substring(0, separator)) == FacebookAccessTokenClaim)
                {
                    return Uri.UnescapeDataString(claim.Substring(separator + 1));
                }
            }
            return null;
        }
    }
}
