/*
 * Sends a cash-out request for this seat as soon as the state is entered. On reply it stops the
 * coefficient from driving the win amount, applies pilot state and balance, and moves to "Take".
 * "SendFlyFail" moves to "Fail" from here.
 */
using ZalmeNo.FSM;
using ZalmeNo.Base;
using ZalmeNo.Model;
using log4net;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Settings;
using System;
using UniRx;

namespace SolreTec.Cappadocia.States
{
    [State("TakeAwait", false)]
    public class TakeAwaitState : FSMPlayerState
    {
        /// <summary>
        /// Reads the per-seat key, "P2State" for player 2.
        /// </summary>
        PSplitPilotState State => Model.Get<PSplitPilotState>(string.Format("P{0}State", PlayerIndex));
        public TakeAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }
        
        [Enter]
        public void Enter()
        {
            MiniAppsGameClient.Instance
                .Request(new PSplitPilotGameRequest
                {
                    Take = new PSplitPilotTake
                    {
                        Place = (uint)PlayerIndex
                    }
                }, playerId: (uint)PlayerIndex)
                .ObserveOnMainThread()
                .Subscribe(response =>
                {
                    // Cleared first, so WinAmount stops following the coefficient before the
                    // confirmed values are applied.
                    Model.Set("KfToWinAmount", false);
                    ServerToClient.Upd_PilotState(PlayerIndex, response);
                    ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], false);
       
         
                    Parent.Change("Take");
                }, OnError);
        }

        private void OnError(System.Exception err)
        {
            // On error the state is kept, so the round stays here until the flight's end moves it
            // to Fail.
            Log.Error("Server Request error during "+GetType().Name+": "+err);
        }

        [Bind("SendFlyFail")]
        void ToNext()
        {
            Parent.Change("Fail");
        }
    }
}
