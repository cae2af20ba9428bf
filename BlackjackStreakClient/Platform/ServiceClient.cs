using System;
using System.Windows;
using System.Runtime.Serialization.Json;
using System.Net;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.Platform
{
    /// <summary>
    /// Implements the client upon which all WebClient calls are performed.
    /// </summary>
    public class ServiceClient
    {
        /// <summary>
        /// Runtime storage of the WebClient
        /// </summary>
        public WebClient Client;

        /// <summary>
        /// The token used to encode all traffic to the 
        /// WebClient
        /// </summary>
        public static BlackjackStreakClient.Authentication.RequestSecurityTokenResponseStore TokenStore;

        /// <summary>
        /// Where we are headed
        /// </summary>
        public static string BaseURI;

        /// <summary>
        /// For compatibility checking with the server
        /// </summary>
        public static Version ClientVersion;

        /// <summary>
        /// Default constructor decorates the token header with information
        /// and establishes the base address of the client.
        /// </summary>
        public ServiceClient()
        {
            this.Client = new WebClient();
            // TokenStore must be set before any client is created. The header is fixed here, so a
            // later token change does not reach existing clients.
            this.Client.Headers["Authorization"] = "OAuth " + ServiceClient.TokenStore.SecurityToken;
            // Endpoints pass relative URIs, which resolve against BaseURI, so it must be set
            // first.
            this.Client.BaseAddress = ServiceClient.BaseURI;
        }
    }
}
