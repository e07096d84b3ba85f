/*
 * Tower state that sends the player's cash-out to the server. On entry it builds a take request
 * from the bet and state ids stored in the Model under "P{index}State". A response updates the
 * balance and "WinAmount" and moves to Take; an error returns to BetAwait.
 */
using System;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using UniRx;

namespace SolreTec.Tower.States
{
    [State("TakeAwait")]
    public class TakeAwaitState : FSMPlayerState
    {
        /// <summary>
        /// Read from the Model on every access, with null when nothing is stored; Enter
        /// dereferences it, so the state must be set before this one is entered.
        /// </summary>
        private PTowerState State =>
            Settings.Model.Get($"P{PlayerIndex}State", (PTowerState) null);

        public TakeAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }

        [Enter]
        public void Enter()
        {
            // ObserveOnMainThread delivers the response on Unity's main thread, where the Model
            // and the state machine are used.
            MiniAppsGameClient.Instance.Request(new PTowerGameRequest
            {
                Take = new PTowerTake
                {
                    Bet = new PTowerBet
                    {
                        Id = State.Bet.Id,
                        StateId = State.Id,
                        PlaceId = (uint) PlayerIndex,
                    },
                },
            }, null, (uint) PlayerIndex).ObserveOnMainThread().Subscribe(response =>
            {
                // Balances is indexed from zero while PlayerIndex, also sent as PlaceId, starts at
                // 1.
                ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1]);
                Model.Set("WinAmount", response.Tower.Take.Bet.Win);
                // The state changes to Take only after a successful response; on error it goes
                // back to BetAwait.
                Parent.Change("Take");
            }, OnError);
        }

        private void OnError(Exception err)
        {
            // Back in BetAwait the player can send the cash-out again.
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
            Parent.Change("BetAwait");
        }
    }
}
