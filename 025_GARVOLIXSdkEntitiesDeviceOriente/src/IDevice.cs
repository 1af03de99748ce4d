using System;
using System.Collections.Generic;
using System.ComponentModel;
using GARVOLIX.MarshalObjects.Marshal;
using System.Diagnostics.Contracts;
using GARVOLIX.SdkEntities.Events;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Устройство
    /// </summary>
    [ContractClass(typeof(ContractDevice))]
    public interface IDevice : INotifyPropertyChanged
    {
        /// <summary>
        /// Поставщик устройства
        /// </summary>
        MarshalVendor Vendor {get;}
        /// <summary>
        /// IP адрес
        /// </summary>
        string IP { get; set; }
        /// <summary>
        /// MAC адрес
        /// </summary>
        string Mac { get; set; }
        /// <summary>
        /// Порт, по которому идет управлять устройством
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        string UserName { get; set; }
        /// <summary>
        /// Пароль пользователя
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Прочитанный и дешифрованный ИД устройства
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Статус устройства
        /// </summary>
        DeviceStatuses Status { get; set; }

        /// <summary>
        /// Список каналов устройства
        /// </summary>
        IEnumerable<IChannel> Channels { get; }

        /// <summary>
        /// Число тревожных входов
        /// </summary>
        byte AlarmInPortNum { get; }

        /// <summary>
        /// Число тревожных выходов
        /// </summary>
        byte AlarmOutPortNum { get; }

        /// <summary>
        /// Число аналоговых каналов видеоподсистемы
        /// </summary>
        byte ChannelNum { get; }

        /// <summary>
        /// Серийный номер
        /// </summary>
        byte[] Serial { get; }

        /// <summary>
        /// Тип устройства
        /// </summary>
        DeviceTypes DeviceType { get; }

        /// <summary>
        /// Произвольно задаваемое имя устройства
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Модель устройства
        /// </summary>
        string ModelName { get; }

        /// <summary>
        /// Флаг поддержки механизма PTZ
        /// </summary>
        bool PtzEnabled { get; }

        /// <summary>
        /// Уникальный GUID устройства
        /// </summary>
        Guid DeviceGuid { get; }

        /// <summary>
        /// Диагностическое сообщение
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Устройство имеет архив?
        /// </summary>
        bool HasLocalRecords { get; }

        /// <summary>
        /// Идентификатор в БД
        /// </summary>
        int Id { get; }

        #region Методы
        /// <summary>
        /// Авторизация на устройстве.
        /// В случае успешного создания необходимых для устройства ресурсов, устройство становится доступным для 
        /// инициирования выполнения отдельных операций
        /// </summary>
        [Obsolete("В связи с переходом на асинхронный логин статусы устройства при данном подключении не обновляется")]
        void Authorize();

        /// <summary>
        /// Проверка возможности установить соединение по текущим IP адресу и порту.
        /// ВНИМАНИЕ!!!: Конечным результатом вызова данного метода является выброс исключений. В случае нормального 
        /// завершения метода - создание соединения считается возможным
        /// </summary>
        void TestConnection();

        /// <summary>
        /// Закрытие соединения с устройством и освобождение ресурсов
        /// </summary>
        void Close();

        /// <summary>
        /// Старт асинхронного процесса логина
        /// </summary>
        /// <param name="performOnlyOneAttempt">Однократное выполнение попытки. Если <c>false</c>, то попытки на устройство будут 
        /// посылаться периодически</param>
        void StartAuthorize(Boolean performOnlyOneAttempt = false);

        /// <summary>
        /// Событие окончания асинхронного процесса авторизации
        /// </summary>
        event EventHandler<AuthorizationCompletedEventArgs> AuthorizationCompleted;

        /// <summary>
        /// Выход из системы и освобождение системных ресурсов
        /// </summary>
        /// <param name="whetherRemoveConnections">if set to <c>true</c> [whether remove connections].</param>
        void Logout(Boolean whetherRemoveConnections = false);

        /// <summary>
        /// Читает описания каналов с устройства. В процессе работы программы описания должны перемещаться 
        /// в Channels
        /// </summary>
        void StartUpdateChannelNames();

        /// <summary>
        /// Возникает после наименований каналов были обновлены
        /// </summary>
        event EventHandler ChannelNamesUpdated;

        /// <summary>
        /// Возникает, когда меняется статус устройства
        /// </summary>
        event EventHandler<DeviceStatusChangedEventArgs> DeviceStatusChanged;

        /// <summary>
        /// Коллекция соединений с устройством.
        /// Содержит список всех установленных соединений (в будущем могут быть предусмотрены соединения, 
        /// предназначенные для выполнения только определенных функций)
        /// </summary>
        IEnumerable<DeviceConnection> DeviceConnections { get; }

        /// <summary>
        /// Фабрика, с помощью которой можно создавать вспомогательные классы для функционирования устройства
        /// </summary>
        VendorFactory Factory { get; }

        /// <summary>
        /// Выполненные потоки
        /// </summary>
        StreamTypes ExtraStreamNum { get; }

        /// <summary>
        /// Дата добавления
        /// </summary>
        DateTime? AdditionDate { get; }

        /// <summary>
        /// Дата убирания из конфигурации устройства
        /// </summary>
        DateTime? RemovalDate { get; set; }

        /// <summary>
        /// Stars the login.
        /// </summary>
        /// <param name="performOnlyOneAttempt">if set to <c>true</c> [perform only one attempt].</param>
        /// <returns></returns>
        DeviceConnection StartLogin(bool performOnlyOneAttempt = false);

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        /// <returns></returns>
        List<string> GetChannelNames();

        /// <summary>
        /// Restarts the reconnect.
        /// </summary>
        void StartReconnect();
        #endregion

        #region События

        /// <summary>
        /// On disconnect with the device
        /// </summary>
        event EventHandler Disconnect;

        /// <summary>
        /// On reconnect with the device
        /// </summary>
        event EventHandler Reconnect;

        /// <summary>
        /// Occurs when [video stream lost].
        /// </summary>
        event EventHandler VideoStreamLost;

        /// <summary>
        /// Occurs when [video stream recovery].
        /// </summary>
        event EventHandler VideoStreamRecovery;

        #endregion
    }
}
