/*
 * Displays one playing card using a shared table of 52 bitmaps that StaticInitialize fills once;
 * it must run before SetCard is called. ClearCard hides the control rather than removing its
 * image.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakPhone
{
    public partial class CardView : UserControl
    {
        public CardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Indexed as suit * 13 + face, so suit 2 with face 5 lands at slot 31.
        /// </summary>
        private static BitmapImage[] Bitmaps = new BitmapImage[52]; 

        public static void StaticInitialize()
        {
            for (int suitIdx = 0; suitIdx < 4; ++suitIdx)
            {
                var suit = ((Card.SuitValue)suitIdx).ToString();
                for (int faceIdx = 0; faceIdx < 13; ++faceIdx)
                {
                    var face = ((Card.FaceValue)faceIdx).ToString();
                    var uri = new System.Uri("/BlackjackStreakClient;component/Content/CardImages/" + face + "-" + suit + ".png", System.UriKind.Relative);
                    Bitmaps[suitIdx * 13 + faceIdx] = new BitmapImage(uri);
                    // BackgroundCreation decodes the image off the UI thread, so a card may not
                    // appear at the very moment it is first shown.
                    Bitmaps[suitIdx * 13 + faceIdx].CreateOptions = BitmapCreateOptions.BackgroundCreation;
                }
            }
        }

        public void ClearCard()
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void SetCard(Card card)
        {
            this.Visibility = System.Windows.Visibility.Visible;
            // Suit is expected in 0-3 and Face in 0-12, matching the ranges StaticInitialize
            // filled.
            int suitIdx = (int)card.Suit;
            int faceIdx = (int)card.Face;
            CardImage.Source = Bitmaps[suitIdx * 13 + faceIdx];
        }
    }
}
