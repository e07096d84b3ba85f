/*
 * Builds and drives each player's game state machine. On start it finds the BinderScopeExt above
 * it and disposes any earlier machine. It then registers all ten states, stores the GameLogic
 * instance in the model for components that read it, and starts in "Init". Every frame after that
 * it advances the machine by the frame's delta time.
 */
using System;
using SolreTec.Frogger.States;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using UnityEngine;

namespace SolreTec.Frogger
{
    public class FroggerGameFSM : MonoBehaviourExt
    {
        [NonSerialized] private BinderScopeExt m_scope;

        /// <summary>
        /// Looked up once on first use and cached. m_scope is NonSerialized, so it is always found
        /// at runtime and never stored by Unity.
        /// </summary>
        private BinderScopeExt scope
        {
            get
            {
                if (m_scope == null) m_scope = GetComponentInParent<BinderScopeExt>();
                return m_scope;
            }
        }

        public Components.GameLogic LogicInstance;
        
        [OnStart]
        private void StartFsm()
        {
            if (scope == null) throw new ArgumentNullException($"Scope for FSM of {gameObject.name} is not found!");
            
            if (TryGetComponent(out Canvas cv))
            {
                cv.renderMode = RenderMode.ScreenSpaceCamera;
                // Uses the first Camera among the parent's children, inactive ones included.
                cv.worldCamera = transform.parent.GetComponentInChildren<Camera>(true);
            }

            // Disposing the previous machine first means a restarted component does not leave two
            // machines on the same scope.
            scope.Fsm?.Dispose();
            scope.Fsm = new FSM();
            scope.Fsm.Add(new InitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new ReadyState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new BetAwaitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new AwaitJumpState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new JumpState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new TakeAwaitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new TakeState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new FailState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new GameWinState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new ToLobbyState(scope.PlayerIndex, scope));

            // Stored before the machine starts, because Frog fetches it from the model when
            // handling game events.
            scope.Model.Set("GameLogicInstance", LogicInstance);
            
            scope.Fsm.Start("Init");
            
            Log.Info($"Start {GetType().Name} on player {scope.PlayerIndex}");
        }
        
        [OnUpdate]
        private void UpdateFsm()
        {
            scope.Fsm.Update(Time.deltaTime);
        }
    }
}
