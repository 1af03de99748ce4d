using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// A login and password pair tried on devices that are found without credentials.
    /// </summary>
    [Serializable]
    public class MarshalDevicePassword : MarshalServerObject
    {
        public MarshalDevicePassword(MarshalConfigServer server) : base(server) { }

        public string Login { get; set; }

        public string Password { get; set; }
    }
}
