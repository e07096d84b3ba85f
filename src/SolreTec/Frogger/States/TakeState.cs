/*
 * Shows the cash-out and ends the round. Entering fires "TakeMoney", hides tooltips and shows
 * "WinAmount" for 3 s. After CASHOUT_DURATION the position goes back to -1, the prize sums to 0,
 * and the machine returns to Ready. It is reached from both TakeAwait and GameWin.
 */
using SolreTec.Common;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace SolreTec.Frogger.States
{
    [State("Take")]
    public class TakeState : FSMPlayerState
    {
        public TakeState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("TakeMoney");
            Model.EventManager.Invoke("UI_HideAllTooltips");
            Model.EventManager.Invoke("UI_ShowWinSum", Model.Get<ulong>("WinAmount"), 3f);
        }

        [One(GD_Values.CASHOUT_DURATION)]
        private void ToNext()
        {
            Model.Set("FrogJumpPosition", -1);
            Model.Set("PrizeSumDelta", 0ul);
            Model.Set("PrizeSum", 0ul);
            Parent.Change("Ready");
        }
    }
}
