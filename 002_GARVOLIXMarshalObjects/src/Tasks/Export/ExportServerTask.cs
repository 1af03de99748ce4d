/*
 * Describes a server-side export or archiving task that is serialized between client and server,
 * cloned for dispatch, and reports progress and messages through TaskDispatcher. The constructor
 * builds a caption from the channel name and the pack's time span, turns on tracking and logging,
 * and marks the task to run on the server. Progress updates clone the current progress object,
 * change the copy and assign it back. The stage id stored in progress selects the text shown in
 * the task message table. Serialization writes a version mark before its own fields, and
 * deserialization refuses any other mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.Tasks.Export.Messages;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.Utils;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Tasks.Export
{
    /// <summary>
    /// Задача экспорта/архивации роликов на сервере
    /// </summary>
    [Serializable]
    public class ExportServerTask : QueueClientServerBizTask
    {
        /// <summary>
        /// Task type id passed to the base constructor for every instance.
        /// </summary>
        public const string ID = "ExportServerTask.Export";

        // progress stages
        public const string StageStart = "StageStart";
        /// <summary>
        /// Default stage used by SetExportProgress when no stage is given, and the text used when
        /// progress has no stage.
        /// </summary>
        public const string StageExecute = "StageExecute";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";
        /// <summary>
        /// For these two stages the string values differ from the constant names, and
        /// GetTaskOperationDescription matches on the values.
        /// </summary>
        public const string StageBeginCopyFileFromServer = "BeginCopyFileFromServer";
        public const string StageCopyFileFromServer = "CopyFileFromServer";

        /// <summary>
        /// Written right after the base data. DeserializeInternal throws
        /// DeserializeVersionException for any other value, so a format change needs a new mark and
        /// a matching branch there.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        #region members
        /// <summary>
        /// каталог на клиенте, куда публикуем экспорт
        /// </summary>
        public string DirectoryOnClient;
        /// <summary>
        /// свойства экспорта
        /// </summary>
        public MarshalPackInfoBase PackInfo;
        /// <summary>
        /// Caption computed once in the constructor, then carried through serialization and
        /// cloning. It is returned as the task description.
        /// </summary>
        private string _taskName;
        #endregion

        #region properties

        public ExportServerProgressData RecordProgressData
        {
            get
            {
                // Current progress, cast to the export progress type by the base helper.
                return GetProgress<ExportServerProgressData>();
            }
        }

        #endregion

        #region Constructors

        public ExportServerTask(string serverId, string clientId, string directoryOnClient, string channelName, 
            DateTime dateStarted, MarshalPackInfoBase packInfo)
            : base(ID, serverId, clientId)
        {
            PackInfo = packInfo;
            DirectoryOnClient = directoryOnClient;
            // The caption is fixed here from the constructor arguments and is not recomputed
            // later, even if PackInfo changes.
            _taskName = GetTaskName(channelName, packInfo);

            // The creation date is taken from the caller's start time.
            CreateDate = dateStarted;
            TrackMode = BpTrackMode.TrackAndLog; // если сервер вдруг помер

            PopulateExceptions = true;  // для вывода полных ошибок пользователю

            _sendOnServer = true; // задача выполняется на сервере
        }

        #endregion

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // The version mark sits between the base fields and this class's fields. The reader
            // expects exactly this position.
            bw.Write(VersionMark_V0);

            // на клиента интереса не представляет
            bw.Write(_serverId);
            // This field order must match DeserializeInternal: server id, caption, client
            // directory, then pack info.
            bw.Write(_taskName);
            bw.Write(DirectoryOnClient);
            bw.WriteObject(PackInfo);
        }

        /// <summary>
        /// Serialization constructor for the runtime formatter. It adds nothing beyond the base.
        /// </summary>
        protected ExportServerTask(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            string versionMark = br.ReadString();
            // Only V0 is known. Its fields are read in the same order SerializeInternal writes
            // them.
            if(versionMark == VersionMark_V0)
            {
                // на клиенте недоступно
                _serverId = br.ReadString();

                _taskName = br.ReadString();
                DirectoryOnClient = br.ReadString();
                PackInfo = br.ReadObject<MarshalPackInfoBase>();
            }
            else
                throw new DeserializeVersionException(GetType(), typeof(ExportServerTask), versionMark);
        }


        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new ExportServerTask(this, cloneContext);
        }

        /// <summary>
        /// Создание задачи с учетом контекста клонирования
        /// </summary>
        public ExportServerTask(ExportServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // All four fields are copied whatever the clone context. PackInfo is assigned by
            // reference, so the clone and the original share one pack info object.
            DirectoryOnClient = origin.DirectoryOnClient;
            PackInfo = origin.PackInfo;
            _serverId = origin._serverId;
            _taskName = origin._taskName;
        }

        public override BpProgressData GetProgressInstance()
        {
            return new ExportServerProgressData();
        }

        public override BpResultData GetResultInstance()
        {
            return new ExportServerTaskResult();
        }

        public override void ResetState()
        {
            // Returns the task to its created stage and status, with new empty result and progress
            // objects, and sets the finish time to DateTime.MinValue.
            Stage = BpStage.Created;
            Status = BpStatus.Created;
            Result = GetResultInstance();
            FinishTime = DateTime.MinValue;
            Progress = GetProgressInstance();
        }

        /// <summary>
        /// Перезапустить задачу
        /// </summary>
        public void Restart()
        {
            // The dispatcher performs the restart and receives this task instance.
            TaskDispatcher.Instance.RestartTask(this);
        }

        public void SetProgressErrorProcess(TimeSpan timeSpan, string message)
        {
            // Records the error in progress first, then persists the task through the dispatcher.
            // The finish path below does not save.
            SetExportProgress(timeSpan, isError: true, errorMessage: message);
            TaskDispatcher.Instance.SaveTaskInDatabase(this);
        }

        public void SetProgressFinishProcess(TimeSpan timeSpan)
        {
            // Only sets the StageEnd stage with the elapsed time. Nothing is saved or sent here.
            SetExportProgress(timeSpan, stage: StageEnd);
        }

        /// <summary>
        /// Установить прогресс задачи для графика экспорта
        /// </summary>
        /// <param name="elapsed">пройденное время</param>
        /// <param name="files">список файлов, которые уже пременены</param>
        /// <param name="isError">признак ошибки</param>
        /// <param name="errorMessage">сообщение об ошибке</param>
        public void SetExportProgress(TimeSpan elapsed, List<string> files = null, string stage = null, bool isError = false, string errorMessage = null)
        {
            // The current progress is not edited in place. A cloned copy is changed and then
            // assigned back through Progress.
            var oldP = GetProgress<ExportServerProgressData>();
            var newP = BpProgressData.Clone<ExportServerProgressData>(oldP);

            // A null or empty stage falls back to StageExecute. For example,
            // SetProgressErrorProcess passes no stage, so an error is recorded under StageExecute
            // with isError true.
            newP.SetForRecordProgress((!string.IsNullOrEmpty(stage) ? stage : StageExecute) , elapsed, files, isError, errorMessage);

            Progress = newP;
        }

        public void SendMessageBeginCopyFileFromServer()
        {
            // Each Send method posts a message keyed by this task's Id through the dispatcher. The
            // message class alone tells which event is sent.
            TaskDispatcher.Instance.SendTaskMsg(Id, new ClientExportStartCopyMsg());
        }

        public void SendClientActive()
        {
            TaskDispatcher.Instance.SendTaskMsg(Id, new ClientExportActiveMsg());
        }

        public void SendMessageError(string message)
        {
            TaskDispatcher.Instance.SendTaskMsg(Id, new ClientExportErrorMsg(message));
        }

        public void SendMessageFinish()
        {
            TaskDispatcher.Instance.SendTaskMsg(Id, new ClientExportFinishMsg());
        }

        /// <summary>
        /// Описание задачи, выводимое в таблице задач (отдельных, уже где-то сохраненных записей)
        /// </summary>
        public override string GetTaskDescription()
        {
            return _taskName;
        }

        /// <summary>
        /// Описание операции в таблице сообщений задачи
        /// </summary>
        public override string GetTaskOperationDescription()
        {
            // Missing progress or a missing stage is shown as the execute stage.
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
                return TaskResources.ExportServerTask_StageExecute;

            switch (Progress.StageId)
            {
                case StageStart:
                    return TaskResources.ExportServerTask_StageStart;
                case StageExecute:
                    return TaskResources.ExportServerTask_StageExecute;
                case StageEnd:
                    return TaskResources.ExportServerTask_StageEnd;
                case StageError:
                    return TaskResources.ExportServerTask_StageError;
                case StageBeginCopyFileFromServer:
                    return TaskResources.ExportServerTask_BeginCopyFileFromServer;
                case StageCopyFileFromServer:
                    return TaskResources.ExportServerTask_CopyFileFromServer;
                default:
                    break;
            }
            // A stage id not listed above is shown as the raw id string.
            return Progress.StageId;
        }

        /// <summary>
        /// Takes the caption's time span from whichever pack info subtype is passed. Each check
        /// uses an as cast, so a null pack or a type matching none of the three leaves both dates
        /// at DateTime.MinValue.
        /// </summary>
        private string GetTaskName(string channelName, MarshalPackInfoBase packInfo)
        {
            DateTime startDate = DateTime.MinValue;
            DateTime stopDate = DateTime.MinValue;
            var packInfoFragments = packInfo as MarshalPackInfoFragments;
            if(packInfoFragments != null)
            {
                if(packInfoFragments.PackFragments != null)
                {
                    // The start is the earliest fragment start and the stop is the latest fragment
                    // end.
                    startDate = packInfoFragments.PackFragments.Min(p => p.DateStart);
                    stopDate = packInfoFragments.PackFragments.Max(p => p.DateEnd);
                }
            }

            var localPackInfo = packInfo as MarshalLocalPackInfo;
            if(localPackInfo != null)
            {
                if(localPackInfo.ArchiveEvents != null && localPackInfo.ArchiveEvents.Count > 0)
                {
                    // The start is the earliest event start, including events that have no stop
                    // time.
                    startDate = localPackInfo.ArchiveEvents.Min(e => e.StartTime);
                    // Only events with a stop time count. If none of them has one, stopDate stays
                    // DateTime.MinValue.
                    stopDate = localPackInfo.ArchiveEvents.Where(e=>e.StopTime.HasValue).Select(e => e.StopTime.Value).DefaultIfEmpty(DateTime.MinValue).Max();
                }
            }

            var devicePackInfo = packInfo as MarshalDevicePackInfo;
            if(devicePackInfo != null)
            {
                if(devicePackInfo.Records != null && devicePackInfo.Records.Count > 0)
                {
                    // The start is the earliest record start.
                    startDate = devicePackInfo.Records.Min(e => e.StartTime);
                    // Same rule as for archive events: records without a stop time are skipped,
                    // and if all lack one, stopDate stays DateTime.MinValue.
                    stopDate = devicePackInfo.Records.Where(e=> e.StopRecord.HasValue).Select(e => e.StopRecord.Value).DefaultIfEmpty(DateTime.MinValue).Max();
                }
            }

            // For example, events starting at 10:00 and 10:30, with only one stop at 11:00, give a
            // caption spanning 10:00 to 11:00.
            return String.Format(TaskResources.ExportServerTask_Caption, channelName, startDate, stopDate);
        }
    }
}
