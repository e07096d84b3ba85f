/*
 * Sends a cash-out request for the current round on entry, built from the bet and state ids stored
 * under the player's "P{index}State" key. The response updates the balance and "WinAmount" and
 * moves to Take. A failure returns to BetAwait.
 */
using System;
using SolreTec.Common.Device;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using UnityEngine;
using Model = ZalmeNo.Settings.Model;

namespace SolreTec.Frogger.States
{
    [State("TakeAwait")]
    public class TakeAwaitState : FSMPlayerState
    {
        private PFrogState State
        {
            // The key is per player, for example "P2State" for player 2. It is dereferenced
            // through Bet when the request is built, so it has to hold a state with a bet by the
            // time this state is entered.
            get { return ZalmeNo.Settings.Model.Get<PFrogState>($"P{PlayerIndex}State"); }
        }
        
        public TakeAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }
        
        [Enter]
        public void Enter()
        {
            MiniAppsGameClient.Instance.Request(new PFrogGameRequest()
                {
                    Take = new PFrogTake()
                    {
                        Bet = new PFrogBet()
                        {
                            Id = State.Bet.Id,
                            StateId = State.Id,
                            PlaceId = (uint) PlayerIndex
                        }
                    }
                }, null, (uint) PlayerIndex)
                .ObserveOnMainThread()
                .Subscribe(response =>
                {
                    // Balances is indexed from 0 while PlayerIndex starts at 1.
                    ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], false);
                    Model.Set("WinAmount", response.Frog.Take.Bet.Win);
                    
                    Parent.Change("Take");
                }, OnError);
        }

        /// <summary>
        /// On error the player goes back to BetAwait, where the cash-out can be sent again.
        /// </summary>
        private void OnError(Exception err)
        {
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
            Parent.Change("BetAwait");
        }
    }
}
