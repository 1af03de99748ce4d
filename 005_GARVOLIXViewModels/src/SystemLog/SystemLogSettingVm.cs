using System;
using GARVOLIX.Client;
using GARVOLIX.Client.SystemLogs;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using System.Windows.Input;

namespace GARVOLIX.ViewModels.SystemLog
{
    /// <summary>
    /// SystemLog setting's view model
    /// </summary>
    public class SystemLogSettingVm : ViewModelBase, ISystemLogSettingVm
    {
        #region fields
        /// <summary>
        /// System log settings
        /// </summary>
        private clSystemLogSettings _settings;
        /// <summary>
        /// Initial keeping day for reset
        /// </summary>
        private int _initKeepingDay = 30;
        /// <summary>
        /// Lif time day storage
        /// </summary>
        private int _keepingDay;
        /// <summary>
        /// Number records logs
        /// </summary>
        private int _numberRecords = 1000;
        /// <summary>
        /// Initial number records logs for reset
        /// </summary>
        private int _initNumberRecords = 1000;
        /// <summary>
        /// Save command
        /// </summary>
        private DelegateCommand _saveCommand;
        #endregion fields

        #region Save

        /// <summary>
        /// Save settings and keep initial value for reset
        /// </summary>
        public void Save()
        {
            // SetEdited is called only when the settings were not created, before the new values
            // are assigned and saved.
            if (!_settings.IsCreated)
            {
                _settings.SetEdited();
            }
            _settings.KeepingDay = KeepingDay;
            _settings.NumberRecords = NumberRecords;
            _settings.Save();
            // The just-saved values become the new baseline, so a later Reset returns to them and
            // not to the loaded ones.
            _initKeepingDay = KeepingDay;
            _initNumberRecords = NumberRecords;
            //Notification about success saving
            if (SaveEvent != null)
            {
                SaveEvent(this, new EventArgs());
            }
        }

        #endregion Save

        #region public properties

        /// <summary>
        /// Title tab
        /// </summary>
        public string Title
        {
            get { return Resources.SystemLogSettingVm_Settings; }
        }
        
        /// <summary>
        /// Lif time day storage
        /// </summary>
        public int KeepingDay
        {
            get { return _keepingDay; }
            set
            {
                _keepingDay = value;
                RaisePropertyChanged("KeepingDay");
                // Asks WPF to re-query every command's CanExecute when the retention days change.
                // NumberRecords does not do this.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Number records logs
        /// </summary>
        public int NumberRecords
        {
            get { return _numberRecords; }
            set
            {
                _numberRecords = value; 
                RaisePropertyChanged("NumberRecords");
            }
        }

        /// <summary>
        /// Minimum number of records in the logs
        /// </summary>
        public int MinNumberRecords
        {
            get { return 1; }
        }

        /// <summary>
        /// Maxsimum number of records in the logs
        /// </summary>
        public int MaxNumberRecords
        {
            // int.MaxValue means there is no practical upper limit on the record count. It is
            // exposed for binding, and the setter does not check it.
            get { return int.MaxValue; }
        }

        /// <summary>
        /// Minimum lif time day storage
        /// </summary>
        public int MinValue
        {
            // The retention range runs from 30 to 365 days. The property setter does not enforce
            // it, so the bound editor has to clamp it.
            get { return 30; }
        }

        /// <summary>
        /// Maximum lif time day storage
        /// </summary>
        public int MaxValue
        {
            get { return 365; }
        }

        /// <summary>
        /// Save command
        /// </summary>
        public DelegateCommand SaveCommand
        {
            // Created lazily and always executable, so Save runs even with no changes.
            get { return _saveCommand ?? (_saveCommand = new DelegateCommand(Save, true)); }
        }

        #endregion public properties

        #region public events

        public event EventHandler SaveEvent;
        #endregion public events

        #region public methods

        /// <summary>
        /// Reset to initial settings
        /// </summary>
        public void Reset()
        {
            // Each assignment goes through its setter, so the change notifications fire for the
            // view.
            KeepingDay = _initKeepingDay;
            NumberRecords = _initNumberRecords;
        }

        #endregion public methods

        #region load data in thread

        /// <summary>
        /// Loading settings
        /// </summary>
        public virtual void Initialization()
        {
            // If Load returns null, the fields keep their defaults, and a later Save will
            // dereference the null _settings. NumberRecords is read from the loaded settings
            // along with KeepingDay; settings that hold none (0) keep the default of 1000.
            _settings = clSystemLogSettings.Load();
            if (_settings != null)
            {
                KeepingDay = _settings.KeepingDay;
                _initKeepingDay = KeepingDay;
                NumberRecords = _settings.NumberRecords > 0 ? _settings.NumberRecords : NumberRecords;
                _initNumberRecords = NumberRecords;
            }
        }

        #endregion load data in thread
    }
}
