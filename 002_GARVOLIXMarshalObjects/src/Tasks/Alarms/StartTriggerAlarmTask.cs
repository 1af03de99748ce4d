/*
 * Defines a BizTask that carries a channel, trigger window parameters and a StartTriggerInfo, and
 * whose outcome ResultEx reads back as a StartTriggerAlarmTaskResult. The static RunSync and
 * RunAsync build the task and hand it to the base Run or RunAsync. SerializeInternal writes a
 * version mark and then the three objects, and DeserializeInternal reads them back in the same
 * order, rejecting any other mark. The clone constructor copies the payload only in the
 * SendOnServer context.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
  /// Summary: Task for starting trigger alarm (TriggerAlarm)
  [Serializable]
  public class StartTriggerAlarmTask : BizTask
  {
    // Summary:
    //     Identificator task
    public const string ID = "StartTriggerAlarmTask";

    // Stages
    public const string StageStart = "StageStart";
    public const string StageEnd = "StageEnd";
    public const string StageError = "StageError";

    // Summary:
    //     Mark of version
    private const string VersionMark_V0 = "V0";

    /// Summary: Channel
    public MarshalChannel Channel { get; private set; }
    
    /// Summary: Parameters
    public MarshalTriggerWindowParameters Parameter { get; private set; }

    /// Summary: Trigger info
    public StartTriggerInfo StartTriggerInfo { get; private set; }

    // Summary: Result is task
    public StartTriggerAlarmTaskResult ResultEx
    {
      get
      {
        // Gives null both when no Result exists yet and when ResultObject is not a
        // StartTriggerAlarmTaskResult, so RunSync callers must expect null.
        return Result == null ? null : Result.ResultObject as StartTriggerAlarmTaskResult;
      }
    }

    /// Summary: Constructor
    public StartTriggerAlarmTask(MarshalChannel mChannel, MarshalTriggerWindowParameters mParameter, StartTriggerInfo startTriggerInfo)
      : base(ID)
    {
      Channel = mChannel;
      Parameter = mParameter;
      StartTriggerInfo = startTriggerInfo;

      // Tracking is off here, unlike StartAlarmRuleTask, which uses BpTrackMode.Track.
      TrackMode = BpTrackMode.None;
      PopulateExceptions = true;
    }

    protected override void SerializeInternal(CustomBinaryWriter bw)
    {
      base.SerializeInternal(bw);

      // The mark goes first so DeserializeInternal can pick the layout; the three objects must
      // keep this order to match the V0 case.
      bw.Write(VersionMark_V0);
      bw.WriteObject(Channel);
      bw.WriteObject(Parameter);
      bw.WriteObject(StartTriggerInfo);
    }
    /// <summary>
    /// Assigns no fields of its own; Channel, Parameter and StartTriggerInfo are set only by
    /// DeserializeInternal or the other constructors.
    /// </summary>
    protected StartTriggerAlarmTask(SerializationInfo info, StreamingContext context) : base(info, context) { }
    protected override void DeserializeInternal(CustomBinaryReader br)
    {
      base.DeserializeInternal(br);

      string markVersion = br.ReadString();
      switch (markVersion)
      {
        case VersionMark_V0:
          Channel = br.ReadObject<MarshalChannel>();
          Parameter = br.ReadObject<MarshalTriggerWindowParameters>();
          StartTriggerInfo = br.ReadObject<StartTriggerInfo>();
          break;
        // Any mark other than "V0" (for example "V1") throws DeserializeVersionException instead
        // of reading fields in a wrong layout.
        default:
          throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(StartTriggerAlarmTask), markVersion);
      }
    }

    public override BizTask Clone(BpCloneContext cloneContext)
    {
      return new StartTriggerAlarmTask(this, cloneContext);
    }
    /// Summary: Constructor for clone
    public StartTriggerAlarmTask(StartTriggerAlarmTask origin, BpCloneContext cloneContext)
      : base(origin, cloneContext)
    {
      // In every other clone context the three payload properties stay null on the copy.
      if (cloneContext == BpCloneContext.SendOnServer)
      {
        Channel = origin.Channel;
        Parameter = origin.Parameter;
        StartTriggerInfo = origin.StartTriggerInfo;
      }
    }

    /// Summary: Start synchronously
    /// Returns: Result of task
    public static StartTriggerAlarmTaskResult RunSync(MarshalChannel mChannel, MarshalTriggerWindowParameters mParameters, StartTriggerInfo startTriggerInfo)
    {
      StartTriggerAlarmTask task = new StartTriggerAlarmTask(mChannel, mParameters, startTriggerInfo);
      return task.Run<StartTriggerAlarmTask>().ResultEx;
    }
    /// Summary: Start asynchronously
    /// Returns: Execute state of task
    public static BpExecuteState RunAsync(MarshalChannel mChannel, MarshalTriggerWindowParameters mParameters, StartTriggerInfo startTriggerInfo)
    {
      StartTriggerAlarmTask task = new StartTriggerAlarmTask(mChannel, mParameters, startTriggerInfo);
      return task.RunAsync();
    }

    public override string GetTaskDescription()
    {
      // The caption is a fixed resource; this task keeps no name to format into it.
      return TaskResources.StartTriggerAlarmTask_Caption;
    }
    public override string GetTaskOperationDescription()
    {
      // Falls back to the task description when there is no progress or no stage id; because the
      // switch has only a default case, any stage id is returned unchanged.
      String id = (Progress == null || String.IsNullOrEmpty(Progress.StageId)) ? GetTaskDescription() : Progress.StageId;

      switch (id)
      {
        default:
          return id;
      }
    }
  }
}
