using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BlackjackStreakClient.Authentication;

namespace BlackjackStreakPhone
{
	public partial class SignOut : UserControl
	{
		// delegate and paired events for invoking success callback from controller
		public delegate void SignOutCompleteHandler();
		public event SignOutCompleteHandler RequestComplete;

        // delegate and paired events for invoking error callback from controller
		public delegate void SignOutErrorHandler(Exception e);
        public event SignOutErrorHandler Error;

        private RequestSecurityTokenResponseStore _rstrStore = Application.Current.Resources["rstrStore"] as RequestSecurityTokenResponseStore;

        /// <summary>
        /// Checked only when starting and in HandleError. A navigation that completes after
        /// cancelling still clears the token and raises RequestComplete.
        /// </summary>
        public bool Cancel = false;

        public SignOut()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        private bool SignedOut
        {
            get
            {
                // Judged by the response object, while the logout navigation reads SecurityToken
                // from the same store.
                return null == _rstrStore.RequestSecurityTokenResponse;
            }
        }

        private void StartSignOut()
        {
            // When cancelled, the button does nothing, not even the already-signed-out callback.
            if (Cancel) return;

            //call sign-out call back with no error if already signed out
            if (this.SignedOut)
            {
                this.SignOutComplete();
                return;
            }

            this.Progress.Visibility = System.Windows.Visibility.Visible;

            // Start sign-out process by navigating to Facebook sign-out page
            this.NavigateToFBSignoutPage();
        }


        // Load sign-out page for FB
        private void NavigateToFBSignoutPage()
        {
            // Remove before adding, so repeated clicks never attach the handlers twice. Removing a
            // handler that is not attached has no effect. A new delegate for the same method and
            // target compares equal, so the removal matches.
            this.BrowserControl.Navigated -= new EventHandler<System.Windows.Navigation.NavigationEventArgs>(this.BrowserControl_Navigated);
            this.BrowserControl.NavigationFailed -= new System.Windows.Navigation.NavigationFailedEventHandler(this.BrowserControl_NavigationFailed);
            this.BrowserControl.Navigated += new EventHandler<System.Windows.Navigation.NavigationEventArgs>(this.BrowserControl_Navigated);
            this.BrowserControl.NavigationFailed += new System.Windows.Navigation.NavigationFailedEventHandler(this.BrowserControl_NavigationFailed);

            // Get security token from RequestSecurityTokenResponse object
            string securityToken = TokenValidator.GetFacebookToken(this._rstrStore.SecurityToken);

            // Sign out from Facebook by navigating to its logout page
            string redirectUrl = "https://www.facebook.com/logout.php?access_token=" + securityToken;

            this.BrowserControl.Navigate(new Uri(redirectUrl, UriKind.Absolute));
        }

        // NavigationFailed event handler for WebBrowser control.
        private void BrowserControl_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            this.HandleError(new Exception("Failed to navigate to sign out page"));
        }

        // Navigated event handler for WebBrowser control.
        private void BrowserControl_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Remove RSTR to finish sign-out process
            this._rstrStore.RequestSecurityTokenResponse = null;

            // The token is cleared on the first Navigated event, whatever page the browser
            // reached.
            this.SignOutComplete();
        }

        // Invoke success callback
        private void SignOutComplete()
        {
            if (null != this.RequestComplete)
                this.RequestComplete();
        }

        // Invoke error callback
        private void HandleError(Exception e)
        {
            // Errors that arrive while cancelled are dropped without notice.
            if (Cancel) return;

            if (this.Error != null)
                this.Error(e);
        }

        private void SignOutButton_Click(object sender, RoutedEventArgs e)
        {
            this.StartSignOut();
        }
	}
}
