using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Holders.Data;

namespace GARVOLIX.ViewModels.FilterControl
{
	/// <summary>
	/// One video type entry in the filter with a check box state.
	/// </summary>
	public class FilterVideoType : ViewModelBase, IFilterVideoType
	{
		#region Variables

		/// <summary>
		/// Флаг выбора типа видео
		/// </summary>
		private bool _isChecked;

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="videoTypeData">Данные типа видео</param>
		public FilterVideoType(VideoTypeData videoTypeData)
		{
			VideoTypeData = videoTypeData;
			// Every video type starts checked, so a new filter includes all types.
			IsChecked = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Флаг выбора типа видео
		/// </summary>
		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				_isChecked = value;
				RaisePropertyChanged("IsChecked");
			}
		}

		/// <summary>
		/// Данные типа видео
		/// </summary>
		public VideoTypeData VideoTypeData { get; private set; }

		#endregion
	}
}
