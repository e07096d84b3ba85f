/*
 * Shows the loss. Entering fires "GameLost". After LOSE_RESTART_DURATION the position is reset to
 * -1, both prize sums to 0, and the machine returns to Ready for a new round.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace SolreTec.Frogger.States
{
    [State("Fail")]
    public class FailState : FSMPlayerState
    {
        public FailState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("GameLost");
        }

        [One(GD_Values.LOSE_RESTART_DURATION)]
        private void ToNext()
        {
            Model.Set("FrogJumpPosition", -1);
            Model.Set("PrizeSumDelta", 0ul);
            Model.Set("PrizeSum", 0ul);
            Parent.Change("Ready");
        }
    }
}
