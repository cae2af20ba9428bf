// The phone's part for the game screen, as a console program: signs in, starts an online game and plays it
// through the client's own classes (GlobalStateController, GameSessionController, OnlineDealer), as
// App, MainPage, OnlineGamePage and GameSessionViewControl do on the phone.
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Threading;

using BlackjackStreakClient;
using BlackjackStreakClient.Authentication;
using BlackjackStreakClient.Platform;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Common;
using BlackjackStreakGame.Datatypes;

namespace OnlineGame
{
    /// <summary>
    /// Plays a signed-in online game from the console. Sign-in and service callbacks lead from Main
    /// through SignedIn to Ready. After that, a reader thread posts each typed line to Command, and
    /// UiThread calls Tick between posted callbacks.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The phone app's version, as BuildInfo.BuildVersion reads it.
        /// </summary>
        public static readonly Version ClientVersion = new Version(1, 4, 0, 0);

        /// <summary>
        /// ended is the stop condition that ui.Run checks, and exitCode stays 0 unless End sets it
        /// to 1.
        /// </summary>
        private static UiThread ui;
        private static bool ended;
        private static int exitCode;

        /// <summary>
        /// These hold what Show last printed, so that Show(false) can skip output while the phase,
        /// the current Hand object and its card count are all unchanged.
        /// </summary>
        private static GameSession.GamePhaseValue shownPhase;
        private static Hand shownHand;
        private static int shownCardCount;

        public static int Main(string[] args)
        {
            // A wrong argument count returns 2, which differs from the 1 that End reports for
            // failures after start-up.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: OnlineGame <service address> <nickname>");
                return 2;
            }
            string baseURI = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            string nickname = args[1];

            ui = new UiThread(TimeSpan.FromMilliseconds(200));
            // The context is installed before BrowserSignIn.Start runs, so anything that reads
            // SynchronizationContext.Current during that call finds ui instead of no context.
            SynchronizationContext.SetSynchronizationContext(ui);
            NetworkTimeClient.NetworkTimeURI = new Uri(baseURI);

            RequestSecurityTokenResponseStore store = new RequestSecurityTokenResponseStore();
            BrowserSignIn.Start(baseURI, nickname, store, delegate(Exception error)
            {
                if (error != null)
                    End("Failed to sign in: " + error.Message);
                else
                    SignedIn(store, baseURI, nickname);
            });

