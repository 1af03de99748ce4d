/*
 * Edits the current workplace name. Initialization loads the stored name into both the edited
 * value and the saved baseline. The command and CanSave allow saving only when the name is not
 * blank and differs from the baseline. A save renames the client first and updates the stored name
 * and baseline only if that rename succeeds.
 */
using System;
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Validator.SystemMaintenance;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public class ConfigCurrentWorkplaceVm : ViewModelBase, IConfigCurrentWorkplaceVm, IDataErrorInfo
	{
		private string _workplaceName;
		private DelegateCommand _saveWorkplaceCommand;
		private string _savedWorkplaceName;

		/// <summary>
		/// Three states: null when the name is empty or whitespace, otherwise true if it differs
		/// from the last saved name and false if not.
		/// </summary>
		public bool? CanSave
		{
		    get
		    {
		        if (ErrorOccurredWorkplaceInternal())
		            return null;

		        return CanSaveWorkplaceInternal();
		    }
		}
	    public string WorkplaceName
		{
			get { return _workplaceName; }
			set
			{
				_workplaceName = value;
			    RaisePropertyChanged(()=> WorkplaceName);
			}
		}

        public DelegateCommand SaveWorkplaceCommand
        {
            // Created on first access; its CanExecute repeats the CanSave rules but returns false
            // instead of null for a blank name.
            get { return _saveWorkplaceCommand ?? (_saveWorkplaceCommand = new DelegateCommand(SaveWorkplaceInternal, () => !ErrorOccurredWorkplaceInternal() && CanSaveWorkplaceInternal())); }
        }

		public void Initialization()
	    {
			WorkplaceName = _savedWorkplaceName = ClientParameters.WorkplaceName;
	    }

	    private bool CanSaveWorkplaceInternal()
	    {
	        return WorkplaceName != _savedWorkplaceName;
	    }

        private bool ErrorOccurredWorkplaceInternal()
        {
            return String.IsNullOrEmpty(WorkplaceName) || String.IsNullOrWhiteSpace(WorkplaceName);
        }

	    private void SaveWorkplaceInternal()
	    {
	        // The client is renamed using the previous name, so _savedWorkplaceName must still
	        // hold the old value here and is updated only afterwards; a refused rename keeps both.
	        if (!clConfigSystem.TryRenameClient(_savedWorkplaceName, WorkplaceName))
	            return;
	        ClientParameters.SetWorkplaceName(WorkplaceName);
	        _savedWorkplaceName = WorkplaceName;
	        // Lets bound controls re-query CanExecute, which is now false because the name and
	        // baseline match.
	        SaveWorkplaceCommand.RaiseCanExecuteChanged();
	    }

		public void Save()
		{
			SaveWorkplaceInternal();
		}

		public string Error { get { return "error"; } }

		readonly WorkplaceValidator workplaceValidator = new WorkplaceValidator();

		/// <summary>
		/// IDataErrorInfo lookup: only WorkplaceName is validated, through WorkplaceValidator;
		/// other columns report no error.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				switch (columnName)
				{
					case "WorkplaceName":
						return workplaceValidator.ValidateName(WorkplaceName);
				}
				return null;
			}
		}
	}
}
