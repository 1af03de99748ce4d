using System;

namespace GARVOLIX.MarshalObjects.Marshal.Security
{
    /// <summary>
    /// Операция, разрешенная системой
    /// </summary>
    [Serializable]
    public enum MarshalSecurityOperation
    {
        /// <summary>
        /// Неизвестный тип
        /// </summary>
        None = 0,

        /// <summary>
        /// Настройка системы
        /// </summary>
        Settings = 1,

        /// <summary>
        /// Управление окнами
        /// </summary>
        WindowControl = 2,

        /// <summary>
        /// Выполнение задач дежурного оператора
        /// </summary>
        SurveillanceEdit = 3,

        /// <summary>
        /// Доступ к просмотру трансляции с канала
        /// </summary>
        ChannelOnline = 100,
        /// <summary>
        /// Доступ к ptz управлению камерами
        /// </summary>
        ChannelPtz = 101,
        /// <summary>
        /// Доступ к экспортуу данных с определенного канала
        /// </summary>
        ChannelExport = 102
    }
}
