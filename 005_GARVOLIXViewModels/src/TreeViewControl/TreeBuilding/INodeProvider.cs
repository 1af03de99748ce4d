using System.Collections.ObjectModel;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    /// <summary>
    /// Интерфейс провайдера дочерних НОД
    /// </summary>
    public interface INodeProvider
    {
        /// <summary>
        /// Получение списка НОД
        /// </summary>
        ObservableCollection<NodeViewData> GetNodes(NodeViewData parentNodeViewData);

        /// <summary>
        /// Идентификатор провайдера
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Получение НОДА
        /// </summary>
        GetNodeResult GetNode(GetNodeParams parameters);
    }
}
