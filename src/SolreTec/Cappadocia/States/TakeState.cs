/*
 * After a confirmed cash-out, raises "TakeMoney" and hides tooltips. It then stays until
 * "SendFlyFail" moves it to "Fail", which resets the round and returns to "Ready".
 */
using SolreTec.Common.Device;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using ZalmeNo.Model;


namespace SolreTec.Cappadocia.States
{
    [State("Take", false)]
    public class TakeState : FSMPlayerState
    {
        public TakeState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }
        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("TakeMoney");
            Model.EventManager.Invoke("UI_HideAllTooltips");
        }

        [Bind("SendFlyFail")]
        void ToNext()
        {
            Parent.Change("Fail");
        }
    }
}
