/*
 * Reports a stored drop result as a win or loss event, discards the result and goes straight back
 * to BetAwait.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Plinko.States
{
    [State("Drop")]
    public class DropState : FSMPlayerState
    {
        public DropState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {

        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("UI_HideAllTooltips");
            if (Model.Get<DropData>("PlinkoBallDropData").IsWin)
            {
                Model.EventManager.Invoke("BetWin");
            }
            else
            {
                Model.EventManager.Invoke("BetLose");
            }

            // The result is removed before the change so a stale DropData is never read on the
            // next entry.
            Model.Remove("PlinkoBallDropData");
            Parent.Change("BetAwait");
        }


    }
}
