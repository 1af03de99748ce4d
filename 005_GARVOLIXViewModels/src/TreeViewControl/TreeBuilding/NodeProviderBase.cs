/*
 * Base for tree node providers, where subclasses supply the child nodes of a given node and an
 * identifier.
 */
using System.Collections.ObjectModel;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public abstract class NodeProviderBase : INodeProvider
    {
        /// <summary>
        /// Получить список дочерних ветвей
        /// </summary>
        public abstract ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData);

        /// <summary>
        /// Описание провайдера дерева
        /// </summary>
        public abstract string ID { get; }


        /// <summary>
        /// Providers that do not override this report single-node lookup as not supported.
        /// </summary>
        public virtual GetNodeResult GetNode(GetNodeParams parameters)
        {
            return GetNodeResult.CreateNotSupported();
        }
    }
}
