using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Tasks.Configs
{
    /// <summary>
    /// Очистка базы данных
    /// </summary>
    [Serializable]
    public class ClearDatabaseTask : ClientServerBizTask
    {
        /// <summary>
        /// Айдишник
        /// </summary>
        public const string ID = "ClearDatabaseTask";

        /// <summary>
        /// Начальный этап
        /// </summary>
        public const string StageStart = "StageStart";

        /// <summary>
        /// Этап выполнения удаления
        /// </summary>
        public const string StageExecute = "StageExecute";

        /// <summary>
        /// Этап окончания удаления
        /// </summary>
        public const string StageEnd = "StageEnd";

        /// <summary>
        /// Этап ошибки
        /// </summary>
        public const string StageError = "StageError";

        /// <summary>
        /// Checked on read; any other mark throws DeserializeVersionException.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Идентификатор сервера
        /// </summary>
        public string ServerId;

        /// <summary>
        /// Удалить все
        /// </summary>
        public bool IsDeleteAll;

        #region Запуск задачи

        /// <summary>
        /// Конструктор для запуска задачи
        /// </summary>
        /// <param name="serverId">Идентификатор сервера</param>
        /// <param name="isDeleteAll">Удалить все</param>
        public ClearDatabaseTask(string serverId, bool isDeleteAll)
            : base(ID, serverId)
        {
            // Задачу не надо переправлять на другой сервер, они и так выполняется только на платформе
            SetDontChangeServerNode();

            ServerId = serverId;
            IsDeleteAll = isDeleteAll;

            // With the flag set in the constructor above, the task runs on the server but is not
            // sent on to another node.
            _sendOnServer = true;
            PopulateExceptions = true;
            // Tracked and logged, as clearing the database cannot be undone.
            TrackMode = BpTrackMode.TrackAndLog;
        }
        #endregion

        #region Compression-related

        #region Serialization

        /// <summary>
        /// Сериализация
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            {   // Версия структуры
                bw.Write(VersionMark_V0);
            }

            // Base fields, then the mark, then ServerId and IsDeleteAll; read back in that order.
            bw.Write(ServerId);
            bw.Write(IsDeleteAll);
        }
        #endregion  // Serialization

        #region Desrialization
        protected ClearDatabaseTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Десериализация
        /// </summary>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var ver = br.ReadString();
            switch (ver)
            {
                case VersionMark_V0:
                    ServerId = br.ReadString();
                    IsDeleteAll = br.ReadBoolean();
                    break;
                default:
                    throw new DeserializeVersionException(GetType(), typeof(ClearDatabaseTask), ver);
            }
        }
        #endregion  // Deserialization
        #endregion  // Compression-related

        #region Clone

        /// <summary>
        /// Получение копии объекта
        /// </summary>
        public override BizTask Clone(BpCloneContext cloneContext)
        {
            var copy = new ClearDatabaseTask(this, cloneContext);

            return copy;
        }

        /// <summary>
        /// Parameters are copied only for SendOnServer; any other clone has a null ServerId and
        /// IsDeleteAll false.
        /// </summary>
        public ClearDatabaseTask(ClearDatabaseTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                ServerId = origin.ServerId;
                IsDeleteAll = origin.IsDeleteAll;
            }
        }

        #endregion

        /// <summary>
        /// <para>Запуск задачи на удаление всей информации из БД.</para>
        /// <para>Асинхронное выполнени задачи не обязательно.</para>
        /// </summary>
        /// <param name="serverId">Идентификатор сервера</param>
        /// <param name="isDeleteAll">Удалить все</param>
        public static void RunSync(string serverId, bool isDeleteAll)
        {
            var Task = new ClearDatabaseTask(serverId, isDeleteAll);
            // The state returned by Run is discarded; the caller gets only completion.
            Task.Run();
        }

        /// <summary>
        /// <para>Запуск задачи на удаление всей информации из БД.</para>
        /// <para>Выполняется асинхронно.</para>
        /// </summary>
        /// <param name="serverId">Идентификатор сервера</param>
        /// <param name="isDeleteAll">Удалить все</param>
        public static BpExecuteState RunAsync(string serverId, bool isDeleteAll)
        {
            var Task = new ClearDatabaseTask(serverId, isDeleteAll);

            // Network-async must be set before RunAsync so the server call does not block.
            Task.SetNetworkAsync();
            return Task.RunAsync();
        }

        public override string GetTaskDescription()
        {
            return TaskResources.ClearDatabaseTask_Caption;
        }

        public override string GetTaskOperationDescription()
        {
            // Before any progress is reported, or with no stage, the plain caption is shown.
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
                return GetTaskDescription();

            switch (Progress.StageId)
            {
                case StageStart:
                    return TaskResources.ClearDatabaseTask_StageStart;
                case StageExecute:
                    return TaskResources.ClearDatabaseTask_StageExecute;
                case StageEnd:
                    return TaskResources.ClearDatabaseTask_StageEnd;
                case StageError:
                    return TaskResources.ClearDatabaseTask_StageError;
            }

            // An unknown stage id is shown as it is instead of being hidden.
            return Progress.StageId;
        }
    }
}
