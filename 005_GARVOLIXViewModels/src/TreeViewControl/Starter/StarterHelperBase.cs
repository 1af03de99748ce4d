namespace GARVOLIX.ViewModels.TreeViewControl.Starter
{
	/// <summary>
	/// Базовый класc для запуска модуля
	/// </summary>
	public class StarterHelperBase : IStarterHelper
	{
		/// <summary>
		/// Запустить модуль
		/// </summary>
		public virtual void Start()
		{
			FillCommandMetadataHolder();
			FillTreeIconHolder();
		}

		/// <summary>
		/// Заполнить холдер метаданных модуля
		/// </summary>
		protected virtual void FillCommandMetadataHolder()
		{
		}

		/// <summary>
		///  Заполнить холдер иконок для дерева
		/// </summary>
		protected virtual void FillTreeIconHolder()
		{
		}
	}
}
