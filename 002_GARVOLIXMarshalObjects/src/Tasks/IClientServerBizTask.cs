using System.Linq;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Interface for classes that represent Tasks that are destined to be sent to the server
    /// </summary>
    public interface IClientServerBizTask
    {
        /// <summary>
        /// Specifies if the task should be send to the server or not
        /// </summary>
        bool SendOnServer { get; }
        /// <summary>
        /// Gets the task
        /// </summary>
        BizTask Task { get; }
        /// <summary>
        /// Specifies if the server node should be changed when sent to the server
        /// </summary>
        bool DontChangeServerNode { get; }
        /// <summary>
        /// Specifies if the client should wait for a response from the server
        /// </summary>
        bool CallServerAsynchronously { get; set; }
        /// <summary>
        /// Contains the Id of the server where the Task should be forced to be sent. This is useful for the completion Tasks to be sent to the server
        /// where the source Task was sent and therefore Tasks should be completed there. Ignored if null or empty.
        /// </summary>
        string ServerId { get; }
    }
}
