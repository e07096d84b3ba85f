/*
 * Declares a module that is set up with a GameObject and a callback, returns the current devices
 * and input events as lists, and can be disposed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SolreTec.Common.Device
{
    public interface IMultiDeviceModule
    {
        void InitInputState(GameObject go, UnityAction updateDevices);

        List<ICustomDevice> UpdateDeviceList();
        List<DeviceInputEvent> UpdateInput();

        void Dispose();
    }
}
