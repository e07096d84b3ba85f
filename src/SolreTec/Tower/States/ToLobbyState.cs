/*
 * On entry hides every tooltip and then raises "ToLobby"; the state defines no transition of its
 * own.
 */
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;

namespace SolreTec.Tower.States
{
    [State("ToLobby")]
    public class ToLobbyState : FSMPlayerState
    {
        public ToLobbyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("UI_HideAllTooltips");
            Model.EventManager.Invoke("ToLobby");
        }
    }
}
