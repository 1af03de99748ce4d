using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.Tasks.Messages;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages
{
    /// <summary>
    ///     Базовое сообщение между серверами в сети
    /// </summary>
    [Serializable]
    public abstract class ServerNodeMessageBase : MessageBase
    {
        /// <summary>
        ///     Инициализирует экземпляр класса <see cref="ServerNodeMessageBase"/>.
        /// </summary>
        /// <param name="messageTypeId">
        ///     Идентификатор типа сообщения. 
        /// </param>
        protected ServerNodeMessageBase(string messageTypeId)
            : base(messageTypeId)
        {
        }

        /// <summary>
        ///     Инициализирует экземпляр класса <see cref="ServerNodeMessageBase"/> путем десериализации
        ///     записанных в предоставленном экземпляре данных <see cref="SerializationInfo"/> 
        ///     в соотвествии и в контекстом потока <see cref="StreamingContext"/>.
        /// </summary>
        /// <param name="info">
        ///     Экземпляр хранилища сериализованных данных, 
        ///     предназначенных для десериализации.
        /// </param>
        /// <param name="context">
        ///     Экземпляр контекста потока.
        /// </param>
        protected ServerNodeMessageBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
