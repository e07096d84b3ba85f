/*
 * Drives the Balloon mini-game end to end through the Hall harness, stepping simulated time with
 * Wait between button presses. Each test builds a fresh hall, selects seat 1 with a mouse command,
 * sets the local Balloon module's win rate by reflection and starts the game. Left presses inflate
 * the balloon one level. A right press before the first inflate raises the stake from 10 to 50,
 * and a right press after an inflate cashes out. Results are read from the seat's FSM state name
 * and from its model's BalloonLVL, WinAmount and BalanceValue values, which are in hundredths of
 * FUN.
 */
using Example;
using SolreTec;
using SolreTec.Balloon;
using SolreTec.Common.Internal.Client;
using SolreTec.Common.Internal.LocalServer;
using Test;
using Xunit;
using ZalmeNo.Model;

namespace MiniGames.Tests
{
    public class BalloonTests
    {
        private Hall hall;
        private DynamicModel model;

        /// <summary>
        /// Read fresh on each access, so it shows the FSM state reached after the latest Wait.
        /// </summary>
        private string State => hall.Seat(1).binderScope.Fsm.CurrentName;

        /// <summary>
        /// Seat 1 picks the Balloon; the local module lets winPercent of the pulls through, and
        /// the seat's balance is drained by drain first.
        /// </summary>
        private void Play(int winPercent, long drain = 0)
        {
            hall = Hall.Build(BalloonPrefab.Build());
            hall.Command("mouse 1");
            hall.Wait(1.5f);
            var server = (MiniAppsLocalServer)GameClient.Instance.Server;
            // The rate is set after the hall is built and before the game starts, so the very
            // first pull already uses it.
            Hall.SetField(LocalServer.Module<MiniAppsBalloonLocalModule>(), "_rateWin", winPercent);
            // The drain is passed negated; with a drain of 99995 the seat is left with a balance
            // of 5.
            server.Balances.ChangeBalance(1, -drain);
            hall.Seat(1).StartGame(MiniGamesController.main.Games[0]);
            hall.Wait(1.5f);
            model = hall.Seat(1).binderScope.Model;
            // Level -1 means a round that waits for a bet with the balloon not yet inflated.
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("BalloonLVL")));
        }

        /// <summary>
        /// One second of simulated time after the press gives the server reply and the level change
        /// time to land before the next assert.
        /// </summary>
        private void Inflate(int seat = 1)
        {
            hall.Command($"press {seat} left");
            hall.Wait(1f);
        }

        [Fact]
        public void TheBalloonGrowsWithTheOddsAndTheTopLevelWinsByItself()
        {
            Play(100);
            hall.Command("press 1 right");
            // Odds per level, in hundredths. With a stake of 50, level 0 pays 50 * 108 / 100 = 54
            // and level 6 pays 468, which is shown as 4.68FUN.
            ulong[] kfs = { 108, 215, 375, 499, 666, 766, 936 };
            for (int level = 0; level < 7; level++)
            {
                Inflate();
                Assert.Equal(("BetAwait", level, 50 * kfs[level] / 100), (State, model.GetInt("BalloonLVL"), model.Get<ulong>("WinAmount")));
            }
            Assert.Contains("WinText: 4.68FUN", hall.Show());
            // The eighth inflate reaches level 7, whose odds of 1214 end the round as a win with
            // no cash-out: 50 * 1214 / 100 = 607 is credited after the stake of 50 was taken.
            Inflate();

            Assert.Equal(("GameWin", 7, 50 * 1214ul / 100), (State, model.GetInt("BalloonLVL"), model.Get<ulong>("WinAmount")));
            Assert.Equal(LocalServerBalances.OpeningBalance - 50 + 607, model.Get<ulong>("BalanceValue"));
            hall.Wait(6.2f);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("BalloonLVL")));
        }

        [Fact]
        public void TheRightButtonCashesOutAtTheLevelsOdds()
        {
            Play(100);
            Inflate();
            Inflate();
            Inflate();
            // With the module removed, the cash-out gets no answer, so the state and level 2 stay
            // as they were.
            LocalServer.Without<MiniAppsBalloonLocalModule>(() => hall.Command("press 1 right"));
            Assert.Equal(("BetAwait", 2), (State, model.GetInt("BalloonLVL")));
            // Three inflates reach level 2 with odds of 375. A stake of 10 pays 10 * 375 / 100 =
            // 37 in integer arithmetic, so the half is dropped.
            hall.Command("press 1 right");

            Assert.Equal(("Take", 10 * 375ul / 100), (State, model.Get<ulong>("WinAmount")));
            Assert.Equal(LocalServerBalances.OpeningBalance - 10 + 37, model.Get<ulong>("BalanceValue"));
            hall.Wait(3.2f);
            // After the Take screen the round restarts, and WinAmount is back to 0.
            Assert.Equal(("BetAwait", -1, 0ul), (State, model.GetInt("BalloonLVL"), model.Get<ulong>("WinAmount")));
        }

        [Fact]
        public void ABurstLosesTheStakeAndTheRoundRestarts()
        {
            Play(0);
            // With a win rate of 0 the first pull bursts at once, so the burst animation and the
            // Boom object are checked before any time passes.
            hall.Command("press 1 left");
            var balloon = hall.Seat(1).CurrentGameObj.GetComponentInChildren<BalloonAnimations>();
            Assert.True(balloon.Anima.GetCurrentAnimatorStateInfo(0).IsName("B1-2L") && balloon.Boom.gameObject.activeSelf);
            hall.Wait(1f);

            // After the burst, the tube's second point has moved to the floor point, converted
            // into the tube's own space.
            Assert.Equal(balloon.TubeSource.WorldPosToTubePoint(balloon.FloorPoint.position), balloon.TubeSource.target.Points[1]);
            Assert.Equal(("Fail", 0ul, LocalServerBalances.OpeningBalance - 10), (State, model.Get<ulong>("WinAmount"), model.Get<ulong>("BalanceValue")));
            hall.Wait(1.6f);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("BalloonLVL")));
        }

        [Fact]
        public void EachSeatPlaysItsOwnRound()
        {
            Play(100);
            // Seat 2 plays in the same hall. Seat 1 inflates twice and reaches level 1, while seat
            // 2 inflates once and reaches level 0, and seat 2's balance shows only its own stake
            // of 10.
            hall.Command("mouse 2");
            hall.Seat(2).StartGame(MiniGamesController.main.Games[0]);
            hall.Wait(1.5f);
            Inflate();
            Inflate();
            Inflate(2);

            var model2 = hall.Seat(2).binderScope.Model;
            Assert.Equal((1, 0, LocalServerBalances.OpeningBalance - 10), (model.GetInt("BalloonLVL"), model2.GetInt("BalloonLVL"), model2.Get<ulong>("BalanceValue")));
        }

        [Fact]
        public void ABetAboveTheBalanceShowsTheBalanceErrorAndTakesNothing()
        {
            Play(100, 99995);
            // The stake of 10 is above the remaining 5, so the pull is refused with the balance
            // error text, the level stays -1 and the 5 is left untouched.
            hall.Command("press 1 left");

            Assert.Contains(ZalmeNo.Text.Text.Get("app.errors.balance"), hall.Show());
            Assert.Equal(("BetAwait", -1, 5ul), (State, model.GetInt("BalloonLVL"), model.Get<ulong>("BalanceValue")));
        }
    }
}
