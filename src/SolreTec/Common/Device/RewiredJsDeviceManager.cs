/*
 * Tracks Rewired joysticks and turns changes in their buttons and axes into device events. Each
 * joystick gets a RewiredJsData holding the last known state for each button name and for each
 * axis direction. Connect and disconnect events add or remove entries, and each change refreshes
 * the device list and saves it to the global model. Every frame, PollInput compares live values
 * with the stored states and sends only changes, mapping names to input codes through four
 * inspector lists. F1 switches to or closes the Admin scene instead.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using ZalmeNo;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolreTec.Common.Device
{
    /// <summary>
    /// The state dictionary is keyed by button name plus axis name with a "_plus" or "_minus"
    /// suffix, and is filled in AddDevice.
    /// </summary>
    public class RewiredJsData : CustomDevice
    {
        public Joystick Device;
        public Dictionary<string, bool> ButtonStates;
    }

    public class RewiredJsDeviceManager : ADeviceManager
    {
        private List<RewiredJsData> _deviceInfo;

        /// <summary>
        /// Button or axis-key names assigned to each input code; if a name appears in several
        /// lists, the first list checked in SendEvents wins.
        /// </summary>
        public List<string> FirstButton;
        public List<string> SecondButton;
        public List<string> ScrollMoveUp;
        public List<string> ScrollMoveDown;

        public override string DeviceFileName { get; set; }

        private void Awake()
        {
            _deviceInfo = new List<RewiredJsData>();
            // Devices are also collected in OnEnable and Start; AddDevice skips ids already
            // tracked, so repeated scans do not duplicate entries.
            OnDelay(CheckAndAddAllDevices,0.1f);
        }

        private void OnEnable()
        {
            CheckAndAddAllDevices();
            ReInput.ControllerConnectedEvent += ReInputOnControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent += ReInputOnControllerDisconnectedEvent;
            // Pre-disconnect and disconnect share one handler; the second call finds no entry and
            // does nothing.
            ReInput.ControllerPreDisconnectEvent += ReInputOnControllerDisconnectedEvent;
        }

        protected override void Start()
        {
            base.Start();
            CheckAndAddAllDevices();
        }

        protected override void Update()
        {
            base.Update();
            
            PollInput();
        }

        private void OnDisable()
        {
            ReInput.ControllerConnectedEvent -= ReInputOnControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent -= ReInputOnControllerDisconnectedEvent;
            ReInput.ControllerPreDisconnectEvent -= ReInputOnControllerDisconnectedEvent;
        }

        private void CheckAndAddAllDevices()
        {
            // Scanning is skipped while Rewired's controller list is null.
            if (ReInput.controllers != null)
            {
                foreach (var controller in ReInput.controllers.Joysticks)
                {
                    AddDevice(controller);
                }

                // Refreshes and saves even if no new joystick was added.
                RefreshDevice();
            }
        }

        private void PollInput()
        {
            
            // An F1 press returns early, so no joystick state is polled on that frame.
            if (Input.GetKeyDown(KeyCode.F1))
            {
                if(SceneManager.GetActiveScene().name=="Admin")
                    Settings.Fsm.Invoke("OnCloseAdminPanel");
                else
                    SceneManager.LoadScene("Admin");
                return;
                
            }
            
            foreach (var device in _deviceInfo)
            {
                foreach (var button in device.Device.Buttons)
                {
                    CheckEventBtn(device, button.name, button.value);
                }

                foreach (var axis in device.Device.Axes)
                {
                    var power = axis.value;
                    // The 0.9 threshold turns each axis into two digital keys; at 0.95 "_plus" is
                    // pressed, and dropping back to 0.5 releases both.
                    if (power > 0.9f)
                    {
                        CheckEventBtn(device, axis.name + "_plus", true);
                    }
                    else if (power < -0.9f)
                    {
                        CheckEventBtn(device, axis.name + "_minus", true);
                    }
                    else
                    {
                        CheckEventBtn(device, axis.name + "_plus", false);
                        CheckEventBtn(device, axis.name + "_minus", false);
                    }
                }
            }
        }

        private void CheckEventBtn(RewiredJsData device, string btnName, bool isPressed)
        {
            // Only a change from the stored state sends an event, so holding a button reports it
            // once. A name missing from the dictionary throws here.
            if (device.ButtonStates[btnName] != isPressed)
                SendEvents(device.PlayerDevice, btnName, isPressed);

            device.ButtonStates[btnName] = isPressed;
        }

        private void ReInputOnControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
        {
            if (!(obj.controller is Joystick joystick))
            {
                Debug.Log("CONNECT: ");
                Debug.LogWarning(string.Format("is new device not joystick: name={0} Id={1} controller={2}\ndescription={3}", obj.name, obj.controllerId, obj.controller, ToStringController(obj.controller)));
                return;
            }

            AddDevice(joystick);
        }

        private void ReInputOnControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
        {
            RemoveDevice(obj.controllerId);
        }

        private void OnSaveDevices()
        {
            Settings.GlobalModel.SilentSet("PlayersDevices", playerDevices);
            Settings.GlobalModel.Refresh("PlayersDevices");
            Save();
        }

        private void AddDevice(Joystick device)
        {
            // Joysticks are matched by Rewired id, so reconnecting with the same id is ignored
            // while the old entry remains.
            if (!_deviceInfo.Exists(j => j.Device.id == device.id))
            {
                // ToDictionary and the Add calls below throw if two buttons or axis keys share a
                // name.
                var newDevice = new RewiredJsData()
                {
                    Device = device,
                    ButtonStates = device.Buttons.ToDictionary(s => s.name, s => s.value),
                    Id = device.id,
                    Name = device.name,
                    Location =  device.deviceInstanceGuid.ToString()
                };
                device.Axes.ForEach(axis =>
                {
                    // Initial axis states come from the current value, so an axis already held at
                    // connect sends no event until it changes.
                    newDevice.ButtonStates.Add(axis.name + "_plus", axis.value > 0.9f);
                    newDevice.ButtonStates.Add(axis.name + "_minus", axis.value < -0.9f);
                });
                
                Debug.Log(string.Format("CONNECT: name={0} Id={1} controller={2}\ndescription={3}", newDevice.Device.name, newDevice.Device.id, newDevice.Device, ToStringController(newDevice.Device)));
                _deviceInfo.Add(newDevice);
                RefreshDevice();
            }
        }

        private void RemoveDevice(int id)
        {
            var removeDevice = _deviceInfo.Find(j => j.Device.id == id);
            if (removeDevice != null)
            {
                Debug.LogWarning(string.Format("DISCONNECT name={0} Id={1} controller={2}\ndescription={3}", removeDevice.Device.name, removeDevice.Device.id, removeDevice.Device, ToStringController(removeDevice.Device)));
                _deviceInfo.Remove(removeDevice);
                RefreshDevice();
            }
        }

        private string ToStringController(Controller controller)
        {
            // The null-conditionals let a null controller produce blank fields instead of
            // throwing.
            return string.Concat(
                "name=", controller?.name, "\n",
                string.Format("id={0}\n", controller?.id),
                "hardwareIdentifier=", controller?.hardwareIdentifier, "\n",
                string.Format("hardwareTypeGuid={0}\n", controller?.hardwareTypeGuid),
                string.Format("deviceInstanceGuid={0}\n", controller?.deviceInstanceGuid));
        }

        private void RefreshDevice()
        {
            // Each refresh republishes the full current list and then saves it, so connect and
            // disconnect are persisted immediately.
            Refresh(_deviceInfo.Select(j => (ICustomDevice) j).ToList());
            OnSaveDevices();
        }

        private void SendEvents(APlayerDevice device, string btn, bool down)
        {
            Debug.Log(string.Format("Player[{0}] BTN=[{1}] pressed=[{2}]", device?.PlayerIndex, btn, down));

            // The lists are checked in a fixed order with early returns, so a name maps to at most
            // one input code; names in no list are ignored.
            if (FirstButton.Contains(btn))
            {
                OnDeviceEvent(device, ECustomInputCode.FirstButton, down);
                return;
            }

            if (SecondButton.Contains(btn))
            {
                OnDeviceEvent(device, ECustomInputCode.SecondButton, down);
                return;
            }

            if (ScrollMoveUp.Contains(btn))
            {
                OnDeviceEvent(device, ECustomInputCode.ScrollMoveUp, down);
                return;
            }

            if (ScrollMoveDown.Contains(btn))
                OnDeviceEvent(device, ECustomInputCode.ScrollMoveDown, down);
        }
    }
}
