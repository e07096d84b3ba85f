/*
 * Runs two demo scenes through text commands and reads their state back from Hall.Show and the
 * settings model. DemoScene is driven by fsm button events on seat 1 while seat 2 is left alone.
 * PanelsScene is driven by the named Frog and Pilot panel buttons. The local Frog module's
 * _rateRoll is set to zero before any pull so that no bonus changes the balances being checked.
 */
using Example;
using SolreTec.Common.Internal.Client;
using Test;
using Xunit;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace MiniGames.Tests
{
    public class DemoTests
    {
        [Fact]
        public void DemoScopesReachReadyWithTheirBalanceTextBetButtonCyclesTheBetsAndTheBalanceFollows()
        {
            var hall = DemoScene.Build();
            hall.Wait(2);
            Assert.Contains("Player 2: state Ready, balance 100000", hall.Show());
            Assert.Contains("BalanceText: 1000.00FUN | BetText: 0.10FUN", hall.Show());

            hall.Command("fsm 1 OnBtn Bet");
            Assert.Contains("BetText: 0.50FUN", hall.Show());
            // The first press took index 0 (0.10) to 0.50. Five more presses, six in all, land
            // back on index 0 with bet 10, so the bet list cycles through six entries.
            for (int i = 0; i < 5; i++)
            {
                hall.Command("fsm 1 OnBtn Bet");
            }
            Assert.Contains("Player 1: state Ready, balance 100000, bet 10 (index 0", hall.Show());

            // The balance poll brings a change made on the server.
            GameClient.Instance.Server.Balances.ChangeBalance(1, -500);
            // The 1.2 s wait lets the balance poll pick up the server-side change: 100000 − 500 =
            // 99500, shown as 995.00FUN.
            hall.Wait(1.2f);
            Assert.Contains("BalanceText: 995.00FUN | BetText: 0.10FUN", hall.Show());

            // Jump sends the frog pull with the bet (no bonus rolled).
            Hall.SetField(LocalServer.Module<MiniAppsFrogLocalModule>(), "_rateRoll", 0);
            hall.Command("fsm 1 OnBtn Jump");
            // 99490 is 99500 less the 10 stake, which is taken as soon as the pull is sent. Seat
            // 2's balance stays untouched.
            Assert.Contains("Player 1: state JumpRequest, balance 99490", hall.Show());
            Assert.Contains("Player 2: state Ready, balance 100000", hall.Show());
        }

        [Fact]
        public void PanelBetsAndTakesReachTheModelsTheirTextsRead()
        {
            var hall = PanelsScene.Build();
            hall.Wait(1);
            Hall.SetField(LocalServer.Module<MiniAppsFrogLocalModule>(), "_rateRoll", 0);
            hall.Command("button FrogBet");
            hall.Command("button PilotBet");
            hall.Wait(0.5f);

            Assert.Equal(10ul, ZalmeNo.Settings.Model.Get<PFrogState>("P1State").Bet.Bet);
            Assert.Equal(100ul, ZalmeNo.Settings.Model.Get<PSplitPilotBet>("P2PilotBet").Bet);
            // The Frog stake of 10 leaves 100000 − 10 = 99990, shown as 999.90FUN.
            Assert.Contains("Bet=10 | Frog_balance: 999.90FUN", hall.Show());
            // The Pilot bet of 100 is shown in hundredths as 1.00FUN.
            Assert.Contains("Status=<color=yellow>Accept</color> Bet=1.00FUN", hall.Show());

            // Before the flight the odds are 1.00: the take gives the stake back.
            hall.Command("button PilotTake");
            Assert.Equal(PSplitPilotBetStatus.Win, ZalmeNo.Settings.Model.Get<PSplitPilotBet>("P2PilotBet").Status);
            Assert.Contains("Status=<color=green>Win</color> Bet=1.00FUN Win=1.00FUN Kf=1.00 | Pilot_balance: 1000.00FUN", hall.Show());
        }
    }
}
