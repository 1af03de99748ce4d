/*
 * Message that adds no data to BpMsg; only its type carries meaning.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages
{
    [Serializable]
    public class DisposeTranslatorMsg : BpMsg
    {        
         public DisposeTranslatorMsg()
         {
             
         }
    }
}
