/*
 * Builds and runs the balloon game's state machine for one player seat. On start it finds the
 * nearest BinderScopeExt up the hierarchy and points its Canvas at a camera under the parent. It
 * then replaces any machine the scope already holds with one of nine states and starts it in
 * "Init". Each frame advances that machine by the frame time. The machine is stored on the scope,
 * so other components of that scope reach the same instance.
 */
using System;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;
using ZalmeNo.Settings;
using UnityEngine;

namespace SolreTec.Balloon
{
    public class BalloonGameFSM : MonoBehaviourExt
    {
        [NonSerialized]
        private BinderScopeExt m_scope = null;
        /// <summary>
        /// Cached after the first successful lookup; while no parent scope is found, each access
        /// searches again, and StartFsm throws.
        /// </summary>
        private BinderScopeExt scope
        {
            get
            {
                if (m_scope == null)
                    m_scope = GetComponentInParent<BinderScopeExt>();
                return m_scope;
            }
        }
        
        [OnStart]
        private void StartFsm()
        {
            if (scope == null) throw new ArgumentNullException("Scope for FSM of "+gameObject.name+" is not found!");
            
            if (TryGetComponent(out Canvas c))
            {
                c.renderMode = RenderMode.ScreenSpaceCamera;
                // Passing true includes inactive children, so a camera that is disabled at startup
                // is still found.
                c.worldCamera = transform.parent.GetComponentInChildren<Camera>(true);
            }
            
            
            // An earlier machine on the same scope is disposed before it is replaced.
            scope.Fsm?.Dispose();
            scope.Fsm = new ZalmeNo.FSM.FSM();
            scope.Fsm.Add(new States.InitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.ReadyState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.BetAwaitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.InflateState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.TakeAwaitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.TakeState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.FailState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.GameWinState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.ToLobbyState(scope.PlayerIndex, scope));
            scope.Fsm.Start("Init");
            ZalmeNo.Log.Info($"Start {GetType().Name} on player {scope.PlayerIndex}");
            
        }
        
        [OnUpdate]
        private void UpdateFsm()
        {
            // Needs scope.Fsm, which StartFsm sets.
            scope.Fsm.Update(Time.deltaTime);
        }
    }
}
