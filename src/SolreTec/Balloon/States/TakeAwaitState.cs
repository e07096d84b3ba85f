/*
 * Cashes out a running round for a seat. It sends a take request built from the shared per-seat
 * balloon state, and on success it updates the balance and WinAmount and moves to Take.
 */
using SolreTec.MiniAppsCommon;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using System;
using ZalmeNo.Settings;

namespace SolreTec.Balloon.States
{
    [State("TakeAwait", false)]
    public class TakeAwaitState : FSMPlayerState
    {
        /// <summary>
        /// Read from the shared settings model under a per-seat key, so PlayerIndex 2 reads
        /// "P2State"; its Bet and Id must be set before Enter runs.
        /// </summary>
        PBalloonState State => ZalmeNo.Settings.Model.Get<PBalloonState>($"P{PlayerIndex}State");

        public TakeAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            // The cash-out is sent once on entry. On failure the seat goes back to BetAwait, where
            // it can be sent again.
            MiniAppsGameClient.Instance.Request(new PBalloonGameRequest
                {
                    Take = new PBalloonTake
                    {
                        Bet = new PBalloonBet
                        {
                            Id = State.Bet.Id,
                            StateId = State.Id,
                            PlaceId = (uint)PlayerIndex
                        }
                    }
                }, null, (uint)PlayerIndex)
                .ObserveOnMainThread()
                .Subscribe(response =>
                {
                    ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], false);
                    // WinAmount comes from the server's take result and replaces the value
                    // BetAwait computed from the Kf table.
                    Model.Set("WinAmount", response.Balloon.Take.Bet.Win);
                    Parent.Change("Take");
                }, OnError);
        }

        private void OnError(Exception err)
        {
            Log.Error("Server Request error during " + GetType().Name + ": " + err);
            Parent.Change("BetAwait");
        }
    }
}
