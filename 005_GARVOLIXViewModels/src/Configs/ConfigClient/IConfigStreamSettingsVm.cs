/*
 * Declares the stream selection settings. Three commands, each paired with an IsCheckedFor flag,
 * cover selecting the additional stream when provided, always choosing it, or always choosing the
 * main stream. NumberCellsRequiredSelectAdditionalStream holds a cell count.
 */
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public interface IConfigStreamSettingsVm
	{
		#region Props
		
		bool IsChangeInMainStream { get; set; }

		bool IsAlwaysChooseAdditionalStream { get; set; }

		int NumberCellsRequiredSelectAdditionalStream { get; set; }


		#endregion

		#region Commands

		DelegateCommand SelectAdditionalFlowProvidedCommand { get; }

		DelegateCommand AlwaysChooseAdditionalStreamCommand { get; }

		DelegateCommand AlwaysChooseMainStreamCommand { get; }

		#endregion

		#region Methods

		bool IsCheckedForSelectAdditionalFlowProvided { get; set; }

		bool IsCheckedForAlwaysChooseAdditionalStream { get; set; }

		bool IsCheckedForAlwaysChooseMainStream { get; set; }
		
		bool CanSave { get; }

		void Initialization();

		void Save();

		#endregion
	}
}
