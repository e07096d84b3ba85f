/*
 * Ends the flight and reports the loss on entering. After GD_Values.LOSE_RESTART_DURATION it
 * resets the win amount and coefficient and returns to "Ready".
 */
using System;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using ZalmeNo.Model;
using ZalmeNo.Settings;

namespace SolreTec.Cappadocia.States
{
    [State("Fail", false)]
    public class FailState : FSMPlayerState
    {
        public FailState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }
        [Enter]
        public void Enter()

        {
            Model.EventManager.Invoke("EndFly");
            Model.EventManager.Invoke("GameLost");
        }


        [One(GD_Values.LOSE_RESTART_DURATION)]
        void ToNext()
        {
            Model.Set("WinAmount", (UInt64)0);
            // KfValue is in hundredths, so 100 is 1.00x, the value ViewKF shows as "01.00x".
            Model.Set("KfValue", (UInt64)100); 
            Parent.Change("Ready");
        }
    }
}
