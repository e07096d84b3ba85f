/*
 * Runs while the balloon flies. Entering hides tooltips, lets the shown coefficient drive the win
 * amount and starts the flight. Releasing the second button asks to cash out through "TakeAwait",
 * and "SendFlyFail" ends the round in "Fail".
 */
using SolreTec.Common.Device;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using ZalmeNo.Model;

namespace SolreTec.Cappadocia.States
{
    [State("Fly", false)]
    public class FlyState : FSMPlayerState
    {
        public FlyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }
        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("UI_HideAllTooltips");
            // Lets ViewWinSetter recompute WinAmount from each shown coefficient step; TakeAwait
            // clears it once the cash-out is confirmed.
            Model.Set("KfToWinAmount", true);
            Model.EventManager.Invoke("StartFly");
        }

        [Bind("OnPlayerInputEvent")]
        void InputReceived(ECustomInputCode input, EButtonMode mode)
        {
            // Holding both buttons only shows a warning here; leaving to the lobby is not possible
            // mid-flight.
            if (input == ECustomInputCode.DoubleButton && mode == EButtonMode.Down)
            {
                Model.EventManager.Invoke("UI_CantLeaveToLobby");
            }
            
            if (input == ECustomInputCode.SecondButton && mode == EButtonMode.Up)
            {
                Parent.Change("TakeAwait");
            }
        }

        [Bind("SendFlyFail")]
        public void OnFlyOut()
        {
            Parent.Change("Fail");
        }
    }
}
