/*
 * Message that names a retranslator by its RetranslatorId and carries a flag, IsIncrease, that
 * tells the receiver which way to change its speed.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages
{
    [Serializable]
    public class ChangeSpeedTranslatorMsg : BpMsg
    {
        public RetranslatorId RetranslatorId { get; private set; }
        
        public bool IsIncrease { get; private set; }
                
        public ChangeSpeedTranslatorMsg(RetranslatorId retranslatorId, bool isIncrease)
        {
            RetranslatorId = retranslatorId;
            IsIncrease = isIncrease;
        }
    }
}
