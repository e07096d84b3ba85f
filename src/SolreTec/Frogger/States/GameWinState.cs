/*
 * Plays the final jump onto the end marker by setting the position to RoadPartCount and firing
 * "FrogJump". After the jump duration it shows the win amount for 3 s and fires "GameWon", and
 * later it hands over to Take for the cash-out.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace SolreTec.Frogger.States
{
    [State("GameWin")]
    public class GameWinState : FSMPlayerState
    {
        public GameWinState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        private void Enter()
        {
            Model.Set("FrogJumpPosition", Model.GetInt("RoadPartCount"));
            Model.EventManager.Invoke("FrogJump");
        }

        [One(GD_Values.JUMP_DURATION)]
        private void OnJumpOver()
        {
            Model.EventManager.Invoke("UI_ShowWinSum", Model.Get<ulong>("WinAmount"), 3f);
            Model.EventManager.Invoke("GameWon");
        }
        
        [One(3.6f)]
        private void ToNext()
        {
            Parent.Change("Take");
        }
    }
}
