/*
 * Defines a BizTask that carries a surveillance grid, trigger window parameters and a
 * StartTriggerInfo, together with StartTriggerOpenWindowTaskResult, which holds a grid as the
 * outcome. The constructor also captures the grid's name in _name, which feeds the task caption.
 * RunSync and RunAsync create the task and pass it to the base execution. Serialization writes a
 * V0 mark followed by the grid, the parameters and the trigger info, and deserialization reads
 * them back in that order. Clones keep the name in every context but keep the payload only for
 * SendOnServer.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
  /// Summary: Task for StartTriggerOpenWindowTask
  [Serializable]
  public class StartTriggerOpenWindowTask : BizTask
  {
    // Summary:
    //     Identificator task
    public const string ID = "StartTriggerOpenWindowTask";

    // Stages
    public const string StageStart = "StageStart";
    public const string StageEnd = "StageEnd";
    public const string StageError = "StageError";

    // Summary:
    //     Mark of version
    private const string VersionMark_V0 = "V0";

    // Summary:
    //     Names of task
    private readonly string _name;

    /// Summary: Surveillance grid
    public MarshalSurvGrid SurvGrid { get; private set; }

    /// Summary: Parameters
    public MarshalTriggerWindowParameters Parameter { get; private set; }

    /// Summary: Trigger info
    public StartTriggerInfo StartTriggerInfo { get; private set; }

    /// Summary: Result of task
    public StartTriggerOpenWindowTaskResult ResultEx
    {
      get
      {
        // Gives null when ResultObject is null or of another type; Result itself is dereferenced,
        // so it must be set before this property is read.
        return Result.ResultObject != null ? Result.ResultObject as StartTriggerOpenWindowTaskResult : null;
      }
    }

    /// Summary: Constructor
    public StartTriggerOpenWindowTask(MarshalSurvGrid survGrid, MarshalTriggerWindowParameters mParameter, StartTriggerInfo startTriggerInfo) : base(ID)
    {
      SurvGrid = survGrid;
      Parameter = mParameter;
      StartTriggerInfo = startTriggerInfo;
      // survGrid must not be null because its Name is read here; the name is captured once and
      // reused by GetTaskDescription.
      _name = survGrid.Name;

      TrackMode = BpTrackMode.None;
      PopulateExceptions = true;
    }

    protected override void SerializeInternal(CustomBinaryWriter bw)
    {
      base.SerializeInternal(bw);

      // The version mark precedes the objects so the reader can choose the layout; the write order
      // must match the V0 case in DeserializeInternal.
      bw.Write(VersionMark_V0);
      bw.WriteObject(SurvGrid);
      bw.WriteObject(Parameter);
      bw.WriteObject(StartTriggerInfo);
    }
    /// <summary>
    /// Assigns no fields of its own; the payload properties are set only in DeserializeInternal or
    /// the other constructors.
    /// </summary>
    protected StartTriggerOpenWindowTask(SerializationInfo info, StreamingContext context) : base(info, context) { }
    protected override void DeserializeInternal(CustomBinaryReader br)
    {
      base.DeserializeInternal(br);

      string markVersion = br.ReadString();
      switch (markVersion)
      {
        case VersionMark_V0:
          SurvGrid = br.ReadObject<MarshalSurvGrid>();
          Parameter = br.ReadObject<MarshalTriggerWindowParameters>();
          StartTriggerInfo = br.ReadObject<StartTriggerInfo>();
          break;
        // An unrecognised mark throws DeserializeVersionException rather than reading the stream
        // in the wrong layout.
        default:
          throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(StartTriggerOpenWindowTask), markVersion);
      }
    }

    public override BizTask Clone(BpCloneContext cloneContext)
    {
      return new StartTriggerOpenWindowTask(this, cloneContext);
    }
    /// Summary: Constructor for clone
    public StartTriggerOpenWindowTask(StartTriggerOpenWindowTask origin, BpCloneContext cloneContext)
      : base(origin, cloneContext)
    {
      // Outside SendOnServer the copy leaves SurvGrid, Parameter and StartTriggerInfo null.
      if (cloneContext == BpCloneContext.SendOnServer)
      {
        SurvGrid = origin.SurvGrid;
        Parameter = origin.Parameter;
        StartTriggerInfo = origin.StartTriggerInfo;
      }
      // The name is copied in every clone context, so the caption still works when the payload is
      // left out.
      _name = origin._name;
    }

    /// Summary: Start synchronously
    /// Returns: Result of task
    public static StartTriggerOpenWindowTaskResult RunSync(MarshalSurvGrid survGrid, MarshalTriggerWindowParameters mParameters, StartTriggerInfo startTriggerInfo)
    {
      StartTriggerOpenWindowTask task = new StartTriggerOpenWindowTask(survGrid, mParameters, startTriggerInfo);
      return task.Run<StartTriggerOpenWindowTask>().ResultEx;
    }
    /// Summary: Start asynchronously
    /// Returns: Execute state of task
    public static BpExecuteState RunAsync(MarshalSurvGrid survGrid, MarshalTriggerWindowParameters mParameters, StartTriggerInfo startTriggerInfo)
    {
      StartTriggerOpenWindowTask task = new StartTriggerOpenWindowTask(survGrid, mParameters, startTriggerInfo);
      return task.RunAsync();
    }

    public override string GetTaskDescription()
    {
      // The grid name fills placeholder 0 of the caption resource; for a grid named "Lobby",
      // "Lobby" is inserted there.
      return string.Format(TaskResources.StartTriggerOpenWindowTask_Caption, _name);
    }
    public override string GetTaskOperationDescription()
    {
      // Without progress or a stage id the caption is shown; otherwise the stage id passes through
      // the default-only switch unchanged.
      String id = (Progress == null || String.IsNullOrEmpty(Progress.StageId)) ? GetTaskDescription() : Progress.StageId;

      switch (id)
      {
        default:
          return id;
      }
    }
  }

  /// Summary: Result of StartTriggerOpenWindowTask
  [Serializable]
  public class StartTriggerOpenWindowTaskResult
  {
    /// Summary: Surveillance grid
    public MarshalSurvGrid SurvGrid { get; private set; }

    /// Summary: Constructor
    public StartTriggerOpenWindowTaskResult(MarshalSurvGrid survGrid)
    {
      SurvGrid = survGrid;
    }
  }
}
