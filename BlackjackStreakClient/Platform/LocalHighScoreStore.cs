/*
 * Keeps an offline high score table in a static list, which is loaded from and saved to an XML
 * file in the application's isolated storage. ReadHighScores replaces the list with the file's
 * contents. AddHighScore inserts an entry in descending score order and rewrites the file whenever
 * the entry ranks within the cap. HighScores returns a copy that also holds the most recent score,
 * even when that score did not rank. All state is static, so every caller shares one table.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using System.IO;
using System.Collections.ObjectModel;
using BlackjackStreakGame.Datatypes;
using System.Xml.Linq;
using System.Xml;

namespace BlackjackStreakClient.Platform
{
    /// <summary>
    /// Implements storage of local high scores in an XML file in isolated storage.
    /// </summary>
    public class LocalHighScoreStore
    {
        /// <summary>
        /// Shortcut to high scores for consumers
        /// </summary>
        public static ObservableCollection<OfflineHighScoreListEntry> HighScores
        {
            get
            {
                // Copies the stored list, so callers can change the result without altering the
                // table that gets written.
                ObservableCollection<OfflineHighScoreListEntry> result = 
                    new ObservableCollection<OfflineHighScoreListEntry>(_HighScores);

                // Appends the latest score at the end when it is not already in the table, so the
                // last submitted score is still shown.
                if (LocalHighScoreStore.MostRecentScore != null &&
                    !result.Contains(LocalHighScoreStore.MostRecentScore))
                    result.Add(LocalHighScoreStore.MostRecentScore);

                return result;
            }
        }

        private static readonly string FILENAME = "LocalHighScore.xml";
        /// <summary>
        /// Written into the file's Version attribute. A file whose version differs is read back as
        /// an empty list.
        /// </summary>
        private static readonly int HIGHSCOREFORMATVERSION = 4;
        /// <summary>
        /// Caps the saved table at ten entries.
        /// </summary>
        private static readonly int MAXWRITEHIGHSCORES = 10;
        private static ObservableCollection<OfflineHighScoreListEntry> _HighScores = new ObservableCollection<OfflineHighScoreListEntry>();
        /// <summary>
        /// Set by AddHighScore but never written to the file, so it lasts only while the app runs.
        /// </summary>
        private static OfflineHighScoreListEntry MostRecentScore = null;

        /// <summary>
        /// Retrieves the high scores list from isolated storage
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<OfflineHighScoreListEntry> ReadHighScores()
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (iso.FileExists(LocalHighScoreStore.FILENAME))
                {
                    using (IsolatedStorageFileStream stream = iso.OpenFile(LocalHighScoreStore.FILENAME, FileMode.Open))
                    {
                        // Load file as XML
                        if (stream != null)
                        {
                            // A mismatched version yields an empty list, so an older file is
                            // dropped here and replaced at the next qualifying AddHighScore.
                            _HighScores = XMLSerialize.XMLStreamToObservableListVersioned<OfflineHighScoreListEntry>(LocalHighScoreStore.HIGHSCOREFORMATVERSION, stream); 
                        }
                    }
                }
            }

            // Keeps the list non-null for the later Count and Insert calls.
            if (_HighScores == null)
                _HighScores = new ObservableCollection<OfflineHighScoreListEntry>();

            // Returns the same copy HighScores builds, which includes the most recent score.
            return LocalHighScoreStore.HighScores;
        }

        /// <summary>
        /// Writes high score table to isolated storage.
        /// </summary>
        private static void WriteHighScores()
        {
            // CreateFile replaces any existing file, so the whole table is rewritten each time.
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = iso.CreateFile(LocalHighScoreStore.FILENAME))
            {
                if (stream != null)
                {
                    XElement scores = XMLSerialize.ObservableListToXMLVersioned<OfflineHighScoreListEntry>(LocalHighScoreStore.HIGHSCOREFORMATVERSION, _HighScores);
                    XmlWriter writer = XmlWriter.Create(stream);
                    scores.WriteTo(writer);
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Adds a high score to the leaderboard
        /// </summary>
        /// <param name="newEntry"></param>
        public static int AddHighScore(OfflineHighScoreListEntry newEntry)
        {
            // Recorded before ranking, so HighScores shows it even when it misses the table.
            LocalHighScoreStore.MostRecentScore = newEntry;

            // Counts the entries scoring at least the new score, so ties go after existing
            // entries; for example, stored scores 50, 30, 30 with a new 30 give position 3.
            int position = 0;
            for (int i = 0; i < _HighScores.Count; i++)
            {
                if (_HighScores[i].Score < newEntry.Score)
                    break;
                position++;
            }

            // With ten entries stored, a position of 10 means no insertion and no write.
            if (position < LocalHighScoreStore.MAXWRITEHIGHSCORES)
            {
                // Insert new high score 
                _HighScores.Insert(position, newEntry);
                // Drops the lowest entry to stay at the cap of ten.
                if (_HighScores.Count > LocalHighScoreStore.MAXWRITEHIGHSCORES)
                    _HighScores.RemoveAt(_HighScores.Count - 1);

                LocalHighScoreStore.WriteHighScores();
            }
            
            // Returns the zero-based rank the entry took, or would have taken if it had ranked.
            return position;
        }

    }

}
