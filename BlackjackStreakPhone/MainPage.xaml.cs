/*
 * Runs the start page. On the first visit it routes to the tutorial when settings ask for it, and
 * menu choices that need an online account go through a sign-in control before navigating. The
 * target page is held in the static NavigationUri while sign-in runs; the control's completion
 * navigates there, and a later return to this page with NavigationUri still set resumes sign-in.
 * When sign-in asks for online settings, the settings page is shown once per sign-in attempt, and
 * a second request counts as failure.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using BlackjackStreakClient.Authentication;
using System.Windows.Controls;


namespace BlackjackStreakPhone
{
    public partial class MainPage : PhoneApplicationPage
    {
        private AppSettings settings = new AppSettings();
        /// <summary>
        /// True only for this instance's first OnNavigatedTo, so the tutorial check runs once and
        /// later arrivals take the resume path instead.
        /// </summary>
        private bool IsAppStartup = true;
        /// <summary>
        /// Static so other pages can reach it; OnlineSettings sets it to null on Back, which stops
        /// this page from resuming sign-in.
        /// </summary>
        public static string NavigationUri = null;
        /// <summary>
        /// Reset at the start of each sign-in attempt so the settings page may be shown once for
        /// that attempt.
        /// </summary>
        static bool OnlineSettingsShownAsPartOfSignIn;

        public MainPage()
        {
            InitializeComponent();

            SignInControl.RequestComplete += new SignIn.SignInCompleteHandler(SignInControl_RequestComplete);
            SignInControl.NeedOnlineSettings += new SignIn.NeedOnlineSettingsHandler(SignInControl_NeedOnlineSettings);
            SignInControl.Error += new SignIn.SignInErrorHandler(SignInControl_Error);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            OfflineMode.Visibility = System.Windows.Visibility.Collapsed;

            this.PlayOnline.Height = 200;
            this.PlayOnline.Content = "Play Now!";


            // The sign-in overlay is hidden on each arrival and shown again only if sign-in is
            // resumed below.
            SignInControl.Visibility = System.Windows.Visibility.Collapsed;

            if (IsAppStartup)
            {
                IsAppStartup = false;
                if (settings.IsOOBE || settings.ShowTutorialAtStartup)
                {
                    NavigateTo("/TutorialPage.xaml");
                    return;
                }
            }
            else
            {
                // A non-empty target means a sign-in was interrupted, for example by the online
                // settings page, so it is resumed now.
                if (!string.IsNullOrEmpty(NavigationUri))
                {
                    CompleteSignInAndNavigateTo();
                }
            }
        }

        private void PlayOnline_Click(object sender, RoutedEventArgs e)
        {
            SignInAndNavigateTo("/OnlineGamePage.xaml");
        }

        private void PracticeMode_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Settings_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SignInAndNavigateTo("/OnlineSettings.xaml");
        }

        private void Tutorial_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TutorialPage.IsAppStartup = false;
            NavigateTo("/TutorialPage.xaml");
        }

        private void About_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            NavigateTo("/About.xaml");
        }

        private void TEST_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            RequestSecurityTokenResponseStore rstrStore =
           Application.Current.Resources["rstrStore"] as RequestSecurityTokenResponseStore;
           rstrStore.RequestSecurityTokenResponse = null;
        }

        private void Friends_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SignInAndNavigateTo("/Friends.xaml");
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (SignInControl.Visibility == System.Windows.Visibility.Visible)
            {
                // Back while the overlay is visible cancels sign-in and closes the overlay instead
                // of leaving the page.
                SignInControl.Cancel = true;
                SignInControl.Visibility = System.Windows.Visibility.Collapsed;

                e.Cancel = true;
            }
            else
            {
                base.OnBackKeyPress(e);
            }
        }


        void NavigateTo(string uriStr)
        {
            // Null or empty paths are ignored, so callers may pass a NavigationUri that has
            // already been cleared.
            if (!string.IsNullOrEmpty(uriStr))
                NavigationService.Navigate(new Uri(uriStr, UriKind.Relative));
        }

        void SignInAndNavigateTo(string uriStr)
        {
            if (SignIn.SignInRequired())
            {
                NavigationUri = uriStr;
                OnlineSettingsShownAsPartOfSignIn = false;
                SignInControl.StartSignIn();
                SignInControl.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NavigationUri = null;
                NavigateTo(uriStr);
            }
        }
        /// <summary>
        /// Unlike SignInAndNavigateTo, this keeps the settings flag as it is, so if the resumed
        /// attempt asks for settings again it fails instead of showing the page a second time.
        /// </summary>
        void CompleteSignInAndNavigateTo()
        {
            // Copied before NavigationUri is cleared, because NavigateTo still needs the value.
            string uri = NavigationUri;
            if (SignIn.SignInRequired())
            {
                SignInControl.StartSignIn();
                SignInControl.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NavigationUri = null;
                NavigateTo(uri);
            }
        }

        void SignInControl_RequestComplete()
        {
            // Navigates first and then clears the target, so a later return to this page does not
            // repeat the navigation.
            NavigateTo(NavigationUri);
            NavigationUri = null;
        }

        void SignInControl_NeedOnlineSettings()
        {
            // A second settings request in the same attempt is treated as failure, which prevents
            // looping between this page and the settings page.
            if(OnlineSettingsShownAsPartOfSignIn)
            {
                SignInFailed();
                return;
            }
            OnlineSettingsShownAsPartOfSignIn = true;
            NavigateTo("/OnlineSettings.xaml");
        }

        void SignInControl_Error(Exception e)
        {
            SignInFailed();
        }

        void SignInFailed()
        {
            // The message appears only while the overlay is visible, so a sign-in already
            // cancelled with Back ends silently; the target is cleared either way.
            if (SignInControl.Visibility == System.Windows.Visibility.Visible)
            {
                SignInControl.Visibility = System.Windows.Visibility.Collapsed;
                MessageBox.Show("Failed to sign in", "Network unavailable", MessageBoxButton.OK);
            }
            NavigationUri = null;
        }
    }
}
