/*
 * Plays out a pull that BetAwait has already resolved with the server, reading JumpStatus rather
 * than asking again. OnAnimOver, scheduled with INFLATION_DURATION, then returns to BetAwait for
 * another pull, ends the round in GameWin or goes to Fail.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;

namespace SolreTec.Balloon.States
{
    [State("Inflate", false)]
    public class InflateState : FSMPlayerState
    {
        private bool Win;
        
        public InflateState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("UI_HideAllTooltips");
            Model.EventManager.Invoke("InflateEvent");
            // Every status except Lose counts as a win here, including InPlay.
            Win = (Model.Get<PBalloonStateStatus>("JumpStatus")) != PBalloonStateStatus.Lose;
            if(Win)
                Model.EventManager.Invoke("BetWin");
            else
                Model.EventManager.Invoke("BetLose");
        }

        [One(GD_Values.INFLATION_DURATION)]
        void OnAnimOver()
        {
            if (Win)
            {
                // With BalloonMaxLVL 8 from ReadyState, reaching level 7 ends the round in
                // GameWin.
                if (Model.GetInt("BalloonLVL") >= Model.GetInt("BalloonMaxLVL")-1)
                {
                    Model.EventManager.Invoke("BigWinBalloonEvent");
                    Parent.Change("GameWin");
                }
                else
                    Parent.Change("BetAwait");
            }
            else
                Parent.Change("Fail");
        }
    }
}
