using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// Serializable, so values travel by their underlying integers; inserting or reordering members
    /// changes the meaning of stored values.
    /// </summary>
    [Serializable]
    public enum MarshalChannelStatuses
    {
        ///<summary>Represents a disconnected camera</summary>
        Inactive,
        ///<summary>Represents a connected camera with no errors</summary>
        Active,
        ///<summary>Represents a camera that is pingable, but not connected</summary>
        Fault,
        AttemptingToGetVideo,
        Removed
    }
}
