/*
 * Hides tooltips and raises the lobby event; nothing here leaves this state.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Plinko.States
{
    [State("ToLobby")]
    public class ToLobbyState : FSMPlayerState
    {
        public ToLobbyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("UI_HideAllTooltips");
            Model.EventManager.Invoke("ToLobby");
        }
    }
}
