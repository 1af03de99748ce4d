using GARVOLIX.ViewModels.ChannelsDialog;
using System;

namespace GARVOLIX.ViewModels.FilterControl.EventArgs
{
	/// <summary>
	/// Аргументы события открытия диалога выбора видеоканалов
	/// </summary>
	public class OpenChannelDialogEventArgs : System.EventArgs
	{
		#region Variables

		/// <summary>
		/// ViewModel окна выбора видеоканалов
		/// </summary>
		private readonly IChannelsDialogWindowVm _windowVm;

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="windowVm">ViewModel окна выбора видеоканалов</param>
		public OpenChannelDialogEventArgs(IChannelsDialogWindowVm windowVm)
		{
			_windowVm = windowVm;
		}

		#endregion

		#region Properties

		/// <summary>
		/// ViewModel окна выбора видеоканалов
		/// </summary>
		public IChannelsDialogWindowVm WindowVm
		{
			get
			{
				return _windowVm;
			}
		}

		#endregion
	}
}
