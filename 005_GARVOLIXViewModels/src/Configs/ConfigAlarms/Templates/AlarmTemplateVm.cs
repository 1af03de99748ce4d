using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.MarshalObjects.Validator.Alarm;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.TwiceTriggers;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    /// <summary>
    /// Модель отображения окна шаблонов тревог.
    /// </summary>
    public class AlarmTemplateVm : DialogViewModelBase, IAlarmTemplateVm, IDataErrorInfo
    {
        /// <summary>
        /// Коллекция триггеров таблицы.
        /// </summary>
        private ObservableCollection<ITriggerVm> Source
        {
            // With no grid view model this returns a new empty collection, so Count reads 0 and
            // the Can checks return false instead of throwing.
            get { return TriggerGridViewVm == null ? (new ObservableCollection<ITriggerVm>()) : TriggerGridViewVm.Source; }
        }

        /// <summary>
        /// Выбранный триггер таблицы.
        /// </summary>
        public ITriggerVm SelectedItem
        {
            get { return TriggerGridViewVm == null ? null : TriggerGridViewVm.SelectedItem; }
            set
            {
                if (TriggerGridViewVm != null)
                    TriggerGridViewVm.SelectedItem = value;
            }
        }

        /// <summary>
        /// Событие отображения окна дубликата проверки тревожно-вызывного сообщения
        /// </summary>
        public event EventHandler<TwiceTriggerWindowShowEventArgs> OnTwiceWindowShow;

        /// <summary>
        /// Имя шаблона тревоги.
        /// </summary>
        private string _name;

        /// <summary>
        /// Заголовок
        /// </summary>
        private string _title;

        /// <summary>
        /// Модель отображения
        /// </summary>
        private ITemplateVm _templateVm;

        /// <summary>
        /// Конструктор модели отображения окна шаблонов тревог.
        /// </summary>
        public AlarmTemplateVm()
        {
            TriggerGridViewVm = new TriggerGridViewVm();
        }

        /// <summary>
        /// Имя шаблона тревоги.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
        /// <summary>
        /// Заголовок
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Модель отображения грида триггеров.
        /// </summary>
        public TriggerGridViewVm TriggerGridViewVm { get; private set; }

        /// <summary>
        /// Команда добавления триггера.
        /// </summary>
        private DelegateCommand _addCommand;
        public DelegateCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal)); }
        }

        /// <summary>
        /// Команда редактирования триггера.
        /// </summary>
        private DelegateCommand _editCommand;
        public DelegateCommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new DelegateCommand(EditInternal, CanEditInternal)); }
        }

        /// <summary>
        /// Команда удаления триггера.
        /// </summary>
        private DelegateCommand _deleteCommand;
        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteInternal, CanDeleteInternal)); }
        }

        /// <summary>
        /// Команда перемещения выбранного триггера вверх.
        /// </summary>
        private DelegateCommand _upCommand;

        public DelegateCommand UpCommand
        {
            get { return _upCommand ?? (_upCommand = new DelegateCommand(UpInternal, CanUpInternal)); }
        }

        /// <summary>
        /// Команда перемещения выбранного триггера вниз.
        /// </summary>
        private DelegateCommand _downCommand;

        public DelegateCommand DownCommand
        {
            get { return _downCommand ?? (_downCommand = new DelegateCommand(DownInternal, CanDownInternal)); }
        }

        /// <summary>
        /// Команда применения всех изменений.
        /// </summary>
        private DelegateCommand _applyCommand;

        public DelegateCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyInternal, CanApplyInternal)); }
        }

        /// <summary>
        /// Валидатор.
        /// </summary>
        private readonly TemplateValidator _templateValidator = new TemplateValidator();

        /// <summary>
        /// Метод добавление шаблона тревоги.
        /// </summary>
        public void Add()
        {
            Title = Resources.AlarmTemplateVm_TitleAdd;
            // A new template is flagged created and not edited, and ApplyInternal relies on
            // IsCreated for the name check and to skip SetEdited.
            clTemplate template = new clTemplate { Guid = Guid.NewGuid(), IsCreated = true, IsEdited = false };
            _templateVm = new TemplateVm(template);
        }

        /// <summary>
        /// Метод редактирования шаблона тревоги.
        /// </summary>
        /// <param name="guid">Guid.</param>
        public void Edit(Guid guid)
        {
            // Edit throws for a Guid with no template, so callers pass only Guids of existing
            // templates.
            clTemplate template = clTemplate.GetByGuid(guid);
            if (template == null)
                throw new ArgumentException("template");
            _templateVm = new TemplateVm(template);
            Title = string.Format(Resources.AlarmTemplateVm_TitleEdit, template.Name);
            Name = template.Name;
            // The grid is filled from the template view model here. Add does not do this, so a new
            // template starts with the grid created in the constructor.
            TriggerGridViewVm.Initialization(_templateVm);
        }

        /// <summary>
        /// Метод получения результата диалога добавления или редактирования.
        /// </summary>
        /// <returns>Результат диалога добавления или редактирования.</returns>
        public ITemplateVm GetResult()
        {
            // The name typed in the dialog is written back to the template view model only here,
            // and ApplyInternal calls this before saving.
            _templateVm.Name = Name;
            return _templateVm;
        }

        /// <summary>
        /// Событие отображения окна настроек триггера.
        /// </summary>
        public event EventHandler<AlarmTemplateTriggerEventArgs> OnAlarmTemplateTriggerShow;

        /// <summary>
        /// Событие закрытия окна.
        /// </summary>
        public event EventHandler OnClose;

        /// <summary>
        /// Метод добавления одного или нескольких триггеров.
        /// </summary>
        private void AddInternal()
        {
            CreateOrUpdateInternal(Guid.Empty);
        }

        /// <summary>
        /// Метод проверяет возможность редактирования триггера.
        /// </summary>
        /// <returns></returns>
        private bool CanEditInternal()
        {
            return Source.Count > 0 && SelectedItem != null;
        }

        /// <summary>
        /// Метод редактирования одного или нескольких триггеров.
        /// </summary>
        private void EditInternal()
        {
            if (SelectedItem == null) return;
            CreateOrUpdateInternal(SelectedItem.TriggerGuid);
        }

        /// <summary>
        /// Метод проверяет возможность удаления триггера.
        /// </summary>
        /// <returns></returns>
        private bool CanDeleteInternal()
        {
            return Source.Count > 0 && SelectedItem != null;
        }

        /// <summary>
        /// Метод удаления одного или нескольких триггеров.
        /// </summary>
        private void DeleteInternal()
        {
            if (SelectedItem == null) return;
            // Cancel in the confirmation leaves the template and the grid unchanged.
            if (MessageBoxTask.RunTask(Resources.AlarmTemplateVm_DeleteTriggerConfirm, Resources.AlarmTemplateVm_DeleteTriggerConfirmCaption, true)
                 == DialogResultForm.Cancel) return;
            // The trigger leaves the template first and the grid source second, then the grid is
            // rebuilt from the template.
            _templateVm.Remove(SelectedItem);
            Source.Remove(SelectedItem);
            TriggerGridViewVm.Initialization(_templateVm);
            // A removed trigger is no longer in the grid, so this flag is what lets
            // CanApplyInternal see the deletion.
            TriggerGridViewVm.IsEdited = true;

        }

        /// <summary>
        /// Проверка на возможность поднять выбранный триггер.
        /// </summary>
        /// <returns>true/false.</returns>
        private bool CanUpInternal()
        {
            // Only the first row is excluded from moving up.
            return Source.Count > 0 && Source.IndexOf(SelectedItem) != 0;
        }

        /// <summary>
        /// Метод перемещения выбранного триггера вверх.
        /// </summary>
        private void UpInternal()
        {
            // The false flag moves the row up and true moves it down.
            TriggerGridViewVm.MoveSelectedRow(SelectedItem, false);
        }

        /// <summary>
        /// Проверка на возможность опустить выбранный триггер.
        /// </summary>
        /// <returns>true/false.</returns>
        private bool CanDownInternal()
        {
            // Only the last row is excluded, so with three rows index 2 cannot move down.
            return Source.Count > 0 && Source.IndexOf(SelectedItem) != (Source.Count - 1);
        }

        /// <summary>
        /// Метод перемещения выбранного триггера вниз.
        /// </summary>
        private void DownInternal()
        {
            TriggerGridViewVm.MoveSelectedRow(SelectedItem, true);
        }

        /// <summary>
        /// Проверка возможности применить все изменения.
        /// </summary>
        /// <returns>true/false.</returns>
        private bool CanApplyInternal()
        {
            var template = _templateVm.GetTemplate();
            bool isNameChanged = template.Name != Name;
            template.Name = Name;
            // Triggers are taken in the current grid order.
            template.Triggers = TriggerGridViewVm.Source.Select(triggerVm => triggerVm.GetTrigger()).ToList();
            ValidationResult result = template.Validate();
            // Apply is enabled only for a template that passes validation and has a change: a new
            // name, a trigger flagged edited, created or deleted, or a grid marked edited.
            return result.Succeeded && (isNameChanged || template.Triggers.Any(tr => tr.IsEdited || tr.IsCreated || tr.IsDeleted) || TriggerGridViewVm.IsEdited);
        }


        /// <summary>
        /// Метод применения всех изменений.
        /// </summary>
        private void ApplyInternal()
        {
            ITemplateVm result = GetResult();
            clTemplate template = result.GetTemplate();
            // The name uniqueness check runs only for a new template, and the user can still go on
            // with a duplicate name by not cancelling.
            if (template.IsCreated && !template.CheckUniqueName())
            {
                if (MessageBoxTask.RunTask(string.Format(Resources.AlarmTemplateVm_TemplateNotUniqueName, template.Name), true)
               == DialogResultForm.Cancel) return;
            }
            // An existing template is marked edited before Save, while a new one keeps its
            // IsCreated flag.
            if (template.IsCreated == false)
                template.SetEdited();
            template.Save();
            // SetSavedOK follows Save, and the window closes with a positive result only after
            // both.
            template.SetSavedOK();
            RaiseCloseWindow(true);

        }

        /// <summary>
        /// Метод создания или редактирования выбранных триггеров.
        /// </summary>
        private void CreateOrUpdateInternal(Guid guid)
        {
            var triggerVms = TriggerWizardWindowShow(guid);
            // A null result means the wizard was cancelled, and the template and the grid stay
            // unchanged.
            if (triggerVms == null) return;
            //Если редактируем, то сначала удаляем этот же 
            if (!guid.Equals(Guid.Empty))
            {
                // When editing, the previous entry with the same Guid is removed only while it is
                // still flagged IsCreated, so it is not kept beside the triggers the wizard
                // returns.
                ITriggerVm triggerForDelete = Source.FirstOrDefault(s => s.TriggerGuid == guid && s.GetTrigger().IsCreated);
                if (triggerForDelete != null)
                {
                    //нужно удалить этот триггер тоже
                    Remove(new[] { triggerForDelete });
                }
            }
            // Triggers the wizard marked deleted are left out before splitting, so they are never
            // cloned.
            var tTriggerVms = triggerVms.Where(trVm => !trVm.GetTrigger().IsDeleted);
            var trigVms = SplitTriggers(tTriggerVms);
            // Deleted triggers from the wizard result and from the split list are removed from the
            // template first, and only live ones are added back through AddOrUpdate.
            Remove(GetAll(triggerVms, true));
            Remove(GetAll(trigVms, true));
            foreach (var trigVm in GetAll(trigVms))
            {
                _templateVm.AddOrUpdate(trigVm);
            }
            // The last produced trigger becomes the selection, then the grid is rebuilt from the
            // template.
            SelectedItem = trigVms.LastOrDefault();
            TriggerGridViewVm.Initialization(_templateVm);
        }

        /// <summary>
        /// Метод отображения диалога добавления или редактирования триггера.
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <returns>Результат диалога добавления или редактирования.</returns>
        private ReadOnlyCollection<ITriggerVm> TriggerWizardWindowShow(Guid guid)
        {
            // A fresh wizard view model is resolved from the container on every call.
            var vm = IoCServiceViewModels.Instance.Get<IAlarmTemplateTriggerWizardWindowVm>();
            if (guid == Guid.Empty)
                //Добавление нового триггера
                vm.AlarmTemplateTriggerWizardVm.Add();
            else
                //Редактирование триггера
                vm.AlarmTemplateTriggerWizardVm.Edit(SelectedItem);
            // The dialog result is read right after the event is raised, so a subscriber has to
            // show the wizard and let it finish before returning.
            if (OnAlarmTemplateTriggerShow != null)
                OnAlarmTemplateTriggerShow(this, new AlarmTemplateTriggerEventArgs(vm));
            return vm.AlarmTemplateTriggerWizardVm.DialogResult == DialogResultForm.Cancel ? null : vm.AlarmTemplateTriggerWizardVm.GetResult();
        }

        /// <summary>
        /// Метод разделения триггеров, по ip и логину
        /// </summary>
        /// <param name="triggerVms">Триггера.</param>
        /// <returns>Триггера.</returns>
        private List<ITriggerVm> SplitTriggers(IEnumerable<ITriggerVm> triggerVms)
        {
            var result = new List<ITriggerVm>();
            foreach (var triggerVm in triggerVms)
            {
                var scParams = triggerVm.GetTrigger().GetParameters<clTriggerOnClientParameters>();
                // A client trigger is split when it lists more than one IP, or more than one login
                // while not covering all logins. For example, IPs {A, B} with logins {u1, u2, u3}
                // give six triggers, one per IP and login pair, and IPs {A, B} with all logins
                // give two.
                if (scParams != null && (scParams.Ips.Count > 1 || (!scParams.IsAllLogin && scParams.Logins.Count > 1)))
                {
                    foreach (string ip in scParams.Ips)
                    {
                        // With all logins, an empty-string placeholder makes the inner loop run
                        // once per IP, and the clone still gets an empty login list below.
                        string[] logins = scParams.IsAllLogin ? new[] { "" } : scParams.Logins.ToArray();
                        foreach (string login in logins)
                        {
                            var trVm = triggerVm.Clone(true);
                            var tr = trVm.GetTrigger();
                            // The edited flag is read before the Guid change and written back
                            // after it, so each clone keeps the state of the trigger it was cloned
                            // from.
                            var isEdited = tr.IsEdited;
                            // Every clone gets its own Guid, so the split triggers are distinct
                            // entries in the template and in the grid.
                            tr.Guid = Guid.NewGuid();
                            tr.IsEdited = isEdited;
                            var tempScParams = tr.GetParameters<clTriggerOnClientParameters>();
                            tempScParams.Ips = new List<string> { ip };
                            tempScParams.Logins = scParams.IsAllLogin ? new List<string>() : new List<string> { login };
                            tempScParams.IsAllLogin = scParams.IsAllLogin;
                            // Only a concrete TriggerVm is refreshed, so its displayed data
                            // follows the single IP and login set just above.
                            if (trVm is TriggerVm) ((TriggerVm)trVm).RefreshData();
                            result.Add(trVm);
                        }
                    }
                }
                else
                {
                    // Triggers without client parameters, or with at most one IP and one login,
                    // are kept as the same instance.
                    result.Add(triggerVm);
                }
            }
            return result;
        }

        /// <summary>
        /// Метод получения всех триггеров с учетом других источников, с учетом промежуточных триггеров. (View)
        /// </summary>
        /// <param name="triggerVms">Триггера c учетом других источников.</param>
        /// <param name="isDelete">Вытаскивать удаленные.</param>
        /// <returns>Триггера.</returns>
        private IEnumerable<ITriggerVm> GetAll(IEnumerable<ITriggerVm> triggerVms, bool isDelete = false)
        {
            // Returns the triggers whose IsDeleted equals the flag, so by default only live
            // triggers.
            return triggerVms.Where(r => r.GetTrigger().IsDeleted == isDelete);
        }

        /// <summary>
        /// Метод удаления триггеров из шаблона.
        /// </summary>
        /// <param name="triggerVms">Триггера.</param>
        private void Remove(IEnumerable<ITriggerVm> triggerVms)
        {
            foreach (ITriggerVm triggerVm in triggerVms)
            {
                _templateVm.Remove(triggerVm);
            }
        }


        /// <summary>
        /// Редактирование записей двойных тревожно-вызывных сообщений.
        /// </summary>
        /// <param name="triggerVms">Триггра</param>
        /// <param name="resultWithoutTwice">Результат без двойных записей</param>
        /// <returns>Результат</returns>
        private bool EditTwiceRecords(ReadOnlyCollection<ITriggerVm> triggerVms, out ReadOnlyCollection<ITriggerVm> resultWithoutTwice)
        {
            resultWithoutTwice = triggerVms;
            var twiceTriggers = GetTwiceTriggers(triggerVms);
            // With no duplicates the input is returned unchanged together with true.
            if (twiceTriggers.All(tw => tw.Value == null)) return true;

            var triggerForTwice = GetTriggerForTwice(twiceTriggers);
            // False means the duplicate window was not confirmed with OK.
            if (triggerForTwice == null) return false;

            // The result holds each resolved pair, deleted trigger then kept trigger, followed by
            // the triggers that had no duplicate.
            triggerForTwice.AddRange(GetAlarmRuleWithoutTwice(twiceTriggers));

            resultWithoutTwice = triggerForTwice.AsReadOnly();
            return true;
        }

        /// <summary>
        /// Получение триггреов для удаления двойных тревожных записей.
        /// И отображение формы.
        /// </summary>
        /// <param name="twiceTriggers">Двойные тревожные записи.</param>
        /// <returns>Триггеры.</returns>
        private List<ITriggerVm> GetTriggerForTwice(Dictionary<ITriggerVm, ITriggerVm> twiceTriggers)
        {
            var twiceTriggerVms = twiceTriggers.Where(pair => pair.Value != null)
                .Select(pair => new TwiceTriggerVm(pair.Key, pair.Value)).ToList();
            TwiceTriggerControlVm twiceTriggerControlVm = new TwiceTriggerControlVm();
            TwiceTriggerWindowVm twiceTriggerWindowVm = new TwiceTriggerWindowVm(twiceTriggerControlVm);
            twiceTriggerWindowVm.TwiceRecordControlVm.Initialization(twiceTriggerVms);

            if (OnTwiceWindowShow != null)
                OnTwiceWindowShow(this, new TwiceTriggerWindowShowEventArgs(twiceTriggerWindowVm));

            if (twiceTriggerWindowVm.TwiceRecordControlVm.DialogResult != DialogResultForm.Ok) return null;


            List<ITriggerVm> triggerVms = new List<ITriggerVm>();
            foreach (TwiceTriggerVm tt in twiceTriggerWindowVm.TwiceRecordControlVm.GetResult())
            {
                var trig = tt.Delete.GetTrigger();
                // The edited flag is reset before SetDeleted, so the discarded trigger carries
                // only the deleted state.
                trig.ResetEdited();
                trig.SetDeleted();
                triggerVms.Add(tt.Delete);
                triggerVms.Add(tt.Selected);
            }
            return triggerVms;
        }


        /// <summary>
        /// Получение списка тревожных записей без двойных.
        /// </summary>
        /// <param name="twiceTriggers">Список двойных тривожно-вызывных записей.</param>
        /// <returns>Список тривожно-вызывных записей.</returns>
        private IEnumerable<ITriggerVm> GetAlarmRuleWithoutTwice(Dictionary<ITriggerVm, ITriggerVm> twiceTriggers)
        {
            return twiceTriggers.Where(twiceTrigger => twiceTrigger.Value == null).Select(twiceTrigger => twiceTrigger.Key).ToList();
        }

        /// <summary>
        /// Получение списка двойных тревожно-вызывных записей.
        /// </summary>
        /// <param name="triggerVms">Записи.</param>
        /// <returns>Список двойных тревожно вызывных записей.</returns>
        private Dictionary<ITriggerVm, ITriggerVm> GetTwiceTriggers(IEnumerable<ITriggerVm> triggerVms)
        {
            var result = new Dictionary<ITriggerVm, ITriggerVm>();
            foreach (ITriggerVm triggerVm in triggerVms)
            {
                var triggersForTwice = GetTriggerSourceTwice(triggerVm);
                foreach (var triggerForTwice in triggersForTwice)
                {
                    result.Add(triggerVm, triggerForTwice);
                }
            }
            return result;
        }


        /// <summary>
        /// Получение списка сообщений с двойным источником
        /// </summary>
        /// <param name="triggerVm">Триггер с источником.</param>
        /// <returns>Список сообщений.</returns>
        private IEnumerable<ITriggerVm> GetTriggerSourceTwice(ITriggerVm triggerVm)
        {
            // Duplicates are looked for only among triggers of exactly the same class.
            var ltrig = _templateVm.TriggersVm.Where(trVm => trVm.GetTrigger().GetType() == triggerVm.GetTrigger().GetType()).ToList();
            var trigger = triggerVm.GetTrigger();
            var channelSource = trigger.Source as clTriggerChannelSource;
            if (channelSource != null)
            {
                // A channel source counts as a duplicate when another source instance points at a
                // channel with the same Guid.
                var channelSources = GetTriggerSources<clTriggerChannelSource>(ltrig).Where(source => source != channelSource).ToList();
                var sourceTwice = channelSources.FirstOrDefault(cs => cs.Channel.Guid == channelSource.Channel.Guid && channelSources.Count(cs2 => cs2.Channel.Guid == cs.Channel.Guid) > 0);
                return ltrig.Where(trVm => trVm.GetTrigger().Source == sourceTwice);
            }
            var eventSource = trigger.Source as clTriggerEventSource;
            if (eventSource != null)
            {
                var eventSources = GetTriggerSources<clTriggerEventSource>(ltrig).Where(source => source != eventSource).ToList();
                // For event, surveillance and sound sources, any other source instance of the same
                // class counts as a duplicate.
                var sourceTwice = eventSources.FirstOrDefault(es => es != null);
                return ltrig.Where(trVm => trVm.GetTrigger().Source == sourceTwice);
            }
            var survSource = trigger.Source as clTriggerSurvSource;
            if (survSource != null)
            {
                var survSources = GetTriggerSources<clTriggerSurvSource>(ltrig).Where(source => source != survSource).ToList();
                var sourceTwice = survSources.FirstOrDefault(es => es != null);
                return ltrig.Where(trVm => trVm.GetTrigger().Source == sourceTwice);
            }
            var soundSource = trigger.Source as clTriggerSoundSource;
            if (soundSource != null)
            {
                var soundSources = GetTriggerSources<clTriggerSoundSource>(ltrig).Where(source => source != soundSource).ToList();
                var sourceTwice = soundSources.FirstOrDefault(es => es != null);
                return ltrig.Where(trVm => trVm.GetTrigger().Source == sourceTwice);
            }
            // Source types other than the four above throw.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Получение источников триггеров по определенному классу
        /// </summary>
        /// <param name="list">Список триггеров.</param>
        /// <returns>Список источников.</returns>
        protected List<T> GetTriggerSources<T>(List<ITriggerVm> list) where T : clTriggerSourceBase
        {
            // OfType drops null sources and sources of other types.
            return list.Select(trVm => trVm.GetTrigger().Source).OfType<T>().ToList();
        }

        /// <summary>
        /// Ошибка
        /// </summary>
        public string Error
        {
            get { return "error"; }
        }
        
        /// <summary>
        /// Проверка свойства на ошибку
        /// </summary>
        /// <param name="columnName">Имя свойства</param>
        public string this[string columnName]
        {
            // Only Name is validated, whichever property is asked for.
            get { return _templateValidator.ValidateName(Name); }
        }


        /// <summary>
        /// Получение списка источников триггера указанного типа
        /// </summary>
        /// <typeparam name="T">Тип триггера</typeparam>
        /// <typeparam name="S">Тип источника триггера</typeparam>
        /// <returns>Список источников</returns>
        protected List<S> GetTriggerSources<T, S>() where T : clTriggerBase where S : clTriggerSourceBase
        { 
            // The trigger type is matched exactly, so subclasses of T are not included.
            return _templateVm.TriggersVm.Where(trVm => trVm.GetTrigger().GetType() == typeof(T)).Select(trVm => trVm.GetTrigger().Source).OfType<S>().ToList(); 
        }

    }
}
