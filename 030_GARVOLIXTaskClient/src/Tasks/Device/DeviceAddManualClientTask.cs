using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Exceptions;

namespace GARVOLIX.TaskClient.Tasks.Device
{
    /// <summary>
    /// Задача ручного добавления видеоустройства
    /// </summary>
    [Serializable]
    public class DeviceAddManualClientTask : BizTask
    {
        #region ID
        /// <summary>Идентификатор класса задачи</summary>
        public new const string ID = "DeviceClientTask.AddManual";

        /// <summary>Старт</summary>
        public const string StageStart = "StageStart";
        
        /// <summary>Выполняется</summary>
        public const string StageNext = "StageNext";

        /// <summary>Конец</summary>
        public const string StageEnd = "StageEnd";

        /// <summary>Ошибка</summary>
        public const string StageError = "StageError";

        #endregion
        
        #region Поля

        /// <summary>Идентификатор сервера</summary>
        public string ServerId;

        /// <summary>Список IP-адресов</summary>
        public string IpAddresses

        {
            get;
            private set;
        }

        /// <summary> Список портов </summary>
        public string Ports
        {
            get;
            private set;
        }

        /// <summary>Определяет, использовать ли стандартный пользователь (Админ) или конкретный</summary>
        public bool UseSpecifiedLogin
        {
            get;
            private set;
        }

        /// <summary>Определяет, использовать ли RTSP</summary>
        public bool UseRtsp
        {
            get;
            private set;
        }

        /// <summary>Логин</summary>
        public string Login
        {
            get;
            private set;
        }

        /// <summary>Пароль</summary>
        public string Password
        {
            get;
            private set;
        }


        /// <summary>Guid сервера конфигурации</summary>
        public Guid DeviceConfigServerGuid;

        /// <summary>Использовать SDK протокол для управления устройствами (например Pelco-D)</summary>
        public bool UseSdkControlProtocol;
        #endregion

        #region Конструктор и сериализация

        #region Инициализация

        /// <summary>
        /// Конструктор
        /// </summary>
        public DeviceAddManualClientTask(string serverId, string ipAddresses, string ports,
                                         bool useSpecifiedLogin, bool useRtsp, string login,
                                         string password, Guid deviceConfigServerGuid,
                                         bool useSdkControlProtocol)
            : base(ID)
        {
            // The properties with a private setter are assigned only here, in DeserializeInternal
            // and in the clone constructor.
            ServerId = serverId;
            IpAddresses = ipAddresses;
            Ports = ports;
            UseSpecifiedLogin = useSpecifiedLogin;
            UseRtsp = useRtsp;
            Login = login;
            Password = password;
            DeviceConfigServerGuid = deviceConfigServerGuid;
            UseSdkControlProtocol = useSdkControlProtocol;
            // These two settings apply to every task built through this constructor. The clone
            // constructor does not set them and leaves them to the base class.
            TrackMode = BpTrackMode.TrackAndLog;
            PopulateExceptions = true;
        }

        #endregion

        #region Сериализация

        /// <summary>
        /// Сериализация 
        /// </summary>
        /// <param name="bw"></param>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // The base class writes its own data first, and DeserializeInternal reads it back
            // first as well. Moving this call after the version mark would shift every field that
            // follows.
            base.SerializeInternal(bw);
            // The version mark goes before the task fields so that the reader can choose the field
            // layout. The only layout it currently accepts is the one for "V0".
            bw.Write(VersionMark_V0); // Версия
            // The fields are written in a fixed order: ServerId, IpAddresses, Ports,
            // UseSpecifiedLogin, UseRtsp, Login, Password, DeviceConfigServerGuid,
            // UseSdkControlProtocol.
            // DeserializeInternal must read them back in exactly this order and with the same
            // types.
            bw.Write(ServerId);
            bw.Write(IpAddresses);
            bw.Write(Ports);
            bw.Write(UseSpecifiedLogin);
            bw.Write(UseRtsp);
            bw.Write(Login);
            bw.Write(Password);
            bw.Write(DeviceConfigServerGuid);
            // If a field is added, it should go under a new version mark, and the reader should
            // keep its branch for "V0" so that data written earlier still loads.
            bw.Write(UseSdkControlProtocol);
        }

        /// <summary>Магический номер V0</summary>
        private const string VersionMark_V0 = "V0";

