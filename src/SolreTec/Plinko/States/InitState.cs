/*
 * Starts a session: resets counters, shows the load screen and requests game info from the server.
 * The reply sets number formatting, balance, bet list and multipliers, then moves to Ready; a
 * failed request re-enters Init and so asks again.
 */
using System;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using UniRx;
using Log = ZalmeNo.Log;

namespace SolreTec.Plinko.States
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
            Model.Set("ActiveBallsCount", 0);
            Model.Set("IsReady", false);
            Model.EventManager.Invoke("LoadScreenIn");
        }

        [One(0.5f)]
        private void SendInitCall()
        {
            Model.EventManager.Invoke("InitGame");
            MiniAppsGameClient.Instance.Request(new PPlinkoGameRequest
            {
                Info = true
            }, null, (uint)PlayerIndex).ObserveOnMainThread().Subscribe(OnServerResponse, OnError);
        }

        private void OnError(System.Exception err)
        {
            Log.Error($"Server Request error during {GetType().Name}: {err}");
            // Re-entering Init runs Enter again, so the request repeats until it succeeds.
            Parent.Change("Init");
        }

        private void OnServerResponse(PClientResponse response)
        {
            var reqResponse = response.Plinko;
            Settings.Model.Set("ValueFormat", reqResponse.Info.ValueFormat);
            ServerToClient.Upd_Balance(response.Balances[PlayerIndex-1], true);
            ServerToClient.Upd_BetArr(PlayerIndex, reqResponse.Info.Bets);
            // Set only when absent, so a bet chosen before a re-init is kept and then checked by
            // CheckAndSetValidBet.
            if (!Model.ContainsKey("BetArrayIndex"))
            {
                Model.Set("BetArrayIndex", 0);
            }

            ServerToClient.CheckAndSetValidBet(PlayerIndex);
            Model.Get<GameLogic>("GameLogicInstance").SetNewKFs(reqResponse.Info.Kfs);
            Model.Set("WinAmount", 0ul);
            Parent.Change("Ready");
        }
    }
}
