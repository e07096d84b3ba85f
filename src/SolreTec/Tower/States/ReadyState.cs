/*
 * Resets per-game values (floor size 10, win amount, background height), hides the load screen,
 * syncs the balance and restarts the scene, then goes straight on to BetAwait; "IsReady" stays
 * true until Init clears it.
 */
using UnityEngine;
using ZalmeNo.Base;
using SolreTec.MiniAppsCommon.Client;
using ZalmeNo.FSM;
using SolreTec.Common.Device;
using RavingBots.MultiInput;

using ZalmeNo.Model;


namespace SolreTec.Tower.States
{
	[State("Ready")]
	public class ReadyState : FSMPlayerState
	{
		public ReadyState(int playerIndex, ZalmeNo.Base.IBinderScope scope) : base(playerIndex, scope)
		{
		}

		[ZalmeNo.FSM.Enter]
		public void Enter()
        {
			Model.Set("IsReady", true);
			Model.EventManager.Invoke("LoadScreenOut");
			Model.Set("TowerFloorSize", 10);
			Model.Set("WinAmount", 0ul);
			Model.Set("BGHeight", 0f);
			Model.EventManager.Invoke("SyncBalance");
			Model.EventManager.Invoke("RestartGame");
			Parent.Change("BetAwait", false);
        }

	} // ReadyState
}
