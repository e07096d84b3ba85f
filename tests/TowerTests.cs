/*
 * Drives a seat in an in-process hall through the Tower mini-game and checks its state machine,
 * model values and scene. Each test calls Play first, which sets the static hit chance, builds a
 * fresh hall, starts the game on seat 1 and waits until it accepts a bet. After that the test
 * sends input commands and waits fixed times so that animations and state changes finish.
 */
using Example;
using GameServer;
using SolreTec;
using SolreTec.Common.Internal.LocalServer;
using SolreTec.Tower;
using Xunit;
using ZalmeNo.Model;

namespace MiniGames.Tests
{
    public class TowerTests
    {
        private Hall hall;
        private DynamicModel model;

        /// <summary>
        /// Reads the name of seat 1's current state-machine state, so each assert sees the state at
        /// that moment.
        /// </summary>
        private string State => hall.Seat(1).binderScope.Fsm.CurrentName;

        /// <summary>
        /// Seat 1 picks the Tower and awaits a bet; every drop of the stand-in lands, or none.
        /// </summary>
        private void Play(bool hits)
        {
            // The field is static, so it is set before the hall is built. At 100 every drop lands
            // and at 0 every drop misses, which makes each test's outcome fixed.
            TowerLocalModule.HitPercent = hits ? 100 : 0;
            hall = Hall.Build(TowerPrefab.Build());
            hall.Command("mouse 1");
            hall.Wait(1.5f);
            hall.Seat(1).StartGame(MiniGamesController.main.Games[0]);
            hall.Wait(1.5f);
            model = hall.Seat(1).binderScope.Model;
            Assert.Equal("BetAwait", State);
        }

        private void Drop()
        {
            hall.Command("press 1 left");
            hall.Wait(1.5f);
        }

        [Fact]
        public void BlocksLandFloorByFloorAndTheTopFloorWinsByItself()
        {
            Play(true);
            // Each of the first nine landings stays in BetAwait, with CurrentFloor equal to the
            // loop index (0 to 8). The tenth drop wins.
            for (int floor = 0; floor < 9; floor++)
            {
                Drop();
                Assert.Equal(("BetAwait", floor), (State, model.GetInt("CurrentFloor")));
            }
            Drop();

            Assert.Equal("GameWin", State);
            // 10 × 483 / 100 is 48 in integer division, and the balance check uses that same 48.
            Assert.Equal(10ul * 483 / 100, model.Get<ulong>("WinAmount"));
            Assert.Equal(LocalServerBalances.OpeningBalance - 10 + 48, model.Get<ulong>("BalanceValue"));
            Assert.Equal(11, hall.Seat(1).CurrentGameObj.GetComponentsInChildren<HouseBlock>().Length);
            // After 3.2 seconds the round resets, and CurrentFloor returns to -1.
            hall.Wait(3.2f);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("CurrentFloor")));
        }

        [Fact]
        public void AMissLosesTheStakeShowsTheMissAndRestarts()
        {
            Play(false);
            Drop();

            Assert.Equal("Fail", State);
            Assert.Equal(LocalServerBalances.OpeningBalance - 10, model.Get<ulong>("BalanceValue"));
            var miss = hall.Seat(1).GetComponentInChildren<MissUIHandler>();
            Assert.True(miss.Anima.GetBool("L") || miss.Anima.GetBool("R"));
            hall.Wait(1.2f);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("CurrentFloor")));
        }

        [Fact]
        public void TheRightButtonChangesTheBetAndCashesOutAtTheFloorsOdds()
        {
            Play(true);
            hall.Command("press 1 right");
            Assert.Equal(50ul, model.Get<ulong>("BetValue"));
            Drop();
            Drop();

            // With the Tower module removed, the press changes nothing: the state stays BetAwait
            // on floor 1, which the two drops reached.
            LocalServer.Without<TowerLocalModule>(() => hall.Command("press 1 right"));
            Assert.Equal(("BetAwait", 1), (State, model.GetInt("CurrentFloor")));
            hall.Command("press 1 right");
            Assert.Equal("Take", State);
            // 50 × 131 / 100 truncates from 65.5 to 65.
            Assert.Equal(50ul * 131 / 100, model.Get<ulong>("WinAmount"));
            Assert.Equal(LocalServerBalances.OpeningBalance - 50 + 65, model.Get<ulong>("BalanceValue"));
            // The roof lands on the tower as its last block.
            hall.Wait(0.5f);
            Assert.IsType<HouseBlock>(model.Get("LastPlacedBlock"));
            hall.Wait(3f);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("CurrentFloor")));
        }

        [Fact]
        public void ABetAboveTheBalanceShowsTheBalanceErrorAndTakesNothing()
        {
            Play(true);
            hall.Command("scroll 1 up");
            hall.Command("press 1 right");
            Assert.Equal(200000ul, model.Get<ulong>("BetValue"));
            Drop();

            Assert.Contains(ZalmeNo.Text.Text.Get("app.errors.balance"), hall.Show());
            // The refused bet leaves the balance unchanged and the tower unstarted (floor -1).
            Assert.Equal(("BetAwait", -1, LocalServerBalances.OpeningBalance), (State, model.GetInt("CurrentFloor"), model.Get<ulong>("BalanceValue")));
        }

        [Fact]
        public void LeavingMidRoundIsRefused()
        {
            Play(true);
            Drop();
            // Holding both buttons after one drop brings up the mid-game exit error. Releasing
            // them 4 seconds later still leaves the game active and in BetAwait.
            hall.Command("down 1 both");
            Assert.Contains(ZalmeNo.Text.Text.Get("app.errors.midgameexit"), hall.Show());
            hall.Wait(4);
            hall.Command("up 1 both");

            Assert.Equal("BetAwait", State);
            Assert.True(hall.Seat(1).CurrentGameObj.activeSelf);
        }
    }
}
