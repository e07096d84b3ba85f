/*
 * Handles a lost round: on entry it raises GameLost and zeroes WinAmount, then ToNext, scheduled
 * with LOSE_RESTART_DURATION, sets BalloonLVL to -1 so that Ready and BetAwait start a fresh
 * round.
 */
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UnityEngine;

namespace SolreTec.Balloon.States
{
    [State("Fail", false)]
    public class FailState : FSMPlayerState
    {
        public FailState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("GameLost");
            Model.Set("WinAmount", (ulong)0);
        }

        [One(GD_Values.LOSE_RESTART_DURATION)]
        void ToNext()
        {
            Model.Set("BalloonLVL", -1);
            Parent.Change("Ready");
        }

    }
}