            // This blocks with no time limit until ended is set. When nothing is queued, Tick runs
            // about every 200 ms, and the value Run returns is not used.
            ui.Run(Tick, () => ended, Timeout.InfiniteTimeSpan);
            return exitCode;
        }

        private static void SignedIn(RequestSecurityTokenResponseStore store, string baseURI, string nickname)
        {
            GlobalStateController.Initialize(store, baseURI, ClientVersion);
            // Location is set up only when the position variable is present in the environment.
            if (Environment.GetEnvironmentVariable(GeoCoordinateWatcher.PositionVariable) != null)
                Location.StaticInitialize();

            MeEndpoint me = new MeEndpoint();
            me.Error += (status, error) => End("Failed to connect to the Blackjack Streak service: " + error.Message);
            me.RequestComplete += delegate(MeRequestInfo info, object context)
            {
                // A null answer is dropped without calling End or Ready, so the loop keeps running
                // and Tick has no controller to drive.
                if (info == null) return;
                GlobalState.OnlinePlayerInfo = info;
                // If the account already has a nickname, that nickname is used and the one given
                // on the command line is ignored.
                if (!string.IsNullOrEmpty(info.Nickname))
                {
                    Ready();
                    return;
                }
                UpdatePlayerAccountInfo setNickname = new UpdatePlayerAccountInfo();
                setNickname.Error += (status, error) => End("The nickname " + nickname + " is not available: " + error.Message);
                // info is the object just stored in GlobalState.OnlinePlayerInfo, so copying the
                // accepted nickname into it lets Ready print the name the service confirmed.
                setNickname.RequestComplete += delegate(PlayerAccountInfo account, object c)
                {
                    if (account == null) return;
                    info.Nickname = account.Nickname;
                    Ready();
                };
                setNickname.Start(null, nickname);
            };
            me.Start(null);
        }

        private static void Ready()
        {
            // The reader thread starts only after this call, so no Command can be posted before
            // the game is created here.
            GlobalStateController.CreateNewGame(GlobalState.GameTypeEnum.OnlineScores);
            Console.WriteLine("Signed in as " + GlobalState.OnlinePlayerInfo.Nickname + ".");
            PrintPersonalBest();
            Show(true);

            // line is declared outside the loop, so each iteration copies it into typed to give
            // each posted closure its own line. At end of input, ended is set through the queue,
            // which leaves exitCode 0 unless End has already set it.
            Thread reader = new Thread(delegate()
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string typed = line;
                    ui.Post(delegate { Command(typed); }, null);
                }
                ui.Post(delegate { ended = true; }, null);
            });
            // As a background thread, a reader still blocked in ReadLine does not keep the process
            // alive after Main returns.
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Nothing stops at once: Run sees ended only when it next checks done(), after the current
        /// callback or tick returns.
        /// </summary>
        private static void End(string message)
        {
            Console.WriteLine(message);
            exitCode = 1;
            ended = true;
        }

        private static void Tick()
        {
            // Until a game exists, each tick does nothing.
            if (GlobalState.Controller == null) return;
            GlobalState.Controller.Tick();
            // The error is checked right after the controller's tick, and Show is skipped once the
            // connection is reported lost.
            if (GlobalState.GameModel.Error != null)
            {
                End("Your connection to the server has been lost: " + GlobalState.GameModel.Error.e.Message);
                return;
            }
            Show(false);
        }

        /// <summary>
        /// Makes the call of the button that the line names, where the game screen enables that button.
        /// </summary>
        private static void Command(string line)
        {
            GameSession model = GlobalState.GameModel;
            GameSessionController controller = GlobalState.Controller;
            bool playing = model.GamePhase == GameSession.GamePhaseValue.PlayingHand;
            // Dealing needs the HandOver phase and a double-down-bust cooldown that has passed.
            // This check uses DateTime.UtcNow, whereas Show uses GlobalState.Time.UtcNow.
            bool dealing = model.GamePhase == GameSession.GamePhaseValue.HandOver && model.DoubleDownBustCooldownTime < DateTime.UtcNow;
            // Trimming and lowercasing make " HIT " match "hit". "deal ride" matches only with a
            // single space between the words.
            switch (line.Trim().ToLowerInvariant())
            {
                case "play": Press(model.GamePhase == GameSession.GamePhaseValue.PlayFirstGameConfirm, controller.StartGame); break;
                case "deal": Press(dealing, () => controller.NewHand(false)); break;
                case "deal ride": Press(dealing, () => controller.NewHand(true)); break;
                case "hit": Press(playing && model.HitAvailable, controller.Hit); break;
                case "stand": Press(playing, controller.Stand); break;
                case "double": Press(playing && model.DoubleDownAvailable, controller.DoubleDown); break;
                case "split": Press(playing && model.SplitAvailable, controller.Split); break;
                default: Console.WriteLine("I don't know \"" + line + "\": play, deal, deal ride, hit, stand, double, split."); break;
            }
        }

        /// <summary>
        /// A disabled button prints a notice and makes no call. An enabled one makes the call and
        /// then prints the screen even if nothing in it has changed.
        /// </summary>
        private static void Press(bool enabled, Action call)
        {
            if (!enabled)
            {
                Console.WriteLine("That button is not enabled now.");
                return;
            }
            call();
            Show(true);
        }

        /// <summary>
        /// Prints what the game screen shows, when the phase, the hand or its cards have changed.
        /// </summary>
        private static void Show(bool always)
        {
            GameSession model = GlobalState.GameModel;
            LocalPlayer player = model.LocalPlayer;
            Hand hand = player.CurrentHand;
            // When there is no current hand, the card count is 0.
            int cardCount = hand == null ? 0 : hand.Cards.Count;
            // After a hit, the same Hand grows from 2 to 3 cards, so the screen prints even though
            // the phase and the hand object are unchanged.
            if (!always && model.GamePhase == shownPhase && hand == shownHand && cardCount == shownCardCount) return;
            // This is computed before shownPhase is overwritten, and the WaitingForNextGame case
            // relies on it.
            bool phaseChanged = model.GamePhase != shownPhase;
            shownPhase = model.GamePhase;
            shownHand = hand;
            shownCardCount = cardCount;

            TimeSpan left = model.RoundEnd - GlobalState.Time.UtcNow;
            Console.WriteLine();
            // Only the Minutes and Seconds parts are shown, so 63 seconds left prints "1:03 left".
            // Nothing is printed once the round end has passed.
            Console.WriteLine("[" + model.GamePhase + "]" + (left > TimeSpan.Zero ? "  " + left.Minutes + ":" + left.Seconds.ToString("d2") + " left" : ""));
            switch (model.GamePhase)
            {
                case GameSession.GamePhaseValue.PlayFirstGameConfirm:
                    Console.WriteLine("Type play.");
                    break;
                case GameSession.GamePhaseValue.PlayingHand:
                case GameSession.GamePhaseValue.HandOver:
                    foreach (Hand h in player.Hands)
                        Console.WriteLine((h == hand ? "  hand       " : "  split hand ") + string.Join(", ", h.Cards) + "  (" + h.CalculateStandardBlackjackTotal() + ")");
                    foreach (ActionDescription action in player.HandActions)
                        Console.WriteLine("    " + action.ActionText + "  " + action.ResultScore);
                    Console.WriteLine("  round score " + player.ScoreCtx.Score.RoundScore + ", streak " + player.ScoreCtx.Over16Streak);
                    // The prompt lists the same checks Command applies, except that the HandOver
                    // line is shown whether or not the cooldown has passed.
                    Console.WriteLine(model.GamePhase == GameSession.GamePhaseValue.HandOver ? "deal, deal ride"
                        : "stand" + (model.HitAvailable ? ", hit" : "") + (model.DoubleDownAvailable ? ", double" : "") + (model.SplitAvailable ? ", split" : ""));
                    break;
                case GameSession.GamePhaseValue.WaitingForNextGame:
                    // The score lists print only on the tick that enters this phase, so a later
                    // Show(true) in this phase prints just the header.
                    if (!phaseChanged) break;
                    PrintScores("TOP SCORES LAST ROUND", GlobalState.OnlineHighScores);
                    PrintScores("TOP SCORES TODAY", GlobalState.OnlineTopScores.Top5Today);
                    PrintScores("TOP SCORES THIS WEEK", GlobalState.OnlineTopScores.Top5ThisWeek);
                    PrintScores("TOP SCORES OF ALL TIME", GlobalState.OnlineTopScores.Top10AllTime);
                    Console.WriteLine("BEST SCORE AVERAGES");
                    foreach (AggregateScoreListEntry a in GlobalState.OnlineTopScores.Top10MeanScoreAllTime)
                        Console.WriteLine("  " + a.Nickname + "  " + a.MeanScore + " over " + a.TotalGamesPlayed + " rounds, longest streak " + a.Longest16PlusStreak);
                    PrintPersonalBest();
                    break;
            }
        }

        private static void PrintScores(string title, List<OnlineHighScoreListEntry> scores)
        {
            Console.WriteLine(title);
            // Entries are numbered from 1 in list order, so an empty list prints only its title.
            for (int i = 0; i < scores.Count; i++)
                Console.WriteLine("  " + (i + 1) + ". " + scores[i].Nickname + "  " + scores[i].Score + "  " + scores[i].Location);
        }

        private static void PrintPersonalBest()
        {
            Console.WriteLine("PERSONAL BEST");
            // ToList takes a snapshot of the stored high scores before they are indexed.
            List<OfflineHighScoreListEntry> scores = LocalHighScoreStore.HighScores.ToList();
            for (int i = 0; i < scores.Count; i++)
                Console.WriteLine("  " + (i + 1) + ". " + scores[i].Score + "  streak " + scores[i].Longest16PlusStreak + "  " + scores[i].Date.ToString("g"));
        }
    }
}
