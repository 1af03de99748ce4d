using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
  // Summary:
  //     Task for start alarm template
  [Serializable]
  public class StartAlarmTemplateTask : BizTask
  {
    // Summary:
    //     Identificator task
    public const string ID = "AlarmTemplateTask";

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

    // Template to start
    public MarshalTemplate Template { get; private set; }
    // Trigger's parameters. Starting with a rule.
    public StartTriggerInfo StartTriggerInfo { get; private set; }
    public MarshalChannel Channel { get; private set; }

    // Summary: Result is task
    public StartAlarmTemplateTaskResult ResultEx
    {
      get
      {
        return Result == null ? null : Result.ResultObject as StartAlarmTemplateTaskResult;
      }
    }

    // Summary:
    //     Constructor
    // Parameters:
    //   mTemplate:
    //     Template to start
    //
    //   startTriggerInfo:
    //     Trigger's parameters. Starting with a rule.
    //
    //   channel:
    //     Channel on which occurs pre-alarm
    // Remarks:
    //     Constructor for use on client side
    public StartAlarmTemplateTask(MarshalTemplate mTemplate, StartTriggerInfo startTriggerInfo, MarshalChannel channel)
      : base(ID)
    {
      Template = mTemplate;
      StartTriggerInfo = startTriggerInfo;
      Channel = channel;
      // The template name is read in the constructor, so a null template throws here.
      _name = mTemplate.Name;

      // Template starts are not tracked, unlike the rule start task.
      TrackMode = BpTrackMode.None;
      PopulateExceptions = true;
    }

    protected override void SerializeInternal(CustomBinaryWriter bw)
    {
      base.SerializeInternal(bw);

      // Writing order is base fields, mark, name, template, trigger info, channel;
      // DeserializeInternal must read the same order for V0.
      bw.Write(VersionMark_V0);
      bw.Write(_name);

      bw.WriteObject(Template);
      bw.WriteObject(StartTriggerInfo);
      bw.WriteObject(Channel);
    }
    protected StartAlarmTemplateTask(SerializationInfo info, StreamingContext context) : base(info, context) { }
    protected override void DeserializeInternal(CustomBinaryReader br)
    {
      base.DeserializeInternal(br);

      // A mark other than V0 throws, so any change to the field layout needs a new mark and a
      // matching case.
      string markVersion = br.ReadString();
      switch (markVersion)
      {
        case VersionMark_V0:
          _name = br.ReadString();

          // Template is read before trigger info and channel, matching SerializeInternal.
          Template = br.ReadObject<MarshalTemplate>();
          StartTriggerInfo = br.ReadObject<StartTriggerInfo>();
          Channel = br.ReadObject<MarshalChannel>();
          break;
        default:
          throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(StartAlarmTemplateTask), markVersion);
      }
    }

    public override BizTask Clone(BpCloneContext cloneContext)
    {
      return new StartAlarmTemplateTask(this, cloneContext);
    }
    /// Summary: Constructor for clone
    public StartAlarmTemplateTask(StartAlarmTemplateTask origin, BpCloneContext cloneContext) : base(origin, cloneContext)
    {
      // Template, trigger info and channel are copied only when cloning to send to the server;
      // other clone contexts leave them null.
      if (cloneContext == BpCloneContext.SendOnServer)
      {
        Template = origin.Template;
        StartTriggerInfo = origin.StartTriggerInfo;
        Channel = origin.Channel;
      }
      // The name is copied in every context so GetTaskDescription keeps working on any clone.
      _name = origin._name;
    }

    /// Summary: Start alarm template synchronously
    /// Returns: Result of task
    public static StartAlarmTemplateTaskResult RunSync(MarshalTemplate mTemplate, StartTriggerInfo startTriggerInfo, MarshalChannel channel = null)
    {
      StartAlarmTemplateTask task = new StartAlarmTemplateTask(mTemplate, startTriggerInfo, channel);
      // ResultEx returns null when Result is null or its object is not a
      // StartAlarmTemplateTaskResult.
      return task.Run<StartAlarmTemplateTask>().ResultEx;
    }
    /// Summary: Start alarm template asynchronously
    /// Returns: Execute state of task
    public static BpExecuteState RunAsync(MarshalTemplate mTemplate, StartTriggerInfo startTriggerInfo, MarshalChannel channel = null)
    {
      StartAlarmTemplateTask task = new StartAlarmTemplateTask(mTemplate, startTriggerInfo, channel);
      return task.RunAsync();
    }

    public override string GetTaskDescription()
    {
      return string.Format(TaskResources.AlarmTemplateTask_Caption, _name);
    }
    public override string GetTaskOperationDescription()
    {
      // The caption is used when there is no progress or its stage id is empty; otherwise the
      // stage id is shown.
      String id = (Progress == null || String.IsNullOrEmpty(Progress.StageId)) ? GetTaskDescription() : Progress.StageId;

      switch (id)
      {
        default:
          return id;
      }
    }
  }

  /// Summary: Result of StartAlarmTemplateTask
  [Serializable]
  public class StartAlarmTemplateTaskResult
  {
    // Summary: List of results of StartTriggerRecordTask
    private readonly List<StartTriggerRecordTaskResult> _triggerRecordTasks = new List<StartTriggerRecordTaskResult>();

    // Summary: List of results of StartTriggerAlarmTask
    private readonly List<StartTriggerAlarmTaskResult> _triggerAlarmTasks = new List<StartTriggerAlarmTaskResult>();

    // Summary: Constructor
    public StartAlarmTemplateTaskResult(List<StartTriggerRecordTaskResult> recordTasks, List<StartTriggerAlarmTaskResult> alarmTasks)
    {
      // These assignments replace the empty lists from the field initializers, so null arguments
      // leave the properties null.
      _triggerRecordTasks = recordTasks;
      _triggerAlarmTasks = alarmTasks;
    }

    public List<StartTriggerRecordTaskResult> TriggerRecordTasks {get{ return _triggerRecordTasks; }}
    public List<StartTriggerAlarmTaskResult> TriggerAlarmTasks { get { return _triggerAlarmTasks; } }
  }

  /// Summary: Result of StartTriggerAlarmTask
  [Serializable]
  public class StartTriggerAlarmTaskResult
  {
    /// Summary: Guid of alarm
    public readonly Guid Guid = Guid.NewGuid();
    
    /// Summary: Rule of fired alarm
    private MarshalAlarmRule _alarmRule;
    public MarshalAlarmRule AlarmRule { get { return _alarmRule; } private set { _alarmRule = value; } }
    
    /// Summary: Server of fired alarm
    private MarshalConfigServer _server;
    public MarshalConfigServer Server { get { return _server; } private set { _server = value; } }

    /// Summary: Constructor
    public StartTriggerAlarmTaskResult(MarshalAlarmRule mAlarmRule, MarshalConfigServer server)
    {
      AlarmRule = mAlarmRule;
      Server = server;
    }
  }
}
