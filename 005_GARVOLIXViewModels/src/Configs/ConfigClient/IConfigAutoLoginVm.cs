using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Security;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	/// <summary>
	/// View model for automatic login and start with Windows, with a chosen server and user.
	/// </summary>
	public interface IConfigAutoLoginVm
	{
		#region Props

		/// <summary>
		/// Автоматическое выполнение входа в систему
		/// </summary>
		bool IsAutoEnter { get; set; }

		/// <summary>
		/// Автоматическое выполнение старта программы при старте операционной системы 
		/// </summary>
		bool IsAutoRun { get; set; }
		
		AsyncObservableCollection<clConfigServer> Servers { get; set; }

		clConfigServer SelectedServer { get; set; }

		/// <summary>
		/// Users of the selected server, offered as the account for automatic login.
		/// </summary>
		AsyncObservableCollection<clUser> Users { get; set; }

		clUser SelectedUser { get; set; }

		/// <summary>
		/// Tells whether the current choices can be saved.
		/// </summary>
		bool CanSave { get; }

		#endregion

		#region Methods

		void Initialization();

		void Save();
		#endregion
	}
}
