/*
 * Plays Plinko on seat 1 and checks balls, balances, gates and pooled hints. Play sets the local
 * module's static lose percent before building the hall, then opens the game and confirms
 * BetAwait. Drops are sent with left presses and followed through the PlinkoBall path and the
 * seat's model. Some tests use Hall.Reset and build components by hand on inactive objects, so
 * their fields are set before the components start.
 */
using System.Linq;
using Example;
using GameServer;
using SolreTec;
using SolreTec.Common.Internal.LocalServer;
using SolreTec.Plinko;
using UnityEngine;
using Xunit;
using ZalmeNo.Model;

namespace MiniGames.Tests
{
    public class PlinkoTests
    {
        /// <summary>
        /// Seat 1 in Plinko, awaiting a bet, with drops that fall out losePercent of the time.
        /// </summary>
        private static (Hall hall, DynamicModel model) Play(int losePercent)
        {
            // The lose percent is static, so it is set before the hall is built and holds for the
            // whole test.
            PlinkoLocalModule.LosePercent = losePercent;
            var hall = Hall.Build(PlinkoPrefab.Build());
            hall.Command("mouse 1");
            hall.Wait(1);
            hall.Seat(1).StartGame(hall.Controller.Games[0]);
            hall.Wait(1.5f);
            Assert.Equal("BetAwait", hall.Seat(1).binderScope.Fsm.CurrentName);
            return (hall, hall.Seat(1).binderScope.Model);
        }

        private static string Error(Hall hall) => hall.Seat(1).GetComponentInChildren<PlayerMainUI>().ErrorHandler.Message.text;

        [Fact]
        public void DropTakesTheStakeAndTheBallRunsToTheGateOfTheWonOdds()
        {
            var (hall, model) = Play(0);
            var bet = model.Get<ulong>("BetValue");
            hall.Command("press 1 left");
            // ViewBalance drops by the stake right at the press, before the ball lands.
            Assert.Equal(LocalServerBalances.OpeningBalance - bet, model.Get<ulong>("ViewBalance"));
            var path = hall.Seat(1).GetComponentInChildren<PlinkoBall>().path;
            // Each pair of consecutive path items must be neighbours: every item is in the Near
            // list of the previous item's nail.
            Assert.All(path.Skip(1).Zip(path), p => Assert.Contains(p.First, p.Second.Nail.Near));
            var gate = path[^1].Gate;
            // DisplayKF is in hundredths, with integer division: a bet of 10 on a gate of 150 wins
            // 15.
            var win = bet * gate.DisplayKF / 100;
            // BalanceValue holds the final result right after the press, while ViewBalance only
            // catches up after the ball has finished.
            Assert.Equal(LocalServerBalances.OpeningBalance - bet + win, model.Get<ulong>("BalanceValue"));

            // Waits up to 10 s of hall time, in 0.1 s steps, for every ball to finish.
            for (int i = 0; i < 100 && model.GetInt("ActiveBallsCount") > 0; i++)
                hall.Wait(0.1f);
            Assert.Equal(win, model.Get<ulong>("WinAmount"));
            Assert.True(gate.Anima.GetBool("Win"));
            hall.Wait(2.5f);
            Assert.Equal(LocalServerBalances.OpeningBalance - bet + win, model.Get<ulong>("ViewBalance"));
        }

        [Fact]
        public void AWinOfOddsNoGateShowsRelabelsAGateAndItsMapEntry()
        {
            var (hall, model) = Play(0);
            var logic = hall.Seat(1).GetComponentInChildren<GameLogic>();
            // A TargetKF of 777 matches no starting gate, so the BetWin event relabels a gate and
            // rekeys its KfToGate entry. Every entry must still match its gate's DisplayKF.
            model.Set("PlinkoBallDropData", new DropData { TargetKF = 777, IsWin = true });
            model.EventManager.Invoke("BetWin");

            Assert.Equal(777ul, logic.KfToGate[777].DisplayKF);
            Assert.All(logic.KfToGate, p => Assert.Equal(p.Key, p.Value.DisplayKF));
        }

