// Stand-in for RavingBots MultiInput's InputManager: the control surface that plugs, presses and unplugs stand-in mice.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RavingBots.MultiInput
{
    /// <summary>
    /// Call on the frame loop's thread. Button changes are queued and taken one a frame, in call
    /// order, at the start of the frame (the game's mouse module reads one change a frame), so a
    /// press made now is read as down in the next frame's Update.
    /// </summary>
    public static class InputManager
    {
        internal static readonly List<Mouse> Mice = new List<Mouse>();
        internal static readonly List<InputState> States = new List<InputState>();
        private static readonly Queue<(VirtualAxis axis, bool down)> Pending = new Queue<(VirtualAxis, bool)>();

        /// <summary>Plugs in mouse id (named "Mouse {id}") and tells every InputState.</summary>
        public static void PlugMouse(int id)
        {
            if (Mice.Any(m => m.Id == id))
            {
                return;
            }

            var mouse = new Mouse(id);
            Mice.Add(mouse);
            Changed(mouse, DeviceEvent.Connected);
        }

        /// <summary>Forgets every mouse and queued change, telling no one (a new scene).</summary>
        public static void UnplugAll()
        {
            Mice.Clear();
            Pending.Clear();
        }

        /// <summary>Unplugs mouse id and tells every InputState.</summary>
        public static void UnplugMouse(int id)
        {
            var mouse = Mice.FirstOrDefault(m => m.Id == id);
            if (mouse == null)
            {
                return;
            }

            Mice.Remove(mouse);
            mouse.IsUsable = false;
            Changed(mouse, DeviceEvent.Disconnected);
        }

        /// <summary>Queues a press (down) or release of a button (MouseLeft or MouseRight) of mouse id.</summary>
        public static void SetButton(int id, InputCode button, bool down)
        {
            Hook();
            Pending.Enqueue((Mice.First(m => m.Id == id).Axes[button], down));
        }

        /// <summary>Queues one wheel notch of mouse id: ScrollUp when delta > 0, else ScrollDown; down one frame, up the next.</summary>
        public static void Scroll(int id, float delta)
        {
            var button = delta > 0f ? InputCode.ScrollUp : InputCode.ScrollDown;
            SetButton(id, button, true);
            SetButton(id, button, false);
        }

        private static void Changed(Mouse mouse, DeviceEvent e)
        {
            Hook();
            foreach (var state in States.ToList())
            {
                state.DeviceStateChanged.Invoke(mouse, e);
            }
        }

        /// <summary>
        /// Subscribes once to the frame loop, again after FrameLoop.Reset.
        /// </summary>
        private static void Hook()
        {
            FrameLoop.BeforeUpdate -= Step;
            FrameLoop.BeforeUpdate += Step;
        }

        private static void Step()
        {
            foreach (var mouse in Mice)
            {
                foreach (var axis in mouse.Axes.Values)
                {
                    axis.Step();
                }
            }

            if (Pending.Count > 0)
            {
                var (axis, down) = Pending.Dequeue();
                axis.Value = down;
            }
        }
    }
}
