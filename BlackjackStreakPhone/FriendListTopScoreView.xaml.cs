/*
 * Binds a list of friends' top scores to FriendList, marking in place each entry whose Nickname
 * equals the nickname in GlobalState.OnlinePlayerInfo.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BlackjackStreakClient;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
    public partial class FriendListTopScoreView : UserControl
    {
        public FriendListTopScoreView()
        {
            InitializeComponent();
        }

        public void SetFriends(List<FriendInfo> friends)
        {
            for (int i = 0; i < friends.Count; i++)
            {
                if (friends[i].Nickname == GlobalState.OnlinePlayerInfo.Nickname)
                {
                    friends[i].HighlightEntry = true;
                }
                else
                    friends[i].HighlightEntry = false;
                
            }
            this.FriendList.ItemsSource = null;
            this.FriendList.ItemsSource = friends;
        }
    }
}
