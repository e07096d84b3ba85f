/*
 * Builds a per-player scope: InitScope stores the player index and a new UUID in the scope's
 * model, renames the GameObject and subscribes to the global event manager. That player's device
 * button events reach the scope's state machine and model events only once the global GameLoaded
 * flag is set. A global redraw request is raised again on the scope's own model.
 */
using System;
using SolreTec.Common.Device;
using ZalmeNo.Model;
using UnityEngine;

namespace ZalmeNo.Base
{
    public class BinderScopeExt : BinderScope
    {
        public int PlayerIndex { get; set; }
        
        /// <summary>
        /// Call this before input is expected, since the event name uses the index set here; index
        /// 2 listens on OnP2DeviceBtn.
        /// </summary>
        public void InitScope(int plIndex)
        {
            PlayerIndex = plIndex;
            Model.Set("PlayerIndex", PlayerIndex);
            Model.Set("PlayerUUID", Guid.NewGuid().ToString());
            gameObject.name = "Player " + PlayerIndex;
            Sub();
        }

        private void Sub()
        {
            Settings.Model.EventManager.AddAction<ECustomInputCode, bool>($"OnP{PlayerIndex}DeviceBtn", InputReceived);
            Settings.Model.EventManager.AddAction("RedrawScopeCameras", SendRedrawCamera);

        }
        
        [OnDestroy]
        private void Unsub()
        {
            // The event name is rebuilt from the current PlayerIndex, so the index must not change
            // between Sub and Unsub, or the handler stays subscribed.
            Settings.Model.EventManager.RemoveAction<ECustomInputCode, bool>($"OnP{PlayerIndex}DeviceBtn", InputReceived);
            Settings.Model.EventManager.RemoveAction("RedrawScopeCameras", SendRedrawCamera);
        }

        // BinderScope is a plain MonoBehaviour, whose [OnDestroy] methods nothing runs: the
        // engine's own OnDestroy runs Unsub.
        private void OnDestroy() => Unsub();

        private void InputReceived(ECustomInputCode input, bool down)
        {
            if (!Settings.Model.GetBool("GameLoaded"))
            {
                return;
            }
            // The bool becomes a button mode, and the same input and mode go to the state machine
            // first and then to the model's events.
            var mode = down ? EButtonMode.Down : EButtonMode.Up;
            Fsm.Invoke("OnPlayerInputEvent", input, mode);
            Model.EventManager.Invoke("OnPlayerInputEvent", input, mode);
        }

        public void SendRedrawCamera()
        {
            Model.EventManager.Invoke("RedrawScopeCameras");

        }
    }
}
