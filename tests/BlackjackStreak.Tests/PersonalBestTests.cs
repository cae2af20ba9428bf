/*
 * Checks the local high-score list that GlobalStateController.AddHighScore keeps through
 * LocalHighScoreStore. The tests cover the best-first order, the entry of the last round held on
 * the local player, the file written to isolated storage with its limit of ten entries, and that a
 * file of another format Version reads as empty. Round builds a score context in which only the
 * score varies.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using BlackjackStreakClient;
using BlackjackStreakClient.Platform;
using BlackjackStreakGame.Datatypes;
using Xunit;

namespace BlackjackStreak.Tests
{
    public class PersonalBestTests
    {
        /// <summary>
        /// TotalHandsPlayed and Longest16PlusStreak are fixed, so the test can check them on every
        /// written entry.
        /// </summary>
        private static RoundScoreContext Round(int score)
        {
            RoundScoreContext ctx = new RoundScoreContext();
            ctx.Score.RoundScore = score;
            ctx.Score.TotalHandsPlayed = 3;
            ctx.Score.Longest16PlusStreak = 2;
            return ctx;
        }

        [Fact]
        public void RoundScoresAreKeptBestFirstWrittenAndReadBack()
        {
            // the store's file cleared first: an empty list of the current format
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter w = new StreamWriter(iso.CreateFile("LocalHighScore.xml")))
            {
                // The empty version 4 list is written before ReadHighScores loads it, so the store
                // starts empty whatever earlier runs left behind.
                w.Write("<Scores Version=\"4\" />");
            }
            LocalHighScoreStore.ReadHighScores();

            GlobalStateController.CreateNewGame(GlobalState.GameTypeEnum.OnlineScores);
            GlobalStateController.AddHighScore(Round(50));
            GlobalStateController.AddHighScore(Round(200));
            GlobalStateController.AddHighScore(Round(100));

            Assert.Equal(new[] { 200, 100, 50 }, LocalHighScoreStore.HighScores.Select(e => e.Score));
            // LastHighScore is the entry of the last round added (100), not the best one (200).
            Assert.Equal(100, GlobalState.GameModel.LocalPlayer.LastHighScore.Score);

            ObservableCollection<OfflineHighScoreListEntry> written = Written();
            Assert.Equal(new[] { 200, 100, 50 }, written.Select(e => e.Score));
            Assert.All(written, e => Assert.Equal(3, e.TotalHandsPlayed));

            // ten are kept: a score that ranks tenth is written, one that ranks eleventh is not
            foreach (int score in new[] { 300, 400, 500, 600, 700, 800, 10, 5 })
                GlobalStateController.AddHighScore(Round(score));
            // Eleven scores have been added in all. The 10 ranks tenth and is kept, and the 5
            // ranks eleventh and is dropped.
            Assert.Equal(new[] { 800, 700, 600, 500, 400, 300, 200, 100, 50, 10 }, Written().Select(e => e.Score));
        }

        private static ObservableCollection<OfflineHighScoreListEntry> Written()
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream s = iso.OpenFile("LocalHighScore.xml", FileMode.Open))
            {
                // Read as version 4, the same format the test wrote and expects.
                return XMLSerialize.XMLStreamToObservableListVersioned<OfflineHighScoreListEntry>(4, s);
            }
        }

        [Fact]
        public void AScoreFileOfAnotherFormatVersionReadsAsEmpty()
        {
            string older = "<Scores Version=\"3\"><OfflineHighScoreListEntry><Score>10</Score></OfflineHighScoreListEntry></Scores>";
            using (MemoryStream s = new MemoryStream(Encoding.UTF8.GetBytes(older)))
            {
                // The same version 3 document gives nothing when read as version 4 and its one
                // entry when read as version 3, so only the version mismatch empties the result.
                Assert.Empty(XMLSerialize.XMLStreamToObservableListVersioned<OfflineHighScoreListEntry>(4, s));
                Assert.Single(XMLSerialize.XMLStreamToObservableListVersioned<OfflineHighScoreListEntry>(3, s));
            }
        }
    }
}