        /// <summary>Сериализация</summary>
        protected DeviceAddManualClientTask(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Десериализация
        /// </summary>
        /// <param name="br"></param>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            // The mark is read right after the base data, which mirrors SerializeInternal.
            string versionMark = br.ReadString();
            // Only the exact string "V0" is accepted. Any other mark, including an empty one, goes
            // to the exception branch below, and no task field is assigned.
            if (versionMark == VersionMark_V0)
            {
                // This read sequence must match the write sequence one for one. It is nine
                // values: five strings, three bools and a Guid, interleaved as they were
                // written.
                ServerId = br.ReadString();
                IpAddresses = br.ReadString();
                Ports = br.ReadString();
                UseSpecifiedLogin = br.ReadBoolean();
                UseRtsp = br.ReadBoolean();
                Login = br.ReadString();
                Password = br.ReadString();
                DeviceConfigServerGuid = br.ReadGuid();
                UseSdkControlProtocol = br.ReadBoolean();
                
            }
            else
            {
                // The exception gets both the runtime type and this declaring type, so a failure
                // inside a derived class can be traced to this level.
                throw new DeserializeVersionException(GetType(), typeof(DeviceAddManualClientTask), versionMark);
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
            return new DeviceAddManualClientTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор клонирования
        /// </summary>
        /// <param name="origin">Оригинал сообщения</param>
        /// <param name="cloneContext">Контекст клонирования</param>
        public DeviceAddManualClientTask(DeviceAddManualClientTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // Task fields are copied only for BpCloneContext.Status. In any other context they
            // keep their defaults: null strings, false flags and Guid.Empty.
            if (cloneContext == BpCloneContext.Status)
            {
                ServerId = origin.ServerId;
                IpAddresses = origin.IpAddresses;
                Ports = origin.Ports;
                UseSpecifiedLogin = origin.UseSpecifiedLogin;
                UseRtsp = origin.UseRtsp;
                Login = origin.Login;
                Password = origin.Password;
                DeviceConfigServerGuid = origin.DeviceConfigServerGuid;
                UseSdkControlProtocol = origin.UseSdkControlProtocol;
            }
        }

        #endregion

        #endregion

        #region Запуск

        /// <summary>
        /// Синхронный запуск
        /// </summary>
        /// <param name="serverId">Идентификатор сервера</param>
        /// <param name="ipAddresses">Список IP-адресов</param>
        /// <param name="ports">Список портов</param>
        /// <param name="useSpecifiedLogin">Определяет, использовать ли стандартный пользователь (Админ) или конкретный</param>
        /// <param name="useRtsp">Определяет, использовать ли RTSP</param>
        /// <param name="login">Логин</param>
        /// <param name="password">Пароль</param>
        /// <param name="deviceConfigServerGuid">Guid устройства получения</param>
        /// <param name="useSdkControlProtocol">Использовать SDK протокол для управления устройствами (например Pelco-D)</param>
        public static void RunSync(string serverId,
                                   string ipAddresses,
                                   string ports,
                                   bool useSpecifiedLogin,
                                   bool useRtsp,
                                   string login,
                                   string password,
                                   Guid deviceConfigServerGuid,
                                   bool useSdkControlProtocol)
        {
            // RunSync and RunAsync build the task in the same way and differ only in how they
            // start it.
            var task = new DeviceAddManualClientTask(serverId, ipAddresses,
                                                     ports, useSpecifiedLogin,
                                                     useRtsp, login, password,
                                                     deviceConfigServerGuid, useSdkControlProtocol);

            // Nothing is returned to the caller. Any result has to come through the task itself or
            // through what Run raises.
            task.Run<DeviceAddManualClientTask>();
        }

        /// <summary>
        /// Асинхронный запуск
        /// </summary>
        /// <param name="serverId">Идентификатор сервера</param>
        /// <param name="ipAddresses">Список IP-адресов</param>
        /// <param name="ports">Список портов</param>
        /// <param name="useSpecifiedLogin">Определяет, использовать ли стандартный пользователь (Админ) или конкретный</param>
        /// <param name="useRtsp">Определяет, использовать ли RTSP</param>
        /// <param name="login">Логин</param>
        /// <param name="password">Пароль</param>
        /// <param name="deviceConfigServerGuid">Guid устройства получения</param>
        /// <param name="useSdkControlProtocol">Использовать SDK протокол для управления устройствами (например Pelco-D)</param>
        public static BpExecuteState RunAsync(string serverId,
                                              string ipAddresses,
                                              string ports,
                                              bool useSpecifiedLogin,
                                              bool useRtsp,
                                              string login,
                                              string password,
                                              Guid deviceConfigServerGuid,
                                              bool useSdkControlProtocol)
        {
            var task = new DeviceAddManualClientTask(serverId, ipAddresses,
                                                     ports, useSpecifiedLogin,
                                                     useRtsp, login, password,
                                                     deviceConfigServerGuid, useSdkControlProtocol);
            // The returned BpExecuteState lets the caller follow the task after this method
            // returns.
            return task.RunAsync();
        }
        #endregion

        #region Переопределенные методы

        /// <summary>
        /// Описание
        /// </summary>
        public override string GetTaskDescription()
        {
            return TaskResources.DeviceAddManualClientTask_Caption;
        }

        /// <summary>
        /// Описание
        /// </summary>
        public override string GetTaskOperationDescription()
        {
            // When there is no progress yet, or the stage id is empty, the general caption is
            // shown instead of a stage text.
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }
            
            // Each known stage formats its resource string with ServerId as the only argument.
            switch (Progress.StageId)
            {
                case StageStart:
                    return string.Format(TaskResources.DeviceAddManualClientTask_StageStart, ServerId);
                case StageNext:
                    return string.Format(TaskResources.DeviceAddManualClientTask_StageNext, ServerId);
                case StageEnd:
                    return string.Format(TaskResources.DeviceAddManualClientTask_StageEnd, ServerId);
                case StageError:
                    return string.Format(TaskResources.DeviceAddManualClientTask_StageError, ServerId);
            }

            // An unknown stage id is returned as is. A new stage therefore shows its raw id until
            // a case is added above.
            return Progress.StageId;
        }

        #endregion

    }
}
