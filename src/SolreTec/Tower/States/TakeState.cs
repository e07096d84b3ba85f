/*
 * On entry raises "TakeMoney" and hides all tooltips; ToNext, tagged with
 * GD_Values.CASHOUT_DURATION, sets CurrentFloor to -1 and moves the player to Ready.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Tower.States
{
    [State("Take")]
    public class TakeState : FSMPlayerState
    {
        public TakeState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("TakeMoney");
            Model.EventManager.Invoke("UI_HideAllTooltips");
        }

        [One(GD_Values.CASHOUT_DURATION)]
        private void ToNext()
        {
            Model.Set("CurrentFloor", -1);
            Parent.Change("Ready");
        }
    }
}
