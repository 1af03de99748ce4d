/*
 * Builds one level of the archive-by-channel tree for a given parent node. It reads a date range
 * and a cancellation token from the tree parameters, then tries three processors in turn: root,
 * channel and record type. The first processor that returns any nodes supplies the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime
{
	/// <summary>
	/// Набор действий по построению дерева архива для сценария "По Каналам"
	/// По определенной дате:
	/// Добавляет каналы с фильтрацией
	/// Фильтрует их по типам
	/// Добавляем события и их фильтрацию
	/// Добавляет способы экспорта
	/// </summary>
	public class BasicScenario : NodeProviderBase
	{
		/// <summary>
		/// Root and channel processors are chosen together in the constructor and depend on one
		/// setting.
		/// </summary>
		private readonly INodesProcessor<RootNodeData> _rootNodeProcessor;
		private readonly INodesProcessor<ChannelNodeData> _channelNodeProcessor;


		override public string ID { get { return "ArchiveSystemTimeModule.ActionScenario"; } }


		/// <summary>
		/// The record type processor is the same whichever setting is in force.
		/// </summary>
		private readonly RecordTypeNodeProcessor _recordTypeNodeProcessor;

		public BasicScenario()
		{
			// When the setting is false, the record-file-based processors are used. Otherwise the
			// type-based processors are used.
			bool useRawArchive = SettingsHelper.GetSettingValue<TreeBuildingScenario, bool>();
			if (!useRawArchive)
			{
				_rootNodeProcessor = new RootNodeByRecordFilesProcessor();
				_channelNodeProcessor = new ChannelNodeWithRecordFilesProcessor();
			}
			else
			{
				_rootNodeProcessor = new RootNodeProcessor();
				_channelNodeProcessor = new ChannelNodeWithTypesProcessor();
			}
			_recordTypeNodeProcessor = new RecordTypeNodeProcessor();
		}

		/// <summary>
		/// Получить набор узлов для родительского узла
		/// </summary>
		/// <param name="nodeViewData">Родительский ноуд</param>
		/// <returns>Набор созданных узлов</returns>
		public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
		{
			var children = new List<NodeViewData>();
			var p = nodeViewData.ProviderData;
			DateTime startDate = p.TreeCreateParameters.GetParameter<DateTime>(ArchiveSystemTimeModule.ParameterKeys.DateTimeStart);
			DateTime endDate = p.TreeCreateParameters.GetParameter<DateTime>(ArchiveSystemTimeModule.ParameterKeys.DateTimeEnd);
			// The token is read under a fixed key rather than a ParameterKeys constant. If it is
			// absent, the build cannot be cancelled.
			CancellationToken cancelationToken = p.TreeCreateParameters.GetParameter<CancellationToken>("TreeBuildingCancellationToken"); 			
			if(cancelationToken == default(CancellationToken)) cancelationToken = CancellationToken.None;
			// With no dates given, the range is today from midnight to the next midnight. If only
			// the start is given, the end is one day after it.
			if (startDate == default(DateTime))
			{
				startDate = DateTime.Today;
			}
			if (endDate == default(DateTime))
			{
				endDate = startDate.AddDays(1);
			}
            // The order matters. A processor that returns nodes for this parent ends the search,
            // and later processors are not asked.
            children = _rootNodeProcessor.AddNodes(nodeViewData, startDate, endDate, cancelationToken);
			if (children.Count > 0)
			{
				return children.ToObservableCollection();
			}
			children = _channelNodeProcessor.AddNodes(nodeViewData, startDate, endDate, cancelationToken);
			if (children.Count > 0)
			{
				return children.ToObservableCollection();
			}
			children = _recordTypeNodeProcessor.AddNodes(nodeViewData, startDate, endDate, cancelationToken);
			if (children.Count > 0)
            {
				return children.ToObservableCollection();
            }
			// If no processor produced children, the result is an empty collection, not null.
			return children.ToObservableCollection();
		}
	}
}
