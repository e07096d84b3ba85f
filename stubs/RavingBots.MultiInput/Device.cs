// Stand-in for RavingBots MultiInput's devices and their virtual axes.
using System.Collections.Generic;

namespace RavingBots.MultiInput
{
    public enum DeviceEvent
    {
        Connected,
        Disconnected
    }

    public interface IVirtualAxis
    {
        InputCode Code { get; }
        bool IsDown { get; }
        bool IsUp { get; }
    }

    public interface IDevice
    {
        int Id { get; }
        string Name { get; }
        string Location { get; }
        bool IsUsable { get; }
        IList<InputCode> SupportedAxes { get; }
    }

    /// <summary>
    /// A button that reads as down or up for the one frame in which it changed.
    /// </summary>
    internal class VirtualAxis : IVirtualAxis
    {
        private bool _previous;

        public VirtualAxis(InputCode code)
        {
            Code = code;
        }

        public InputCode Code { get; }
        public bool Value { get; set; }
        public bool IsDown => Value && !_previous;
        public bool IsUp => !Value && _previous;

        public void Step()
        {
            _previous = Value;
        }
    }

    internal class Mouse : IDevice
    {
        public readonly Dictionary<InputCode, VirtualAxis> Axes = new Dictionary<InputCode, VirtualAxis>();

        public Mouse(int id)
        {
            Id = id;
            Name = "Mouse " + id;
            Location = "mouse\\" + id;
            SupportedAxes = new[] { InputCode.MouseLeft, InputCode.MouseRight, InputCode.ScrollUp, InputCode.ScrollDown };
            foreach (var code in SupportedAxes)
            {
                Axes[code] = new VirtualAxis(code);
            }
        }

        public int Id { get; }
        public string Name { get; }
        public string Location { get; }
        public bool IsUsable { get; set; } = true;
        public IList<InputCode> SupportedAxes { get; }
    }
}
