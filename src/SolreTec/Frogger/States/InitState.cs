/*
 * Loads the game for a player. Entering clears "IsReady" and shows the load screen. After 0.5 s it
 * resets the position and asks the server for game info. The response sets the value format,
 * coefficients, balance and bet list, restores the position and bet of a round still in play, and
 * switches to Ready. A failed request re-enters Init, which tries again after another 0.5 s.
 */
using System;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using Model = ZalmeNo.Settings.Model;

namespace SolreTec.Frogger.States
{
    [State("Init")]
    public class InitState : FSMPlayerState
    {
        public InitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.Set("IsReady", false);
            Model.EventManager.Invoke("LoadScreenIn");
        }

        [One(0.5f)]
        private void SendInitCall()
        {
            Model.Set("FrogJumpPosition", -1);
            Model.EventManager.Invoke("InitGame");
            MiniAppsGameClient.Instance.Request(new PFrogGameRequest()
                {
                    Info = true
                }, null, (uint) PlayerIndex)
                .ObserveOnMainThread()
                .Subscribe(OnServerResponse, OnError);
        }

        private void OnError(Exception err)
        {
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
            // Re-entering runs Enter again, so the load screen stays up and the 0.5 s request
            // timer restarts.
            Parent.Change("Init");
        }

        private void OnServerResponse(PClientResponse response)
        {
            PFrogGameResponse values = response.Frog;

            ZalmeNo.Settings.Model.Set("ValueFormat", values.Info.ValueFormat);
            ServerToClient.Upd_Kfs(PlayerIndex, values.Info.Kfs);
            ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1]);
            ServerToClient.Upd_BetArr(PlayerIndex, values.Info.Bets);

            // Keeps any bet index already in the model rather than resetting it to 0.
            if (!Model.ContainsKey("BetArrayIndex"))
            {
                Model.Set("BetArrayIndex", 0);
            }

            if (values.State != null)
            {
                // Only a round still in play restores position and bet. For other states the
                // position stays at -1 from SendInitCall, while PrizeSum is copied in every case.
                if (values.State.State == PFrogStateStatus.InPlay)
                {
                    Model.Set("FrogJumpPosition", (int) values.State.StepCount);

                    if (values.State.Bet != null)
                    {
                        Model.Set("BetValue", values.State.Bet.Bet);
                    }
                    else
                    {
                        // With no bet in the state, the choice of a valid bet is left to
                        // CheckAndSetValidBet.
                        ServerToClient.CheckAndSetValidBet(PlayerIndex);
                    }
                }

                Model.Set("PrizeSum", values.State.PrizeSum);
            }
            else
            {
                Model.Set("FrogJumpPosition", -1);
            }
            
            Parent.Change("Ready");
        }
    }
}
