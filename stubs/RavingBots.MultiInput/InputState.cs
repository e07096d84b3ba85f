// Stand-in for RavingBots MultiInput's InputState component, reading the mice of InputManager.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RavingBots.MultiInput
{
    public class InputState : MonoBehaviour
    {
        public readonly UnityEvent<IDevice, DeviceEvent> DeviceStateChanged = new UnityEvent<IDevice, DeviceEvent>();
        public readonly UnityEvent DevicesEnumerated = new UnityEvent();

        public IEnumerable<IDevice> Devices => InputManager.Mice;

        /// <summary>
        /// Finds the first device, in plug order, with an axis of the given codes that the
        /// predicate accepts.
        /// </summary>
        public bool FindFirst(out IDevice device, out IVirtualAxis axis, Func<IDevice, IVirtualAxis, bool> predicate, params InputCode[] codes)
        {
            foreach (var mouse in InputManager.Mice)
            {
                foreach (var code in codes)
                {
                    if (predicate(mouse, mouse.Axes[code]))
                    {
                        device = mouse;
                        axis = mouse.Axes[code];
                        return true;
                    }
                }
            }

            device = null;
            axis = null;
            return false;
        }

        private void Awake()
        {
            InputManager.States.Add(this);
        }

        private void Start()
        {
            DevicesEnumerated.Invoke();
        }

        private void OnDestroy()
        {
            InputManager.States.Remove(this);
        }
    }
}
