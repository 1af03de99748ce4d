using System;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime
{
	/// <summary>
	/// Модуль создания поддерева архивных файлов по Каналам
	/// </summary>
	public class ArchiveSystemTimeModule : ModuleBase
	{
		/// <summary>
		/// Получить провайдер узлов
		/// </summary>
		/// <param name="tabGuid">UID закладки</param>
		/// <returns>Провайдер узлов</returns>
		public override INodeProvider GetNodeProvider(Guid tabGuid)
		{
			return new BasicScenario();
		}

		/// <summary>
		/// Идентификатор модуля
		/// </summary>
		public override string ID
		{
			get { return "ArchiveSystemTimeModule"; }
		}

		/// <summary>
		/// Nodes come from the provider returned by GetNodeProvider; calling this throws.
		/// </summary>
		public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Ключи параметров
		/// </summary>
		public static class ParameterKeys
		{
			/// <summary>
			/// Keys for values read from the tree creation parameters; start and end bound the
			/// period whose records are listed.
			/// </summary>
			public const string DateTimeStart = "ArchiveSystemTimeModule.DateTimeStart";
			public const string DateTimeEnd = "ArchiveSystemTimeModule.DateTimeEnd";
			public const string ChannelNodes = "ArchiveSystemTimeModule.ChannelNodes";
			/// <summary>
			/// These two are static fields, not constants, so they can be reassigned at run time.
			/// </summary>
			public static string VideoTypes = "ArchiveSystemTimeModule.VideoTypes";
			public static string ForceExpandNode = "ArchiveSystemTimeModule.ForceExpandNode";

		}

		/// <summary>
		/// Иконки
		/// </summary>
		public static class Icons
		{
			public const string IconChannel = "ArchiveSystemTimeModule.IconChannel";
			public const string IconTime = "ArchiveSystemTimeModule.IconTime";
			/// <summary>
			/// Empty key, so the record type icon is registered and looked up under the empty
			/// string.
			/// </summary>
			public const string IconRecordType = "";
		}
	}
}
