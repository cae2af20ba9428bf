using System;
using System.Collections.Generic;

namespace BlackjackStreakGame.Datatypes
{
 /// <summary>
 /// Only Suit and Face are data members; the static lists and helper methods are not serialized.
 /// </summary>
 [System.Runtime.Serialization.DataContractAttribute]
    public class Card
    {
        // Enumerations
        public enum SuitValue
        {
            Spades = 0,
            Hearts,
            Clubs,
            Diamonds,
        }
        public enum FaceValue
        {
            /// <summary>
            /// Ace is 0 and King is 12, so from Ace through Ten the integer value is one less than
            /// NumericValue (Seven is 6 and counts 7), while Jack, Queen and King all count 10.
            /// </summary>
            Ace = 0,
            Two,
            Three,
            Four,
            Five,
            Six,
            Seven,
            Eight,
            Nine,
            Ten,
            Jack,
            Queen,
            King
        }

        // List of all suits and faces
        public static readonly List<SuitValue> Suits;
        /// <summary>
        /// Both lists are assigned once, in the static constructor, which runs before any Card
        /// member is first used.
        /// </summary>
        public static readonly List<FaceValue> FaceValues;

        //Return name of enumeration members
        public static string GetSuitName(SuitValue suit)
        {
            // A value outside the four named suits matches no case and returns this empty string.
            // The cases are in a different order from the enum, but each suit still maps to its
            // own name.
            string name = "";

            switch (suit)
            {
                case SuitValue.Spades:
                    name = "Spades";
                    break;

                case SuitValue.Hearts:
                    name = "Hearts";
                    break;

                case SuitValue.Diamonds:
                    name = "Diamonds";
                    break;

                case SuitValue.Clubs:
                    name = "Clubs";
                    break;
            }

            return name;
        }

        public static string GetFaceName(FaceValue face)
        {
            // Returns empty for a value outside Ace..King. Numbered faces give digits, so Ten
            // gives "10" while Jack gives "Jack".
            string name = "";

            switch (face)
            {
                case FaceValue.Ace:
                    name = "Ace";
                    break;

                case FaceValue.Two:
                    name = "2";
                    break;

                case FaceValue.Three:
                    name = "3";
                    break;

                case FaceValue.Four:
                    name = "4";
                    break;

                case FaceValue.Five:
                    name = "5";
                    break;

                case FaceValue.Six:
                    name = "6";
                    break;

                case FaceValue.Seven:
                    name = "7";
                    break;

                case FaceValue.Eight:
                    name = "8";
                    break;

                case FaceValue.Nine:
                    name = "9";
                    break;

                case FaceValue.Ten:
                    name = "10";
                    break;

                case FaceValue.Jack:
                    name = "Jack";
                    break;

                case FaceValue.Queen:
                    name = "Queen";
                    break;

                case FaceValue.King:
                    name = "King";
                    break;
            }

            return name;
        }

        public static string GetFaceNameShort(FaceValue face)
        {
            // Same mapping as GetFaceName, but Ace and the picture cards shorten to one letter
            // while Ten stays "10".
            string name = "";

            switch (face)
            {
                case FaceValue.Ace:
                    name = "A";
                    break;

                case FaceValue.Two:
                    name = "2";
                    break;

                case FaceValue.Three:
                    name = "3";
                    break;

                case FaceValue.Four:
                    name = "4";
                    break;

                case FaceValue.Five:
                    name = "5";
                    break;

                case FaceValue.Six:
                    name = "6";
                    break;

                case FaceValue.Seven:
                    name = "7";
                    break;

                case FaceValue.Eight:
                    name = "8";
                    break;

                case FaceValue.Nine:
                    name = "9";
                    break;

                case FaceValue.Ten:
                    name = "10";
                    break;

                case FaceValue.Jack:
                    name = "J";
                    break;

                case FaceValue.Queen:
                    name = "Q";
                    break;

                case FaceValue.King:
                    name = "K";
                    break;
            }


            return name;
        }

        public int NumericValue()
        {
            // Ace always counts 1 here, and an unknown face gives 0. Scoring subtracts this value
            // from a hand total to check that the hand was not over 21 before its last card.
            int v = 0;

            switch (Face)
            {
                case FaceValue.Ace:
                    v = 1;
                    break;

                case FaceValue.Two:
                    v = 2;
                    break;

                case FaceValue.Three:
                    v = 3;
                    break;


                case FaceValue.Four:
                    v = 4;
                    break;


                case FaceValue.Five:
                    v = 5;
                    break;

                case FaceValue.Six:
                    v = 6;
                    break;

                case FaceValue.Seven:
                    v = 7;
                    break;

                case FaceValue.Eight:
                    v = 8;
                    break;

                case FaceValue.Nine:
                    v = 9;
                    break;

                // Ten and the picture cards all count 10. Scoring's split check compares Face
                // instead, so a Ten and a King are not a pair even though both count 10.
                case FaceValue.Ten:
                    v = 10;
                    break;

                case FaceValue.Jack:
                    v = 10;
                    break;

                case FaceValue.Queen:
                    v = 10;
                    break;

                case FaceValue.King:
                    v = 10;
                    break;
            }

            return v;
        }

        // Override parent implementation
        public override string ToString()
        {
            // Produces text such as "Ace of Spades" or "10 of Hearts". An out-of-range suit or
            // face leaves that part empty.
            return GetFaceName(Face) + " of " + GetSuitName(Suit);
        }


        //////////////////////////////////////////////////////////////////////
        // Serializable member variables
        [System.Runtime.Serialization.DataMemberAttribute]
        public SuitValue Suit { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute]
        public FaceValue Face { get; set; }


        /// <summary>
        /// Takes the suit first and the face second, the reverse of the order ToString prints them.
        /// </summary>
        public Card(SuitValue _suit, FaceValue _face)
        {
            Suit = _suit;
            Face = _face;
        }
        
        static Card()
        {
            // Added in enum order, so Suits[i] equals (SuitValue)i for each index 0..3.
            List<SuitValue> suits = new List<SuitValue>();
            suits.Add(SuitValue.Spades);
            suits.Add(SuitValue.Hearts);
            suits.Add(SuitValue.Clubs);
            suits.Add(SuitValue.Diamonds);
            Suits = suits;

            // Also in enum order, so FaceValues[i] equals (FaceValue)i. Four suits times 13 faces
            // gives the 52 cards that Scoring's card-index bounds assume.
            List<FaceValue> faces = new List<FaceValue>();
            faces.Add(FaceValue.Ace);
            faces.Add(FaceValue.Two);
            faces.Add(FaceValue.Three);
            faces.Add(FaceValue.Four);
            faces.Add(FaceValue.Five);
            faces.Add(FaceValue.Six);
            faces.Add(FaceValue.Seven);
            faces.Add(FaceValue.Eight);
            faces.Add(FaceValue.Nine);
            faces.Add(FaceValue.Ten);
            faces.Add(FaceValue.Jack);
            faces.Add(FaceValue.Queen);
            faces.Add(FaceValue.King);
            FaceValues = faces;
        }
    }
}
