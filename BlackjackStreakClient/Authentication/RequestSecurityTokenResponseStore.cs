namespace BlackjackStreakClient.Authentication
{
    /// <summary>
    /// Holds the token response of the signed-in player.
    /// </summary>
    public class RequestSecurityTokenResponseStore
    {
        /// <summary>
        /// Gets or sets the token response; null when the player is signed out.
        /// </summary>
        public RequestSecurityTokenResponse RequestSecurityTokenResponse { get; set; }

        /// <summary>
        /// Gets the security token of the stored response, or null when there is none.
        /// </summary>
        public string SecurityToken
        {
            get
            {
                // Checked first so that a signed-out store yields null instead of throwing
                // NullReferenceException.
                if (null == this.RequestSecurityTokenResponse)
                {
                    return null;
                }
                // This can still be null when the response carried no token.
                return this.RequestSecurityTokenResponse.securityToken;
            }
        }
    }
}
