using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// Serializable enum with implicit values starting at zero; only appending new members keeps
    /// existing numeric values stable.
    /// </summary>
    [Serializable]
    public enum MarshalStreamStatuses
    {
        ///<summary>Represents a disconnected camera</summary>
        Inactive,
        ///<summary>Represents a connected camera with no errors</summary>
        Active,
        ///<summary>Represents a camera that is pingable, but not connected</summary>
        VideoTimeoutFault,
        AttemptingToGetVideo,
        DisconnectedAlreadySubscribed,
        DisconnectedNonSubscribed
    }
}
