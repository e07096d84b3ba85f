/*
 * Tests seat lobbies in a hall with Frogger and a blank game, driven by mouse, keyboard and
 * joystick commands and read back from Hall.Show text. Start plugs two mice and, with inGame,
 * opens Frogger for seat 1 with a right click. The tests check which game a seat opens and that
 * repeated starts build a single game instance. They also check how holding both buttons leaves a
 * game or is ignored.
 */
using Example;
using SolreTec;
using SolreTec.Frogger;
using UnityEngine;
using Xunit;

namespace MiniGames.Tests
{
    public class LobbyTests
    {
        /// <summary>
        /// A hall of Frogger and a blank game with seats 1 and 2 in their lobbies; with inGame,
        /// seat 1 clicks Frogger and waits in its betting state.
        /// </summary>
        private static Hall Start(bool inGame = false)
        {
            var hall = Hall.Build(FroggerPrefab.Build(), FrameLoop.CreatePrefab("Blank"));
            hall.Command("mouse 1");
            hall.Command("mouse 2");
            hall.Wait(1);
            if (inGame)
            {
                hall.Command("press 1 right");
                hall.Wait(2);
            }
            return hall;
        }

        [Fact]
        public void RightButtonStartsCentredGameForThatSeatOnly()
        {
            var hall = Start();
            // After key S, seat 1's centred game is Blank rather than Frogger, while seat 2 stays
            // in its lobby.
            hall.Command("key S");
            hall.Command("press 1 right");
            hall.Wait(1);
            var show = hall.Show();
            Assert.Contains("Seat 1: Blank,", show);
            Assert.Contains("Seat 2: Lobby,", show);
        }

        [Fact]
        public void ADoubleClickBuildsTheGameOnce()
        {
            var hall = Start();
            // The second click arrives before the first build has had time to finish, yet only one
            // FroggerGameFSM may exist afterwards.
            hall.Command("press 1 right");
            hall.Command("press 1 right");
            hall.Wait(2);
            Assert.Single(hall.Seat(1).GetComponentsInChildren<FroggerGameFSM>());
        }

        [Fact]
        public void TwoStartsBeforeTheBuildBuildTheGameOnce()
        {
            var hall = Start();
            // StartGame is called twice directly, before the 1 s wait lets either build run.
            hall.Seat(1).StartGame(hall.Controller.Games[0]);
            hall.Seat(1).StartGame(hall.Controller.Games[0]);
            hall.Wait(1);
            Assert.Single(hall.Seat(1).GetComponentsInChildren<FroggerGameFSM>());
        }

        [Fact]
        public void ScannerKeyOfAJoystickMovesOnlyItsSeatsLobby()
        {
            var hall = Hall.Build(FroggerPrefab.Build(), FrameLoop.CreatePrefab("Blank"));
            hall.Command("mouse 1");
            hall.Command("joy 2");
            hall.Wait(1);
            // Button 5 moves the joystick seat's selection and Button 2 opens the centred game.
            // The match leaves out the seat number so it does not depend on which seat the
            // joystick received.
            hall.Command("joypress 2 Button 5");
            hall.Command("joypress 2 Button 2");
            hall.Wait(1);
            var show = hall.Show();
            Assert.Contains("Seat 1: Lobby,", show);
            Assert.Contains(": Blank,", show);
        }

        [Fact]
        public void BetShowsAgainWhenAGameOpensAfterTheLobby()
        {
            var hall = Start(true);
            // The 3.5 s hold leaves to the lobby. The next right press reopens Frogger, and the
            // bet text must show the first bet of 10 again.
            hall.Command("down 1 both");
            hall.Wait(3.5f);
            hall.Command("up 1 both");
            hall.Wait(1);
            hall.Command("press 1 right");
            hall.Wait(2);
            Assert.Contains("Bet: " + 10UL.FormatValue(), hall.Show());
        }

        /// <summary>
        /// Holding for 3.5 s is long enough to reach the lobby, while 1.5 s is not and the seat
        /// stays in Frogger's BetAwait.
        /// </summary>
        [Theory]
        [InlineData(3.5f, "Lobby, state ToLobby")]
        [InlineData(1.5f, "Frogger, state BetAwait")]
        public void HoldingBothButtonsLeavesOnlyWhenHeldFully(float hold, string shown)
        {
            var hall = Start(true);
            hall.Command("down 1 left");
            hall.Command("down 1 right");
            hall.Wait(hold);
            hall.Command("up 1 left");
            hall.Command("up 1 right");
            hall.Wait(3);
            Assert.StartsWith($"Seat 1: {shown},", hall.Show());
        }

        [Fact]
        public void BetAboveBalanceShowsBalanceError()
        {
            var hall = Start(true);
            // 100001 is one more than the 100000 balance, so the press must show the balance error
            // instead of jumping.
            hall.Seat(1).binderScope.Model.Set("BetValue", 100001UL);
            hall.Command("press 1 left");
            var show = hall.Show();
            Assert.Contains("Bet: " + 100001UL.FormatValue(), show);
            Assert.Contains("Message: " + ZalmeNo.Text.Text.Get("app.errors.balance"), show);
        }
    }
}
