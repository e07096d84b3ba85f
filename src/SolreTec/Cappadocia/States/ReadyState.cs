/*
 * Marks the seat ready, hides the loading screen, syncs the balance, shows the start tooltip and
 * raises "RestartGame" so views reset. It then passes straight on to "BetAwait", so nothing waits
 * in this state.
 */
using log4net;
using ZalmeNo.FSM;
using ZalmeNo.Base;
using UnityEngine;
using ZalmeNo.Model;
using ZalmeNo.Settings;

namespace SolreTec.Cappadocia.States
{
    [State("Ready", false)]
    public class ReadyState : FSMPlayerState
    {
        public ReadyState(int playerIndex, IBinderScope scope) : base(playerIndex, scope)
        {
        }

        [Enter]
        public void Enter()
        {
            Model.EventManager.Invoke("UI_ShowStartTooltip");
            Model.Set("IsReady", true);
            Model.EventManager.Invoke("LoadScreenOut");
            Model.EventManager.Invoke("SyncBalance");
            Model.EventManager.Invoke("RestartGame");

            Parent.Change("BetAwait");
        }
    }
}
