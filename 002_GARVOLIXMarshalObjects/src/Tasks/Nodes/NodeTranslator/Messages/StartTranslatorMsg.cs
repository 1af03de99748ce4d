/*
 * Message that carries only the RetranslatorId of the retranslator to start; the id is set once in
 * the constructor.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages
{
    [Serializable]
    public class StartTranslatorMsg : BpMsg
    {
        public RetranslatorId RetranslatorId { get; private set; }

        public StartTranslatorMsg(RetranslatorId retranslatorId)
        {
            RetranslatorId = retranslatorId;
        }
    }
}
