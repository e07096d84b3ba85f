/*
 * Shows a cash-out: entry raises TakeMoney, hides tooltips and passes WinAmount with 3f to
 * UI_ShowWinSum. ToNext, scheduled with CASHOUT_DURATION, then clears the level and win amount and
 * returns to Ready for a new round.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using ZalmeNo.Settings;
using UnityEngine;

namespace SolreTec.Balloon.States
{

    [State("Take", false)]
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
        void ToNext()
        {
            Model.Set("BalloonLVL", -1);
            Model.Set("WinAmount", (ulong)0);
            Parent.Change("Ready");
        }
    }
}
