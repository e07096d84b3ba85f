/*
 * Final state for leaving the game. Entering hides tooltips and fires "ToLobby", and this state
 * sets no further transition.
 */
using SolreTec.Common;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace SolreTec.Frogger.States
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
