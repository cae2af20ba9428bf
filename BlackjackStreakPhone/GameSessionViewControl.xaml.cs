/*
 * Drives the blackjack game screen by reading a GameSession model and switching XAML elements,
 * texts and storyboards to match its GamePhase. UpdateView is the single full refresh: it runs the
 * hands, menus, time, score, high-score and animation updates in a fixed order, and later steps
 * override visibility set by earlier ones. A 200 ms DispatcherTimer, started by the start button,
 * advances the controller and does a full refresh only when the phase, the current hand, its card
 * count or the chosen stats view changes, otherwise refreshing just the clock and cooldown. Button
 * handlers call the controller and then refresh at once instead of waiting for the next tick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using BlackjackStreakClient;
using BlackjackStreakGame.Datatypes;

using System.Collections.Generic;
using BlackjackStreakClient.Platform;

namespace BlackjackStreakPhone
{
   public partial class GameSessionViewControl : UserControl
  {

     /// <summary>
     /// Chooses which online score list UpdateHighScores shows while waiting for the next round;
     /// the toggle handlers only set it and the timer notices the change.
     /// </summary>
     public enum StatsView {LastGame, Recent, AllTimeTop, Average};

      public GameSessionViewControl()
       {
            // The timer is created here but only started by StartButton_Click, so no ticks run
            // before the first game starts.
            updateTimer = new DispatcherTimer();
            updateTimer.Interval = TimeSpan.FromMilliseconds(200);
            updateTimer.Tick += updateTimer_Tick;
            InitializeComponent();
        }


        private List<Grid> GameMenus = new List<Grid>();

        /// <summary>
        /// Shows the round clock, or the countdown to the next round while waiting, and starts the
        /// times-up and running-out storyboards on the right transitions.
        /// </summary>
        public void UpdateTimeView(GameSession model) {            
            TimeGrid.Visibility = Visibility.Visible;
            NextRoundCountdownText.Visibility = Visibility.Collapsed;
            NextRoundTextBlock.Visibility = Visibility.Collapsed;        

            // Remaining time uses GlobalState.Time, while the double-down cooldown in UpdateMenus
            // and the tick use DateTime.UtcNow.
            DateTime now = GlobalState.Time.UtcNow;
            TimeSpan t = model.RoundEnd - now;

            // Clamps a passed round end to zero and plays TimesUpStoryboard once per expiry:
            // timeExpired starts true, so the storyboard plays only after an update has first seen
            // time left.
            if (model.RoundEnd <= now)
            {
                t = TimeSpan.Zero;                

                if (!timeExpired) 
                {
                    timeExpired = true;
                    TimesUpStoryboard.Begin();
                }
            
            } else {
                timeExpired = false; 
            }
            
            // Only the Minutes and Seconds components are shown, e.g. 65 seconds left gives "1 :
            // 05".
            TimeText.Text = t.Minutes.ToString("d1") + " : " + t.Seconds.ToString("d2");

            if (model.GamePhase == GameSession.GamePhaseValue.PlayFirstGameConfirm ||
                model.GamePhase == GameSession.GamePhaseValue.ViewingOfflineLastHand ||
                model.GamePhase == GameSession.GamePhaseValue.WaitingForNextGame ||
                model.GamePhase == GameSession.GamePhaseValue.ViewingOfflineHighScores
                )
            {
                TimeGrid.Visibility = Visibility.Collapsed;               
            }


            // While waiting, the countdown targets RoundEnd plus TimeBetweenRounds and the clock
            // storyboards are stopped so they do not keep running over the pause.
            if (model.GamePhase == GameSession.GamePhaseValue.WaitingForNextGame)
            {
                NextRoundCountdownText.Visibility = Visibility.Visible;
                NextRoundTextBlock.Visibility = Visibility.Visible;
                TimesUpStoryboard.Stop();
                TimeRunningOut.Stop();

                t = model.RoundEnd + Constants.Values.TimeBetweenRounds - now;
                if (model.RoundEnd + Constants.Values.TimeBetweenRounds <= now) {
                    t = TimeSpan.Zero;                    
                }

                // TotalSeconds is rounded by "N0", so 4.6 seconds left shows "5", and a passed
                // target shows "0".
                NextRoundCountdownText.Text = t.TotalSeconds.ToString("N0");

            } else if (model.GamePhase == GameSession.GamePhaseValue.PlayingHand &&
                t <= TimeSpan.FromSeconds(6) &&
                TimeRunningOut.GetCurrentState() != ClockState.Active)
            {
                // Begin then Seek aligns the running-out animation with the clock as though it had
                // started at six seconds: with 4 s left it jumps 2 s in. The ClockState check
                // stops every tick from restarting it.
                TimeRunningOut.Begin();
                TimeRunningOut.Seek(TimeSpan.FromSeconds(6) - t);
            }
        }

        /// <summary>
        /// Shows the round score while a hand is pending, playing or over. Because it runs after
        /// UpdateHandsView, its final say on ActionDescriptionList leaves the action list visible
        /// only when not actively playing a hand.
        /// </summary>
        private void UpdateScoreElements(GameSession model)
        {
            RoundScoreTitle.Visibility = Visibility.Collapsed;
            ScoreTotalText.Visibility = Visibility.Collapsed;            
            ActionDescriptionList.Visibility = Visibility.Collapsed;

            // An indeterminate toggle counts as unchecked.
            bool letItRide = LetItRideToggle.IsChecked ?? false;

            if (model.GamePhase == GameSession.GamePhaseValue.PlayingHand ||
                model.GamePhase == GameSession.GamePhaseValue.PendingGameStart ||
                model.GamePhase == GameSession.GamePhaseValue.HandOver)
            {
                //update score
                RoundScoreTitle.Visibility = Visibility.Visible;
                ScoreTotalText.Visibility = Visibility.Visible;                
                LetItRideStreakText.Visibility = Visibility.Collapsed;


                // With let-it-ride on, the round score is shown as a pending "+ N" and the total
                // as zero, matching what LetItRideToggle_Checked writes.
                if (letItRide)
                {
                    // show in place of total or streak
                    LetItRideStreakText.Visibility = Visibility.Visible;
                    LetItRideStreakText.Text = "+ " + GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.RoundScore;
                    ScoreTotalText.Text = "0 POINTS";
                    
                }
                else {
                    ScoreTotalText.Text = GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.RoundScore + " POINTS";                    
                }


                //show history of the hand when not in game
                if (model.GamePhase != GameSession.GamePhaseValue.PlayingHand)
                {
                    ActionDescriptionList.Visibility = Visibility.Visible;
                    ActionDescriptionList.ItemsSource = GlobalState.GameModel.LocalPlayer.HandActions;

                    // Only longer histories need scrolling; UpdateLayout first lets the list build
                    // its items so ScrollIntoView can reach the last action, and any exception
                    // from scrolling is ignored so the rest of the refresh still runs.
                    if (GlobalState.GameModel.LocalPlayer.HandActions.Count > 4)
                    {
                        ActionDescriptionList.UpdateLayout();
                        try {
                          ActionDescriptionList.ScrollIntoView(GlobalState.GameModel.LocalPlayer.HandActions[GlobalState.GameModel.LocalPlayer.HandActions.Count - 1]);
                        } catch (Exception) {
                        }
                    }
                }
                                
            }
        }

        /// <summary>
        /// Hides every registered menu grid and then shows the one matching the phase, setting
        /// which gameplay buttons are enabled. GameMenus is only filled in GameHand_Loaded, so
        /// before that nothing is hidden here.
        /// </summary>
        private void UpdateMenus(GameSession model) {
            ProgressBar.Visibility = Visibility.Collapsed;
            //hide all
            for (int i=0; i < GameMenus.Count; i++)
                GameMenus[i].Visibility = Visibility.Collapsed;       
         
            // start menu
            if (model.GamePhase == GameSession.GamePhaseValue.PlayFirstGameConfirm)
            {
              GameStartButtons.Visibility = Visibility.Visible;
            }

            //Offline last hand
            if (model.GamePhase == GameSession.GamePhaseValue.ViewingOfflineLastHand) {
                // Entering the offline last-hand view resets the stats choice; setting
                // lastStatsView too keeps the timer from reading this as a user toggle.
                CurrentStatsView = StatsView.LastGame;
                lastStatsView = CurrentStatsView;
            }

            //Pause or high scores
            if (model.GamePhase == GameSession.GamePhaseValue.WaitingForNextGame ||
                model.GamePhase == GameSession.GamePhaseValue.ViewingOfflineHighScores)
            {
                // Offline-only play has no online lists to toggle, so the start buttons are
                // offered instead.
                if (GlobalState.GameType == GlobalState.GameTypeEnum.OfflineScoresOnly)
                {
                    // offline there is only play again
                    GameStartButtons.Visibility = Visibility.Visible;
                }
                else {
                    StatsToggleButtons.Visibility = Visibility.Visible;
                }
            }


            // Countdown before the hand
            if (model.GamePhase == GameSession.GamePhaseValue.PendingGameStart) {
              // During the countdown the gameplay buttons are visible but all disabled so no
              // action can be sent before the hand starts.
              ProgressBar.Visibility = Visibility.Visible;
              GameplayButtons.Visibility = Visibility.Visible;              
              HitButton.IsEnabled = false;                                          
              StandButton.IsEnabled = false;
              DoubleDownButton.IsEnabled = false;
              SplitButton.IsEnabled = false;
              HitBonusText.Text = "";
            }

            if (model.GamePhase == GameSession.GamePhaseValue.PlayingHand)
            {
                GameplayButtons.Visibility = Visibility.Visible;
                // Stand is always allowed during a hand; the other actions follow the model's
                // availability flags.
                StandButton.IsEnabled = true;
                HitButton.IsEnabled = model.HitAvailable;
                DoubleDownButton.IsEnabled = model.DoubleDownAvailable;
                SplitButton.IsEnabled = model.SplitAvailable;

                if (model.HitAvailable)
                {
                    HitBonusText.Visibility = Visibility.Visible;
                    // Shows the bonus for taking one more card, computed for the card count after
                    // the hit; the "#,#" format turns 1500 into "1,500" and prints nothing for 0.
                    HitBonusText.Text = "+ " + Hand.HitBonus(model.LocalPlayer.CurrentHand.Cards.Count+1).ToString("#,#");
                }
                else {
                    HitBonusText.Visibility = Visibility.Collapsed;                
                }
            }

            // only enable deal button in PostingScore if no cooldown is active
            if (model.GamePhase == GameSession.GamePhaseValue.HandOver)
            {
                DealButtons.Visibility = Visibility.Visible;

                // When the cooldown has passed, Deal and the let-it-ride toggle are enabled;
                // otherwise Deal is disabled and its label counts down, e.g. 3.4 s left gives
                // "BUST ON DOUBLE DOWN: 3". The toggle is not changed in the cooldown branch.
                DateTime now = DateTime.UtcNow;
                if (model.DoubleDownBustCooldownTime < now) {
                    DealButton.Content = "DEAL";
                    DealButton.IsEnabled = true;
                    LetItRideToggle.IsEnabled = true;
                }
                else {
                    TimeSpan cooldown = model.DoubleDownBustCooldownTime - now;
                    DealButton.IsEnabled = false;
                    DealButton.Content = "BUST ON DOUBLE DOWN: " + cooldown.TotalSeconds.ToString("N0");
                }                
            }
        }

        /// <summary>
        /// True until UpdateTimeView sees time remaining, so the times-up storyboard waits for a
        /// real transition to expiry.
        /// </summary>
        private bool timeExpired = true;

        /// <summary>
        /// Puts the current hand in GameHand and the player's other hands in SplitHand1 to
        /// SplitHand3, in list order, and shows the streak panel. For hands [A, B, C] with B
        /// current, GameHand shows B, SplitHand1 A and SplitHand2 C.
        /// </summary>
        private void UpdateHandsView(GameSession model) {
            GameHand.Visibility = Visibility.Collapsed;            
            SplitHand1.Visibility = Visibility.Collapsed;
            SplitHand2.Visibility = Visibility.Collapsed;
            SplitHand3.Visibility = Visibility.Collapsed;
            ActionDescriptionList.Visibility = Visibility.Collapsed;
            StreakView.Visibility = Visibility.Collapsed;

            // game hand
            if (model.GamePhase == GameSession.GamePhaseValue.HandOver ||
                model.GamePhase == GameSession.GamePhaseValue.PlayingHand)
            {
                GameHand.Visibility = Visibility.Visible;
                ActionDescriptionList.Visibility = Visibility.Visible;


                // index counts only non-current hands, so the split slots fill without gaps; hands
                // past the third non-current one have no slot.
                int index = 0;
                for (int i = 0; i < model.LocalPlayer.Hands.Count; i++)
                {
                    if (model.LocalPlayer.CurrentHand == model.LocalPlayer.Hands[i])
                    {
                        GameHand.SetHand(model.LocalPlayer.CurrentHand);                        
                    }
                    else
                    {
                        switch (index)
                        {
                            case 0:
                                SplitHand1.Visibility = Visibility.Visible;
                                SplitHand1.SetHand(model.LocalPlayer.Hands[i]);                                
                                break;
                            case 1:
                                SplitHand2.Visibility = Visibility.Visible;
                                SplitHand2.SetHand(model.LocalPlayer.Hands[i]);                                
                                break;
                            case 2:
                                SplitHand3.Visibility = Visibility.Visible;
                                SplitHand3.SetHand(model.LocalPlayer.Hands[i]);                                
                                break;
                        }
                        index++;
                    }
                }

                // The bonus shown is for the streak one higher than the current one; a zero result
                // clears the text rather than showing "+ ".
                int streakBonus = Hand.StreakBonus(model.LocalPlayer.ScoreCtx.Over16Streak + 1);
                // streak bonus
                if (streakBonus > 0)
                {
                    StreakBonusText.Text = "+ " + streakBonus.ToString("#,#");
                }
                else {
                    StreakBonusText.Text = "";
                }

                // streak number
                StreakCount.Text = model.LocalPlayer.ScoreCtx.Over16Streak.ToString();
                StreakView.Visibility = Visibility.Visible;            
            }
        }




        /// <summary>
        /// Hides every score list and title, then shows personal bests on the start and offline
        /// screens, or, while waiting for the next round, the online list chosen by
        /// CurrentStatsView, falling back to personal bests when the game type is not OnlineScores.
        /// </summary>
        private void UpdateHighScores(GameSession model) {
            HighScoreTitle.Visibility = Visibility.Collapsed;
            OfflineHighScores.Visibility = Visibility.Collapsed;
            OnlineHighScores.Visibility = Visibility.Collapsed;
            HistoricHighScores.Visibility = Visibility.Collapsed;
            HistoricHighScoresLower.Visibility = Visibility.Collapsed;
            HighScoreMidTitle.Visibility = Visibility.Collapsed;
            AggregateHighScores.Visibility = Visibility.Collapsed;

            // Start menu and offline views → offline high scores
            if (model.GamePhase == GameSession.GamePhaseValue.ViewingOfflineLastHand ||
                model.GamePhase == GameSession.GamePhaseValue.PlayFirstGameConfirm ||
                model.GamePhase == GameSession.GamePhaseValue.ViewingOfflineHighScores) {
              HighScoreTitle.Text = "PERSONAL BEST";
              HighScoreTitle.Visibility = Visibility.Visible;
              OfflineHighScores.Visibility = Visibility.Visible;
              OfflineHighScores.AddHighScoreList(LocalHighScoreStore.HighScores);
            }

            if (model.GamePhase == GameSession.GamePhaseValue.WaitingForNextGame) {                
                HighScoreTitle.Visibility = Visibility.Visible;        

                if (GlobalState.GameType == GlobalState.GameTypeEnum.OnlineScores)
                {
                    // Last online high scores
                    if (CurrentStatsView == StatsView.LastGame)
                    {
                        OnlineHighScores.AddHighScoreList(GlobalState.OnlineHighScores);
                        HighScoreTitle.Text = "TOP SCORES LAST ROUND";
                        OnlineHighScores.Visibility = Visibility.Visible;
                    }
                    else if (CurrentStatsView == StatsView.Recent)
                    {
                        // The recent view shows two lists at once, today's top five above and this
                        // week's top five below the mid title.
                        HistoricHighScores.AddHighScoreList(GlobalState.OnlineTopScores.Top5Today);
                        HighScoreTitle.Text = "TOP SCORES TODAY";
                        HistoricHighScores.Visibility = Visibility.Visible;
                        HistoricHighScoresLower.AddHighScoreList(GlobalState.OnlineTopScores.Top5ThisWeek);
                        HighScoreMidTitle.Text = "TOP SCORES THIS WEEK";
                        HighScoreMidTitle.Visibility = Visibility.Visible;
                        HistoricHighScoresLower.Visibility = Visibility.Visible;
                    }
                    else if (CurrentStatsView == StatsView.AllTimeTop)
                    {
                        HistoricHighScores.AddHighScoreList(GlobalState.OnlineTopScores.Top10AllTime);
                        HighScoreTitle.Text = "TOP SCORES OF ALL TIME";
                        HistoricHighScores.Visibility = Visibility.Visible;
                    }
                    else if (CurrentStatsView == StatsView.Average)
                    {
                        AggregateHighScores.AddScoreList(GlobalState.OnlineTopScores.Top10MeanScoreAllTime);
                        HighScoreTitle.Text = "BEST SCORE AVERAGES";
                        AggregateHighScores.Visibility = Visibility.Visible;
                    }                    
                }
                else
                {
                    HighScoreTitle.Text = "PERSONAL BEST";
                    //show the offline high scores also when the offline game is paused
                    OfflineHighScores.AddHighScoreList(LocalHighScoreStore.HighScores);
                    OfflineHighScores.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Plays the milestone animation when the streak reaches 2 or a multiple of 5.
        /// lastStreakMilestone keeps a value from replaying on later refreshes: streak 5 plays
        /// once, and 6 to 9 play nothing. Streak 0 counts as a multiple of 5 and is recorded
        /// without playing, so after a reset the next milestone plays again.
        /// </summary>
        private void UpdateAnimations(GameSession model) {
            //Streak = 2 is an exception
            if (model.LocalPlayer.ScoreCtx.Over16Streak == 2 || model.LocalPlayer.ScoreCtx.Over16Streak % 5 == 0)
            {
                if (lastStreakMilestone != model.LocalPlayer.ScoreCtx.Over16Streak)
                {
                    lastStreakMilestone = model.LocalPlayer.ScoreCtx.Over16Streak;
                    //do not show for 0
                    if (lastStreakMilestone > 0)
                    {
                        StreakMilestoneCountText.Text = lastStreakMilestone + " HAND STREAK!";
                        // Copies the bonus text UpdateHandsView set earlier in the same refresh,
                        // so this must run after it.
                        StreakMilestoneBonusText.Text = StreakBonusText.Text;
                        StreakMilestoneStoryboard.Stop();
                        StreakMilestoneStoryboard.Begin();
                    }
                }
            }

        }


       

        /// <summary>
        /// Full refresh. A null model is ignored, and a pending error is raised through Error and
        /// cleared, skipping this refresh.
        /// </summary>
        public void UpdateView(GameSession model)
        {
            if (model == null) return;
            if (model.Error != null)
            {
                Error(model.Error.e);
                model.Error = null;
                return;
            }
            
            // Order matters: UpdateScoreElements overrides the action list visibility from
            // UpdateHandsView, and UpdateAnimations reads the text UpdateHandsView wrote.
            UpdateHandsView(model);
            UpdateMenus(model);
            UpdateTimeView(model);            
            UpdateScoreElements(model);
            UpdateHighScores(model);
            UpdateAnimations(model);
        }

        /// <summary>
        /// Snapshot from the last full refresh that the tick compares against to decide whether
        /// another full refresh is needed.
        /// </summary>
        private GameSession.GamePhaseValue previousTickGamePhase = 0;
        private int previousTickHandCount = 0;
        private Hand previousTickHand = null;
        /// <summary>
        /// Last seen streak, so StreakBump plays only when the streak rises.
        /// </summary>
        private int previousStreak = 0;
        private int lastStreakMilestone = 0;
        /// <summary>
        /// lastStatsView trails CurrentStatsView; a difference means a toggle was clicked since the
        /// last full refresh.
        /// </summary>
        private StatsView lastStatsView = StatsView.LastGame;
        private StatsView CurrentStatsView = StatsView.LastGame;

        /// <summary>
        /// Registers the menu grids that UpdateMenus hides, then refreshes and stops the
        /// running-out and bump storyboards in case that refresh or the control's initial state
        /// started them.
        /// </summary>
        private void GameHand_Loaded(object sender, RoutedEventArgs e)
        {
            GameMenus.Add(GameStartButtons);
            GameMenus.Add(GameplayButtons);
            GameMenus.Add(DealButtons);
            GameMenus.Add(StatsToggleButtons);

            UpdateView(GlobalState.GameModel);            
            TimeRunningOut.Stop();
            StreakBump.Stop();
        }

        /// <summary>
        /// Created in the constructor and started by the start button; it is the only source of
        /// periodic refreshes.
        /// </summary>
        private DispatcherTimer updateTimer;



        /// <summary>
        /// Runs every 200 ms after the first start; it calls the controller's Tick and then picks
        /// the cheapest refresh that still keeps the screen current.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
          
          GlobalState.Controller.Tick();

          // The card count is compared only when a current hand exists, so a hit that adds a card
          // to the same hand object still forces a full refresh.
          if (GlobalState.GameModel.GamePhase != previousTickGamePhase ||
              GlobalState.GameModel.LocalPlayer.CurrentHand != previousTickHand ||
              CurrentStatsView != lastStatsView ||
              (GlobalState.GameModel.LocalPlayer.CurrentHand != null && GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count != previousTickHandCount))
          {
              previousTickHand = GlobalState.GameModel.LocalPlayer.CurrentHand;
              // The count is kept from the last non-null hand when the current hand is null.
              if (previousTickHand != null) {
                previousTickHandCount = previousTickHand.Cards.Count;
              }
              
              if (GlobalState.GameModel.LocalPlayer.ScoreCtx.Over16Streak > previousStreak) {
                //streak bump
                StreakBump.Begin();
              }
              previousStreak = GlobalState.GameModel.LocalPlayer.ScoreCtx.Over16Streak;

              //update everything
              previousTickGamePhase = GlobalState.GameModel.GamePhase;              
              // Both snapshots are taken before UpdateView so the next tick compares against this
              // state.
              lastStatsView = CurrentStatsView;

              UpdateView(GlobalState.GameModel);
          }
          else if (GlobalState.GameModel.DoubleDownBustCooldownTime + TimeSpan.FromSeconds(1) >= DateTime.UtcNow){
              //Update cooldown timer 
              UpdateMenus(GlobalState.GameModel);                
              UpdateTimeView(GlobalState.GameModel);                
          } else {
              //Update remaining time
              UpdateTimeView(GlobalState.GameModel);
          }
          
        }

        // Event handlers

        public delegate void ErrorHandler(Exception e);
        /// <summary>
        /// Raised by UpdateView with the exception from a model error.
        /// </summary>
        public event ErrorHandler Error;

        // Event callback
     private void StartButton_Click(object sender, RoutedEventArgs e)
     {
            // Starts the timer after the controller starts the game, so ticks begin with a running
            // session, and clears let-it-ride for the new game.
            GlobalState.Controller.StartGame();
            LetItRideToggle.IsChecked = false;
            updateTimer.Start();
            UpdateView(GlobalState.GameModel);


        }

        private void DealButton_Click(object sender, RoutedEventArgs e)
        {

            // The toggle's state is passed to the new hand and then cleared, so let-it-ride has to
            // be chosen again for each deal.
            GlobalState.Controller.NewHand(LetItRideToggle.IsChecked ?? false);
            LetItRideToggle.IsChecked = false;            
            UpdateView(GlobalState.GameModel);
        }

        private void HitButton_Click(object sender, RoutedEventArgs e)
        {
            // Each action refreshes at once rather than waiting up to 200 ms for the timer to
            // notice the change.
            GlobalState.Controller.Hit();
            UpdateView(GlobalState.GameModel);
        }

        private void StandButton_Click(object sender, RoutedEventArgs e)
        {
            GlobalState.Controller.Stand();
            UpdateView(GlobalState.GameModel);
        }

        private void DoubleDownButton_Click(object sender, RoutedEventArgs e)
        {
            GlobalState.Controller.DoubleDown();
            UpdateView(GlobalState.GameModel);
        }

        private void SplitButton_Click(object sender, RoutedEventArgs e)
        {
            GlobalState.Controller.Split();
            UpdateView(GlobalState.GameModel);
        }

        private void LetItRideToggle_Checked(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps one Completed handler however often the toggle is
            // checked.
            EnableLetItRide.Completed -= EnableLetItRide_Completed;
            EnableLetItRide.Completed += EnableLetItRide_Completed;
                                                        
            // Shows the let-it-ride score layout at once, then restarts the EnableLetItRide
            // animation with Stop and Begin; its completion refreshes the view.
            LetItRideStreakText.Visibility = Visibility.Visible;                                    
            LetItRideStreakText.Text = "+ " + GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.RoundScore;
            ScoreTotalText.Text = "0 POINTS";
            EnableLetItRide.Stop();
            EnableLetItRide.Begin();
        }

        private void EnableLetItRide_Completed(object sender, EventArgs e)
        {

            // Stopping releases the storyboard's hold on animated values before the refresh
            // redraws the score elements.
            EnableLetItRide.Stop();
            UpdateView(GlobalState.GameModel);
        }


        private void LetItRideToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            // Restores the plain score layout and stops any running let-it-ride animation so its
            // completion does not fire a later refresh.
            LetItRideStreakText.Visibility = Visibility.Collapsed;            
            LetItRideStreakText.Text = "";
            ScoreTotalText.Text = GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.RoundScore + " POINTS";           

            EnableLetItRide.Stop();
            UpdateView(GlobalState.GameModel);
        }

        /// <summary>
        /// Replays the milestone animation with the last recorded milestone and current bonus text
        /// without changing any state.
        /// </summary>
        private void TriggerAnimTest_Click(object sender, RoutedEventArgs e)
        {
            StreakMilestoneCountText.Text = lastStreakMilestone + " HAND STREAK!";
            StreakMilestoneBonusText.Text = StreakBonusText.Text;
            StreakMilestoneStoryboard.Stop();
            StreakMilestoneStoryboard.Begin();
        }

        //Menu toggles
        private void AllTimeTopToggle_Click(object sender, RoutedEventArgs e)
        {
          // The toggle handlers only set the view choice; the next timer tick sees it differ from
          // lastStatsView and does the full refresh.
          CurrentStatsView = StatsView.AllTimeTop;
        }

        private void AllTimeAvgToggle_Click(object sender, RoutedEventArgs e)
        {
          CurrentStatsView = StatsView.Average;
        }

        private void RecentToggle_Click(object sender, RoutedEventArgs e)
        {
          CurrentStatsView = StatsView.Recent;
        }

        private void LastGameToggle_Click(object sender, RoutedEventArgs e)
        {
          CurrentStatsView = StatsView.LastGame;
        }

    }
}
