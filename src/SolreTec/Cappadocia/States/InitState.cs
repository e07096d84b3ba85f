/*
 * Prepares a seat. Entering clears IsReady and shows the loading screen, and half a second later
 * an info request goes out for this seat. The reply sets the value format, balance, bet list and
 * tick interval and resets the win values when there is no round state, then moves to "Ready". An
 * error is logged and calls Change("Init").
 */
using System;
using log4net;
using SolreTec.Common.Device;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using UniRx;
using UnityEngine;
using ZalmeNo.Model;
using ZalmeNo.Settings;
using ZalmeNo.Internal.Proto.QuadaNia;

namespace SolreTec.Cappadocia.States
{
    [State("Init", false)]
    public class InitState : FSMPlayerState
    {
        public InitState (int playerIndex, IBinderScope scope) : base(playerIndex, scope){}
        [Enter]
        public void Enter()
        {
            Model.Set("IsReady", false);
            Model.EventManager.Invoke("LoadScreenIn");
            
        }

        [One(0.5f)]
        void SendInitCall()
        {
            Model.EventManager.Invoke("InitGame");
            // playerId carries the player index so the shared cabinet routes the reply to
            // this seat.
            MiniAppsGameClient.Instance
                .Request(new PSplitPilotGameRequest
                {
                    Info = new PSplitPilotInfo
                    {
                    }
                }, playerId: (uint)PlayerIndex)
                .ObserveOnMainThread()
                .Subscribe(OnServerResponse, OnError);
        }

        void OnServerResponse(PClientResponse response)
        {
            var s = response.SplitPilot;
            ZalmeNo.Settings.Model.Set("ValueFormat", s.Info.ValueFormat);
            // PlayerIndex - 1 maps seat 1 to Balances[0].
            ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], true);
            ServerToClient.Upd_BetArr(PlayerIndex, s.Info.Bets);

            // An existing bet index is kept; only a missing one starts at 0.
            if(!Model.ContainsKey("BetArrayIndex")) {
                Model.Set("BetArrayIndex", 0);
            }
            
            // With no round state, the win amount and coefficient start fresh at 0 and 100
            // (1.00x); otherwise the stored values stay.
            if (s.State == null)
            {
                Model.Set("WinAmount", (UInt64)0);
                Model.Set("KfValue", (UInt64)100);
            }

            // TickInterval comes from the round state, so it is updated only when a state exists;
            // ViewKF picks it up through OnTickIntervalChanged.
            if (s.State != null)
                Model.Set("TickInterval", s.State.TickInterval);
            Parent.Change("Ready", false);
        }

        void OnError(System.Exception err)
        {
            Log.Error("Server Request error during "+GetType().Name+": "+err);
            Parent.Change("Init", false);
        }
    }
}
