using System;

namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// Интерфейс для записей, которые привязаны к каналу
    /// </summary>
    public interface IMarshalLinkedChannel
    {
        /// <summary>
        /// Уникальный идентификатор канала, которому принадлежит данная запись
        /// </summary>
        Guid ChannelGuid { get; }
    }
}
