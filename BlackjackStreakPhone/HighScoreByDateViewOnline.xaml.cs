/*
 * Displays an online high-score list. It numbers entries by rank so that equal scores share a
 * number, highlights every entry whose nickname matches the locally stored nickname, and scrolls
 * the first such entry into view.
 */
using System.Windows.Controls;
using BlackjackStreakGame.Datatypes;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace BlackjackStreakPhone
{
    public partial class HighScoreByDateViewOnline : UserControl
    {
        public HighScoreByDateViewOnline()
        {
            InitializeComponent();
        }

        public void AddHighScoreList(List<OnlineHighScoreListEntry> highScores)
        {
            OnlineHighScoreListEntry localPlayerScore = null;
            if (highScores.Count > 0)
            {
                AppSettings settings = new AppSettings();
                // The rank grows only when a score differs from the previous entry, so scores 50,
                // 50, 40 get indices 1, 1, 2; the numbering assumes the list arrives already
                // ordered by score.
                int Index = 1;
                highScores[0].Index = 1;
                highScores[0].HighlightEntry = (highScores[0].Nickname == settings.Nickname);
                if (highScores[0].HighlightEntry)
                    localPlayerScore = highScores[0];
                for (int i = 1; i < highScores.Count; i++)
                {
                    if (highScores[i - 1].Score != highScores[i].Score)
                        Index++;
                    highScores[i].Index = Index;

                    if (highScores[i].Nickname == settings.Nickname)
                    {
                        highScores[i].HighlightEntry = true;
                        if (localPlayerScore == null)
                            localPlayerScore = highScores[i];
                    }
                    else
                    {
                        highScores[i].HighlightEntry = false;
                    }
                }
            }
            // Clearing ItemsSource first forces the list to rebuild its items even when the same
            // list instance is passed again with changed Index values.
            HighScoreList.ItemsSource = null;
            HighScoreList.ItemsSource = highScores;
            if (localPlayerScore != null)
            {
                // Layout is updated before scrolling so the newly bound items exist when
                // ScrollIntoView looks for the entry.
                HighScoreList.UpdateLayout();
                HighScoreList.ScrollIntoView(localPlayerScore);
            }
        }
    }
}
