/*
 * Runs a wizard that adds or edits a single alarm-template trigger. Add or Edit sets the title and
 * the editor flag, then CreateOrUpdateInternal wraps the trigger in a new WizardTriggers model,
 * gives it to the step context and shows the first page. Next applies the current page's changes
 * and either advances or, on the last page, raises the window close with true. GetResult then
 * returns the wizard's current triggers, refreshed, followed by its removed ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy.Interfaces;
using GARVOLIX.ViewModels.Wizard;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    /// <summary>
    /// Wizard для управления триггерами
    /// </summary>
    public class AlarmTemplateTriggerWizardVm : WizardVmBase<IWizardTriggers, WisardTriggerPageBase, IWizardTriggerStepStrategy>, IAlarmTemplateTriggerWizardVm
    {
        /// <summary>
        /// Виртуальная модель wizard'a
        /// </summary>
        private IWizardTriggers _wizard;
        private string _title;
        private bool _isEditor = false;


        /// <summary>
        /// Конструктор
        /// </summary>
        public AlarmTemplateTriggerWizardVm()
            : base(new WizardTriggerStepContext())
        {
        }


        /// <summary>

        /// Добавить триггер
        /// </summary>
        public void Add()
        {
            // The flag must be set before CreateOrUpdateInternal, which copies it into the new
            // wizard model.
            _isEditor = false;

            Title = Resources.AlarmTemplateTriggerWizardVm_TitleAdd;

            // A new trigger starts from a record marked as created and given a fresh Guid.
            var record = new Client.Alarm.Templates.Records.clTriggerRecordChannel { IsCreated = true, Guid = Guid.NewGuid() };

            CreateOrUpdateInternal(new TriggerVm(record));
        }

        /// <summary>
        /// Редактировать триггер
        /// </summary>
        /// <param name="triggerVm">Триггер</param>
        public void Edit(ITriggerVm triggerVm)
        {
            Title = Resources.AlarmTemplateTriggerWizardVm_TitleEdit;

            // Set before CreateOrUpdateInternal so the wizard model is built in editor mode.
            _isEditor = true;

            CreateOrUpdateInternal(triggerVm);
        }

        public ReadOnlyCollection<ITriggerVm> GetResult()
        {
            var result = new List<ITriggerVm>();

            // Before Add or Edit has run there is no model, so an empty read-only list is
            // returned.
            if (_wizard == null)
                return result.AsReadOnly();

            foreach (var trigger in _wizard.Triggers)
            {
                // Only kept triggers are refreshed; removed ones are appended unchanged.
                trigger.RefreshData();
            }
            result.AddRange(_wizard.Triggers);
            // Removed triggers follow the current ones, so the caller gets both in one list.
            result.AddRange(_wizard.RemoveTriggers);

            return result.AsReadOnly();
        }



        #region UI
        /// <summary>
        /// Заголовок
        /// </summary>

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        #endregion



        #region Implementetion
        /// <summary>
        /// Инициализация Wizard'a
        /// </summary>

        /// <param name="triggerVm">Триггер</param>
        private void CreateOrUpdateInternal(ITriggerVm triggerVm)
        {
            if (triggerVm == null)
            {
                throw new ArgumentNullException("triggerVm");
            }

            // Each call replaces any earlier wizard model and its state.
            _wizard = new WizardTriggers(triggerVm) { IsEditor = _isEditor };

            // The context must be initialized before Pages is read on the next line.
            _context.Initialization(_wizard);

            // With no pages this is null, and CanNextCommandInternal then returns false.
            CurrentPage = Pages.FirstOrDefault();
        }



        /// <summary>
        /// Можно ли выполнить "Предыдущая страница"
        /// </summary>
        /// <returns>Можно ли выполнить "Предыдущая страница"</returns>
        protected override bool CanPreviousCommandInternal()
        {
            // Back is disabled on the first page, index 0.
            return 0 < CurrentPageIndex;
        }

        /// <summary>
        /// Выполнить "Предыдущая страница"
        /// </summary>
        protected override void PreviousCommandInternal()
        {
            // Stepping back also goes through the context, e.g. from index 2 it asks for Next(1).
            CurrentPage = _context.Next(CurrentPageIndex - 1);
        }


        /// <summary>
        /// Можно ли выполнить "Следующая страница"
        /// </summary>
        /// <returns>Можно ли выполнить "Следующая страница"</returns>
        protected override bool CanNextCommandInternal()
        {
            return CurrentPage != null && CurrentPage.IsValid();
        }

        /// <summary>
        /// Выполнить "Следующая страница"
        /// </summary>
        protected override void NextCommandInternal()
        {
            // Changes are applied first, so the last page's edits reach the model before the
            // window closes.
            CurrentPage.ApplyChanges();

            // With 3 pages, indexes 0 and 1 advance, and index 2 closes the wizard.
            if (CurrentPageIndex < Pages.Count - 1)
            {
                CurrentPage = _context.Next(CurrentPageIndex + 1);
            }
            else
            {
                RaiseCloseWindow(true);
            }
        }



        #endregion
    }
}
