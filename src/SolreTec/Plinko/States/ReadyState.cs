/*
 * Marks the game ready, hides the load screen, resets the win total, triggers balance sync, gate
 * redraw and restart events, then moves on to BetAwait.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Plinko.States
{
    [State("Ready")]
    public class ReadyState : FSMPlayerState
    {
        public ReadyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.Set("IsReady", true);
            Model.EventManager.Invoke("LoadScreenOut");
            Model.Set("WinAmount", 0ul);
            Model.EventManager.Invoke("SyncBalance");
            Model.EventManager.Invoke("RedrawGates");
            Model.EventManager.Invoke("RestartGame");
            Parent.Change("BetAwait");
        }
    }
}
