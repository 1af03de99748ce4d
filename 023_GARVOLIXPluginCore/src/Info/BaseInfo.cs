using System;

namespace GARVOLIX.PluginCore.Info
{
    /// <summary>
    /// base info model
    /// </summary>
    [Serializable]
    public abstract class BaseInfo
    {
        /// <summary>
        /// info model device
        /// </summary>
        public DeviceInfo DeviceInfo { get; private set; }

        /// <summary>
        /// new instance of BaseInfo
        /// </summary>
        /// <param name="deviceInfo">device full info</param>
        protected BaseInfo(DeviceInfo deviceInfo)
        {
            // Set only here, so the device reference stays fixed for the life of the model.
            DeviceInfo = deviceInfo;
        }
    }
}
