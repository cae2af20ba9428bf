/*
 * Shows a signed-in player's friends and the global top-score tables, filled by two network
 * requests that start together on each navigation to the page. The friends result feeds two lists:
 * one in the order received and one sorted from highest mean score to lowest. The summary result
 * fills four score tables. Two flags record which request has returned, and the progress indicator
 * is hidden only once both are set, while a shared failure flag lets only the first error show a
 * message and go back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using BlackjackStreakClient;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
    public partial class Friends : PhoneApplicationPage
    {
        bool gotFriends;
        bool gotStats;
        /// <summary>
        /// Shared by both error handlers, so that when both requests fail only one message box
        /// appears and only one back navigation is attempted.
        /// </summary>
        bool failed;

        public Friends()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The flags are reset on every arrival; stale true values from an earlier visit would
            // hide the progress indicator before the new requests finish.
            gotFriends = false;
            gotStats = false;
            failed = false;

            Progress.Visibility = System.Windows.Visibility.Visible;

            base.OnNavigatedTo(e);

            // Redirecting before any request starts means neither handler runs while sign-in is
            // pending.
            if (SignIn.SignInRequired())
            {
                NavigationService.Navigate(new Uri("/SignIn.xaml", UriKind.Relative));
                return;
            }

            GetFriendsEndpoint getFriends = new GetFriendsEndpoint();

            getFriends.Error +=new ServiceEndpoint<List<FriendInfo>>.RequestFailedEvent(getFriends_Error);
            getFriends.RequestComplete += new ServiceEndpoint<List<FriendInfo>>.RequestCompleteEvent(getFriends_RequestComplete);

            getFriends.Start(null, null);

            GetTopScoresSummaryEndpoint topScores = new GetTopScoresSummaryEndpoint();

            topScores.Error +=new ServiceEndpoint<TopScoresSummary>.RequestFailedEvent(getTopScores_Error);
            topScores.RequestComplete +=new ServiceEndpoint<TopScoresSummary>.RequestCompleteEvent(getTopScores_RequestComplete);

            // Neither request waits for the other, so completions can arrive in either order,
            // which is why each completion handler checks both flags.
            topScores.Start(null, null);
        }

        void getTopScores_RequestComplete(TopScoresSummary Result, object context)
        {
            TodayTopScores.AddHighScoreList(Result.Top5Today);
            ThisWeekTopScores.AddHighScoreList(Result.Top5ThisWeek);
            AllTimeTopScores.AddHighScoreList(Result.Top10AllTime);

            TopAggregateScores.AddScoreList(Result.Top10MeanScoreAllTime);

            gotStats = true;
            if (gotStats && gotFriends)
            {
                Progress.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        void getTopScores_Error(HttpStatusCode Status, Exception Error)
        {
            if (failed) return;
            failed = true;
            MessageBox.Show("Failed to gather statistics", "Network unavailable", MessageBoxButton.OK);
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }

        }

        /// <summary>
        /// Comparison delegate for List.Sort that orders ascending by MeanScore. For example, means
        /// 3.5 and 2.0 return 1, so the 2.0 entry sorts first.
        /// </summary>
        public static int CompareFriendInfosByMeanScore(FriendInfo f1, FriendInfo f2)
        {
            if (f1.MeanScore > f2.MeanScore)
                return 1;
            else if (f1.MeanScore < f2.MeanScore)
                return -1;
            else return 0;
        }


        void getFriends_RequestComplete(List<FriendInfo> Result, object context)
        {
            FriendTopScores.SetFriends(Result);
            // Sorting a copy leaves Result, already handed to FriendTopScores, in its received
            // order.
            List<FriendInfo> ResultCopy = new List<FriendInfo>(Result);
            ResultCopy.Sort(CompareFriendInfosByMeanScore);
            // The sort is ascending, so reversing puts the highest mean first: means 2, 5, 3 sort
            // to 2, 3, 5 and reverse to 5, 3, 2.
            ResultCopy.Reverse();
            FriendAvgScores.SetFriends(ResultCopy);

            gotFriends = true;
            if (gotStats && gotFriends)
            {
                Progress.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        void getFriends_Error(HttpStatusCode Status, Exception Error)
        {
            if (failed) return;
            failed = true;
            MessageBox.Show("Failed to gather friends information", "Network unavailable", MessageBoxButton.OK);
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
    }
}
