/*
 * Lets the user move alarm templates between two lists: the rule's own templates, and every other
 * stored template. The constructor copies the rule's templates from the wizard and offers the
 * stored templates whose guid is not among them. Add and Delete move the same view-model object
 * from one list to the other. ApplyChanges hands the rule's list back to the wizard.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages
{
    /// <summary>
    /// Вью-Модель шага выбора шаблонов (действий) правила: шаблоны переносятся из списка всех
    /// шаблонов в таблицу шаблонов правила.
    /// </summary>
    public class WizardAlarmTemplateStepVm : WizardAlarmRulePageBase
    {
        private readonly ObservableCollection<ITemplateVm> _availableTemplates = new ObservableCollection<ITemplateVm>();
        private readonly ObservableCollection<ITemplateVm> _templates;
        private ITemplateVm _selectedAvailableTemplate;
        private ITemplateVm _selectedTemplate;
        private DelegateCommand _addCommand;
        private DelegateCommand _deleteCommand;

        /// <summary>
        /// The rule's templates are listed in the table; all other stored templates can be added.
        /// </summary>
        public WizardAlarmTemplateStepVm(int number, IWizardAlarmRules wisardAlarmRules)
            : base(number, wisardAlarmRules)
        {
            // The wizard's list is copied, so edits stay local until ApplyChanges.
            _templates = new ObservableCollection<ITemplateVm>(wisardAlarmRules.Templates);

            foreach (var template in clTemplate.GetAll())
            {
                // Compared by guid because the rule's template view-models are separate objects
                // from the stored templates. Each remaining stored template gets a fresh
                // TemplateVm.
                if (_templates.All(t => t.TemplateGuid != template.Guid))
                {
                    _availableTemplates.Add(new TemplateVm(template));
                }
            }
        }

        public override string DisplayName
        {
            get { return Resources.WisardAlarmTemplateStepBaseVm_DisplayName; }
        }

        public string AddTableColumnName
        {
            get { return Resources.WizardAlarmTemplateStepBaseVm_AddTableColumnName; }
        }

        public ObservableCollection<ITemplateVm> AvailableTemplates
        {
            get { return _availableTemplates; }
        }

        public ObservableCollection<ITemplateVm> Templates
        {
            get { return _templates; }
        }

        public ITemplateVm SelectedAvailableTemplate
        {
            get { return _selectedAvailableTemplate; }
            set
            {
                _selectedAvailableTemplate = value;
                RaisePropertyChanged("SelectedAvailableTemplate");
            }
        }

        public ITemplateVm SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                _selectedTemplate = value;
                RaisePropertyChanged("SelectedTemplate");
            }
        }

        public DelegateCommand AddCommand
        {
            // AddInternal moves whatever is selected, so the command is enabled only while
            // something is selected.
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal, () => SelectedAvailableTemplate != null)); }
        }

        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteInternal, () => SelectedTemplate != null)); }
        }

        /// <summary>
        /// A rule may have no templates; it is then shown with the empty-templates text.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        public override void ApplyChanges()
        {
            // Passes the whole current list, including templates the rule already had before this
            // step.
            _wisardAlarmRules.AddTemplates(_templates.ToList());
        }

        private void AddInternal()
        {
            var template = SelectedAvailableTemplate;
            // The same object moves from one list to the other. Clearing the selection afterwards
            // disables AddCommand until a new pick is made.
            _availableTemplates.Remove(template);
            _templates.Add(template);
            SelectedAvailableTemplate = null;
        }

        /// <summary>
        /// Asks first; the template goes back to the list of available ones.
        /// </summary>
        private void DeleteInternal()
        {
            var template = SelectedTemplate;
            // Any answer other than Ok leaves both lists unchanged. The template's name is
            // inserted into the confirmation text.
            if (MessageBoxTask.RunTask(string.Format(Resources.WizardAlarmTemplateStepBaseVm_DeleteTemplateConfirm, template.Name), true) != DialogResultForm.Ok)
            {
                return;
            }

            _templates.Remove(template);
            // A removed template is appended to the end of the available list, not returned to its
            // earlier position.
            _availableTemplates.Add(template);
            SelectedTemplate = null;
        }
    }
}
