/*
 * Builds and drives the per-player game state machine. On start it finds the binder scope in a
 * parent, points a Canvas on this object at a camera, replaces any existing FSM with the five
 * Plinko states, publishes the game logic and enters Init. Each update then advances the FSM by
 * the frame time.
 */
using System;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;

using Log = ZalmeNo.Log;
using Time = UnityEngine.Time;

namespace SolreTec.Plinko
{
    public class PlinkoGameFSM : MonoBehaviourExt
    {
        [NonSerialized]
        private BinderScopeExt m_scope;
        /// <summary>
        /// The Unity object truth test re-runs the parent lookup when the cached scope is null or
        /// has been destroyed.
        /// </summary>
        private BinderScopeExt scope => m_scope ? m_scope : m_scope = GetComponentInParent<BinderScopeExt>();
        [OnStart]
        private void StartFsm()
        {
            if (scope == null)
            {
                throw new ArgumentNullException($"Scope for FSM of {gameObject.name} is not found!");
            }

            if (TryGetComponent<UnityEngine.Canvas>(out var canvas))
            {
                // Uses the first camera under the parent, inactive ones included.
                canvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = transform.parent.GetComponentInChildren<UnityEngine.Camera>(true);
            }

            // Any earlier FSM on this scope is disposed before a new one takes its place.
            scope.Fsm?.Dispose();
            scope.Fsm = new FSM();

            scope.Fsm.Add(new States.InitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.ReadyState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.BetAwaitState(scope.PlayerIndex,scope));
            scope.Fsm.Add(new States.DropState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.ToLobbyState(scope.PlayerIndex, scope));
            // Published before Start because InitState and PlinkoBall read GameLogicInstance from
            // the model.
            scope.Model.Set("GameLogicInstance", LogicInstance);


            scope.Fsm.Start("Init");
            Log.Info($"Start {GetType().Name} on player {scope.PlayerIndex}");
        }

        [OnUpdate]
        private void UpdateFsm()
        {
            scope.Fsm.Update(Time.deltaTime);
        }

        public GameLogic LogicInstance;
    }
}
