#region Using Directives

using System;
using System.Net;

using BlackjackStreakClient.Platform;

#endregion

namespace BlackjackStreakClient.ServiceEndpoints
{
    /// <summary>
    /// Represents a service endpoint request that is either an HTTP GET or an HTTP POST.
    /// </summary>
    /// <typeparam name="T">The return type of the HTTP request.</typeparam>
    public class ServiceEndpoint<T> where T : class
    {
        #region Class variables

        /// <summary>
        /// The instance of ServiceClient that is used for both HTTP GET and POST requests.
        /// </summary>
        private ServiceClient client;

        /// <summary>
        /// The type of this HTTP request (either GET or POST.)
        /// </summary>
        private RequestType requestType;

        /// <summary>
        /// The URI that is being encapsulated.
        /// </summary>
        private string uriString;

        #endregion

        #region Public delegates

        /// <summary>
        /// Result is the deserialized response; context is the object passed to Start.
        /// </summary>
        public delegate void RequestCompleteEvent(T Result, object context);
        /// <summary>
        /// Status is BadRequest when no HTTP status was received.
        /// </summary>
        public delegate void RequestFailedEvent(HttpStatusCode Status, Exception Error);

        #endregion

        #region Public enumerated types

        /// <summary>
        /// INVOKE goes through UploadStringAsync with a null method, which WebClient sends as POST.
        /// </summary>
        public enum RequestType
        {
            GET,
            INVOKE
        }

        #endregion

        #region Public fields

        /// <summary>
        /// The result of the completed HTTP request.
        /// </summary>
        public T Info;

        #endregion

        #region Public events

        /// <summary>
        /// A handler must be attached before a successful response arrives, because it is raised
        /// without a null check.
        /// </summary>
        public event RequestCompleteEvent RequestComplete;
        /// <summary>
        /// Optional. With no handler attached, failures are dropped.
        /// </summary>
        public event RequestFailedEvent Error;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ServiceEndpoint class with specified relative URI and HTTP request type.
        /// </summary>
        /// <param name="_uriString">The relative URI to encapsulate.</param>
        /// <param name="rt">The type of HTTP request this endpoint represents.</param>
        public ServiceEndpoint(string _uriString, RequestType rt)
        {
            // Instantiate the underlying HTTP client
            this.client = new ServiceClient();

            // If this endpoint is an HTTP request, set the HTTP client's Content-type header to application/json.
            // Content-type headers on GET requests seem to cause issues on Windows Phone.
            if (rt == RequestType.INVOKE)
            {
                this.client.Client.Headers["Content-type"] = "application/json";
            }

            requestType = rt;
            uriString = _uriString;
        }

        #endregion

        #region Class methods

