using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// Тип устройства
    /// </summary>
    [Serializable]
    public enum MarshalDeviceType
    {
        /// <summary>
        /// Numbering starts at 1 and skips 8, so 0 and 8 are not members. Enum.IsDefined returns
        /// false for them, and a cast gives an unnamed value.
        /// </summary>
        Other = 1,
        /// <summary>
        /// Тип устройства ip-камера
        /// </summary>
        IPC = 2,
        /// <summary>
        /// Тип устройства DVR
        /// </summary>
        DVR = 3,
        /// <summary>
        /// Тип устройства NVR
        /// </summary>
        NVR = 4,
        /// <summary>
        /// Тип устройства NVS
        /// </summary>
        NVS = 5,
        /// <summary>
        /// Тип устройства NVD
        /// </summary>
        NVD = 6,
        /// <summary>
        /// Тип устройства SVR
        /// </summary>
        SVR = 7,

        /// <summary>
        /// Тип устройства HDVR
        /// </summary>
        HDVR = 9
    }
}
