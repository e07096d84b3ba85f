// Stand-in for Rewired's ReInput: the joystick list and events, plus the control surface that plugs, presses and unplugs stand-in joysticks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Call on the frame loop's thread. Queued values are taken one a frame per element at the
    /// start of the frame, so a press made now is read in the next frame's Update.
    /// </summary>
    public static class ReInput
    {
        public class ControllerHelper
        {
            internal readonly List<Joystick> List = new List<Joystick>();

            public IList<Joystick> Joysticks => List.AsReadOnly();
        }

        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        /// <summary>Plugs in joystick id with buttons "Button 1".."Button {buttons}" and axes "Axis 1".."Axis {axes}"; raises ControllerConnectedEvent.</summary>
        public static void PlugJoystick(int id, string name, int buttons = 5, int axes = 2)
        {
            if (controllers.List.Any(j => j.id == id))
            {
                return;
            }

            Hook();
            var joystick = new Joystick(id, name, buttons, axes);
            controllers.List.Add(joystick);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
        }

        /// <summary>Unplugs joystick id; raises ControllerPreDisconnectEvent then ControllerDisconnectedEvent.</summary>
        public static void UnplugJoystick(int id)
        {
            var joystick = controllers.List.FirstOrDefault(j => j.id == id);
            if (joystick == null)
            {
                return;
            }

            controllers.List.Remove(joystick);
            var args = new ControllerStatusChangedEventArgs(joystick);
            ControllerPreDisconnectEvent?.Invoke(args);
            ControllerDisconnectedEvent?.Invoke(args);
        }

        /// <summary>Forgets every joystick, telling no one (a new scene).</summary>
        public static void UnplugAll()
        {
            controllers.List.Clear();
        }

        /// <summary>Queues a press (down) or release of the button named elementName of joystick id.</summary>
        public static void SetButton(int id, string elementName, bool down)
        {
            Hook();
            Find(id).Buttons.First(b => b.name == elementName).Set(down);
        }

        /// <summary>Queues a value (-1..1) of the axis named elementName of joystick id; it holds until set again.</summary>
        public static void SetAxis(int id, string elementName, float value)
        {
            Hook();
            Find(id).Axes.First(a => a.name == elementName).Set(value);
        }

        private static Joystick Find(int id)
        {
            return controllers.List.First(j => j.id == id);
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
            foreach (var joystick in controllers.List)
            {
                joystick.Buttons.ForEach(b => b.Step());
                joystick.Axes.ForEach(a => a.Step());
            }
        }
    }
}
