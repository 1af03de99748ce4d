using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
  // Summary:
  //     Task for start alarm rule
  [Serializable]
  public class StartAlarmRuleTask : BizTask
  {
    // Summary:
    //     Identificator task
    public const string ID = "StartAlarmRuleTask";

    // Stages
    public const string StageStart = "StageStart";
    public const string StageEnd = "StageEnd";
    public const string StageError = "StageError";

    // Summary:
    //     Mark of version
    private const string VersionMark_V0 = "V0";

    // Summary:
    //     Names of task
    private string _name;

    // Summary:
    //     Trigger's parameters. Starting with a rule.
    public StartTriggerInfo StartTriggerInfo { get; private set; }

    // Summary:
    //     Channel on which occurs pre-alarm. It is null for background alarm
    public MarshalChannel Channel { get; private set; }

    // Summary: Result is task
    public StartAlarmRuleTaskResult ResultEx
    {
      get
      {
        return Result.ResultObject as StartAlarmRuleTaskResult;
      }
    }

    // Summary:
    //     Constructor
    // Parameters:
    //   startTriggerInfo:
    //     Trigger's parameters. Starting with a rule.
    //
    //   channel:
    //     Channel on which occurs pre-alarm
    // Remarks:
    //     Constructor for use on client side
    public StartAlarmRuleTask(StartTriggerInfo startTriggerInfo, MarshalChannel channel)
      : base(ID)
    {
      // The constructor reads startTriggerInfo.AlarmRule.Name at once, so a null trigger info or a
      // null rule throws here, before anything is sent.
      StartTriggerInfo = startTriggerInfo;
      Channel = channel;
      _name = startTriggerInfo.AlarmRule.Name;

      // Track mode is set for the rule start, while the template, window and trigger alarm tasks
      // built here use None.
      TrackMode = BpTrackMode.Track;
      PopulateExceptions = true;
    }

    protected override void SerializeInternal(CustomBinaryWriter bw)
    {
      base.SerializeInternal(bw);

      // The version mark must be written after the base fields and before this class's own fields;
      // DeserializeInternal reads in exactly this order.
      bw.Write(VersionMark_V0);
      bw.Write(_name);

      // Trigger info is written before the channel; swapping these two lines would break reading
      // of every stream already written as V0.
      bw.WriteObject(StartTriggerInfo);
      bw.WriteObject(Channel);
    }
    protected StartAlarmRuleTask(SerializationInfo info, StreamingContext context) : base(info, context) { }
    protected override void DeserializeInternal(CustomBinaryReader br)
    {
      base.DeserializeInternal(br);

      // Any mark other than V0 throws DeserializeVersionException, so a new layout needs a new
      // mark and a new case here, with the V0 case kept for old data.
      string markVersion = br.ReadString();
      switch (markVersion)
      {
        case VersionMark_V0:
          _name = br.ReadString();

          StartTriggerInfo = br.ReadObject<StartTriggerInfo>();
          Channel = br.ReadObject<MarshalChannel>();
          break;
        default:
          throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(StartAlarmRuleTask), markVersion);
      }
    }

    public override BizTask Clone(BpCloneContext cloneContext)
    {
      return new StartAlarmRuleTask(this, cloneContext);
    }
    /// Summary: Constructor for clone
    public StartAlarmRuleTask(StartAlarmRuleTask origin, BpCloneContext cloneContext) : base(origin, cloneContext)
    {
      // Only a clone made for sending to the server carries the trigger info and channel; in any
      // other clone context both stay null.
      if (cloneContext == BpCloneContext.SendOnServer)
      {
        StartTriggerInfo = origin.StartTriggerInfo;
        Channel = origin.Channel;
      }
      // The name is copied in every clone context so the description still works on a clone
      // without inputs.
      _name = origin._name;
    }

    /// Summary: Start alarm rule synchronously
    /// Returns: Result of task
    public static StartAlarmRuleTaskResult RunSync(StartTriggerInfo startTriggerInfo, MarshalChannel channel = null)
    {
      StartAlarmRuleTask task = new StartAlarmRuleTask(startTriggerInfo, channel);
      // ResultEx casts Result.ResultObject with "as", so it yields null when the object is of
      // another type; it does not check Result itself for null.
      return task.Run<StartAlarmRuleTask>().ResultEx;
    }
    /// Summary: Start alarm rule asynchronously
    /// Returns: Execute state of task
    public static BpExecuteState RunAsync(StartTriggerInfo startTriggerInfo, MarshalChannel channel = null)
    {
      StartAlarmRuleTask task = new StartAlarmRuleTask(startTriggerInfo, channel);
      return task.RunAsync();
    }

    public override string GetTaskDescription()
    {
      return string.Format(TaskResources.AlarmRuleTask_Caption, _name);
    }
    public override string GetTaskOperationDescription()
    {
      // With no progress or an empty stage id, the task caption is shown instead of a stage id.
      String id = (Progress == null || String.IsNullOrEmpty(Progress.StageId)) ? GetTaskDescription() : Progress.StageId;

      switch (id)
      {
        default:
          return id;
      }
    }
  }

  /// Summary: Result of StartAlarmRuleTask
  [Serializable]
  public class StartAlarmRuleTaskResult
  {
    // Summary: Name of rule
    private readonly string _name;

    // Summary:
    //     Source guid (server generated guid which can be passed to stop task)
    public Guid SourceGuid { get; private set; }

    // Summary: Alarm guid
    public Guid AlarmGuid { get; private set; }

    // Summary:
    //     List of results of starting templates tasks
    private readonly List<StartAlarmTemplateTaskResult> _templateTasks = new List<StartAlarmTemplateTaskResult>();

    // Summary: Constructor
    public StartAlarmRuleTaskResult(Guid sourceGuid, Guid alarmGuid, string name, List<StartAlarmTemplateTaskResult> templateTasks)
    {
      SourceGuid = sourceGuid;
      AlarmGuid = alarmGuid;
      _name = name;
      // The given list replaces the empty one made by the field initializer, so a null argument
      // leaves TemplateTasks null.
      _templateTasks = templateTasks;
    }

    public string Name { get { return _name; } }
    public List<StartAlarmTemplateTaskResult> TemplateTasks { get { return _templateTasks; } }
  }
}
