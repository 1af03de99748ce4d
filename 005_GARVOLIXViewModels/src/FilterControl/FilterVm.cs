/*
 * Holds the archive event filter state: a date and time range, one checkbox entry per known event
 * type, and a channel selection kept by a ChannelDialogButtonVm. The constructor builds that
 * channel button model, relays its open and auto-apply events, fills the type list from
 * VideoTypeHolder, and reads the TreeBuildingScenario setting to decide whether types can be
 * selected. Initialization runs its reset only once. Close and a change of logged user repeat the
 * reset with clearTree set, without that once-only guard. An auto-apply from the channel dialog
 * resets the dates and types, then raises OnAutoApply.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.FilterControl.EventArgs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.Client.Helper;

namespace GARVOLIX.ViewModels.FilterControl
{
    /// <summary>
    /// ViewModel для элементов управления фильтрации событий в архиве
    /// </summary>
    public class FilterVm : ViewModelBase, IFilterVm
    {
        /// <summary>
        /// Контрол дерева каналов
        /// </summary>
        private readonly ITreeViewControlVm _controlTreeVm;

        /// <summary>
        /// Флаг инициализации
        /// </summary>
        private bool _isInitialization;

        /// <summary>
        /// Набор настроек
        /// </summary>
        private readonly ISettingsSet _settings;

        /// <summary>
        /// конструктор класса
        /// </summary>
        public FilterVm(ITreeViewControlVm controlTreeVm,
                        List<Guid> channels = null,
                        ISettingsSet settingsSetToUse = null)
        {
            _controlTreeVm = controlTreeVm;

            // The button model must exist before InitializationInternal runs, because that method
            // calls ChannelDialogButtonVm.Initialization with no null check.
            ChannelDialogButtonVm = new ChannelDialogButtonVm(controlTreeVm, channels);
            ChannelDialogButtonVm.OnOpen += ChannelDialogButtonVm_OnOpen;
            ChannelDialogButtonVm.OnAutoApply += ChannelDialogButtonVm_OnAutoApply;

            // Each FilterVideoType wraps the Value of one holder entry; the holder's keys are not
            // kept.
            _videoTypes.Clear();
            foreach (var videoType in VideoTypeHolder.Instance.VideoTypes)
            {
                _videoTypes.Add(new FilterVideoType(videoType.Value));
            }

            // Without settings or a TreeBuildingScenario, type selection stays enabled.
            // SettingUpdated is subscribed only when the scenario setting exists at construction,
            // so otherwise later updates are not seen.
            _canSelectVideoType = true;
            _settings = settingsSetToUse;
            if (_settings != null)
            {
                TreeBuildingScenario scenario = _settings.GetSetting<TreeBuildingScenario>();
                if (scenario != null)
                {
                    _canSelectVideoType = scenario.TypedValue;
                    _settings.SettingUpdated += FilterVM_SettingsUpdated;
                }
            }

            LoggedUser.Instance.Changed += LoggedUser_Changed;
        }

        private void LoggedUser_Changed(object sender, System.EventArgs e)
        {
            // Repeats the full reset and clears the tree even when Initialization has already run.
            InitializationInternal(_controlTreeVm, true); 
        }

        private void FilterVM_SettingsUpdated(object sender, SettingsUpdatedEventArgs e)
        {
            TreeBuildingScenario scenario = e.UpdatedSetting as TreeBuildingScenario;
            if (scenario != null)
            {
                _canSelectVideoType = scenario.TypedValue;
                // CanSelectVideoType has no setter, so the change notification has to be raised
                // here by hand. Updates of other settings are ignored.
                RaisePropertyChanged("CanSelectVideoType"); 
            }
        }

        /// <summary>
        /// Вьюмодель кнопки диалога выбора каналов
        /// </summary>
        public IChannelDialogButtonVm ChannelDialogButtonVm { get; private set; }

        /// <summary>
        /// Выбранные узлы
        /// </summary>
        public List<NodeViewData> SelectedNodes
        {
            get
            {
                // The fallback is a new empty list on each read, so anything added to it is lost.
                if (ChannelDialogButtonVm == null)
                {
                    return new List<NodeViewData>();
                }
                return ChannelDialogButtonVm.SelectedNodes;
            }
        }

        /// <summary>
        /// начальная дата просмотра
        /// </summary>
        public DateTime DateBegin
        {
            get { return _dateBegin; }
            set
            {
                _dateBegin = value;
                RaisePropertyChanged("DateBegin");
                // DateEnd has a private setter and changes only through here. It always follows
                // DateBegin by one day, e.g. midnight of one day gives midnight of the next day.
                DateEnd = value.AddDays(1);
            }
        }
        /// <summary>
        /// время начала просмотра
        /// </summary>
        public TimeSpan TimeBegin
        {
            get { return _timeBegin; }
            // Unlike DateBegin and DateEnd, this setter raises no change notification.
            private set
            {
                _timeBegin = value;
            }
        }
        /// <summary>
        /// конечная дата просмотра
        /// </summary>
        public DateTime DateEnd
        {
            get { return _dateEnd; }
            private set
            {
                _dateEnd = value;
                RaisePropertyChanged("DateEnd");
            }
        }
        /// <summary>
        /// время конца просмотра
        /// </summary>
        public TimeSpan TimeEnd
        {
            get { return _timeEnd; }
            private set
            {
                _timeEnd = value;
            }
        }

        /// <summary>
        /// Типы событий и их количество
        /// </summary>
        public List<FilterVideoType> VideoTypes
        {
            get { return _videoTypes; }
            private set
            {
                _videoTypes = value;
            }
        }

        /// <summary>
        /// Количество колонок в списке типов событий
        /// </summary>
        public int VideoTypesColumnCount
        {
            get
            {
                // An even count gives 2 columns and an odd count gives 3. For example, 4 types
                // give 2 columns, 5 types give 3, and an empty list gives 2.
                return _videoTypes.Count % 2 == 0 ? 2 : 3;
            }
        }

        /// <summary>
        /// Можно ли выбирать типы событий
        /// </summary>
        public bool CanSelectVideoType
        {
            get { return _canSelectVideoType; }
        }

        /// <summary>
        /// Событие открытия диалога каналов
        /// </summary>
        public event EventHandler<OpenChannelDialogEventArgs> OnOpen;

        /// <summary>
        /// Событие автоприменения фильтра при закрытии диалога выбора каналов
        /// </summary>
        public event EventHandler OnAutoApply;

        #region Внутренние переменные

        private DateTime _dateBegin;
        private TimeSpan _timeBegin;

        private DateTime _dateEnd;
        private TimeSpan _timeEnd;
        private List<FilterVideoType> _videoTypes = new List<FilterVideoType>();
        private bool _canSelectVideoType;

        #endregion

        /// <summary>
        /// Начать инициализацию фильтров
        /// </summary>
        public void Initialization()
        {
            // Passes the tree model given at construction.
            Initialization(_controlTreeVm);
        }

        /// <summary>
        /// Закрыть элементы управления
        /// </summary>
        public void Close()
        {
            // Bypasses the once-only guard and leaves _isInitialization set, so a later
            // Initialization call does nothing.
            InitializationInternal(_controlTreeVm, true);
        }

        private void InitDateFilter()
        {
            // The DateBegin setter also moves DateEnd to the next midnight. TimeBegin of zero and
            // TimeEnd of 23:59:59 then span the whole chosen day.
            DateBegin = DateTime.Now.Date;
            TimeBegin = new TimeSpan();
            TimeEnd = new TimeSpan(23, 59, 59);
        }

        /// <summary>
        /// Начать инициализацию фильтров
        /// </summary>
        /// <param name="controlTreeVm"> Контрол дерева каналов </param>
        public void Initialization(ITreeViewControlVm controlTreeVm)
        {
            // Only the first call does work. The flag is not reset anywhere in this class.
            if (_isInitialization) return;

            _isInitialization = true;
            InitializationInternal(controlTreeVm);
        }

        private void InitializationInternal(ITreeViewControlVm controlTreeVm, bool clearTree = false)
        {
            InitDateFilter();

            // clearTree is false on first initialization and true for Close and user changes.
            ChannelDialogButtonVm.Initialization(clearTree);

            foreach (var enabledState in _videoTypes)
            {
                enabledState.IsChecked = true;
            }
        }

        #region Обработчики событий

        /// <summary>
        /// Открытие диалога выбора каналов
        /// </summary>
        public void ChannelDialogButtonVm_OnOpen(object sender, OpenChannelDialogEventArgs e)
        {
            // Re-raises with the original sender, which is the channel button model, whereas
            // OnAutoApply is raised with this model as sender.
            if (OnOpen != null)
            {
                OnOpen(sender, e);
            }
        }

        private void ChannelDialogButtonVm_OnAutoApply(object sender, System.EventArgs e)
        {
            // Resets the dates and type checkboxes but keeps the channel selection that was just
            // made, then notifies listeners.
            InitDateFilter();

            // Сброс фильтра типов событий наблюдения
            ResetFilterVideoType();

            if (OnAutoApply != null)
            {
                OnAutoApply(this, System.EventArgs.Empty);
            }
        }

        private void ResetFilterVideoType()
        {
            // Same reset as the loop in InitializationInternal: every type becomes checked again.
            foreach (var item in VideoTypes)
            {
                item.IsChecked = true;
            }
        }

        #endregion Обработчики событий
    }
}
