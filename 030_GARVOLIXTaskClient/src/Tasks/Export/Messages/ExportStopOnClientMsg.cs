using System;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.TaskClient.Tasks.Export.Messages
{
    /// <summary>
    /// Export sub task message to client for stop
    /// </summary>
    [Serializable]
    public class ExportStopOnClientMsg : BpMsg
    {
       
    }
}
