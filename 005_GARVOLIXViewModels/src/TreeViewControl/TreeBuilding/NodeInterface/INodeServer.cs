using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Содержит сервер для нода
    /// </summary>
    public interface INodeServer
    {
        /// <summary>
        /// Server the node belongs to.
        /// </summary>
        clConfigServer Server { get; }
    }
}
