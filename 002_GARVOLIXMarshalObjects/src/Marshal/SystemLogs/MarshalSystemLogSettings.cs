using System;

namespace GARVOLIX.MarshalObjects.Marshal.SystemLogs
{
    /// <summary>
    /// How many days and how many records of the system log are kept.
    /// </summary>
    [Serializable]
    public class MarshalSystemLogSettings : MarshalObject
    {
        public int KeepingDay { get; set; }

        public int NumberRecords { get; set; }
    }
}
