/*
 * Marks a round that reached the top level: entry raises GameWon, which WinAmountUI plays as the
 * big-win animation, and ToNext, scheduled with WIN_RESTART_DURATION, moves the seat to Take to
 * collect.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Balloon.States
{
    [State("GameWin", false)]
    public class GameWinState : FSMPlayerState
    {
        public GameWinState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        void OnEnter()
        {
            Model.EventManager.Invoke("GameWon");
        }

        [One(GD_Values.WIN_RESTART_DURATION)]
        void ToNext()
        {
            Parent.Change("Take");
        }
    }
}
