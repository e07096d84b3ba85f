/*
 * Tests the Cappadocia split-pilot game in two ways. One test drives a standalone
 * MiniAppsSplitPilotLocalModule by hand and records every state it reports. The other tests play
 * as seat 1 through the Hall harness, whose module is given a random source that always returns
 * 0.5. Those hall tests press buttons, fire model events or send raw bet requests, then poll
 * simulated time with WaitFor until either the client FSM state or the server state reaches the
 * expected point. Odds and amounts are in hundredths, so a value of 100 means odds of 1.00x and a
 * bet of 10 shows as 0.10FUN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using SolreTec;
using SolreTec.Common.Internal.Client;
using SolreTec.Common.Internal.LocalServer;
using SolreTec.MiniAppsCommon.Client;
using Test;
using UniRx;
using Xunit;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace MiniGames.Tests
{
    public class CappadociaTests
    {
        /// <summary>
        /// Every flight of the hall's SplitPilot module ends at odds 0.97 / 0.5 = 1.94.
        /// </summary>
        private class HalfRandom : Random
        {
            public override double NextDouble() => 0.5;
        }

        private readonly Hall _hall = Hall.Build(CappadociaPrefab.Build());
        private readonly ZalmeNo.Model.DynamicModel _model;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own hall with seat 1
        /// selected and the fixed random source installed.
        /// </summary>
        public CappadociaTests()
        {
            _hall.Command("mouse 1");
            _hall.Wait(1.5f);
            Hall.SetField(LocalServer.Module<MiniAppsSplitPilotLocalModule>(), "_random", new HalfRandom());
            _model = _hall.Seat(1).binderScope.Model;
        }

        /// <summary>
        /// The server's round state for place 1, as last published into the global settings model,
        /// unlike FsmState, which is the client's view.
        /// </summary>
        private static PSplitPilotState State => ZalmeNo.Settings.Model.Get<PSplitPilotState>("P1State");

        private string FsmState => _hall.Seat(1).binderScope.Fsm.CurrentName;

        private void StartGame()
        {
            _hall.Seat(1).StartGame(MiniGamesController.main.Games[0]);
            _hall.Wait(1);
            Assert.Equal("BetAwait", FsmState);
            // The balance shown in the lobby is shown again in the server's format.
            Assert.Contains("Balance: 1000.00FUN | Bet: 0.10FUN", _hall.Show());
        }

        /// <summary>
        /// Polls at most 500 steps of 0.1 s, about 50 s of simulated time, and fails the test if
        /// done is still false after that.
        /// </summary>
        private void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                _hall.Wait(0.1f);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Sends a bet for place 1 straight through the client, without the buttons. The 0.1 s wait
        /// lets the reply arrive, and the result is null on success or else the error the request
        /// failed with.
        /// </summary>
        private Exception Bet(ulong bet)
        {
            Exception error = null;
            MiniAppsGameClient.Instance.Request(new PSplitPilotGameRequest { Bet = new PSplitPilotBet { Place = 1, Bet = bet } }, null, 1)
                .Subscribe(_ => { }, e => error = e);
            _hall.Wait(0.1f);
            return error;
        }

        [Fact]
        public void RoundBetsThenFliesWithGrowingOddsToItsEndAndStartsAgain()
        {
            var module = new MiniAppsSplitPilotLocalModule();
            var states = new List<PSplitPilotState>();
            // A separate module with fresh balances; the callback stores each state the module
            // sends, so the list holds the module's full state history.
            module.Init(new LocalServerBalances(), r => states.Add(r.SplitPilot.State));
            module.RequestHandle(new PClientRequest { PlaceId = 1, SplitPilot = new PSplitPilotGameRequest { Info = new PSplitPilotInfo() } }, new PClientResponse());
            // Steps 0.2 s at a time, for at most 1000 steps, until the first state of the next
            // round, with id 101, appears.
            for (int i = 0; i < 1000 && states.LastOrDefault()?.Id != 101; i++)
            {
                module.Update(0.2f);
            }

            // Distinct keeps the order in which values are first seen, so this checks that the
            // phases come as Bet, Play, Win and that no other phase occurs.
            var phases = states.Select(s => s.GameState).Distinct().ToArray();
            Assert.Equal(new[] { PEventGameState.Bet, PEventGameState.Play, PEventGameState.Win }, phases);
            // 49 bet-phase updates for round 100, at 0.2 s each, fix the length of the betting
            // window.
            Assert.Equal(49, states.Count(s => s.GameState == PEventGameState.Bet && s.Id == 100));
            var odds = states.Where(s => s.GameState == PEventGameState.Play).Select(s => s.Value).ToList();
            Assert.Equal(100UL, odds[0]);
            // Zipping the list with itself shifted by one pairs each value with the one before it,
            // so the odds must rise at every update after the start at 100.
            Assert.All(odds.Skip(1).Zip(odds), p => Assert.True(p.First > p.Second));
            var end = states.Single(s => s.GameState == PEventGameState.Win);
            Assert.Equal(odds.Last(), end.Value);
            // The last recorded state is the first state of round 101, back in the Bet phase with
            // the odds reset to 100.
            Assert.Equal(PEventGameState.Bet, states.Last().GameState);
            Assert.Equal(100UL, states.Last().Value);
        }

        [Fact]
        public void TakenBetPaysItsOddsIntoTheBalance()
        {
            StartGame();
            var before = _model.Get<ulong>("BalanceValue");
            _hall.Command("press 1 right");
            // Two right presses raise the bet from the default 10 to 100.
            _hall.Command("press 1 right");
            Assert.Equal(100UL, _model.Get<ulong>("BetValue"));
            _hall.Command("press 1 left");
            Assert.Equal("Fly", FsmState);
            Assert.Equal(before - 100, _model.Get<ulong>("BalanceValue"));

            // The cash-out happens once the odds pass 1.50, and the flight ends at 1.94, so the
            // taken odds must lie between 151 and 194.
            WaitFor(() => State.Value > 150);
            _hall.Command("press 1 right");
            Assert.Equal("Take", FsmState);
            // A bet of 100 pays its odds.
            var bet = ZalmeNo.Settings.Model.Get<PClientResponse>("P1SplitPilotResponse").SplitPilot.Bet;
            Assert.Equal(PSplitPilotBetStatus.Win, bet.Status);
            Assert.InRange(bet.Kf, 151UL, 194UL);
            var win = _model.Get<ulong>("WinAmount");
            // With a bet of 100 the win equals the odds; for example, odds of 160 pay 100 * 160 /
            // 100 = 160.
            Assert.Equal(bet.Kf, win);
            Assert.Equal(before - 100 + win, _model.Get<ulong>("BalanceValue"));

            // When the flight ends, the client passes through Fail back to BetAwait, and the
            // balance keeps the win with nothing taken a second time.
            WaitFor(() => FsmState == "Fail");
            WaitFor(() => FsmState == "BetAwait");
            Assert.Equal(before - 100 + win, _model.Get<ulong>("BalanceValue"));
        }

        [Fact]
        public void LostBetKeepsTheStakeAndTheNextRoundStartsByItself()
        {
            StartGame();
            var before = _model.Get<ulong>("BalanceValue");
            var round = State.Id;
            _hall.Command("press 1 left");
            Assert.Equal("Fly", FsmState);
            // A failed cash-out waits for the flight's end.
            LocalServer.Without<MiniAppsSplitPilotLocalModule>(() => _hall.Command("press 1 right"));
            Assert.Equal("TakeAwait", FsmState);

            // The flight runs to its end near 1.94. The server reports Win for the round while the
            // client shows Fail for this unpaid bet of 10.
            WaitFor(() => FsmState == "Fail");
            Assert.Equal(PEventGameState.Win, State.GameState);
            Assert.InRange(State.Value, 190UL, 194UL);
            WaitFor(() => FsmState == "BetAwait");
            Assert.Equal(before - 10, _model.Get<ulong>("BalanceValue"));
            Assert.Equal(PEventGameState.Bet, State.GameState);
            // The next round starts with no input and a round id one higher, and a new bet is
            // accepted in it.
            Assert.Equal(round + 1, State.Id);
            _hall.Command("press 1 left");
            Assert.Equal("Fly", FsmState);
        }

        [Fact]
        public void ARestartStopsTheCashOutSpeedUp()
        {
            StartGame();
            // TakeMoney is fired with no bet placed, then RestartGame; half a second later the
            // background scroll speed must be 0.
            _model.EventManager.Invoke("TakeMoney");
            _hall.Wait(0.5f);
            _model.EventManager.Invoke("RestartGame");
            _hall.Wait(0.5f);
            Assert.Equal(0f, _model.GetFloat("BGScrollSpeed"));
        }

        [Fact]
        public void BetAboveTheBalanceTwiceOrInFlightIsRefused()
        {
            // No StartGame runs here, so the requests reach the server module directly. The first
            // bet exceeds any balance. A bet of 10 is then accepted, a second bet in the same
            // round is refused, and once the flight has started any bet is refused with status
            // Error.
            Assert.Contains("InsufficientBalance", Assert.IsType<GameTcpException<PSplitPilotStatus>>(Bet(ulong.MaxValue)).Message);
            Assert.Null(Bet(10));
            Assert.Contains("MoreOneBet", Bet(10).Message);
            WaitFor(() => State.GameState == PEventGameState.Play);
            var refused = Assert.IsType<GameTcpException<PSplitPilotStatus>>(Bet(10));
            Assert.Equal(PSplitPilotStatus.Error, refused.Status);
            Assert.Contains("WrongState", refused.Message);
        }
    }
}
