/*
 * Combines a mouse module and a joystick module behind one device manager. Awake creates the
 * modules and gives each RefreshDevices as its device-change callback. Start listens for
 * "OnUpdateDevicesList", registers RefreshDevices for repeated refresh, and sets _isReady after
 * 0.1 seconds. Until then, both refreshes and input are skipped. Update then polls every module
 * and forwards each event to the player bound to that device id.
 */
using System.Collections.Generic;
using System.Linq;
using ZalmeNo;
using UnityEngine;

namespace SolreTec.Common.Device
{
    public class MultiDeviceManager : ADeviceManager
    {
        public override string DeviceFileName => "players_multi.device";

        private List<IMultiDeviceModule> _modules = new List<IMultiDeviceModule>();

        bool _isReady = false;
        
        private void Awake()
        {
            _modules.Add(new MouseRavingBotsModule());
            _modules.Add(new JoystickRewiredModule());
            _modules.ForEach(m => m.InitInputState(gameObject, RefreshDevices));
        }

        protected override void Start()
        {
            base.Start();
            // _isReady is still false here, so this call returns at once; the first real refresh
            // comes from the timed refresh or a module callback.
            RefreshDevices();
            Model.EventManager.AddAction("OnUpdateDevicesList", RefreshDevices);
            
            OnRefresh(RefreshDevices, 2.0f, 0.2f);
            
            OnDelay(()=> _isReady = true, 0.1f);
        }

        protected override void Update()
        {
            base.Update();

            if (!_isReady)
                return;

            UpdateInput();
        }

        void OnDestroy()
        {
            _modules.ForEach(m => m.Dispose());
            Model.EventManager.RemoveAction("OnUpdateDevicesList", RefreshDevices);
        }

        public void  RefreshDevices()
        {
            if (!_isReady)
                return;
            
            // Device lists from all modules are joined into one list, so each module must keep its
            // ids apart from the others.
            var list = _modules.SelectMany(m => m.UpdateDeviceList()).ToList();
            Refresh(list);
        }

        public void UpdateInput()
        {
            // Input is dropped only when the setting is explicitly false; a missing value counts
            // as available.
            if (!Settings.Model.GetBool("DeviceAvailable", true))
            {
                return;
            }

            _modules.ForEach(m => m.UpdateInput()?.ForEach(SendEvent));
        }

        private void SendEvent(DeviceInputEvent inputEvent)
        {
            if (inputEvent.CustomInputCode == ECustomInputCode.None)
            {
                return;
            }

            // Events from devices not assigned to any player are discarded.
            var player = playerDevices.FirstOrDefault(p => p.DeviceId == inputEvent.DeviceId);
            if (player == null)
            {
                return;
            }
            
            // Down is passed as pressed and Up as released.
            OnDeviceEvent(player, inputEvent.CustomInputCode, inputEvent.Mode == EButtonMode.Down);
        }
    }
}
