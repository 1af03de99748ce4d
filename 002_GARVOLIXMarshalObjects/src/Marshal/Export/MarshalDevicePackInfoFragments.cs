using System;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    /// <summary>
    /// Export of spans of time of channels, taken from the devices' own archives.
    /// </summary>
    [Serializable]
    public class MarshalDevicePackInfoFragments : MarshalPackInfoFragments
    {
    }
}
