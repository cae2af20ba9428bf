namespace BlackjackStreakClient.Authentication
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A set of event arguments returned from a GetIdentityProviderListAsync call.
    /// </summary>
    public class GetIdentityProviderListEventArgs : EventArgs
    {
        /// <summary>
        /// The error value returned from the call.
        /// </summary>
        private Exception _error;

        /// <summary>
        /// The list of identity providers returned from the call.
        /// </summary>
        private List<IdentityProviderInformation> _identityProviderList;

        /// <summary>
        /// Initializes a new instance of the GetIdentityProviderListEventArgs class.
        /// </summary>
        /// <param name="identityProviderList">The list of identity providers.</param>
        /// <param name="error">The error result.</param>
        public GetIdentityProviderListEventArgs(
            List<IdentityProviderInformation> identityProviderList,
            Exception error)
        {
            // Both values are stored as given and neither is checked for null, so an instance may
            // carry a list, an error, both or neither.
            this._error = error;
            this._identityProviderList = identityProviderList;
        }

        /// <summary>
        /// Gets the error returned from the call.
        /// </summary>
        public Exception Error
        {
            get { return this._error; }
        }

        /// <summary>
        /// Gets the list of identity providers.
        /// </summary>
        public List<IdentityProviderInformation> IdentityProviderList
        {
            // Returns the list passed to the constructor rather than a copy, so every handler of
            // the event sees changes made through it.
            get { return this._identityProviderList; }
        }
    }
}
