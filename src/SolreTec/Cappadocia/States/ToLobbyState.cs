/*
 * Entered from BetAwait on "ExitToLobbyEvent"; raises "ToLobby" and hides tooltips, and no further
 * transition is bound here.
 */
using log4net;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using UnityEngine;
using ZalmeNo.Model;
using ZalmeNo.Settings;

namespace SolreTec.Cappadocia.States
{
    [State("ToLobby", false)]
    public class ToLobbyState : FSMPlayerState
    {

        public ToLobbyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope) { }
        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("ToLobby");
            Model.EventManager.Invoke("UI_HideAllTooltips");
        }
    }
}
