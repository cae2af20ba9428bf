/*
 * Builds a shoe of separately shuffled decks and deals from it. GenerateShoe fills the shoe with
 * deckCount decks, all drawn from one shared random generator, and starts at deck 0. Deal then
 * removes cards from the front of the current deck and moves to the next deck once that one is
 * empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace BlackjackStreakGame.Datatypes
{
    public class Deck
    {
        public List<Card> Cards = new List<Card>();

    }

    public class CardShoe
    {
        public int currentDeck;
        public List<Deck> Decks = new List<Deck>();

        static public Deck GenerateShuffledDeck(System.Random r)
        {
            Deck d = new Deck();
            // first generate a consistent deck ...
            var list = new List<Card>(); // I need this for the shuffle
            foreach (Card.FaceValue f in Card.FaceValues)
                foreach (Card.SuitValue s in Card.Suits)
                    list.Add(new Card(s, f));
            // ... then shuffle it by generating a deck of cards who's indices are picked at random.
            while (list.Count > 0)
            {
                // Each random pick comes from the cards still in the list and is then removed, so
                // every card lands in the deck exactly once.
                int index = r.Next(list.Count);
                d.Cards.Add(list[index]);
                list.RemoveAt(index);
            }

            return d;
        }

        static public CardShoe GenerateShoe(int deckCount)
        {
            CardShoe cs = new CardShoe();
            cs.Decks = new List<Deck>();
            System.Random r = new System.Random();
            for (int i = 0; i < deckCount; i++)
                cs.Decks.Add(GenerateShuffledDeck(r));

            cs.currentDeck = 0;
            return cs;
        }

        public Card Deal()
        {
            // This advances by one deck per call.
            if (Decks[currentDeck].Cards.Count == 0)
                currentDeck++;
            Card card = Decks[currentDeck].Cards[0];
            Decks[currentDeck].Cards.RemoveAt(0);

            return card;
        }
    }
}
