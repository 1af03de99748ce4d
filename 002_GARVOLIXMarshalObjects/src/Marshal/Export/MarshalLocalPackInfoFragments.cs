using System;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    /// <summary>
    /// Export of spans of time of channels, taken from the archive recorded on the server.
    /// </summary>
    [Serializable]
    public class MarshalLocalPackInfoFragments : MarshalPackInfoFragments
    {
    }
}
