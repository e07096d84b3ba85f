/*
 * Builds and runs the Cappadocia game's state machine for one player seat and stores it on the
 * nearest parent BinderScopeExt. On start it points the Canvas at a camera under the parent and
 * replaces any existing machine with one of eight states. It then subscribes to this seat's
 * split-pilot response event and starts the machine in "Init". Each frame advances the machine.
 * Responses from that event go to ServerToClient.Upd_PilotState for the same seat, and the
 * subscription is removed on destroy under the same name.
 */
using System;
using UnityEngine;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Model;
using ZalmeNo.Settings;

namespace SolreTec.Cappadocia
{
    public class CappadociaFSM : MonoBehaviourExt
    {
        [NonSerialized]
        private BinderScopeExt m_scope = null;
        /// <summary>
        /// Cached after the first successful lookup; while none is found, each access searches
        /// again.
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
                c.worldCamera = transform.parent.GetComponentInChildren<Camera>(true);
            }
            
            scope.Fsm?.Dispose();
            scope.Fsm = new ZalmeNo.FSM.FSM();
            scope.Fsm.Add(new States.InitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.ReadyState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.BetAwaitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.FlyState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.TakeAwaitState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.TakeState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.FailState(scope.PlayerIndex, scope));
            scope.Fsm.Add(new States.ToLobbyState(scope.PlayerIndex, scope));
            
            // The event name carries the seat, so player 2 listens to
            // "OnP2SplitPilotResponseChanged" and ignores other seats' responses.
            Settings.Model.EventManager.AddAction(
                $"OnP{scope.PlayerIndex}SplitPilotResponseChanged", 
                (DEventMethod<ZalmeNo.Internal.Proto.QuadaNia.PClientResponse>)OnNewResponse);
            scope.Fsm.Start("Init");
            ZalmeNo.Log.Info($"Start {GetType().Name} on player {scope.PlayerIndex}");
            
        }

        [OnDestroy]
        private void Unsub()
        {
            // A new delegate is built from the same method on the same instance; C# delegates
            // compare equal by target and method, so this matches the one added in StartFsm.
            Settings.Model.EventManager.RemoveAction(
                $"OnP{scope.PlayerIndex}SplitPilotResponseChanged", 
                (DEventMethod<ZalmeNo.Internal.Proto.QuadaNia.PClientResponse>)OnNewResponse);
        }

        void OnNewResponse(ZalmeNo.Internal.Proto.QuadaNia.PClientResponse res)
        {
            ServerToClient.Upd_PilotState(scope.PlayerIndex, res);
        }
        
        [OnUpdate]
        private void UpdateFsm()
        {
            // Needs scope.Fsm, which StartFsm sets.
            scope.Fsm.Update(Time.deltaTime);
        }
    }
}
