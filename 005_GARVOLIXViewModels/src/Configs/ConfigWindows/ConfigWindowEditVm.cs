/*
 * Edits one clConfigWindow: its name and a grid of numbered monitor rows, each row choosing a
 * clSurvGrid. Add or Edit must run first; each sets Title and calls Initialization, which keeps a
 * clone as the baseline for change detection and rebuilds Source with one ConfigWindowItem per
 * monitor. AddCommand and DeleteCommand keep row numbers running from 1 without gaps. ApplyCommand
 * is enabled only for a valid, unique, changed window with at least one row. Apply merges the rows
 * into Monitors by number, saves, raises OnApply and OnUpdate, and turns DialogResult from Cancel
 * to Ok.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.MarshalObjects.Validator.ConfigWindows;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public class ConfigWindowEditVm : GridViewModelBase<IConfigWindowItem>, IConfigWindowEditVm, IDataErrorInfo
    {
        #region Переменные и свойства

        private clConfigWindow _configWindow;
        private clConfigWindow _initConfigWindow;

        private readonly List<clSurvGrid> _survGrids = new List<clSurvGrid>();
        private string _name;
        private string _title;
        private DelegateCommand _addCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _applyCommand;
        private ConfigWindowValidator configWindowValidator = new ConfigWindowValidator();

        //---------------------EVENTS---------------------//

        private EventHandler _onApply;
        private EventHandler<ConfigWindowUpdateEventArgs> _onUpdate;

        #endregion

        #region Создание и загрузка

        /// <summary>
        /// Конструктор
        /// </summary>
        public ConfigWindowEditVm()
        {
            Columns = new ObservableCollection<Column>
                          {
                              new Column {FieldName = "Name", Header = Resources.ConfigWindowEditVm_Name},
                              new Column
                                  {
                                      FieldName = "SurvGridList",
                                      Header = Resources.ConfigWindowEditVm_SurvGrid_Name,
                                      Settings = ColumnType.ComboBoxEdit
                                  }
                          };

            _survGrids = clSurvGrid.GetGrids().ToList();
            clSurvGrid defaultForMonitor = clSurvGrid.GetDefaultForMonitor();
            // The monitor default grid is inserted at index 0, so it heads the list of choices
            // every row receives.
            _survGrids.Insert(0, defaultForMonitor);
            DialogResult = DialogResultForm.Cancel;
        }

        /// <summary>
        /// Заголовок окна настроек пользовательских окон
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Наименование пользовательского окна сервера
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

        /// <summary>
        /// Добавить монитор
        /// </summary>
        public DelegateCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddMonitor, true)); }
        }

        /// <summary>
        /// Удалить монитор
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteMonitor, CanDeleteMonitor, true)); }
        }

        /// <summary>
        /// Применить
        /// </summary>
        public DelegateCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(Apply, CanApply, true)); }
        }

        #endregion

        #region Запуск диалога

        /// <summary>
        /// Добавляет пользовательское окно
        /// </summary>
        public void Add()
        {
            Title = Resources.ConfigWindowEditVm_Add;
            // A new window gets a fresh Guid and is flagged created, not edited.
            _configWindow = new clConfigWindow { Guid = Guid.NewGuid(), IsCreated = true, IsEdited = false };
            Initialization(_configWindow);
        }

        /// <summary>
        /// Редактирует пользовательское окно
        /// </summary>
        public void Edit(Guid guid)
        {
            _configWindow = clConfigWindow.GetByGuid(guid);

            // When the Guid is not found, a message is shown and the previous Title, rows and
            // baseline are left as they were.
            if (_configWindow == null)
            {
                MessageBoxTask.RunTask(
                    string.Format(Resources.ConfigWindowEditVm_EditNotFound, guid),
                    false);

                return;
            }

            Title = string.Format(Resources.ConfigWindowEditVm_Edit, _configWindow.Name);
            // The window is marked edited as soon as editing starts, before any change is applied.
            _configWindow.SetEdited();
            Initialization(_configWindow);
        }

        /// <summary>
        /// Событие при применении окна настроек
        /// </summary>
        public event EventHandler OnApply
        {
            add { _onApply += value; }
            remove { _onApply -= value; }
        }

        /// <summary>
        /// Событие при обновлении окна настроек
        /// </summary>
        public event EventHandler<ConfigWindowUpdateEventArgs> OnUpdate
        {
            add { _onUpdate += value; }
            remove { _onUpdate -= value; }
        }

        public DialogResultForm DialogResult { get; private set; }

        #endregion

        #region Приватные методы

        /// <summary>
        /// Инициализировать внутренние данные
        /// </summary>
        private void Initialization(clConfigWindow configWindow)
        {

            if (configWindow == null)
                return;

            // The clone is the baseline IsEdit compares against, so changes are measured from the
            // state at load time.
            _initConfigWindow = (clConfigWindow)configWindow.Clone();

            Name = configWindow.Name;
            // Clearing first drops rows left by any earlier Add or Edit on this instance.
            Source.Clear();

            foreach (clConfigWindowMonitor m in configWindow.Monitors)
            {
                Source.Add(new ConfigWindowItem(m.Number, _survGrids, m.SurvGridGuid));
            }
        }

        /// <summary>
        /// Добавить монитор
        /// </summary>
        private void AddMonitor()
        {
            // Numbers run 1..n, so the new row gets Count + 1: with three rows, the new one is
            // number 4.
            Source.Add(new ConfigWindowItem(Source.Count + 1, _survGrids, Guid.Empty));
        }

        /// <summary>
        /// Можно удалить монитор
        /// </summary>
        private bool CanDeleteMonitor()
        {
            // Enabled by the focused row, while DeleteMonitor removes every row in SelectedItems.
            return SelectedItem != null;
        }

        /// <summary>
        /// Удалить монитор
        /// </summary>
        private void DeleteMonitor()
        {
            if (SelectedItems == null)
                return;

            //все выбранные элементы в отдельный список
            var list = new List<IConfigWindowItem>();
            // The selection is copied first, so the loop does not enumerate a collection that may
            // change as rows leave Source.
            list.AddRange(SelectedItems);

            foreach (IConfigWindowItem configWindowItem in list)
            {
                Source.Remove(configWindowItem);
            }
            //нумерация
            int index = 1;
            foreach (IConfigWindowItem configWindowItem in Source)
            {
                configWindowItem.Number = index;
                index++;
            }
        }

        /// <summary>
        /// Можно применить
        /// </summary>
        private bool CanApply()
        {
            // Apply needs no name error, at least one row and a real change from the baseline.
            return string.IsNullOrEmpty(ValidateName()) && Source.Count > 0 && IsEdit();
        }

        private bool IsEdit()
        {
            if (_initConfigWindow == null)
            {
                return false;
            }

            // Names are compared ordinally and case-sensitively.
            if (!string.Equals(Name, _initConfigWindow.Name))
            {
                return true;
            }

            if (_initConfigWindow.Monitors.Count != Source.Count)
            {
                return true;
            }

            // Counts are equal past this point, so rows and baseline monitors are compared by
            // position and the index stays inside Source.
            int indx = 0;

            foreach (clConfigWindowMonitor m in _initConfigWindow.Monitors)
            {
                if (indx > Source.Count)
                {
                    break;
                }

                IConfigWindowItem sourceItem = Source[indx];

                // A different grid in any row counts as a change; equality follows clSurvGrid's
                // Equals.
                if (!Equals(sourceItem.SelectedSurvGrid, m.SurvGrid))
                {
                    return true;
                }

                indx++;
            }

            return false;
        }

        /// <summary>
        /// Применить
        /// </summary>
        private void Apply()
        {
            _configWindow.Name = Name;

            // Rows are matched to monitors by Number, not by position in Monitors. Each row must
            // have a SelectedSurvGrid, since its Guid is read.
            foreach (IConfigWindowItem source in Source)
            {
                clConfigWindowMonitor configWindowMonitor = _configWindow.Monitors.FirstOrDefault(m => m.Number == source.Number);

                if (configWindowMonitor != null)
                {
                    configWindowMonitor.SetEdited();
                    configWindowMonitor.SurvGridGuid = source.SelectedSurvGrid.Guid;
                    configWindowMonitor.SurvGrid = source.SelectedSurvGrid;
                }
                else
                {
                    // A row with no monitor of its number becomes a new monitor flagged created.
                    configWindowMonitor = new clConfigWindowMonitor
                    {
                        Guid = Guid.NewGuid(),
                        IsCreated = true,
                        IsEdited = false,
                        Number = source.Number,
                        SurvGridGuid = source.SelectedSurvGrid.Guid,
                        SurvGrid = source.SelectedSurvGrid
                    };

                    _configWindow.Monitors.Add(configWindowMonitor);
                }
            }

            // Monitors just added all match a row, so only monitors whose number no longer exists
            // are marked deleted. Example: monitors 1 to 4, row 2 deleted and rows renumbered 1 to
            // 3; monitors 1 to 3 take the remaining rows' grids and monitor 4 is marked deleted.
            foreach (clConfigWindowMonitor windowMonitor in _configWindow.Monitors)
            {
                if (Source.All(s => s.Number != windowMonitor.Number))
                {
                    windowMonitor.ResetEdited();
                    windowMonitor.SetDeleted();
                }
            }

            // Save raises OnApply, then OnUpdate follows. If Save throws, no event is raised and
            // DialogResult stays Cancel.
            Save(_configWindow);

            if (_onUpdate != null)
            {
                _onUpdate(this, new ConfigWindowUpdateEventArgs(_configWindow));
            }

            DialogResult = DialogResultForm.Ok;
        }

        /// <summary>
        /// Сохранить
        /// </summary>
        private void Save(clConfigWindow configWindow)
        {
            configWindow.Save();

            //Применить изменения на мониторе пользователя
            if (_onApply != null)
            {
                _onApply(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Проверка наименования
        /// </summary>
        private string ValidateName()
        {
            // The lookup for a duplicate name runs only when the name passes the validator.
            // Finding the window being edited under its own name is no error, since the Guids
            // match.
            if (string.IsNullOrEmpty(configWindowValidator.ValidateName(_name)))
            {
                var configWindow = clConfigWindow.GetByName(_name);
                if (configWindow != null && _configWindow.Guid != configWindow.Guid)
                {
                    return Resources.ConfigWindowEditVm_NameExists;
                }
            }

            // Otherwise the validator's own message, or null, is the result.
            return configWindowValidator.ValidateName(_name);
        }

        #endregion

        #region Индексатор

        public string this[string columnName]
        {
            get
            {
                // Only Name is validated; any other column reports no error.
                switch (columnName)
                {
                    case "Name":
                        return ValidateName();
                }
                return null;
            }
        }

        #endregion

        public string Error { get { return null; } }
    }
}
