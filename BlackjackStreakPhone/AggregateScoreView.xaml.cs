/*
 * Shows a list of aggregate scores. AddScoreList gives each entry a rank and marks, in place,
 * every entry whose Nickname matches the nickname saved in AppSettings. It then binds the list to
 * HighScoreList and scrolls to the first marked entry, if there is one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
    public partial class AggregateScoreView : UserControl
    {
        public AggregateScoreView()
        {
            InitializeComponent();
        }


        public void AddScoreList(List<AggregateScoreListEntry> scores)
        {
            AggregateScoreListEntry localPlayerScore = null;

            if (scores.Count > 0)
            {
                AppSettings settings = new AppSettings();

                int indexCheck = 1;
                scores[0].Index = 1;
                scores[0].HighlightEntry = scores[0].Nickname == settings.Nickname;
                if (scores[0].HighlightEntry)
                    localPlayerScore = scores[0];
                for (int i = 1; i < scores.Count; i++)
                {                    
                    // Ranks are dense and follow list order, since nothing is sorted here:
                    // neighbours with equal MeanScore share a rank and each change adds one, so
                    // 9.5, 9.5, 8.0 get 1, 1, 2.
                    if (scores[i - 1].MeanScore != scores[i].MeanScore)
                        indexCheck++;

                    scores[i].Index = indexCheck;

                    if (scores[i].Nickname == settings.Nickname)
                    {
                        scores[i].HighlightEntry = true;

                        if (localPlayerScore == null)
                            localPlayerScore = scores[i];
                    }
                    else                        
                        scores[i].HighlightEntry = false;
                }
            }

            // Clearing first makes the list rebind even when the same list object is passed again
            // with changed entries.
            this.HighScoreList.ItemsSource = null;
            this.HighScoreList.ItemsSource = scores;

            if (localPlayerScore != null)
            {
                this.HighScoreList.UpdateLayout();
                this.HighScoreList.ScrollIntoView(localPlayerScore);                
            }
        }
    }
}
