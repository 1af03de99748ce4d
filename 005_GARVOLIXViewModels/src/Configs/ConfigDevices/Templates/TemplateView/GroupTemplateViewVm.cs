using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView
{
    /// <summary>
    /// Shows one group template (to view, edit or create) through the view model of its type, and
    /// saves it.
    /// </summary>
    public class GroupTemplateViewVm : ViewModelBase, IGroupTemplateViewVm
    {
        private clGroupTemplate _template;
        private IGroupTemplateVm _templateVm;
        private IEnumerable<clGroupTemplateType> _templateTypes;
        private DelegateCommand _createTemplate;

        public event EventHandler<TempalateTypeChangedEventArgs> OnTemplateTypeChanged;

        public event EventHandler OnCreated;

        public bool IsEditor { get; private set; }

        public bool IsCreator { get; private set; }

        public IGroupTemplateVm TemplateVm
        {
            get { return _templateVm; }
            private set
            {
                _templateVm = value;
                RaisePropertyChanged("TemplateVm");
            }
        }

        public clGroupTemplate Template
        {
            get { return _template; }
        }

        public IEnumerable<clGroupTemplateType> TemplateTypes
        {
            get { return _templateTypes; }
            set
            {
                _templateTypes = value;
                RaisePropertyChanged("TemplateTypes");
            }
        }

        /// <summary>
        /// The title of the template shown; empty while there is none.
        /// </summary>
        public string TemplateTitle
        {
            get { return _template != null ? _template.Title : string.Empty; }
            set
            {
                if (_template == null)
                {
                    return;
                }

                _template.Title = value;
                RaisePropertyChanged("TemplateTitle");
            }
        }

        public DelegateCommand CreateTemplate
        {
            get { return _createTemplate ?? (_createTemplate = new DelegateCommand(CreateTemplateInternal, CanCreateTemplateInternal)); }
        }

        /// <summary>
        /// Starts a new template of the type, with a value for each of the type's settings, and
        /// tells the listeners the type has changed.
        /// </summary>
        public void Reset(clGroupTemplateType templateType)
        {
            var template = new clGroupTemplate(templateType) { Guid = Guid.NewGuid(), IsCreated = true };
            template.Values = templateType.Settings.Select(setting => new clSettingValue(template, setting)).ToList();

            SetTemplate(template, true);

            if (OnTemplateTypeChanged != null)
            {
                OnTemplateTypeChanged(this, new TempalateTypeChangedEventArgs(templateType.Guid));
            }
        }

        public void SetTemplate(clGroupTemplate template, bool forEdit, bool forCreate = true)
        {
            _template = template;
            IsEditor = forEdit;
            IsCreator = forCreate;
            TemplateVm = GroupTemplateVm.GetViewModel(template, forEdit, forCreate);

            RaisePropertyChanged("Template");
            RaisePropertyChanged("TemplateTitle");
            RaisePropertyChanged("IsEditor");
            RaisePropertyChanged("IsCreator");
        }

        private bool CanCreateTemplateInternal()
        {
            return TemplateVm != null && TemplateVm.CanCreate;
        }

        /// <summary>
        /// Another template of the same type with the same title is refused. An edited template
        /// is saved from the copy its view model works on.
        /// </summary>
        private void CreateTemplateInternal()
        {
            var sameTitle = _template.TemplateType.Templates.Any(t => t.Guid != _template.Guid &&
                                                                      string.Equals(t.Title, _template.Title, StringComparison.CurrentCultureIgnoreCase));
            if (sameTitle)
            {
                MessageBoxTask.RunTask(Resources.GroupConfig_NotUniqueTemplateTitle);
                return;
            }

            var toSave = _template;
            toSave.Values = TemplateVm.Values.ToList();
            if (!toSave.IsCreated)
            {
                toSave.SetEdited();
            }

            _template = toSave.Save();
            RaisePropertyChanged("Template");

            if (OnCreated != null)
            {
                OnCreated(this, EventArgs.Empty);
            }
        }
    }
}
