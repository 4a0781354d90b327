/*
 * Captures the app version, operating system and device model once, at construction, under fixed
 * keys. GetDeviceInfo hands back that same dictionary instance on each call, so any edits a caller
 * makes persist.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SaveManagerNamespace
{
    public class DeviceInfo
    {
        private Dictionary<string, string> deviceInfo;

        public DeviceInfo()
        {
            deviceInfo = new Dictionary<string, string>();
            deviceInfo.Add("appversion", Application.version);
            deviceInfo.Add("osVersion", SystemInfo.operatingSystem);
            deviceInfo.Add("deviceModel", SystemInfo.deviceModel);
        }

        public Dictionary<string, string> GetDeviceInfo()
        {
            return deviceInfo;
        }
    }
}
