// Stand-in for Rewired's controllers, joysticks and their elements.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }

    public class Controller
    {
        /// <summary>
        /// A button (bool) or axis (float) whose queued values are taken one a frame.
        /// </summary>
        public class Element<T>
        {
            private readonly Queue<T> _pending = new Queue<T>();

            internal Element(string name)
            {
                this.name = name;
            }

            public string name { get; }
            public T value { get; private set; }
            internal T previous { get; private set; }

            internal void Set(T v)
            {
                _pending.Enqueue(v);
            }

            internal void Step()
            {
                previous = value;
                if (_pending.Count > 0)
                {
                    value = _pending.Dequeue();
                }
            }
        }

        internal Controller(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; }
        public string name { get; }
        public string hardwareIdentifier => name;
        /// <summary>
        /// Every joystick reads as hardware Rewired does not recognize, which Rewired reports as
        /// Guid.Empty. A recognized controller there gives the GUID of its hardware type.
        /// </summary>
        public Guid hardwareTypeGuid => Guid.Empty;
        /// <summary>
        /// Built from id alone, so id 3 gives 00000003-0000-0000-0000-000000000000. Rewired takes
        /// this value from the device and does not tie it to the controller id.
        /// </summary>
        public Guid deviceInstanceGuid => new Guid(id, 0, 0, new byte[8]);
    }

    public class Joystick : Controller
    {
        internal Joystick(int id, string name, int buttons, int axes) : base(id, name)
        {
            for (var i = 1; i <= buttons; i++)
            {
                Buttons.Add(new Element<bool>("Button " + i));
            }

            for (var i = 1; i <= axes; i++)
            {
                Axes.Add(new Element<float>("Axis " + i));
            }
        }

        public List<Element<bool>> Buttons { get; } = new List<Element<bool>>();
        public List<Element<float>> Axes { get; } = new List<Element<float>>();

        public bool GetButtonDown(int index)
        {
            return Buttons[index].value && !Buttons[index].previous;
        }

        public bool GetButtonUp(int index)
        {
            return !Buttons[index].value && Buttons[index].previous;
        }
    }

    public class ControllerStatusChangedEventArgs
    {
        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            this.controller = controller;
        }

        public Controller controller { get; }
        public string name => controller.name;
        public int controllerId => controller.id;
    }
}
