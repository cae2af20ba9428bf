/*
 * Hosts an online-scores game session. Each navigation to the page starts a new game through
 * GlobalStateController and hooks the session view's error event. On an error, the player is told
 * the connection was lost and is sent back to the previous page if one exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BlackjackStreakClient;
using Microsoft.Phone.Controls;

namespace BlackjackStreakPhone
{
    public partial class OnlineGamePage : PhoneApplicationPage
    {
        public OnlineGamePage()
        {
            InitializeComponent();
        }

        private void OnlineGame_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            GlobalStateController.CreateNewGame(GlobalState.GameTypeEnum.OnlineScores);
            // Removing the handler before adding it keeps repeated navigations from attaching it
            // twice, which would show the message several times per error.
            GameSessionView.Error -= new GameSessionViewControl.ErrorHandler(GameSessionView_Error);
            GameSessionView.Error += new GameSessionViewControl.ErrorHandler(GameSessionView_Error);

            GameSessionView.Visibility = Visibility.Visible;
        }

        void GameSessionView_Error(Exception e)
        {
            MessageBox.Show("Your connection to the server has been lost.  To reconnect, go back to the main menu and select \"Play Online\".", "Network unavailable", MessageBoxButton.OK);
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }
    }
}
