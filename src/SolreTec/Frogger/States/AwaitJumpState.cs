/*
 * Waits for GameLogic to report that the frog's target lane is clear. Entering fires "AwaitJump",
 * and the "SendJumpEvent" reply switches to Jump. Meanwhile a double-button press only shows a
 * message that the player cannot leave.
 */
using SolreTec.Common.Device;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace SolreTec.Frogger.States
{
    [State("AwaitJump")]
    public class AwaitJumpState : FSMPlayerState
    {
        public AwaitJumpState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("AwaitJump");
        }

        [Bind("OnPlayerInputEvent")]
        private void InputReceived(ECustomInputCode input, EButtonMode mode)
        {
            switch (input)
            {
                case ECustomInputCode.DoubleButton:
                    if (mode == EButtonMode.Down)
                    {
                        Model.EventManager.Invoke("UI_CantLeaveToLobby");
                    }
                    break;
            }
        }
        
        [Bind("SendJumpEvent")]
        private void ToJump()
        {
            Parent.Change("Jump");
        }
    }
}
