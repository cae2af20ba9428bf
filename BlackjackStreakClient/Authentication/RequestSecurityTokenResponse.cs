#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace BlackjackStreakClient.Authentication
{
    /// <summary>
    /// The token response that the identity provider's sign-in page notifies as JSON.
    /// </summary>
    [DataContract]
    public class RequestSecurityTokenResponse
    {
        /// <summary>
        /// Gets or sets the security token that signs the player's requests.
        /// </summary>
        [DataMember]
        public string securityToken { get; set; }
    }
}
