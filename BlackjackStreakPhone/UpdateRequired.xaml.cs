/*
 * The UpgradeRequired page offers a button that opens the phone's Marketplace hub on its
 * applications section.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;


namespace BlackjackStreakPhone
{
    public partial class UpgradeRequired : PhoneApplicationPage
    {
        MarketplaceHubTask marketPlaceHubTask = new MarketplaceHubTask();
 
        public UpgradeRequired()
        {
            // The content type is set once here, before any button press can call Show.
            this.marketPlaceHubTask.ContentType = MarketplaceContentType.Applications;
            InitializeComponent();
        }
        
        private void UnlockFullVersionButton_Click(object sender, RoutedEventArgs e)
        {
            this.marketPlaceHubTask.Show();
        }
    }
}
