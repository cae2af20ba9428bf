/*
 * Shows the About page, filling in the build version and date from BuildInfo and the product name
 * each time the page is navigated to.
 */
using Microsoft.Phone.Controls;

namespace BlackjackStreakPhone
{
    public partial class About :PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            BuildNumber.Text = "BUILD: " + BuildInfo.BuildVersion + " (" + BuildInfo.BuildDate + ")";
            ProductNameText.Text = "Blackjack Streak";
        }
    }
}
