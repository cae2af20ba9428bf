/*
 * Ranks and binds a list of online high scores, highlighting the entries whose Nickname matches
 * the nickname saved in AppSettings. It then scrolls to the first such entry, and all entries are
 * updated in place before binding.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
    public partial class HighScoreListViewOnline : UserControl
    {
        public HighScoreListViewOnline()
        {
            InitializeComponent();
        }


        public void AddHighScoreList(List<OnlineHighScoreListEntry> highScores)
        {
            OnlineHighScoreListEntry localPlayerScore = null;

            if (highScores.Count > 0)
            {
                AppSettings settings = new AppSettings();
                
                int indexCheck = 1;
                highScores[0].Index = 1;
                highScores[0].HighlightEntry = highScores[0].Nickname == settings.Nickname;
                if (highScores[0].HighlightEntry)
                    localPlayerScore = highScores[0];
                for (int i = 1; i < highScores.Count; i++)
                {                    
                    // Dense ranking in list order, with no sorting here: equal Score on neighbours
                    // keeps the rank and each change adds one, so 500, 500, 420 get 1, 1, 2.
                    if (highScores[i - 1].Score != highScores[i].Score)
                        indexCheck++;

                    highScores[i].Index = indexCheck;

                    if (highScores[i].Nickname == settings.Nickname)
                    {
                        highScores[i].HighlightEntry = true;

                        // Every matching row is highlighted, but only the first one becomes the
                        // scroll target.
                        if (localPlayerScore == null)
                            localPlayerScore = highScores[i];
                    }
                    else                        
                        highScores[i].HighlightEntry = false;
                }
            }

            // Clearing first forces a rebind even when the same list object is passed again.
            this.HighScoreList.ItemsSource = null;
            this.HighScoreList.ItemsSource = highScores;

            if (localPlayerScore != null)
            {
                this.HighScoreList.UpdateLayout();
                this.HighScoreList.ScrollIntoView(localPlayerScore);                
            }
        }
    }
}
