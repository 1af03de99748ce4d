using GARVOLIX.TaskServer.Core.MultiNodes;

namespace GARVOLIX.TaskServer.Core.MultiBase
{
    /// <summary>
    /// Данные для инициализации типа ноды NodeBase
    /// </summary>
    [System.Serializable]
    public class NodeBaseInitData
    {
        /// <summary>
        /// Carried to the remote node when it is initialized, so the class is serializable.
        /// </summary>
        public string SatelliteName;
        public CommonServerParameters ServerParameters;
    }
}
