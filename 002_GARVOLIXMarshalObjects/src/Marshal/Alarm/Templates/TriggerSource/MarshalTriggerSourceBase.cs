using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource
{
    /// <summary>
    /// What a trigger acts on. Each source kind must be listed here as a KnownType.
    /// </summary>
    [Serializable]
    [KnownType(typeof(MarshalTriggerChannelSource))]
    [KnownType(typeof(MarshalTriggerEventSource))]
    [KnownType(typeof(MarshalTriggerSurvSource))]
    [KnownType(typeof(MarshalTriggerSoundSource))]
    public abstract class MarshalTriggerSourceBase
    {
    }
}
