namespace BlackjackStreakGame.Datatypes
{
    /// <summary>
    /// One minimal particulate element of the sequence of game events.
    /// 
    /// Uses a particular deck and avoid all the weird hashing algorithms for quickness.
    /// 
    /// startvalue should be the deck seed, but for now they'll be indices into the Decks
    /// card
    /// </summary>


    public class GameAction
    {
        /// <summary>
        /// Order matters if these are stored by value: inserting a member shifts the values of
        /// those after it.
        /// </summary>
        public enum ActionType { Hit, DoubleDown, Split, NextSplitHand, NewHand, LetItRide };

        public GameAction() { }

        /// <summary>
        /// The deck and card indices point into the shoe's Decks, so an action can only be checked
        /// against that same shoe.
        /// </summary>
        public GameAction(
            GameAction.ActionType _action,
            int _deckIndex, int _cardIndex, int _cardCount,
            System.DateTime _timeStamp )
        {
            Action = _action;
            deckIndex = _deckIndex;
            cardIndex = _cardIndex;
            cardCount = _cardCount;
            timeStamp = _timeStamp;
        }

        public ActionType Action;

        /// <summary>
        /// The deck in use.
        /// </summary>
        public int deckIndex;

        /// <summary>
        /// The index of the last dealt card that the udpate occurrred on. 0-based.
        /// </summary>
        public int cardIndex;

        /// <summary>
        /// The number of cards in the current hand.
        /// This should be able to check the number of cards you should have.
        /// </summary>
        public int cardCount;

        public System.DateTime timeStamp;
    }
}
