/*
 * Edits the current configuration system: its name, which servers belong to it through a two-list
 * transfer view model, and its workplaces through a separate workplace view model. Initialization
 * loads the system selected in ClientParameters.CurrentConfigSystem and records the loaded name as
 * the baseline for change detection. Saving writes name and server changes, persists the system,
 * refills the global server list on the UI dispatcher and starts server synchronization when
 * servers moved. Workplace changes are saved separately.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Validator.Configs;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Data;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems
{
	public class CurrentConfigSystemVm : ViewModelBase, ICurrentConfigSystemVm, IDataErrorInfo
	{
		private readonly SystemConfigValidator _systemConfigValidator = new SystemConfigValidator();
		private readonly IManualAddServerToSystemWindowVm _manualAddServerToSystemWindowVm;

		public CurrentConfigSystemVm(IManualAddServerToSystemWindowVm manualAddServerToSystemWindowVm,
			IConfigWorkplaceVm configWorkplaceVm)
		{
			_manualAddServerToSystemWindowVm = manualAddServerToSystemWindowVm;
			ConfigWorkplaceVm = configWorkplaceVm;

			ConfigServerTransferingDataVm = new ConfigServerTwoListTransferingDataVm(
				Resources.CurrentConfigSystemVm_ServerInSystem, Resources.CurrentConfigSystemVm_ServerWithoutSystem);
		}

		public IConfigWorkplaceVm ConfigWorkplaceVm { get; private set; }

		/// <summary>
		/// Name as last loaded or saved; CanSave compares Name against it to detect a rename.
		/// </summary>
		private string _initName;

		private bool _isLoading;
		/// <summary>
		/// Состояние загрузки/сохранения.
		/// </summary>
		public bool IsLoading
		{
			get { return _isLoading; }
			protected set
			{
				_isLoading = value;
				RaisePropertyChanged("IsLoading");
			}
		}

		private string _name;
		/// <summary>
		/// Наименование системы.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged("Name");
			}
		}

		public IConfigServerTwoListTransferingDataVm ConfigServerTransferingDataVm { get; private set; }

		public IManualAddServerToSystemWindowVm ManualAddServerToSystemWindowVm { get { return _manualAddServerToSystemWindowVm; } }

		public Func<clConfigServer> OpenManualAddServerToSystemWindow
		{
			get { return ConfigServerTransferingDataVm.OpenManualAddServerToSystemWindow; }
			set { ConfigServerTransferingDataVm.OpenManualAddServerToSystemWindow = value; }
		}
		#region Комманды

		private AsyncProgressCommand _saveCommand;

		/// <summary>
		/// Команда сохранения.
		/// </summary>
		public AsyncProgressCommand SaveCommand
		{
			get
			{
                // Created on first access and cached, so bindings keep one instance whose enabled
                // state comes from CanSaveInternal.
                return _saveCommand ?? (_saveCommand = new AsyncProgressCommand(SaveInternal, CanSaveInternal));
			}
		}

		private DelegateCommand _refreshCommand;

		/// <summary>
		/// Команда обновления.
		/// </summary>
		public DelegateCommand RefreshCommand
		{
			get
			{
				return _refreshCommand ?? (_refreshCommand = new DelegateCommand(RefreshInternal, CanRefreshInternal));
			}
		}

		#endregion

		#region Методы

		public void Initialization()
		{
			// Workplaces are initialized outside the try block, so a failure there skips the
			// logging below.
			ConfigWorkplaceVm.Initialization();
			try
			{
				IsLoading = true;
				var configSystem = GetConfigSystem();
				// With no current system (empty guid) or none found, the previous Name and lists
				// stay as they were; finally still clears IsLoading.
				if (configSystem == null)
					return;
				Name = configSystem.DisplayName;
				_initName = configSystem.DisplayName;
				ConfigServerTransferingDataVm.Load(configSystem);
			}
			catch (Exception e)
			{
				Logger.Error(e.Message);
				Logger.Error(e.StackTrace);
				throw;
			}
			finally
			{
				IsLoading = false;
			}
		}

		public string Header { get { return Resources.AppMenuItemListVm_ConfigSystemVm_ConfigSystem; } }

		private bool CanSave()
		{
			// False while the server lists are loading; otherwise a rename or an edit in the
			// transfer lists enables saving. For example, loaded "A" and Name now "B" gives true.
			return CanRefreshInternal() && (!string.Equals(Name, _initName) || ConfigServerTransferingDataVm.IsEdit);
		}

		/// <summary>
		/// Проверяет наличие изменений.
		/// </summary>
		/// <returns>Результат проверки.</returns>
		public bool CanSaveInternal()
		{
		    if (ErrorCheck())
		    {
		        return false;
		    }

			return CanSave() || ConfigWorkplaceVm.CanSaveWorkplaces();
		}

        /// <summary>
		/// ErrorCheck 
		/// </summary>
	    private bool ErrorCheck()
	    {
	        // A blank name such as "  " counts as an error, as do workplace errors, and either one
	        // disables saving.
	        return string.IsNullOrEmpty(Name)
	                       || string.IsNullOrWhiteSpace(Name)
	                       || ConfigWorkplaceVm.CheckForErrors;
	    }

		private void SaveInternal()
		{
			var configSystem = GetConfigSystem();
			if (configSystem == null)
				return;
			//Изменение и сохранение названия системы и изменение данных о серверах системы.
			if (CanSave())
			{
				configSystem.Name = Name;
				// The left list becomes the system's ConfigServers.
				configSystem.ConfigServers =
					ConfigServerTransferingDataVm.GetSourceLeft().Select(std => std.ConfigServer).ToList();
				_initName = configSystem.Name;
				// A left-side server whose ConfigSystemGuid differs from this system's, or a
				// right-side server still carrying this system's guid, marks a membership change
				// that triggers synchronization below.
				var deleteServer = configSystem.ConfigServers.Any(s => s.ConfigSystemGuid != configSystem.Guid);
				var changedServer =
					ConfigServerTransferingDataVm.SourceRight.Any(item => item.ConfigServer.ConfigSystemGuid == configSystem.Guid);
				configSystem.SetEdited();
				configSystem.Save();
				// Fill runs on the UI dispatcher with reset true, so the server list's selection
				// is cleared.
				DispatcherHelper.CheckBeginInvokeOnUI(() => ConfigurationServerListHelper.Fill(configSystem, true));

		        if (deleteServer || changedServer)
		        {
		            // The configuration server is excluded from the list; its id goes as the first
		            // argument instead.
		            var serverList =
		                configSystem.ConfigServers.Where(s => s.ServerId != ClientParameters.ConfigurationServerId)
		                            .Select(s=>s.ServerId)
		                            .ToList();
		            Logger.Debug(Resources.CurrentConfigSystemVm_StartProcedureForSynchronizingServerData);
		            ServersSynchronizationHelper.Synchronize(ClientParameters.ConfigurationServerId, serverList);
		        }
	            // The transfer lists are reloaded from the saved system unless an Initialization
	            // is in progress.
	            if (!IsLoading)
	            {
	                ConfigServerTransferingDataVm.Load(configSystem);
	            }
			}

			//Сохранение данных о рабочих мест системы.
			if (ConfigWorkplaceVm.CanSaveWorkplaces())
			{
				// Workplaces are saved independently of the name and server block, on the UI
				// dispatcher, with the same system object.
				DispatcherHelper.CheckBeginInvokeOnUI(() => ConfigWorkplaceVm.SaveWorkplaces(configSystem));
			}
		}

		private bool CanRefreshInternal()
		{
			return ConfigServerTransferingDataVm != null && !ConfigServerTransferingDataVm.IsLoading;
		}

		private void RefreshInternal()
		{
            Initialization();
		}

		private clConfigSystem GetConfigSystem()
		{
            var configSystemGuid = ClientParameters.CurrentConfigSystem;
			// Guid.Empty means no current system; callers treat the returned null as nothing to
			// load or save.
			if (configSystemGuid == Guid.Empty)
				return null;
			return clConfigSystem.GetByGuid(configSystemGuid);
		}

	    #endregion

		#region Validate

	    public string Error
	    {
            get { return @"error"; }
	    }

        public string this[string columnName]
		{
			// Every column name is answered with the Name check, so each bound property shows the
			// name error.
			get { return _systemConfigValidator.ValidateName(Name); }
		}
        #endregion
	}
}
