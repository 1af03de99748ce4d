using System;

namespace GARVOLIX.MarshalObjects.Tasks.TaskMsg
{
    /// <summary>
    /// Сообщения которые могут посылаться приклиенте и серверу в процессе выполнения задачи.
    /// </summary>
    [Serializable]
    public abstract class BpMsg
    {
        /// <summary>
        /// Base type for messages exchanged with a running task; it carries no data.
        /// </summary>
        protected BpMsg()
        {
        }
    }
}
