/*
 * Polls every Rewired joystick each frame and turns button presses and releases into device
 * events. It also rebuilds the device list on request and signals a refresh whenever a controller
 * connects or disconnects. InitInputState must run first so the callback is stored, and Dispose
 * removes the same handlers.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

namespace SolreTec.Common.Device
{
    /// <summary>
    /// Joystick source for the multi-device manager: buttons 1 to 5 of each Rewired joystick are
    /// FirstButton, SecondButton, ScrollMoveUp, ScrollMoveDown and QrCodeScanner; every change of
    /// the frame is reported.
    /// </summary>
    public class JoystickRewiredModule : IMultiDeviceModule
    {
        /// <summary>
        /// Joystick button i maps to ButtonCodes[i], and any buttons after the fifth are ignored.
        /// </summary>
        private static readonly ECustomInputCode[] ButtonCodes =
        {
            ECustomInputCode.FirstButton,
            ECustomInputCode.SecondButton,
            ECustomInputCode.ScrollMoveUp,
            ECustomInputCode.ScrollMoveDown,
            ECustomInputCode.QrCodeScanner
        };

        private UnityAction _updateDevices;

        public void InitInputState(GameObject go, UnityAction updateDevices)
        {
            _updateDevices = updateDevices;
            ReInput.ControllerConnectedEvent += OnControllerChanged;
            ReInput.ControllerDisconnectedEvent += OnControllerChanged;
        }

        public List<ICustomDevice> UpdateDeviceList()
        {
            // A fresh CustomDevice is made on each call. Its Location holds the joystick's
            // instance GUID as text, and PlayerDevice is left unset.
            return ReInput.controllers.Joysticks.Select<Joystick, ICustomDevice>(j => new CustomDevice()
            {
                Id = j.id,
                Location = j.deviceInstanceGuid.ToString(),
                Name = j.name,
                DeviceType = EDeviceType.Joystick
            }).ToList();
        }

        public List<DeviceInputEvent> UpdateInput()
        {
            var result = new List<DeviceInputEvent>();
            foreach (var joystick in ReInput.controllers.Joysticks)
            {
                for (var i = 0; i < joystick.Buttons.Count && i < ButtonCodes.Length; i++)
                {
                    // Down is tested first, so if a button reports both down and up in the same
                    // frame, only Down is sent.
                    var mode = joystick.GetButtonDown(i) ? EButtonMode.Down : joystick.GetButtonUp(i) ? EButtonMode.Up : EButtonMode.None;
                    if (mode != EButtonMode.None)
                    {
                        result.Add(new DeviceInputEvent()
                        {
                            CustomInputCode = ButtonCodes[i],
                            DeviceId = joystick.id,
                            Mode = mode
                        });
                    }
                }
            }

            return result;
        }

        public void Dispose()
        {
            ReInput.ControllerConnectedEvent -= OnControllerChanged;
            ReInput.ControllerDisconnectedEvent -= OnControllerChanged;
        }

        private void OnControllerChanged(ControllerStatusChangedEventArgs args)
        {
            // The null check covers a controller event that arrives before InitInputState has
            // stored the callback.
            _updateDevices?.Invoke();
        }
    }
}
