/*
 * Defines a BizTask that stops a rule started earlier by carrying the StartAlarmRuleTaskResult
 * that StartAlarmRuleTask returned, with its source guid, alarm guid and template results. The
 * rule name from that result is kept in _name for the caption. Serialization writes a V0 mark, the
 * name and the result, and deserialization reads them in that order. RunSync discards the run's
 * outcome, while RunAsync returns the execution state.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
  // Summary:
  //     Task for stop alarm rule
  [Serializable]
  public class StopAlarmRuleTask : BizTask
  {
    // Summary:
    //     Identificator task
    public const string ID = "StopAlarmRuleTask";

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

    /// Summary: Task result starting task
    public StartAlarmRuleTaskResult TaskResult { get; private set; }

    // Summary:
    //     Constructor
    // Parameters:
    //   taskResult:
    //     Result of the task that started the rule
    // Remarks:
    //     Constructor for use on client side
    public StopAlarmRuleTask(StartAlarmRuleTaskResult taskResult) : base(ID)
    {
      TaskResult = taskResult;
      // taskResult must not be null, since its Name is read immediately.
      _name = taskResult.Name;
      TrackMode = BpTrackMode.Track;
      PopulateExceptions = true;
    }

    protected override void SerializeInternal(CustomBinaryWriter bw)
    {
      base.SerializeInternal(bw);

      // The mark, the name and the result must stay in this order to match the V0 case below.
      bw.Write(VersionMark_V0);
      bw.Write(_name);
      bw.WriteObject(TaskResult);
    }
    protected StopAlarmRuleTask(SerializationInfo info, StreamingContext context) : base(info, context) { }
    protected override void DeserializeInternal(CustomBinaryReader br)
    {
      base.DeserializeInternal(br);

      string markVersion = br.ReadString();
      switch (markVersion)
      {
        case VersionMark_V0:
          _name = br.ReadString();
          TaskResult = br.ReadObject<StartAlarmRuleTaskResult>();
          break;
        // Any other mark throws DeserializeVersionException.
        default:
          throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(StopAlarmRuleTask), markVersion);
      }
    }

    public override BizTask Clone(BpCloneContext cloneContext)
    {
      return new StopAlarmRuleTask(this, cloneContext);
    }
    /// Summary: Constructor for clone
    public StopAlarmRuleTask(StopAlarmRuleTask origin, BpCloneContext cloneContext) : base(origin, cloneContext)
    {
      // In any other clone context TaskResult stays null; only the name is carried over.
      if (cloneContext == BpCloneContext.SendOnServer)
      {
        TaskResult = origin.TaskResult;
      }
      _name = origin._name;
    }

    /// Summary: Stop alarm rule synchronously
    public static void RunSync(StartAlarmRuleTaskResult taskResult)
    {
      StopAlarmRuleTask task = new StopAlarmRuleTask(taskResult);
      // The value returned by Run is discarded, because a stop has no result for callers.
      task.Run<StopAlarmRuleTask>();
    }
    /// Summary: Stop alarm rule asynchronously
    /// Returns: Execute state of task
    public static BpExecuteState RunAsync(StartAlarmRuleTaskResult taskResult)
    {
      StopAlarmRuleTask task = new StopAlarmRuleTask(taskResult);
      return task.RunAsync();
    }

    public override string GetTaskDescription()
    {
      // Uses the same caption resource as StartAlarmRuleTask, so starting and stopping one rule
      // show the same text.
      return string.Format(TaskResources.AlarmRuleTask_Caption, _name);
    }
    public override string GetTaskOperationDescription()
    {
      String id = (Progress == null || String.IsNullOrEmpty(Progress.StageId)) ? GetTaskDescription() : Progress.StageId;

      switch (id)
      {
        default:
          return id;
      }
    }
  }
}
