/*
 * Pairs a decoded message with the handler that will process it, and gives client-server messages
 * a base that sets a type id and a new unique id. ReadMessageList turns a byte buffer into such
 * pairs. It reads a count, then, for each entry, a type id string. It asks the handler holder for
 * that type's handler, lets the handler create an empty message, and has the message fill itself
 * from the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Servers;

namespace GARVOLIX.MarshalObjects.Tasks.Messages
{
    public class MessageHandleData
    {
        public readonly MessageBase Message;
        public readonly IMessageHandler Handler;

        public MessageHandleData(MessageBase message, IMessageHandler handler)
        {
            Message = message;
            Handler = handler;
        }
    }

    /// <summary>
    /// Сообщения между клиентом и сервером
    /// </summary>
    [Serializable]
    public abstract class RemoteMessageBase : MessageBase
    {
        protected RemoteMessageBase(string messageTypeId) : base(messageTypeId)
        {
            // Each new remote message gets a fresh Guid as its Id.
            TypeId = messageTypeId;
            Id = System.Guid.NewGuid();
        }

        /// <summary>
        /// Прочитать сообщения из массива байт
        /// </summary>
        public static List<MessageHandleData> ReadMessageList(byte[] mba, RemoteMessageHandlerHolder holder)
        {
            List<MessageHandleData> res = new List<MessageHandleData>();

            using (MemoryStream ms = new MemoryStream(mba))
            {
                ms.Position = 0;
                using (CustomBinaryReader br = new CustomBinaryReader(ms))
                {
                    // Buffer layout is an Int32 count, then that many entries, each a type id
                    // string followed by the message body. A count of zero or below yields an
                    // empty list.
                    int mesCount = br.ReadInt32();

                    for (int i = 0; i < mesCount; i++)
                    {
                        string messageTypeId = br.ReadString();

                        // The handler also acts as the message factory, so every type id in the
                        // buffer has to be registered in the holder.
                        IMessageHandler handler = holder.GetHandler(messageTypeId);
                        MessageBase mb = handler.GetNewInstance();
                        // Each message must read exactly its own bytes, because the next entry
                        // starts where this read stops.
                        mb.DeserializeInternal(br);
                        res.Add(new MessageHandleData(mb, handler));
                    }
                }
            }
            return res;
        }

    }
}
