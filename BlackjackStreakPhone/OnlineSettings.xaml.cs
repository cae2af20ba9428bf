/*
 * Edits the player's nickname and location-sharing choice. Each edit to the nickname restarts a
 * one-second timer. When the timer fires and the text is still the same, a lookup for that
 * nickname decides availability: a not-found response means available, and a matching result means
 * taken. Done is enabled only when the text equals the saved nickname or was just found available.
 * Saving applies the location choice at once, and a changed nickname is sent to the service, which
 * returns the nickname to store before the page goes back.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Datatypes;
using System.Windows.Threading;
using System.ComponentModel;
using BlackjackStreakClient;
using BlackjackStreakClient.Authentication;

namespace BlackjackStreakPhone
{
    public partial class OnlineSettings : PhoneApplicationPage
    {
        private RequestSecurityTokenResponseStore _rstrStore =
        Application.Current.Resources["rstrStore"] as RequestSecurityTokenResponseStore;

        /// <summary>
        /// Recreated on each navigation; the timer reuses this instance for every availability
        /// check.
        /// </summary>
        GetPlayerAccountInfo getAccountInfo;
        UpdatePlayerAccountInfo setAccountInfo;
        /// <summary>
        /// Debounce timer: CheckName stops and restarts it on each edit, so a lookup begins only
        /// after typing pauses for one second.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Text most recently seen by CheckName. Replies are acted on only while the box still
        /// holds this text, so replies for older text are ignored.
        /// </summary>
        string lastCheckedName = "";
        AppSettings settings = new AppSettings();

        // Constructor
        public OnlineSettings()
        {
            InitializeComponent();

            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += new EventHandler(timer_Tick);
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Stopped at once so each start from CheckName produces at most one lookup.
            timer.Stop();
            
            // Skips the lookup if the text changed after the timer was started.
            if (lastCheckedName == NicknameText.Text)
            {
                ShowCheckingAvailability();
                getAccountInfo.Start(null, NicknameText.Text);
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            Progress.Visibility = System.Windows.Visibility.Collapsed;

            HideAllAvailability();
     
            getAccountInfo = new GetPlayerAccountInfo();
            getAccountInfo.Error +=new ServiceEndpoint<PlayerAccountInfo>.RequestFailedEvent(getAccountInfo_Error);
            getAccountInfo.RequestComplete +=new ServiceEndpoint<PlayerAccountInfo>.RequestCompleteEvent(getAccountInfo_RequestComplete);

            // Caps the nickname at 12 characters in the text box.
            NicknameText.MaxLength = 12;

            DoneButton.IsEnabled = false;

            NicknameText.Text = settings.Nickname;
            // Treating the saved nickname as already checked means no lookup runs for it; Done is
            // enabled for it below when it is non-empty.
            lastCheckedName = NicknameText.Text;
            
            // Until settings have been saved once, location sharing defaults to on.
            if (settings.SettingsExplicitlySet)
            {
                ShareLocationCheckbox.IsChecked = settings.ShareLocationData;
            }
            else
            {
                ShareLocationCheckbox.IsChecked = true;
            }

            // Handlers are removed before being added, so repeated navigations to this page attach
            // each handler only once.
            SignOutControl.RequestComplete -= new SignOut.SignOutCompleteHandler(SignOutControl_RequestComplete);
            SignOutControl.Error -= new SignOut.SignOutErrorHandler(SignOutControl_Error);
            SignOutControl.RequestComplete += new SignOut.SignOutCompleteHandler(SignOutControl_RequestComplete);
            SignOutControl.Error += new SignOut.SignOutErrorHandler(SignOutControl_Error);
            SignOutGrid.Visibility = System.Windows.Visibility.Collapsed;

            if (!string.IsNullOrEmpty(NicknameText.Text))
            {
                DoneButton.IsEnabled = true;
            }

            base.OnNavigatedTo(e);
        }

        void SignOutControl_Error(Exception e)
        {
            MessageBox.Show("Failed to connect to Facebook", "Error signing out", MessageBoxButton.OK);

            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        void SignOutControl_RequestComplete()
        {
            MessageBox.Show("Successfully signed out of Facebook", "Signed out", MessageBoxButton.OK);
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void getAccountInfo_Error(HttpStatusCode Status, Exception Error)
        {
            // NotFound means no account uses the nickname, so it is reported available; any other
            // failure leaves the page.
            if (Status == HttpStatusCode.NotFound)
            {
                // A reply for text the user has since changed is ignored.
                if (lastCheckedName == NicknameText.Text)
                {
                    ShowAvailable();

                    DoneButton.IsEnabled = true;
                    
                }
            }
            else
            {
                MessageBox.Show("Failed to connect to the Blackjack Streak service. Your connection to the internet may have been lost.", "Network unavailable", MessageBoxButton.OK);
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }


        void getAccountInfo_RequestComplete(PlayerAccountInfo Result, object context)
        {
            // The comparison ignores case, so "Ace" is reported taken when "ace" exists; a result
            // for different text leaves the display unchanged.
            if (lastCheckedName.Equals(Result.Nickname, StringComparison.InvariantCultureIgnoreCase))
            {
                ShowNotAvailable();
                DoneButton.IsEnabled = false;
            }
        }

        private void NicknameText_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckName();
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            bool oldval = settings.ShareLocationData;
            // IsChecked is a nullable bool, and comparing it with true maps null to false.
            settings.ShareLocationData = ShareLocationCheckbox.IsChecked == true;
            // Location tracking changes only when the setting flips: true to false calls Stop,
            // false to true calls StaticInitialize, and an unchanged value calls neither.
            if (oldval && !settings.ShareLocationData)
            {
                BlackjackStreakClient.Platform.Location.Stop();
            }
            else
            {
                if (!oldval && settings.ShareLocationData)
                {
                    BlackjackStreakClient.Platform.Location.StaticInitialize();
                }
            }
            GlobalState.ShareLocation = settings.ShareLocationData;
            settings.SettingsExplicitlySet = true;
            // Only a changed nickname needs a service call; the location choice above is already
            // stored however the update ends.
            if (settings.Nickname != NicknameText.Text)
            {
                Progress.Visibility = System.Windows.Visibility.Visible;
                setAccountInfo = new UpdatePlayerAccountInfo();
                setAccountInfo.Error +=new ServiceEndpoint<PlayerAccountInfo>.RequestFailedEvent(setAccountInfo_Error);
                setAccountInfo.RequestComplete += new ServiceEndpoint<PlayerAccountInfo>.RequestCompleteEvent(setAccountInfo_RequestComplete);
                // Done is disabled while the update runs so the request cannot be sent twice.
                DoneButton.IsEnabled = false;
                setAccountInfo.Start(null, NicknameText.Text);
            }
            else
            {
                NavigationService.GoBack();
            }
        }


        void setAccountInfo_Error(HttpStatusCode Status, Exception Error)
        {
            MessageBox.Show("Failed to connect to the Blackjack Streak service. Your connection to the internet may have been lost.", "Network unavailable", MessageBoxButton.OK);
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        void setAccountInfo_RequestComplete(PlayerAccountInfo Result, object context)
        {
            // Stores the nickname the service returned rather than the typed text.
            settings.Nickname = Result.Nickname;
            NavigationService.GoBack();
        }

        private void NicknameText_SelectionChanged(object sender, RoutedEventArgs e)
        {
            CheckName();
        }

        void HideAllAvailability()
        {
            AvailableText.Visibility = Visibility.Collapsed;
            NotAvailableText.Visibility = Visibility.Collapsed;
            CheckingAvailabilityText.Visibility = Visibility.Collapsed;
        }

        void ShowCheckingAvailability()
        {
            HideAllAvailability();
            CheckingAvailabilityText.Visibility = System.Windows.Visibility.Visible;
        }

        void ShowNotAvailable()
        {
            HideAllAvailability();
            NotAvailableText.Visibility = System.Windows.Visibility.Visible;
        }

        void ShowAvailable()
        {
            HideAllAvailability();
            AvailableText.Visibility = System.Windows.Visibility.Visible;
        }
        void ShowSignOutControl()
        {
            SignOutControl.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// Runs on text changes, selection changes and Enter, but acts only when the text differs
        /// from the last checked value, so moving the selection alone never starts a lookup.
        /// </summary>
        void CheckName()
        {
            if (NicknameText.Text != lastCheckedName)
            {
                DoneButton.IsEnabled = false;
                HideAllAvailability();

                lastCheckedName = NicknameText.Text;

                timer.Stop();
                // The saved nickname needs no lookup and is accepted directly; empty text leaves
                // Done disabled with no status shown.
                if (settings.Nickname == NicknameText.Text)
                {
                    DoneButton.IsEnabled = true;
                }
                else if (NicknameText.Text.Length > 0)
                {
                    timer.Start();
                }
                else
                {
                    HideAllAvailability();
                }
            }
        }

        private void NicknameText_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Moving focus to the page takes it off the text box before the name is checked.
                this.Focus();
                CheckName();
            }
        }

        private void SignOutButton_Click(object sender, RoutedEventArgs e)
        {
            ShowSignOutControl();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            AppSettings s = new AppSettings();
            // Compares the box and checkbox with freshly read settings; any difference, or
            // settings never saved, asks for confirmation before discarding.
            if (s.SettingsExplicitlySet && s.Nickname == NicknameText.Text && s.ShareLocationData == ShareLocationCheckbox.IsChecked)
            {
                // No user changes so there's no reason to confirm.
            }
            else if (MessageBoxResult.Cancel == MessageBox.Show("Are you sure you'd like to quit without saving changes?", "Quit without saving", MessageBoxButton.OKCancel))
            {
                e.Cancel = true;
                return;
            }

            // Clearing the main page's pending target stops it from resuming sign-in after the
            // user leaves settings.
            MainPage.NavigationUri = null;

            base.OnBackKeyPress(e);
        }
    }
}
