/*
 * Task message asking for a retranslator's stream type to change. The retranslator id and the new
 * stream type are both set once in the constructor, and the message relies on [Serializable]
 * rather than custom serialization.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;


namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages
{
    /// <summary>
    /// Сообщение о смене типа потока.
    /// </summary>
    [Serializable]
    public class ChangeStreamTypeMsg : BpMsg
    {
        public RetranslatorId RetranslatorId { get; private set; }
        public MarshalStreamTypes StreamType { get; private set; }

        public ChangeStreamTypeMsg(RetranslatorId retranslatorId, MarshalStreamTypes streamType)
        {
            RetranslatorId = retranslatorId;
            StreamType = streamType;
        }
    }
}
