/*
 * Ranks and binds the local offline high-score collection, highlighting the entry that matches the
 * local player's LastHighScore from GlobalState.GameModel and scrolling the list to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BlackjackStreakClient;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
    public partial class HighScoreListViewOffline : UserControl
    {
        public HighScoreListViewOffline()
        {
            InitializeComponent();
        }

        public void AddHighScoreList(System.Collections.ObjectModel.ObservableCollection<OfflineHighScoreListEntry> highScores)
        {
            if (highScores.Count > 0)
            {
                int indexCheck = 1;
                highScores[0].Index = 1;
                highScores[0].HighlightEntry = highScores[0] == GlobalState.GameModel.LocalPlayer.LastHighScore;
                for (int i = 1; i < highScores.Count; i++)
                {
                    // Dense ranking in list order: neighbours with equal Score share a rank and
                    // each change adds one, so 300, 300, 250 become 1, 1, 2.
                    if (highScores[i-1].Score != highScores[i].Score)
                        indexCheck++;

                    highScores[i].Index = indexCheck;
                    highScores[i].HighlightEntry = highScores[i] == GlobalState.GameModel.LocalPlayer.LastHighScore;
                }
            }

            this.HighScoreList.ItemsSource = null;
            this.HighScoreList.ItemsSource = highScores;

            if (GlobalState.GameModel.LocalPlayer.LastHighScore != null)
            {
                // UpdateLayout lets the list build its new items before ScrollIntoView searches
                // for LastHighScore.
                this.HighScoreList.UpdateLayout();
                this.HighScoreList.ScrollIntoView(GlobalState.GameModel.LocalPlayer.LastHighScore);                
            }
        }
    }
}
