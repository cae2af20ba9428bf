#region Using Directives

using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

#endregion

namespace BlackjackStreakClient.Authentication
{
    /// <summary>
    /// The public client to get a list of identity providers.
    /// </summary>
    public class JSONIdentityProviderDiscoveryClient
    {
        #region Public events
        /// <summary>
        /// Event that is handled when the GetIdentityProviderListAsync method
        /// has completed.
        /// </summary>
        public event EventHandler<GetIdentityProviderListEventArgs> GetIdentityProviderListCompleted; 
        #endregion

        #region Public methods
        /// <summary>
        /// Begins the asynchronous method to get a list of identity providers from the service
        /// at the provided endpoint.
        /// </summary>
        /// <param name="identityProviderListServiceEndpoint">The endpoint of the service to use.</param>
        public void GetIdentityProviderListAsync( Uri identityProviderListServiceEndpoint )
        {
            // Each call creates its own WebClient, so overlapping calls each raise the completed
            // event once with their own result.
            WebClient webClient = new WebClient();
            // The handler is attached before the download starts so that a fast completion cannot
            // be missed.
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler( webClient_DownloadStringCompleted );
            webClient.DownloadStringAsync( identityProviderListServiceEndpoint );
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called when the asynchronous call to get a list of identity providers has returned
        /// either data or an error.
        /// </summary>
        /// <param name="sender">The object that called this method.</param>
        /// <param name="e">Event arguments used when the asynchronous call to the identity provider
        ///  list service has returned.</param>
        void webClient_DownloadStringCompleted( object sender, DownloadStringCompletedEventArgs e )
        {
            List<IdentityProviderInformation> identityProviders = null;
            // A download error is passed on as is; a parse failure below replaces it only when the
            // download itself succeeded.
            Exception deserializationException = e.Error;
            // e.Result throws when Error is set, so it is read only on success.
            if( null == e.Error )
            {
                try
                {
                    // Get the list of identity providers by dehydrating the resulting JSON string
                    using( MemoryStream stringReader = new MemoryStream( Encoding.Unicode.GetBytes( e.Result ) ) )
                    {
                        DataContractJsonSerializer identityProviderListSerializer = new DataContractJsonSerializer( typeof( List<IdentityProviderInformation> ) );
                        // A JSON null gives a null list with no error, so subscribers can receive
                        // both values as null.
                        identityProviders = identityProviderListSerializer.ReadObject( stringReader ) as List<IdentityProviderInformation>;
                    }
                }
                catch( Exception ex )
                {
                    // The parse failure goes back through the event instead of being thrown on the
                    // completion callback.
                    deserializationException = ex;
                }
            }
            // With no subscribers the result is discarded.
            if( GetIdentityProviderListCompleted != null )
            {
                GetIdentityProviderListCompleted( this, new GetIdentityProviderListEventArgs( identityProviders, deserializationException ) ); 
            }
        } 
        #endregion
    }
}
