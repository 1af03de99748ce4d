using System;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.TaskClient.Tasks.Export.Messages
{
    /// <summary>
    /// Export sub task message to client for remove
    /// </summary>
    [Serializable]
    public class ExportRemoveOnClientMsg : BpMsg
    {
       
    }
}
