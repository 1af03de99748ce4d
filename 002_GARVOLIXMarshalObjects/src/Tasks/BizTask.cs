using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Бизнес-задача: единица работы, которую <see cref="TaskDispatcher"/> выполняет через
    /// зарегистрированный для <see cref="TaskTypeId"/> обработчик (<see cref="ITaskHandler"/>),
    /// локально или на сервере. Задача несет свое состояние (статус, стадию, прогресс, результат)
    /// и сериализуется целиком в один массив байт под ключом "_", как BpResultData и
    /// BpProgressData; наследники дописывают свои поля после полей базы, каждый со своей меткой
    /// версии.
    /// </summary>
    [Serializable]
    public abstract class BizTask : ISerializable
    {
        const string VersionMark_V0 = "V0";

        BpResultData _result;
        BpProgressData _progress;
        List<BizTask> _childTasks = new List<BizTask>();
        ContextData _contextData;

        /// <summary>
        /// Уникальный идентификатор экземпляра задачи.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Тип задачи; по нему ищется обработчик в <see cref="TaskHandlerHolder"/>.
        /// </summary>
        public string TaskTypeId { get; private set; }

        public BpStatus Status { get; set; }

        public BpStage Stage { get; set; }

        public BpTrackMode TrackMode { get; set; }

        /// <summary>
        /// Исключения стадий не записываются в результат, а передаются вызывающему.
        /// </summary>
        public bool PopulateExceptions { get; set; }

        /// <summary>
        /// Выставляется обработчиком или диспетчером, чтобы оставшиеся стадии не выполнялись.
        /// </summary>
        public bool CompleteExecution { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime FinishTime { get; set; }

        /// <summary>
        /// Контекст (машина, пользователь, культура) того, кто запускает задачу; пока не задан,
        /// берется у диспатчера при первом обращении (обычно при запуске или отправке на сервер).
        /// </summary>
        public ContextData ContextData
        {
            get
            {
                if (_contextData == null && TaskDispatcher.Instance != null)
                {
                    _contextData = TaskDispatcher.Instance.GetContextData();
                }

                return _contextData;
            }
            set { _contextData = value; }
        }

        /// <summary>
        /// Узел, на котором задача выполняется; выставляется диспетчером.
        /// </summary>
        public BpRunningNode Node { get; set; }

        /// <summary>
        /// Родительская задача; не сериализуется и не копируется при клонировании, так что копия
        /// всегда корневая.
        /// </summary>
        public BizTask ParentTask { get; set; }

        public List<BizTask> ChildTasks
        {
            get { return _childTasks; }
        }

        public bool IsRoot
        {
            get { return ParentTask == null; }
        }

        /// <summary>
        /// Результат; пока не задан, создается через <see cref="GetResultInstance"/>.
        /// </summary>
        public BpResultData Result
        {
            get { return _result ?? (_result = GetResultInstance()); }
            set { _result = value; }
        }

        /// <summary>
        /// Прогресс; пока не задан, создается через <see cref="GetProgressInstance"/>.
        /// </summary>
        public BpProgressData Progress
        {
            get { return _progress ?? (_progress = GetProgressInstance()); }
            set { _progress = value; }
        }

        /// <summary>
        /// Запрос состояния, на который отвечает задача; клиенты, запросившие такие же данные
        /// (<see cref="ItemData.CheckEquality"/>), получают состояние задачи.
        /// </summary>
        public BpRequestData RequestData { get; set; }

        /// <summary>
        /// Задача отвечает на запросы состояния (<see cref="BpRequestData"/>) клиентов.
        /// </summary>
        public bool IsRequestable
        {
            get { return RequestData != null; }
        }

        protected BizTask(string taskTypeId)
        {
            Id = Guid.NewGuid();
            TaskTypeId = taskTypeId;
            Status = BpStatus.Created;
            Stage = BpStage.Created;
            CreateDate = DateTime.Now;
        }

        /// <summary>
        /// Копирующий конструктор. <see cref="BpCloneContext.Prototype"/> дает новую задачу того же
        /// типа (новый Id, начальное состояние); остальные контексты копируют состояние и копии
        /// дочерних задач.
        /// </summary>
        protected BizTask(BizTask origin, BpCloneContext cloneContext)
        {
            TaskTypeId = origin.TaskTypeId;
            TrackMode = origin.TrackMode;
            PopulateExceptions = origin.PopulateExceptions;
            ContextData = origin.ContextData;
            RequestData = origin.RequestData;

            CopyState(origin, cloneContext);
        }

        /// <summary>
        /// Состояние копии по контексту: для Prototype - новый Id и начальное состояние, иначе -
        /// состояние оригинала, копия прогресса и копии дочерних задач.
        /// </summary>
        void CopyState(BizTask origin, BpCloneContext cloneContext)
        {
            ParentTask = null;
            _childTasks = new List<BizTask>();

            if (cloneContext == BpCloneContext.Prototype)
            {
                Id = Guid.NewGuid();
                Status = BpStatus.Created;
                Stage = BpStage.Created;
                CompleteExecution = false;
                CreateDate = DateTime.Now;
                StartTime = default(DateTime);
                FinishTime = default(DateTime);
                Node = null;
                _result = null;
                _progress = null;
                return;
            }

            Id = origin.Id;
            Status = origin.Status;
            Stage = origin.Stage;
            CompleteExecution = origin.CompleteExecution;
            CreateDate = origin.CreateDate;
            StartTime = origin.StartTime;
            FinishTime = origin.FinishTime;
            Node = origin.Node;
            _result = origin._result;
            _progress = origin._progress != null ? origin._progress.Clone(cloneContext) : null;

            lock (origin._childTasks)
            {
                foreach (var child in origin._childTasks)
                {
                    var childClone = child.Clone(cloneContext);
                    childClone.ParentTask = this;
                    _childTasks.Add(childClone);
                }
            }
        }

        /// <summary>
        /// Копия задачи. Задачи со своими полями переопределяют метод через копирующий
        /// конструктор; без переопределения поля копируются как есть (поверхностно), а состояние -
        /// по контексту, как в копирующем конструкторе.
        /// </summary>
        public virtual BizTask Clone(BpCloneContext cloneContext)
        {
            var copy = (BizTask)MemberwiseClone();
            copy.CopyState(this, cloneContext);
            return copy;
        }

        public virtual BpResultData GetResultInstance()
        {
            return new BpResultData();
        }

        public virtual BpProgressData GetProgressInstance()
        {
            return new BpProgressData();
        }

        public P GetProgress<P>() where P : BpProgressData
        {
            return Progress as P;
        }

        /// <summary>
        /// Короткая операция: только стадия, без счетчиков и времени.
        /// </summary>
        public void SetProgressForShortTerm(string stageId)
        {
            SetProgressInternal(stageId, TaskStageType.ShortTerm, 0, 0, 0, TimeSpan.Zero);
        }

        /// <summary>
        /// Длительная операция без счетчиков: стадия, прошедшее время и, если известен, процент.
        /// </summary>
        public void SetProgressForLongTerm(string stageId, TimeSpan elapsed = default(TimeSpan), decimal percent = 0)
        {
            SetProgressInternal(stageId, TaskStageType.LongTerm, 0, 0, percent, elapsed);
        }

        /// <summary>
        /// Операция со счетчиком обработанных элементов из общего числа.
        /// </summary>
        public void SetProgressForProgressEnabled(string stageId, decimal processedCount, decimal totalCount, TimeSpan elapsed, decimal percent)
        {
            SetProgressInternal(stageId, TaskStageType.ProgressEnabled, processedCount, totalCount, percent, elapsed);
        }

        /// <summary>
        /// Меняет только процент и время; стадия и счетчики остаются прежними.
        /// </summary>
        public void SetProgressForPercentBased(decimal percent, TimeSpan elapsed)
        {
            var current = Progress;
            SetProgressInternal(current.StageId, TaskStageType.PercentBased, current.ProcessedCount, current.TotalCount, percent, elapsed);
        }

        /// <summary>
        /// Прогресс не меняется на месте: меняется копия, и она присваивается свойству Progress.
        /// </summary>
        void SetProgressInternal(string stageId, TaskStageType stageType, decimal processedCount, decimal totalCount, decimal percent, TimeSpan elapsed)
        {
            var progress = Progress.Clone(BpCloneContext.Status);
            progress.SetProgress(stageId, stageType, processedCount, totalCount, percent, elapsed);
            Progress = progress;
        }

        /// <summary>
        /// Описание задачи для пользователя; по умолчанию - тип задачи.
        /// </summary>
        public virtual string GetTaskDescription()
        {
            return TaskTypeId;
        }

        /// <summary>
        /// Описание текущей операции задачи; по умолчанию - описание задачи.
        /// </summary>
        public virtual string GetTaskOperationDescription()
        {
            return GetTaskDescription();
        }

        /// <summary>
        /// Возвращает задачу в начальное состояние, чтобы выполнить ее снова.
        /// </summary>
        public virtual void ResetState()
        {
            Stage = BpStage.Created;
            Status = BpStatus.Created;
            CompleteExecution = false;
            Result = GetResultInstance();
            Progress = GetProgressInstance();
            FinishTime = DateTime.MinValue;
        }

        /// <summary>
        /// Подходит ли задача под запрос состояния.
        /// </summary>
        public bool IsRequestMatched(BpRequestData requestData)
        {
            return IsRequestable && ItemData.CheckEquality(RequestData, requestData);
        }

        /// <summary>
        /// Ближайшая родительская задача типа T, или null.
        /// </summary>
        public T GetParentOfType<T>() where T : BizTask
        {
            for (var parent = ParentTask; parent != null; parent = parent.ParentTask)
            {
                var found = parent as T;
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        #region Выполнение

        /// <summary>
        /// Синхронное выполнение; возвращает выполненную задачу (после выполнения на сервере это
        /// другой экземпляр).
        /// </summary>
        public BizTask Run()
        {
            return GetDispatcher().RunTask(this);
        }

        public T Run<T>() where T : BizTask
        {
            return (T)Run();
        }

        public BpExecuteState RunAsync()
        {
            return GetDispatcher().RunTaskAsync(this);
        }

        static TaskDispatcher GetDispatcher()
        {
            var dispatcher = TaskDispatcher.Instance;
            if (dispatcher == null)
            {
                throw new InvalidOperationException(TaskResources.UnableToRunTask);
            }

            return dispatcher;
        }

        #endregion

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new CustomBinaryWriter(ms))
                {
                    SerializeInternal(bw);
                }

                info.AddValue("_", ms.ToArray());
            }
        }

        /// <summary>
        /// Наследники вызывают базу первой и дописывают свою метку версии и поля; чтение идет в
        /// том же порядке.
        /// </summary>
        protected virtual void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.Write(VersionMark_V0);

            bw.Write(Id);
            bw.Write(TaskTypeId);
            bw.Write((byte)Status);
            bw.Write((byte)Stage);
            bw.Write((byte)TrackMode);
            bw.Write(PopulateExceptions);
            bw.Write(CompleteExecution);
            bw.Write(CreateDate);
            bw.Write(StartTime);
            bw.Write(FinishTime);

            bw.Write(Node != null);
            if (Node != null)
            {
                bw.Write((byte)Node.NodeType);
                bw.Write(Node.NodeName);
            }

            bw.WriteObject(ContextData);
            bw.WriteObject(RequestData);
            bw.WriteObject(_result);
            bw.WriteObject(_progress);

            lock (_childTasks)
            {
                bw.Write(_childTasks.Count);
                foreach (var child in _childTasks)
                {
                    bw.WriteObject(child);
                }
            }
        }

        protected BizTask(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new MemoryStream((byte[])info.GetValue("_", typeof(byte[]))))
            {
                using (var br = new CustomBinaryReader(ms))
                {
                    DeserializeInternal(br);
                }
            }
        }

        protected virtual void DeserializeInternal(CustomBinaryReader br)
        {
            var version = br.ReadString();
            if (version != VersionMark_V0)
            {
                throw new DeserializeVersionException(GetType(), typeof(BizTask), version);
            }

            Id = br.ReadGuid();
            TaskTypeId = br.ReadString();
            Status = (BpStatus)br.ReadByte();
            Stage = (BpStage)br.ReadByte();
            TrackMode = (BpTrackMode)br.ReadByte();
            PopulateExceptions = br.ReadBoolean();
            CompleteExecution = br.ReadBoolean();
            CreateDate = br.ReadDateTime();
            StartTime = br.ReadDateTime();
            FinishTime = br.ReadDateTime();

            if (br.ReadBoolean())
            {
                var nodeType = (BpRunningNode.Type)br.ReadByte();
                Node = new BpRunningNode(nodeType, br.ReadString());
            }

            ContextData = br.ReadObject<ContextData>();
            RequestData = br.ReadObject<BpRequestData>();
            _result = br.ReadObject<BpResultData>();
            _progress = br.ReadObject<BpProgressData>();

            _childTasks = new List<BizTask>();
            var childCount = br.ReadInt32();
            for (var i = 0; i < childCount; i++)
            {
                var child = br.ReadObject<BizTask>();
                child.ParentTask = this;
                _childTasks.Add(child);
            }
        }

        #endregion
    }
}
