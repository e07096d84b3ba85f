/*
 * Sends the seat back toward the lobby: entry hides tooltips and raises ToLobby, and the state has
 * no input handler, timer or transition, so the seat stays here.
 */
using SolreTec.MiniAppsCommon;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;

namespace SolreTec.Balloon.States
{
    [State("ToLobby", false)]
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
