using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems
{
	/// <summary>
	/// Workplaces (client computers, known by address) of the current configuration system. The
	/// list is edited here and written with the system by SaveWorkplaces.
	/// </summary>
	public class ConfigWorkplaceVm : ViewModelBase, IConfigWorkplaceVm
	{
		private readonly ObservableCollection<clConfigClient> _workplaces = new ObservableCollection<clConfigClient>();

		/// <summary>
		/// Workplaces removed since the last load; they are saved marked as deleted.
		/// </summary>
		private readonly List<clConfigClient> _removedWorkplaces = new List<clConfigClient>();

		private IList _selectedWorkplaces;
		private clConfigClient _selectedWorkplace;
		private bool _isWorkplacesChanged;
		private bool _checkForErrors;
		private bool _isFocusLost;
		private DelegateCommand _addWorkplaceCommand;
		private DelegateCommand _removeWorkplaceCommand;

		public ObservableCollection<clConfigClient> Workplaces
		{
			get { return _workplaces; }
		}

		public IList SelectedWorkplaces
		{
			get { return _selectedWorkplaces; }
			set
			{
				_selectedWorkplaces = value;
				RaisePropertyChanged("SelectedWorkplaces");
			}
		}

		public clConfigClient SelectedWorkplace
		{
			get { return _selectedWorkplace; }
			set
			{
				_selectedWorkplace = value;
				RaisePropertyChanged("SelectedWorkplace");
			}
		}

		/// <summary>
		/// Set by the list itself on add and remove, and by the view when an address is edited.
		/// </summary>
		public bool IsWorkplacesChanged
		{
			get { return _isWorkplacesChanged; }
			set
			{
				_isWorkplacesChanged = value;
				RaisePropertyChanged("IsWorkplacesChanged");
				RaiseWorkPlaceListChanged();
			}
		}

		/// <summary>
		/// True while the view shows an address error (set by the view's validation); such a list
		/// is not saved.
		/// </summary>
		public bool CheckForErrors
		{
			get { return _checkForErrors; }
			set
			{
				_checkForErrors = value;
				RaisePropertyChanged("CheckForErrors");
			}
		}

		public bool IsFocusLost
		{
			get { return _isFocusLost; }
			set
			{
				_isFocusLost = value;
				RaisePropertyChanged("IsFocusLost");
			}
		}

		public DelegateCommand AddWorkplaceCommand
		{
			get { return _addWorkplaceCommand ?? (_addWorkplaceCommand = new DelegateCommand(AddWorkplaceInternal)); }
		}

		public DelegateCommand RemoveWorkplaceCommand
		{
			get { return _removeWorkplaceCommand ?? (_removeWorkplaceCommand = new DelegateCommand(RemoveWorkplaceInternal, CanRemoveWorkplaceInternal)); }
		}

		public event EventHandler WorkPlaceListChanged;

		public event EventHandler SaveJobs;

		/// <summary>
		/// Loads the workplaces of the current system; with no current system the list is empty.
		/// </summary>
		public void Initialization()
		{
			_workplaces.Clear();
			_removedWorkplaces.Clear();

			var configSystem = GetConfigSystem();
			if (configSystem != null)
			{
				foreach (var configClient in configSystem.ConfigClients)
				{
					_workplaces.Add(configClient);
				}
			}

			SelectedWorkplace = null;
			_isWorkplacesChanged = false;
			RaisePropertyChanged("IsWorkplacesChanged");
		}

		public bool CanSaveWorkplaces()
		{
			return IsWorkplacesChanged && !CheckForErrors;
		}

		/// <summary>
		/// Writes the list (removed workplaces marked deleted) into the system and saves it, then
		/// reloads. Without a system given, the current one is read.
		/// </summary>
		public void SaveWorkplaces(clConfigSystem configSystem = null)
		{
			configSystem = configSystem ?? GetConfigSystem();
			if (configSystem == null)
			{
				return;
			}

			foreach (var removed in _removedWorkplaces)
			{
				removed.SetDeleted();
			}

			configSystem.ConfigClients = _workplaces.Concat(_removedWorkplaces).ToList();
			configSystem.SetEdited();
			configSystem.Save();

			Initialization();

			if (SaveJobs != null)
			{
				SaveJobs(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A new workplace gets the default name as its address, for the user to replace.
		/// </summary>
		private void AddWorkplaceInternal()
		{
			var configSystem = GetConfigSystem();

			var workplace = new clConfigClient(new MarshalConfigClient
			                                   	{
			                                   		Guid = Guid.NewGuid(),
			                                   		IsCreated = true,
			                                   		ConfigSystemGuid = configSystem != null ? configSystem.Guid : Guid.Empty,
			                                   		IP = Resources.ConfigWorkplaceVm_DefaultWorkplaceName
			                                   	});

			_workplaces.Add(workplace);
			SelectedWorkplace = workplace;
			IsWorkplacesChanged = true;
		}

		private bool CanRemoveWorkplaceInternal()
		{
			return SelectedWorkplace != null || (SelectedWorkplaces != null && SelectedWorkplaces.Count > 0);
		}

		/// <summary>
		/// Removes every selected workplace (or the current one when nothing is multi-selected). A
		/// workplace that was never saved is just dropped.
		/// </summary>
		private void RemoveWorkplaceInternal()
		{
			var toRemove = SelectedWorkplaces != null && SelectedWorkplaces.Count > 0
			               	? SelectedWorkplaces.OfType<clConfigClient>().ToList()
			               	: new List<clConfigClient> { SelectedWorkplace };

			foreach (var workplace in toRemove.Where(w => w != null))
			{
				_workplaces.Remove(workplace);
				if (!workplace.IsCreated)
				{
					_removedWorkplaces.Add(workplace);
				}
			}

			SelectedWorkplace = null;
			IsWorkplacesChanged = true;
		}

		private void RaiseWorkPlaceListChanged()
		{
			if (WorkPlaceListChanged != null)
			{
				WorkPlaceListChanged(this, EventArgs.Empty);
			}
		}

		private static clConfigSystem GetConfigSystem()
		{
			var configSystemGuid = ClientParameters.CurrentConfigSystem;
			return configSystemGuid == Guid.Empty ? null : clConfigSystem.GetByGuid(configSystemGuid);
		}
	}
}
