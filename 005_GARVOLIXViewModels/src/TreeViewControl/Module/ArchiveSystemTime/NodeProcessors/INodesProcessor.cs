/*
 * Internal contract, usable only inside this assembly, for adding child nodes under a given
 * NodeViewData for a start and end time. It is typed by the ItemData subtype it handles, and each
 * call returns the list of nodes it added.
 */
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors
{
    /// <summary>
    /// Интерфейс обработчика нодов входного типа
    /// </summary>
    /// <typeparam name="TNodeType">Тип нода</typeparam>
    interface INodesProcessor<TNodeType> where TNodeType : ItemData
    {
        List<NodeViewData> AddNodes(NodeViewData nodeViewData, System.DateTime start, System.DateTime end);
        /// <summary>
        /// This overload also receives a CancellationToken, which the caller passes in to stop long
        /// work.
        /// </summary>
        List<NodeViewData> AddNodes(NodeViewData nodeViewData, System.DateTime start, System.DateTime end, CancellationToken ctoken);
    }
}
