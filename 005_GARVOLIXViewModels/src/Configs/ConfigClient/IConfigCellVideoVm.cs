using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	/// <summary>
	/// View model for what each video cell shows over the stream.
	/// </summary>
	public interface IConfigCellVideoVm
	{
		#region Props

		/// <summary>
		/// Отображать панель поверх видеопотока
		/// </summary>
		bool IsAllwaysTopPanel { get; set; }

		/// <summary>
		/// Отображать серверное время записи
		/// </summary>
		bool IsServerTimeShow { get; set; }

		/// <summary>
		/// Отображать имя устройства
		/// </summary>
		bool IsDeviceNameShow { get; set; }
		
		/// <summary>
		/// Отображать имя канала
		/// </summary>
		bool IsChannelNameShow { get; set; }
		
		/// <summary>
		/// Отображать размер видеопотока
		/// </summary>
		bool IsFrameSizeShow { get; set; }
		
		/// <summary>
		/// Отображать частоту видеопотока
		/// </summary>
		bool IsFrameFpsShow { get; set; }
		
		/// <summary>
		/// Отображать информацию о кодеке
		/// </summary>
		bool IsCodecShow { get; set; }
		
		/// <summary>
		/// Отображать битрейт
		/// </summary>
		bool IsBitrateShow { get; set; }
		
		/// <summary>
		/// Tells whether the current choices can be saved.
		/// </summary>
		bool CanSave { get; }

		#endregion

		#region Methods

		void Initialization();

		void Save();

		/// <summary>
		/// Raised after the panel choices change so open cells can redraw their panels.
		/// </summary>
		event EventHandler OnVideoPanelSettingChanged;
		
		#endregion
	}
}
