/*
 * Drives the phone's sign-in screen. When no security token is stored, it fetches the identity
 * provider list, opens the Facebook provider's login page in the WebBrowser, and parses the token
 * response the page notifies through script into the shared store. With a token present, it asks
 * the me endpoint for the player's info. That answer sends the app to the update page if the
 * client is too old, raises NeedOnlineSettings when the nickname is empty, and otherwise saves the
 * nickname and raises RequestComplete. Failures at any step hide the progress indicator and raise
 * Error unless Cancel is set.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using BlackjackStreakClient;
using BlackjackStreakClient.Authentication;
using BlackjackStreakClient.Platform;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
	public partial class SignIn : UserControl
	{
		// delegate and paired events for invoking success callback from controller
		public delegate void SignInCompleteHandler();
		public event SignInCompleteHandler RequestComplete;

        // delegate and paired events for asking the player for a nickname before the sign-in completes
        public delegate void NeedOnlineSettingsHandler();
        public event NeedOnlineSettingsHandler NeedOnlineSettings;

        // delegate and paired events for invoking error callback from controller
		public delegate void SignInErrorHandler(Exception e);
        public event SignInErrorHandler Error;

        /// <summary>
        /// The same app resource SignInRequired reads; a token parsed into it lets the next
        /// StartSignIn skip the browser and go straight to RequestPlayerInfo.
        /// </summary>
        private RequestSecurityTokenResponseStore _rstrStore = Application.Current.Resources["rstrStore"] as RequestSecurityTokenResponseStore;

        /// <summary>
        /// Set by the owner to abandon a sign-in under way: Me_RequestComplete and HandleError
        /// check it and then raise no event; StartSignIn clears it.
        /// </summary>
        public bool Cancel = false;

        public SignIn()
        {
            // Required to initialize variables
            InitializeComponent();

            this.BrowserControl.ScriptNotify += new EventHandler<NotifyEventArgs>(this.BrowserControl_ScriptNotify);
            this.BrowserControl.NavigationFailed += new System.Windows.Navigation.NavigationFailedEventHandler(this.BrowserControl_NavigationFailed);
        }

        // True when the player has no token, or no nickname yet
        public static bool SignInRequired()
        {
            RequestSecurityTokenResponseStore rstrStore = Application.Current.Resources["rstrStore"] as RequestSecurityTokenResponseStore;
            // A player with a token but an empty nickname still needs sign-in, which then only
            // repeats the me request.
            return null == rstrStore.SecurityToken || null == GlobalState.OnlinePlayerInfo || string.IsNullOrEmpty(GlobalState.OnlinePlayerInfo.Nickname);
        }

        public void StartSignIn()
        {
            this.Cancel = false;
            this.Progress.Visibility = System.Windows.Visibility.Visible;

            if (null == this._rstrStore.SecurityToken)
            {
                // Sign in with Facebook first
                JSONIdentityProviderDiscoveryClient discoveryClient = new JSONIdentityProviderDiscoveryClient();
                discoveryClient.GetIdentityProviderListCompleted += new EventHandler<GetIdentityProviderListEventArgs>(this.DiscoveryClient_GetIdentityProviderListCompleted);
                discoveryClient.GetIdentityProviderListAsync(new Uri(AppSettings.BaseURI + "identityproviders", UriKind.Absolute));
            }
            else
            {
                this.RequestPlayerInfo();
            }
        }

        // Navigate to the Facebook provider's sign-in page
        private void DiscoveryClient_GetIdentityProviderListCompleted(object sender, GetIdentityProviderListEventArgs e)
        {
            if (null != e.Error)
            {
                this.HandleError(e.Error);
                return;
            }

            // Find returns null when no provider is named exactly Facebook; that case becomes an
            // error instead of failing on LoginUrl.
            IdentityProviderInformation facebook = e.IdentityProviderList.Find(p => p.Name == "Facebook");
            if (null == facebook)
            {
                this.HandleError(new Exception("Facebook sign-in is not available"));
                return;
            }

            this.Progress.Visibility = System.Windows.Visibility.Collapsed;
            this.BrowserControl.Visibility = System.Windows.Visibility.Visible;
            this.BrowserControl.Navigate(new Uri(facebook.LoginUrl, UriKind.Absolute));
        }

        // The sign-in page notifies the token response
        private void BrowserControl_ScriptNotify(object sender, NotifyEventArgs e)
        {
            this.BrowserControl.Visibility = System.Windows.Visibility.Collapsed;
            this.Progress.Visibility = System.Windows.Visibility.Visible;

            try
            {
                // e.Value is the string the page's script notified. A string that fails to parse
                // throws before the assignment, so the store keeps its previous response and the
                // error goes to HandleError.
                this._rstrStore.RequestSecurityTokenResponse = JSONSerialize.FromJSon<RequestSecurityTokenResponse>(e.Value);
            }
            catch (Exception ex)
            {
                this.HandleError(ex);
                return;
            }

            this.RequestPlayerInfo();
        }

        // NavigationFailed event handler for WebBrowser control.
        private void BrowserControl_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            this.HandleError(new Exception("Failed to navigate to sign in page"));
        }

        private void RequestPlayerInfo()
        {
            MeEndpoint me = new MeEndpoint();
            me.RequestComplete += new ServiceEndpoint<MeRequestInfo>.RequestCompleteEvent(this.Me_RequestComplete);
            me.Error += new ServiceEndpoint<MeRequestInfo>.RequestFailedEvent(this.Me_Error);
            me.Start(null);
        }

        private void Me_RequestComplete(MeRequestInfo Result, object context)
        {
            // After a cancel the answer is dropped without touching the UI; a null result raises
            // no event.
            if (Cancel || null == Result) return;

            this.Progress.Visibility = System.Windows.Visibility.Collapsed;

            if (new Version(Result.MinClientVersion) > ServiceClient.ClientVersion)
            {
                (Application.Current.RootVisual as PhoneApplicationFrame).Navigate(new Uri("/UpdateRequired.xaml", UriKind.Relative));
                return;
            }

            // Stored before the nickname check, so SignInRequired keeps returning true while the
            // nickname is empty.
            GlobalState.OnlinePlayerInfo = Result;
            if (string.IsNullOrEmpty(Result.Nickname))
            {
                if (null != this.NeedOnlineSettings)
                    this.NeedOnlineSettings();
                return;
            }

            AppSettings settings = new AppSettings();
            settings.Nickname = Result.Nickname;

            if (null != this.RequestComplete)
                this.RequestComplete();
        }

        private void Me_Error(HttpStatusCode Status, Exception Error)
        {
            this.HandleError(Error);
        }

        // Invoke error callback
        private void HandleError(Exception e)
        {
            this.Progress.Visibility = System.Windows.Visibility.Collapsed;

            // Progress is hidden even after a cancel, but Error is only raised for a sign-in still
            // wanted.
            if (Cancel) return;

            if (this.Error != null)
                this.Error(e);
        }
	}
}
