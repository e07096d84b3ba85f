/*
 * Passes straight through between rounds: it marks the seat ready, fixes BalloonMaxLVL at 8,
 * raises SyncBalance and RestartGame, then hands over to BetAwait within the same Enter.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Balloon.States
{
    [State("Ready", false)]
    public class ReadyState : FSMPlayerState
    {
        public ReadyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.Set("IsReady", true);
            Model.Set("BalloonMaxLVL", 8);
            Model.EventManager.Invoke("SyncBalance");
            Model.EventManager.Invoke("RestartGame");
            Parent.Change("BetAwait");
        }
    }
}
