/*
 * Shows one hand as a fixed row of card views created once, then filled or blanked to match each
 * hand given.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
    public partial class HandView : UserControl
    {
        private List<CardView> CardViews = new List<CardView>();

        public HandView()
        {
            InitializeComponent();

            // Constants.Values must be set before a HandView is built, because MaxCardsPerHand
            // fixes the number of slots for the view's lifetime.
            for (int i = 0; i < Constants.Values.MaxCardsPerHand; i++)
            {
                CardView cardView = new CardView();
                cardView.ClearCard();
                CardViews.Add(cardView);
                CardPanel.Children.Add(cardView);
            }
        }

        public void SetHand(Hand hand)
        {
            for (int i = 0; i < CardViews.Count; i++)
            {
                // Slots past the hand's cards are cleared, so a shorter hand leaves no cards from
                // the previous one.
                if (i < hand.Cards.Count)
                    CardViews[i].SetCard(hand.Cards[i]);
                else
                    CardViews[i].ClearCard();
            }
        }
    }
}
