/*
 * Builds and runs one player's tower state machine. On start it finds the BinderScopeExt in a
 * parent and points the canvas at the player's camera. It then replaces any earlier FSM with a
 * fresh one holding all nine states and starts it in Init. Each frame it advances that FSM by the
 * frame time.
 */
using System;
using ZalmeNo;
using ZalmeNo.Base;
using UnityEngine;
using SolreTec.Common.Device;
using SolreTec.MiniAppsCommon.Client;
using SolreTec.Tower.States;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Settings;
using Google.Protobuf;
using InputManager = RavingBots.MultiInput.InputManager;

namespace SolreTec.Tower
{
	public class TowerGameFSM : MonoBehaviourExt
	{
		[NonSerialized] private BinderScopeExt m_scope;
		/// <summary>
		/// Looked up in the parents on first use and cached; a missing scope stops StartFsm with an
		/// exception.
		/// </summary>
		private BinderScopeExt scope => m_scope == null ? m_scope = GetComponentInParent<BinderScopeExt>() : m_scope;

		public GameLogic LogicInstance;

		[OnStart]
		private void StartFsm()
		{
			if (scope == null) throw new ArgumentNullException($"Scope for FSM of {gameObject.name} is not found!");

			if (TryGetComponent(out Canvas canvas))
			{
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				// The camera is searched among the parent's children, inactive ones included.
				canvas.worldCamera = transform.parent.GetComponentInChildren<Camera>(true);
			}

			// Any existing FSM is disposed before it is replaced, so the scope holds only the new
			// machine.
			scope.Fsm?.Dispose();
			scope.Fsm = new FSM();
			scope.Fsm.Add(new InitState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new ReadyState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new BetAwaitState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new DropState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new TakeAwaitState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new TakeState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new FailState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new GameWinState(scope.PlayerIndex, scope));
			scope.Fsm.Add(new ToLobbyState(scope.PlayerIndex, scope));
			// Stored before Start, so the states, HouseBlock and MissUIHandler can read it under
			// "GameLogicInstance".
			scope.Model.Set("GameLogicInstance", LogicInstance);
			scope.Fsm.Start("Init");
			Log.Info($"Start {GetType().Name} on player {scope.PlayerIndex}");
		}

		[OnUpdate]
		private void UpdateFsm()
		{
			scope.Fsm.Update(Time.deltaTime);
		}
	} // TowerGameFSM
}
