namespace BlackjackStreakClient.Authentication
{
    using System;

    /// <summary>
    /// A set of event arguments returned from a RequestSecurityToken call.
    /// </summary>
    public class RequestSecurityTokenResponseCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The error value returned from the call.
        /// </summary>
        private Exception _error;

        /// <summary>
        /// The request security token response result.
        /// </summary>
        private RequestSecurityTokenResponse _rstr;

        /// <summary>
        /// Initializes a new instance of the 
        /// RequestSecurityTokenResponseCompletedEventArgs class.
        /// </summary>
        /// <param name="requestSecurityTokenResponse">
        /// The request security token response result.
        /// </param>
        /// <param name="error">The error result.</param>
        internal RequestSecurityTokenResponseCompletedEventArgs(
            RequestSecurityTokenResponse requestSecurityTokenResponse, 
            Exception error)
        {
            // Both values are set only here, through an internal constructor, and exposed
            // read-only, so every handler of the same event sees the same result. Either may be
            // null.
            this._error = error;
            this._rstr = requestSecurityTokenResponse;
        }

        /// <summary>
        /// Gets the error returned from the call.
        /// </summary>
        public Exception Error
        {
            // Check this before using the response.
            get { return this._error; }
        }

        /// <summary>
        /// Gets the request security token response.
        /// </summary>
        public RequestSecurityTokenResponse RequestSecurityTokenResponse
        {
            get { return this._rstr; }
        }
    }
}
