/*
 * Drives MiniAppsGameClient requests against a scene built by Hall and checks the replies against
 * the shared settings model. Send subscribes to the request's observable and advances hall time so
 * the reply can arrive. It then returns the response and hands out the stream's error, so a test
 * can assert on either path. Scene builds a hall and lets it settle before any request is sent.
 */
using System;
using System.Linq;
using Example;
using SolreTec.MiniAppsCommon.Client;
using UniRx;
using Xunit;
using ZalmeNo.Internal;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace MiniGames.Tests
{
    public class ClientTests
    {
        /// <summary>
        /// A reply that has not arrived within the 0.1 s of hall time leaves both the response and
        /// the error null.
        /// </summary>
        private static PClientResponse Send(Hall hall, PFrogGameRequest request, out Exception error)
        {
            PClientResponse response = null;
            Exception failed = null;
            MiniAppsGameClient.Instance.Request(request, null, 1).Subscribe(r => response = r, e => failed = e);
            hall.Wait(0.1f);
            error = failed;
            return response;
        }

        private static PFrogBet Bet(ulong bet) => new PFrogBet { Bet = bet, PlaceId = 1 };

        private static Hall Scene()
        {
            var hall = Hall.Build();
            hall.Wait(0.1f);
            return hall;
        }

        [Fact]
        public void FrogPullAndTakeReachTheModuleAndChangeTheBalance()
        {
            var hall = Scene();
            PClientResponse response;
            // Pulls are repeated until a reply's state is InPlay, because the take below needs a
            // round in play.
            do
            {
                response = Send(hall, new PFrogGameRequest { Pull = new PFrogPull { Bet = Bet(1000) } }, out _);
            }
            while (response.Frog.State.State != PFrogStateStatus.InPlay);
            Assert.Same(response.Frog.State, ZalmeNo.Settings.Model.Get<PFrogState>("P1State"));
            var before = ZalmeNo.Settings.Model.GetLong("P1Balance");

            var take = Send(hall, new PFrogGameRequest { Take = new PFrogTake { Bet = Bet(0) } }, out var error);

            Assert.Null(error);
            Assert.Equal(PFrogStateStatus.Win, take.Frog.State.State);
            // The payout is the 1000 stake times the Kfs entry at StepCount, read in hundredths.
            // With 215 at that index, the balance grows by 1000 × 215 / 100 = 2150.
            Assert.Equal(before + (long)(1000 * take.Frog.State.Kfs[(int)take.Frog.State.StepCount] / 100), ZalmeNo.Settings.Model.GetLong("P1Balance"));
        }

        [Fact]
        public void BetAboveTheBalanceArrivesAsTheStreamsError()
        {
            var hall = Scene();
            // A bet of ulong.MaxValue exceeds the balance, so the reply comes through OnError as a
            // GameTcpException carrying the status, and no response is set.
            var response = Send(hall, new PFrogGameRequest { Pull = new PFrogPull { Bet = Bet(ulong.MaxValue) } }, out var error);
            Assert.Null(response);
            var refused = Assert.IsType<GameTcpException<PFrogGameStatus>>(error);
            Assert.Equal(PFrogGameStatus.PFrogStatusError, refused.Status);
        }

        [Fact]
        public void UpdatersPingSetsGameLoaded()
        {
            var hall = Hall.Build();
            // GameLoaded is still false right after the build and only turns true once 1.5 s of
            // hall time has passed.
            Assert.False(ZalmeNo.Settings.Model.GetBool("GameLoaded"));
            hall.Wait(1.5f);
            Assert.True(ZalmeNo.Settings.Model.GetBool("GameLoaded"));
        }
    }
}
