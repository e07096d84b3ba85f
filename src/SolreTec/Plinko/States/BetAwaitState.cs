/*
 * Waits for player input between drops and places bets. The first button sends a bet request,
 * which the reqSent flag allows only once until the response or error arrives; the response debits
 * the shown balance, records the result as DropData and moves to Drop. Other inputs change the bet
 * index or start and stop a hold-to-exit, which is refused while balls are still falling.
 */
using SolreTec.Common.Device;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;
using SolreTec.MiniAppsCommon.Client;

namespace SolreTec.Plinko.States
{
    [State("BetAwait")]
    public class BetAwaitState : FSMPlayerState
    {
        public BetAwaitState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("AwaitingBet");
            // Cleared on each entry, which is how the next bet is allowed after DropState returns
            // here.
            reqSent = false;
            Model.EventManager.Invoke("UI_ShowStartTooltip");
        }

        [ZalmeNo.Model.Bind("OnPlayerInputEvent")]
        private void InputReceived(ECustomInputCode input, EButtonMode mode)
        {
            if (input == ECustomInputCode.DoubleButton)
            {
                // ActiveBallsCount is kept by PlinkoBall's OnEnable and OnDisable.
                if (Model.GetInt("ActiveBallsCount", 0) > 0)
                {
                    Model.EventManager.Invoke("UI_CantLeaveToLobby");
                    return;
                }

                if (mode == EButtonMode.Down)
                {
                    Model.EventManager.Invoke("StartHoldExit");
                }
                else if (mode == EButtonMode.Up)
                {
                    Model.EventManager.Invoke("StopHoldExit");
                }
            }

            if (input == ECustomInputCode.FirstButton && mode == EButtonMode.Up && !reqSent)
            {
                // Compares against BalanceValue, not the ViewBalance that the response debits.
                if (Model.Get<ulong>("BetValue") > Model.Get<ulong>("BalanceValue"))
                {
                    Model.EventManager.Invoke("UI_InsufficientBalance");
                    return;
                }

                MiniAppsGameClient.Instance.Request(new PPlinkoGameRequest
                {
                    Pull = new PPlinkoPull
                    {
                        Bet = new PPlinkoBet
                        {
                            Bet = Model.Get<ulong>("BetValue"),
                            PlaceId = (uint)PlayerIndex
                        }
                    }
                }, null, (uint)PlayerIndex).ObserveOnMainThread().Subscribe(response =>
                {
                    var reqResponse = response.Plinko;
                    DropData dropData = new DropData { IsWin = reqResponse.State.State == PPlinkoStateStatus.Win };
                    // The response's Balances list is indexed from zero while PlayerIndex starts
                    // at 1, hence the -1.
                    Model.Set("ViewBalance", Model.Get<ulong>("ViewBalance") - reqResponse.Pull.Bet.Bet);
                    if (reqResponse.State.State == PPlinkoStateStatus.Win)
                    {
                        dropData.TargetKF = reqResponse.State.Kf;
                        dropData.WinAmount = reqResponse.Pull.Bet.Win;
                    }

                    ServerToClient.Upd_Balance(response.Balances[PlayerIndex - 1], false);

                    Model.Set("PlinkoBallDropData", dropData);

                    Parent.Change("Drop");
                }, OnError);
                // Set straight after the request is sent, so presses before the reply send no
                // duplicate bet.
                reqSent = true;
            }
            else if (input == ECustomInputCode.SecondButton && mode == EButtonMode.Up)
            {
                Model.Inc("BetArrayIndex", 1);
            }

            if (input == ECustomInputCode.ScrollMoveUp)
            {
                Model.Set("BetArrayIndex", Model.Get("MaxBetIndex"));
            }
        }

        private void OnError(System.Exception err)
        {
            Log.Error($"Server Request error during {GetType().Name}: {err}");
            // Clearing the flag lets the next press retry the bet.
            reqSent = false;
        }

        [ZalmeNo.Model.Bind("ExitToLobbyEvent")]
        private void ExitToLobby()
        {
            Parent.Change("ToLobby");
        }

        private bool reqSent;
    }
}
