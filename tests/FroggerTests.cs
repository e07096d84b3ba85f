/*
 * Plays Frogger on seat 1 through mouse commands and checks the FSM state, the seat's binder model
 * and the local server balance. Start builds the hall, plugs a mouse and opens the game, then sets
 * the local Frog module's _rateWin and _rateRoll through private fields. With _rateWin 100 each
 * jump in these tests wins, and with 0 each one loses. Jump presses the left button and waits for
 * the jump to play out. Balance reads the server-side store, while Bet and the other values come
 * from the seat's model.
 */
using System.Collections.Generic;
using Example;
using SolreTec;
using SolreTec.Common.Internal.Client;
using SolreTec.Common.Internal.LocalServer;
using Test;
using Xunit;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;

namespace MiniGames.Tests
{
    public class FroggerTests
    {
        private Hall hall;
        private DynamicModel model;

        /// <summary>
        /// Seat 1 in Frogger's betting state, bets {10, 50, 100, 500, 1000, 10000}, balance 100000;
        /// the local Frog module wins each jump with rateWin percent and rolls a bonus with rateRoll.
        /// </summary>
        private void Start(int rateWin, int rateRoll = 0)
        {
            hall = Hall.Build(FroggerPrefab.Build());
            hall.Command("mouse 1");
            hall.Wait(1);
            hall.Seat(1).StartGame(MiniGamesController.main.Games[0]);
            hall.Wait(2);
            model = hall.Seat(1).binderScope.Model;
            Hall.SetField(LocalServer.Module<MiniAppsFrogLocalModule>(), "_rateWin", rateWin);
            Hall.SetField(LocalServer.Module<MiniAppsFrogLocalModule>(), "_rateRoll", rateRoll);
        }

        private string State => hall.Seat(1).binderScope.Fsm.CurrentName;
        private ulong Balance => GameClient.Instance.Server.Balances.Balances.LoadData(1).Value;
        private ulong Bet => model.Get<ulong>("BetValue");

        private void Jump(float wait = 3)
        {
            hall.Command("press 1 left");
            hall.Wait(wait);
        }

        [Fact]
        public void CashOutPaysTheStepAndTheLastStepCashesOutByItself()
        {
            Start(100);
            // Scrolling up from index 0 wraps to the last bet, 10000.
            hall.Command("scroll 1 up");
            Assert.Equal(10000ul, Bet);
            // Jump(0) checks the balance right after the press: the 10000 stake is already gone,
            // leaving 90000.
            Jump(0);
            Assert.Equal(90000ul, Balance);
            hall.Wait(3);
            // After the second jump the frog is at position 1, counting from 0, and the game waits
            // in BetAwait for a cash-out or another jump.
            Jump();
            Assert.Equal(("BetAwait", 1), (State, model.GetInt("FrogJumpPosition")));

            // Leaving mid-round is refused.
            hall.Command("down 1 left");
            // Both buttons stay down for 5 s, yet the seat stays in the game and in BetAwait.
            hall.Command("down 1 right");
            hall.Wait(5);
            hall.Command("up 1 left");
            hall.Command("up 1 right");
            Assert.Equal("BetAwait", State);
            Assert.True(hall.Seat(1).CurrentGameObj.activeSelf);

            // A failed cash-out goes back to the bet state, where it can be sent again.
            LocalServer.Without<MiniAppsFrogLocalModule>(() => hall.Command("press 1 right"));
            Assert.Equal(("BetAwait", 90000ul), (State, Balance));

            // Cash-out at the second step: 10000 × 2.15.
            hall.Command("press 1 right");
            // 111500 is the 90000 left after the stake plus the 21500 win.
            Assert.Equal(("Take", 21500ul, 111500ul), (State, model.Get<ulong>("WinAmount"), Balance));
            hall.Wait(3);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("FrogJumpPosition")));

            // The tenth step wins 10000 × 22.10 with no cash-out.
            for (int i = 0; i < 10; i++)
            {
                Jump();
            }
            Assert.Equal(("GameWin", 221000ul, 322500ul), (State, model.Get<ulong>("WinAmount"), Balance));
            // After GameWin, 8 s of hall time pass before the round is back in BetAwait with the
            // position reset to -1.
            hall.Wait(8);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("FrogJumpPosition")));
        }

        [Fact]
        public void ARolledBonusGrowsPrizeSumPaysTheBalanceAndSendsTheMoped()
        {
            Start(100, 100);
            var mopeds = new List<ulong>();
            // Collects each SpawnMoped event's value to check the rolled bonuses.
            model.EventManager.AddAction<ulong>("SpawnMoped", mopeds.Add);
            Jump();
            Jump();
            // With both rates at 100, two jumps roll two bonuses of 100. Only one 10 stake is
            // taken for the round, so the balance is the opening balance − 10 + 200, and PrizeSum
            // holds the same 200.
            Assert.Equal((LocalServerBalances.OpeningBalance - 10 + 200, 200ul), (Balance, model.Get<ulong>("PrizeSum")));
            Assert.Equal(new[] { 100ul, 100ul }, mopeds);
        }

        [Fact]
        public void LostJumpRestartsTheRoundAfterItsDelay()
        {
            Start(0);
            // The 10 stake leaves 99990 at once. After 2 s the loss shows as Fail, and 3 s later
            // the round is back at BetAwait.
            Jump(0);
            Assert.Equal(99990ul, Balance);
            hall.Wait(2);
            Assert.Equal("Fail", State);
            hall.Wait(3);
            Assert.Equal(("BetAwait", -1), (State, model.GetInt("FrogJumpPosition")));
            Jump(0);
            // The next round takes another 10: 99990 − 10 = 99980.
            Assert.Equal(99980ul, Balance);
        }

        [Fact]
        public void BetIndexWrapsClampsAndStopsAtTheBalance()
        {
            Start(100);
            // Six right presses walk through the six bets and wrap back to 10.
            for (int i = 0; i < 6; i++)
            {
                hall.Command("press 1 right");
            }
            Assert.Equal(10ul, Bet);
            // An index of -1 wraps to the last entry, 10000.
            model.Set("BetArrayIndex", -1);
            Assert.Equal(10000ul, Bet);

            // The highest bet the balance covers, recounted when the bet changes.
            ServerToClient.Upd_Balance(new PBalance { Place = 1, Value = 700 });
            hall.Command("press 1 right");
            hall.Command("scroll 1 up");
            Assert.Equal(500ul, Bet);

            // A shorter bet list clamps the index to its end.
            ServerToClient.Upd_BetArr(1, new uint[] { 10, 50, 100 });
            Assert.Equal(100ul, Bet);
            ServerToClient.Upd_Balance(new PBalance { Place = 1, Value = 70 });
            // CheckAndSetValidBet lowers the bet to one the balance covers. A balance of 70 gives
            // 50, and a balance of 5, below every bet, gives the smallest bet, 10.
            ServerToClient.CheckAndSetValidBet(1);
            Assert.Equal(50ul, Bet);
            ServerToClient.Upd_Balance(new PBalance { Place = 1, Value = 5 });
            ServerToClient.CheckAndSetValidBet(1);
            Assert.Equal(10ul, Bet);

            // Above the balance: the error shows and nothing is sent.
            int errors = 0;
            model.EventManager.AddAction("UI_InsufficientBalance", () => errors++);
            // The jump is stopped on the client side: one error event, no state change, and the
            // server balance still at the opening value.
            Jump(1);
            Assert.Equal((1, "BetAwait", LocalServerBalances.OpeningBalance), (errors, State, Balance));
        }
    }
}