        /// <summary>
        /// Async event handler for HTTP POST completion.  If the POST succeeded, pass
        /// a successful result object to CompleteSuccessfulRequest.  Otherwise, pass
        /// the error and context to HandleFailedRequest.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">UploadStringCompletedEventArgs containing state about the HTTP POST operation.</param>
        private void client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // Result is the raw response body; UserState is the context given to Start.
                CompleteSuccessfulRequest(e.Result, e.UserState);
            }
            else
            {
                HandleFailedRequest(e.Error);
            }
        }


        /// <summary>
        /// Async event handler for HTTP GET completion.  If the GET succeeded, pass
        /// a successful result object to CompleteSuccessfulRequest.  Otherwise, pass
        /// the error and context to HandleFailedRequest.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">DownloadStringCompletedEventArgs containing state about the HTTP GET operation.</param>
        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                CompleteSuccessfulRequest(e.Result, e.UserState);
            }
            else
            {
                HandleFailedRequest(e.Error);
            }
        }

        /// <summary>
        /// Encapsulates the logic to invoke the handlers for a failed request,
        /// given the underlying exception.
        /// </summary>
        /// <param name="e">Exception containing information about the failed request.</param>
        protected void HandleFailedRequest(Exception e)
        {
            if (Error != null)
            {
                // Stays BadRequest when the failure is not a WebException or carries no HTTP
                // response, such as a network failure.
                HttpStatusCode statusCode = HttpStatusCode.BadRequest;

                if (e is WebException)
                {
                    WebException weberror = e as WebException;
                    HttpWebResponse httpresponse = weberror.Response as HttpWebResponse;
                    if (httpresponse != null)
                    {
                        statusCode = httpresponse.StatusCode;
                    }
                }

                Error(statusCode, e);
            }
        }

        /// <summary>
        /// Encapsulates the logic to convert the HTTP request response from JSON
        /// to the response type of the underlying HTTP request.
        /// </summary>
        /// <param name="result">The response body of the HTTP request operation.</param>
        /// <param name="context">Context of the HTTP request operation.  If calling
        /// ServiceEndpoint<T>.Start() when this endpoint instance is shared, this
        /// object should uniquely identify the caller as it will be returned in
        /// RequestComplete.</param>
        protected void CompleteSuccessfulRequest(string result, object context)
        {
            // Parse the operation results into the response type 
            T info = null;

            try
            {
                // A body that does not parse is reported through Error as BadRequest, and
                // RequestComplete is not raised.
                info = JSONSerialize.FromJSon<T>(result);
            }
            catch (Exception ex)
            {
                // Handle a deserialization failure in the response
                if (Error != null)
                {
                    Error(HttpStatusCode.BadRequest, new Exception("Bad result from server", ex));
                }
                return;
            }

            RequestComplete(info, context);
            return;
        }

        #endregion

        #region REST operations

        /// <summary>
        /// Performs the actual HTTP operation (either GET or POST.)
        /// </summary>
        /// <param name="context">Context for this operation.  If calling
        /// ServiceEndpoint<T>.Start() when this endpoint instance is shared, this
        /// object should uniquely identify the caller as it will be returned in
        /// RequestComplete.</param>
        public virtual void Start(object context, string parameters = null)
        {
            // Set the async handler appropriately (either for GET or POST.)
            if (requestType == RequestType.GET)
            {
                // Removing before adding keeps repeated Start calls from attaching the handler
                // twice and firing twice per response. Removing an unattached handler does
                // nothing.
                this.client.Client.DownloadStringCompleted -=
                    new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
                this.client.Client.DownloadStringCompleted +=
                    new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);

                // Parameters are appended unescaped; null adds nothing. The single WebClient runs
                // one request at a time, and starting another while one is pending throws.
                this.client.Client.DownloadStringAsync(new Uri(uriString + parameters, UriKind.Relative), context);
            }
            else
            {
                this.client.Client.UploadStringCompleted -=
                    new UploadStringCompletedEventHandler(client_UploadStringCompleted);
                this.client.Client.UploadStringCompleted +=
                    new UploadStringCompletedEventHandler(client_UploadStringCompleted);

                // This overload always posts an empty body.
                this.client.Client.UploadStringAsync(new Uri(uriString + parameters, UriKind.Relative), null, "", context);
            }
        }

        /// <summary>
        /// Performs the actual HTTP operation (either GET or POST.)
        /// </summary>
        /// <typeparam name="TT">The type of the object to be serialized and used as
        /// the request body.</typeparam>
        /// <param name="context">Context for this operation.  If calling
        /// ServiceEndpoint<T>.Start() when this endpoint instance is shared, this
        /// object should uniquely identify the caller as it will be returned in
        /// RequestComplete.</param>
        /// <param name="value">The object instance of the request body type to be
        /// serialized.</param>
        public virtual void Start<TT>(object context, string parameters = null, TT value = null) where TT : class
        {
            // A null value posts an empty body.
            string body = "";
            // If value is set, JSONSerialize it to use as the HTTP request body.
            if (value != null)
            {
                body = JSONSerialize.ToJSon<TT>(value);
            }

            // Set the async handler appropriately (either for GET or POST.)
            if (requestType == RequestType.GET)
            {
                this.client.Client.DownloadStringCompleted -=
                    new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
                this.client.Client.DownloadStringCompleted +=
                    new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);

                // GET requests send no body, so the serialized value is unused here.
                this.client.Client.DownloadStringAsync(new Uri(uriString + parameters, UriKind.Relative), context);
            }
            else
            {
                this.client.Client.UploadStringCompleted -=
                    new UploadStringCompletedEventHandler(client_UploadStringCompleted);
                this.client.Client.UploadStringCompleted +=
                    new UploadStringCompletedEventHandler(client_UploadStringCompleted);

                this.client.Client.UploadStringAsync(new Uri(uriString + parameters, UriKind.Relative), null, body, context);
            }
        }

        #endregion
    }
}
