using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.Exceptions;

namespace GARVOLIX.TaskClient.Tasks.Export
{
    /// <summary>
    /// Задача экспорта видеоданных сервера
    /// </summary>
    [Serializable]
    public class ClientExportServerTask : BizTask
    {
        #region ID
        /// <summary>Идентификатор класса задачи</summary>
        public new const string ID = "ClientExportServerTask.Export";
        #endregion
        #region Поля

        /// <summary>
        /// Параметры данных экспорта
        /// </summary>
        public MarshalPackInfoBase PackInfo;

        /// <summary>
        /// Идентификатор сервера, для которого осуществляется экспорт видеоданных
        /// </summary>
        public string ServerId;

        /// <summary>
        /// Директория
        /// </summary>
        public string Directory;

        /// <summary>
        /// Время старта по клиенту
        /// </summary>
        public DateTime DateStarted;

        /// <summary>
        /// Идентификатор задачи на сервере
        /// </summary>
        public Guid ServerTaskId;

        /// <summary>
        /// Задача сервера
        /// </summary>
        public readonly ExportServerTask TaskServer;
        #endregion

        #region Конструктор и сериализация

        #region Инициализация
        
        /// <summary>
        /// Конструктор
        /// </summary>
        public ClientExportServerTask(string serverId, MarshalPackInfoBase packInfo, string directory, ExportServerTask taskServer = null)
            : base(ID)
        {
            ServerId = serverId;
            PackInfo = packInfo;
            Directory = directory;
            // The start time is the client's local time at construction. Serialization and cloning
            // keep it from then on.
            DateStarted = DateTime.Now;
            // TaskServer is readonly and is set only here. SerializeInternal does not write it,
            // and the clone constructor does not copy it.
            TaskServer = taskServer;
            PopulateExceptions = true;

            TrackMode = BpTrackMode.TrackAndLog;
        }

        #region Сериализация

        /// <summary>
        /// Сериализация 
        /// </summary>
        /// <param name="bw"></param>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // The layout is: base data, the "V0" mark, ServerId, Directory, ServerTaskId,
            // DateStarted, then PackInfo as an object. The reader follows this order.
            base.SerializeInternal(bw);
            bw.Write(VersionMark_V0); // Версия
            bw.Write(ServerId);
            bw.Write(Directory);
            // Within this class, ServerTaskId is set only by deserialization and cloning. Until
            // then it stays Guid.Empty.
            bw.Write(ServerTaskId);
            bw.Write(DateStarted);
            bw.WriteObject(PackInfo);
        }

        /// <summary>Магический номер V0</summary>
        private const string VersionMark_V0 = "V0";

        /// <summary>Сериализация</summary>
        protected ClientExportServerTask(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Десериализация
        /// </summary>
        /// <param name="br"></param>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            string versionMark = br.ReadString();
            // Only the mark "V0" is accepted. Any other mark throws before a single task field is
            // read.
            if (versionMark == VersionMark_V0)
            {
                ServerId = br.ReadString();
                Directory = br.ReadString();
                ServerTaskId = br.ReadGuid();
                DateStarted = br.ReadDateTime();
                PackInfo = br.ReadObject<MarshalPackInfoBase>();
            }
            else
            {
                // The runtime type and this declaring type are both passed in, so a failure in a
                // derived task can be traced to this level.
                throw new DeserializeVersionException(GetType(), typeof(ClientExportServerTask), versionMark);
            }
        }

        #endregion

        #region Клонирование

        /// <summary>
        /// Создает клон объекта
        /// Переопределить в наследниках
        /// </summary>
        /// <param name="cloneContext">Контекст клонирования</param>
        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new ClientExportServerTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор клонирования
        /// </summary>
        /// <param name="origin">Оригинал сообщения</param>
        /// <param name="cloneContext">Контекст клонирования</param>
        public ClientExportServerTask(ClientExportServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // PackInfo, ServerId and Directory are copied only for BpCloneContext.Status. In
            // any other context they stay null.
            if (cloneContext == BpCloneContext.Status)
            {
                PackInfo = origin.PackInfo;
                ServerId = origin.ServerId;
                Directory = origin.Directory;
            }

            // ServerTaskId and DateStarted are copied in every clone context, so the link to the
            // server task and the start time are always kept.
            ServerTaskId = origin.ServerTaskId;
            DateStarted = origin.DateStarted;
        }

        #endregion

        #endregion

        #region Запуск

        /// <summary>
        /// Асинхронный запуск
        /// </summary>
        public static BpExecuteState RunAsync(string serverId, MarshalPackInfoBase packInfo, string directory, ExportServerTask taskServer = null)
        {
            var task = new ClientExportServerTask(serverId, packInfo, directory, taskServer);
            // The caller gets back the BpExecuteState and follows the export through it.
            return task.RunAsync();
        }

        #endregion

        #endregion
    }
}
