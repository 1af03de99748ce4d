using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// How a trigger acts. Each parameters kind must be listed here as a KnownType.
    /// </summary>
    [Serializable]
    [KnownType(typeof(MarshalTriggerWindowParameters))]
    [KnownType(typeof(MarshalTriggerSoundParameters))]
    [KnownType(typeof(MarshalTriggerRecordParameters))]
    [KnownType(typeof(MarshalTriggerPresetTransferParameters))]
    public abstract class MarshalTriggerParametersBase
    {
    }
}
