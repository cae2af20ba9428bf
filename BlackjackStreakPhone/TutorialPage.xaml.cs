/*
 * Shows the tutorial and lets the user choose whether it appears at startup, storing that choice
 * in AppSettings when dismissed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace BlackjackStreakPhone
{
    public partial class TutorialPage : PhoneApplicationPage
    {
        /// <summary>
        /// When false, the ShowNextTime check box is hidden, though its state is still saved on
        /// dismiss.
        /// </summary>
        public static bool IsAppStartup = true;

        public TutorialPage()
        {
            InitializeComponent();
 
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            AppSettings settings = new AppSettings();

            this.ShowNextTime.IsChecked = settings.ShowTutorialAtStartup;

            if (IsAppStartup)
                this.ShowNextTime.Visibility = Visibility.Visible;
            else
                this.ShowNextTime.Visibility = Visibility.Collapsed;

            base.OnNavigatedTo(e);
        }

        private void DismissButton_Click(object sender, RoutedEventArgs e)
        {
            AppSettings settings = new AppSettings();
            // IsChecked is a nullable bool, so == true turns null into false.
            settings.ShowTutorialAtStartup = this.ShowNextTime.IsChecked == true;
            settings.IsOOBE = false;
            base.NavigationService.GoBack();
        }
    }
}
