/*
 * Loads a seat's game data from the server and restores any round that was in progress. Enter
 * shows the load screen, and SendInitCall, scheduled with 0.5f, resets BalloonLVL and sends an
 * info request. Its response fills in the value format, Kf values, balance and bet list, then
 * moves the seat to Ready. A failed request asks for Init again.
 */
using SolreTec.MiniAppsCommon;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using ZalmeNo.Settings;
using System;

namespace SolreTec.Balloon.States
{
    [State("Init", false)]
    public class InitState : FSMPlayerState
    {
        public InitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            // IsReady stays false until ReadyState sets it.
            Model.Set("IsReady", false);
            Model.EventManager.Invoke("LoadScreenIn");
        }

        [One(0.5f)]
        void SendInitCall()
        {
            // Reset before the request, so a response whose state is not InPlay leaves the seat
            // with no round running.
            Model.Set("BalloonLVL", -1);

            Model.EventManager.Invoke("InitGame");
            
            MiniAppsGameClient.Instance.Request(new PBalloonGameRequest()
            {
                Info = true
            }, null, (uint) PlayerIndex).ObserveOnMainThread().Subscribe(OnServerResponse, OnError);
        }

        private void OnServerResponse(PClientResponse response)
        {
            var balloonResponse = response.Balloon;

            // values format
            ZalmeNo.Settings.Model.Set("ValueFormat", balloonResponse.Info.ValueFormat);

            //  Kfs per player
            ServerToClient.Upd_Kfs(PlayerIndex, balloonResponse.Info.Kfs);

            // Balance
            ServerToClient.Upd_Balance(response.Balances[PlayerIndex-1], true);

            // Bets array
            ServerToClient.Upd_BetArr(PlayerIndex, balloonResponse.Info.Bets);

            // Only set when absent, so a bet choice made before a re-init survives it.
            if(!Model.ContainsKey("BetArrayIndex"))
                Model.Set("BetArrayIndex", 0);

            // State
            //   Save previous state for reconnecting players
            if (balloonResponse.State != null)
            {
                // Only an InPlay state is restored; any other returned state keeps level -1 from
                // SendInitCall and leaves WinAmount as it was.
                if (balloonResponse.State.State == PBalloonStateStatus.InPlay) // balloon state
                {
                    Model.Set("BalloonLVL", (int)balloonResponse.State.StepCount); // StepCount: how bets balloon has been through
                    if(balloonResponse.State.Bet != null)
                    {
                        Model.Set("BetValue", balloonResponse.State.Bet.Bet);
                        ulong[] kfs = Model.Get<ulong[]>("KfValues");
                        // Same scaling as BetAwait: bet 200 at level 3 with kfs[3] = 250 gives 200
                        // * 250 / 100 = 500.
                        ulong winAmount = balloonResponse.State.Bet.Bet * kfs[Model.GetInt("BalloonLVL")] / 100;
                        Model.Set("WinAmount", winAmount);
                    }
                    else // Bet off state
                        ServerToClient.CheckAndSetValidBet(PlayerIndex);
                }
            }
            else // No previous state in response
            {
                Model.Set("BalloonLVL", -1);
                Model.Set("WinAmount", (ulong)0);
            }

            Parent.Change("Ready");
        }

        /// <summary>
        /// Asks for Init again to repeat the init call.
        /// </summary>
        private void OnError(Exception err)
        {
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
            Parent.Change("Init");
        }
    }
}
