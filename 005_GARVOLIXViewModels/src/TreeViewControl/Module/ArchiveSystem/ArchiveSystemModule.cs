using System;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{

	/// <summary>
	/// Модуль создания поддерева архивных файлов по серверам
	/// </summary>
	public class ArchiveSystemModule : ModuleBase
	{
		/// <summary>
		/// Получить провайдер узлов
		/// </summary>
		/// <param name="tabGuid">UID закладки</param>
		/// <returns>Провайдер узлов</returns>
		public override INodeProvider GetNodeProvider(Guid tabGuid)
		{
			// Resolves to the BasicScenario in this module's namespace, not the ArchiveSystemTime
			// one.
			return new BasicScenario();
		}

		/// <summary>
		/// Идентификатор модуля
		/// </summary>
		public override string ID
		{
			get { return "ArchiveSystemModule"; }
		}

		public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Иконки
		/// </summary>
		public static class Icons
		{
			/// <summary>
			/// Keys under which icons are registered in the tree image holder.
			/// </summary>
			public const string IconChannel = "ArchiveSystemModule.IconChannel";
			public const string IconDevice = "ArchiveSystemModule.IconDevice";
		}

        /// <summary>
        /// Ключи параметров
        /// </summary>
		public static class ParameterKeys
		{
			/// <summary>
			/// Key of the date parameter in the tree creation parameters.
			/// </summary>
			public const string Date = "ArchiveSystemModule.Date";
		}

	}
}
