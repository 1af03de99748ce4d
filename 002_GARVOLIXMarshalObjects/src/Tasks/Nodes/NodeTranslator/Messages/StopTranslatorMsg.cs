/*
 * Message that carries only the RetranslatorId of the retranslator to stop; the id is set once in
 * the constructor.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages
{
    [Serializable]
    public class StopTranslatorMsg : BpMsg
    {
         public RetranslatorId RetranslatorId { get; private set; }
         
         public StopTranslatorMsg(RetranslatorId retranslatorId)
         {
             RetranslatorId = retranslatorId;
         }
    }
}
