/*
 * Adapts RavingBots MultiInput mouse input to the multi-device module interface. InitInputState
 * must be called first: it adds an InputState component and routes that component's device-change
 * events to the given callback. UpdateDeviceList turns usable mice that have a left button, and
 * are not in the two block sets, into custom devices with ids offset by 1000000. UpdateInput
 * returns one button-up or button-down event, or null when no such transition is found.
 */
using System.Collections.Generic;
using System.Linq;
using RavingBots.MultiInput;
using UnityEngine;
using UnityEngine.Events;

namespace SolreTec.Common.Device
{
    public class MouseRavingBotsModule : IMultiDeviceModule
    {
        private InputState _inputState = null;
        /// <summary>
        /// These are the only codes passed to FindFirst, so other mouse axes never produce events.
        /// </summary>
        private readonly InputCode[] _inputMouseCodes =
        {
            InputCode.MouseLeft,
            InputCode.MouseRight,
            InputCode.ScrollUp,
            InputCode.ScrollDown
        };

        private readonly HashSet<string> _blockDeviceName = new HashSet<string>()
        {
            "Terminal Server Mouse Driver"
        };

        private readonly HashSet<string> _blockDeviceLocation = new HashSet<string>()
        {
            "root\\rdp_mou\\0000"
        };

        public void InitInputState(GameObject go, UnityAction updateDevices)
        {
            // Every other method reads this component, so calling them before InitInputState fails
            // on the null field.
            _inputState = go.AddComponent<InputState>();
            // The device and event arguments are ignored; any state change triggers a full
            // device-list refresh.
            _inputState.DeviceStateChanged.AddListener((d, e) => updateDevices?.Invoke());
            _inputState.DevicesEnumerated.AddListener(updateDevices);
        }

        public List<ICustomDevice> UpdateDeviceList()
        {
            // The 1000000 offset must match the one in UpdateInput, so events map to listed
            // devices; for example, device 3 is listed as 1000003.
            return _inputState.Devices.ToList()
                              .Where(device => device.IsUsable)
                              .Where(device => device.SupportedAxes.Contains(InputCode.MouseLeft))
                              .Where(device => !_blockDeviceName.Contains(device.Name))
                              .Where(device => !_blockDeviceLocation.Contains(device.Location))
                              .Select<IDevice, ICustomDevice>(d => new CustomDevice()
                              {
                                  Id = d.Id + 1000000L,
                                  Location = d.Location,
                                  Name = d.Name,
                                  DeviceType = EDeviceType.Mouse
                              }).ToList();
        }

        public List<DeviceInputEvent> UpdateInput()
        {
            // Returns null rather than an empty list; the caller guards the result with a
            // null-conditional.
            if (!FindInput(out IDevice device, out ECustomInputCode code, out EButtonMode mode))
            {
                return null;
            }

            if (mode == EButtonMode.None)
            {
                return null;
            }

            var result = new List<DeviceInputEvent>();
            {
                // Only the first match that FindFirst reports is used, so each call yields at most
                // one event.
                result.Add(new DeviceInputEvent()
                {
                    CustomInputCode = code,
                    DeviceId = device.Id + 1000000L,
                    Mode = mode
                });
            }
            return result;
        }

        public void Dispose()
        {
        }

        private bool FindInput(out IDevice outDevice, out ECustomInputCode outCode, out EButtonMode outMode)
        {
            outCode = ECustomInputCode.None;
            outMode = EButtonMode.None;
            // PredicateInput limits the search to mouse axes that are down or up in this state.
            if (_inputState.FindFirst(out outDevice, out IVirtualAxis axis, PredicateInput, _inputMouseCodes))
            {
                outCode = ConvertInputCode(axis.Code);
                if (outCode == ECustomInputCode.None)
                {
                    return false;
                }

                outMode = EButtonMode.None;
                
                // Up is checked before Down, so an axis flagged both ways is reported as Up.
                if (axis.IsUp)
                {
                    outMode = EButtonMode.Up;
                }
                else if (axis.IsDown)
                {
                    outMode = EButtonMode.Down;
                }

                return outMode != EButtonMode.None;
            }

            return false;
        }

        private bool PredicateInput(IDevice device, IVirtualAxis axis)
        {
            return axis.Code.IsMouse() &&  (axis.IsDown || axis.IsUp);
        }

        private ECustomInputCode ConvertInputCode(InputCode inputCode)
        {
            // Every code that reaches here is written to the log as a warning.
            Debug.LogWarning(inputCode);
            switch (inputCode)
            {
                case InputCode.MouseLeft:
                    return ECustomInputCode.FirstButton;
                case InputCode.MouseRight:
                    return ECustomInputCode.SecondButton;
                case InputCode.ScrollUp:
                    return ECustomInputCode.ScrollMoveUp;
                case InputCode.ScrollDown:
                    return ECustomInputCode.ScrollMoveDown;
            }

            // Any other code maps to None, which makes FindInput report no input.
            return ECustomInputCode.None;
        }
    }
}
