/*
 * Waits for the player to place a bet. Entering raises "AwaitingBet". Button input cycles the bet
 * index, starts or stops the hold to leave, or sends a bet request for this seat. The server's
 * reply moves to "Fly" and applies balance and pilot state. "ExitToLobbyEvent" moves to "ToLobby".
 */
using log4net;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using ZalmeNo.Model;
using UnityEngine;
using ZalmeNo.Settings;
using SolreTec.Common.Device;
using ZalmeNo.Internal.Proto.QuadaNia;
using SolreTec.MiniAppsCommon.Client;
using UniRx;

namespace SolreTec.Cappadocia.States
{
    [State("BetAwait", false)]
    public class BetAwaitState : FSMPlayerState
    {

        public BetAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }
        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("AwaitingBet");
        }

        /// <summary>
        /// The first button sends the bet that the balance covers, the second cycles the bet and
        /// both held start the hold to leave.
        /// </summary>
        [Bind("OnPlayerInputEvent")]
        void InputReceived(ECustomInputCode input, EButtonMode mode)
        {
            // Down starts the hold; any other mode stops it.
            if (input == ECustomInputCode.DoubleButton)
                Model.EventManager.Invoke(mode == EButtonMode.Down ? "StartHoldExit" : "StopHoldExit");
            if (input == ECustomInputCode.SecondButton && mode == EButtonMode.Up)
                Model.Inc("BetArrayIndex");
            // Only the first button's release goes on to place a bet.
            if (input != ECustomInputCode.FirstButton || mode != EButtonMode.Up)
                return;
            // A bet is refused locally only when it exceeds the balance; an equal bet passes.
            if (Model.Get<ulong>("BetValue") > Model.Get<ulong>("BalanceValue"))
            {
                Model.EventManager.Invoke("UI_InsufficientBalance");
                return;
            }
            // The reply is observed on the main thread because it changes the model and the state;
            // an error is only logged, and the state stays BetAwait.
            MiniAppsGameClient.Instance
                .Request(new PSplitPilotGameRequest
                {
                    Bet = new PSplitPilotBet { Place = (uint)PlayerIndex, Bet = Model.Get<ulong>("BetValue") }
                }, playerId: (uint)PlayerIndex)
                .ObserveOnMainThread()
                .Subscribe(OnBetResponse, err => Log.Error("Server Request error during " + GetType().Name + ": " + err));
        }


        [Bind("ExitToLobbyEvent")]
        
        void ExitToLobby()
        {
            Parent.Change("ToLobby");
        }

        void OnBetResponse(PClientResponse res)
        {
            Parent.Change("Fly");
            
            // PlayerIndex - 1 maps seat 1 to Balances[0].
            ServerToClient.Upd_Balance(res.Balances[PlayerIndex-1], true);
            ServerToClient.Upd_PilotState(PlayerIndex, res);
        }
    }
}