        [Fact]
        public void AnItemHandedOutBeforeThePoolsFirstFrameStaysOut()
        {
            Hall.Reset();
            var holder = new GameObject("Hints");
            // The inactive holder keeps the pool from starting until prefab and sizeStart are set.
            holder.SetActive(false);
            var pool = holder.AddComponent<OutUIPool>();
            pool.prefab = FrameLoop.CreatePrefab("Hint").AddComponent<OutUIHint>();
            pool.sizeStart = 2;
            holder.SetActive(true);

            // GetItem is called before the pool's first frame. After the tick, the handed-out item
            // must still be active and the only one counted.
            var hint = pool.GetItem();
            FrameLoop.Tick(0.1f);
            Assert.True(hint.gameObject.activeSelf);
            Assert.Equal(1, pool.CountActive());
        }

        [Fact]
        public void LostBallsFallOutAndLeavingIsRefusedWhileTheyRun()
        {
            var (hall, model) = Play(100);
            hall.Command("press 1 left");
            hall.Command("press 1 left");
            Assert.Equal(2, model.GetInt("ActiveBallsCount"));
            var path = hall.Seat(1).GetComponentInChildren<PlinkoBall>().path;
            // With LosePercent 100, the last nail on the path has an Out item among its
            // neighbours.
            Assert.Contains(path[^1].Nail.Near, n => n.Type == PathItem.Types.Out);

            // Pressing both buttons while balls are running is refused with the mid-game exit
            // error.
            hall.Command("press 1 both");
            Assert.Equal(ZalmeNo.Text.Text.Get("app.errors.midgameexit"), Error(hall));
            // The 6 s wait lets both balls fall out. No win is paid, a hint is shown, and the seat
            // returns to BetAwait.
            hall.Wait(6);
            Assert.Equal(0, model.GetInt("ActiveBallsCount"));
            Assert.Equal(0ul, model.Get<ulong>("WinAmount"));
            Assert.NotEmpty(hall.Seat(1).GetComponentsInChildren<OutUIHint>());
            Assert.Equal("BetAwait", hall.Seat(1).binderScope.Fsm.CurrentName);
        }

        [Fact]
        public void BetAboveTheBalanceShowsTheBalanceError()
        {
            var (hall, model) = Play(0);
            // Index 6 selects 200000, twice the opening balance, so the drop is refused and
            // nothing is taken.
            model.Set("BetArrayIndex", 6);
            hall.Command("press 1 left");
            Assert.Equal(200000ul, model.Get<ulong>("BetValue"));
            Assert.Equal(ZalmeNo.Text.Text.Get("app.errors.balance"), Error(hall));
            Assert.Equal(LocalServerBalances.OpeningBalance, model.Get<ulong>("BalanceValue"));
            Assert.Equal(0, model.GetInt("ActiveBallsCount"));
        }

        [Fact]
        public void PathfinderFindsAPathDownAndNoneUp()
        {
            Hall.Reset();
            // Three nails: two on row 0 and one at (1,1) between them, below both, since y grows
            // downward here. Each Near list names the other two nails with their direction.
            var nails = new[] { new Vector2Int(0, 0), new Vector2Int(2, 0), new Vector2Int(1, 1) }.Select(p =>
            {
                var nail = new GameObject("Nail").AddComponent<Nail>();
                nail.Init(p);
                return nail;
            }).ToArray();
            PathItem Near(PathItem.Dirs dir, Nail nail) => new PathItem { Dir = dir, Nail = nail, GridPos = nail.Position };
            nails[0].Near = new[] { Near(PathItem.Dirs.Right, nails[1]), Near(PathItem.Dirs.BottomRight, nails[2]) };
            nails[1].Near = new[] { Near(PathItem.Dirs.Left, nails[0]), Near(PathItem.Dirs.BottomLeft, nails[2]) };
            nails[2].Near = new[] { Near(PathItem.Dirs.TopLeft, nails[0]), Near(PathItem.Dirs.TopRight, nails[1]) };
            var board = new GameObject("Board");
            board.SetActive(false);
            var finder = board.AddComponent<NailPathfinder>();

            // The returned path includes the start nail as its first item and then goes BottomLeft
            // to nail 2.
            var path = finder.FindPath(nails[1], nails[2]);
            Assert.Equal(new[] { nails[1], nails[2] }, path.Select(p => p.Nail));
            Assert.Equal(PathItem.Dirs.BottomLeft, path[1].Dir);
            // Going up from nail 2 to nail 0 gives an empty path, even though nail 0 is nail 2's
            // TopLeft neighbour.
            Assert.Empty(finder.FindPath(nails[2], nails[0]));
        }
    }
}
