using System;

namespace GARVOLIX.MarshalObjects.Marshal.Security
{
    /// <summary>
    /// Тип объекта, к которому привязаны операции
    /// </summary>
    [Serializable]
    public enum MarshalSecurityObjectType
    {
        /// <summary>
        /// Неизвестный тип
        /// </summary>
        None = 0,
        /// <summary>
        /// Канал
        /// </summary>
        Channel = 1,
        /// <summary>
        /// Системная операция
        /// </summary>
        System = 2
    }
}
