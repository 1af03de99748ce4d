/*
 * Base view model for group settings templates, with a static factory that picks the concrete
 * subclass from the template's type Guid. When an existing template is edited, the constructor
 * works on a clone and keeps the original for comparison. CanCreate then requires a non-blank
 * title and, in edit mode, at least one value that differs from the original. Subclasses read a
 * setting value by its abbreviation through GetValueByAbbrv, which builds a fresh value when the
 * template holds none for that setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView
{
    public abstract class GroupTemplateVm : ViewModelBase, IGroupTemplateVm
    {
        #region Construct

        private readonly clGroupTemplate _template;
        private readonly clGroupTemplate _oldTemplate;

        public static IGroupTemplateVm GetViewModel(clGroupTemplate template, bool forEdit, bool forCreate)
        {
            if (template == null)
            {
                return null;
            }
            // Stream and codec settings share one view model type.
            if (template.TemplateTypeGuid == ClientParameters.GroupConfig_StreamSettingsTypeGuid ||
                template.TemplateTypeGuid == ClientParameters.GroupConfig_CodecSettingsTypeGuid)
            {
                return new StreamSettingsTemplateVm(template, forEdit, forCreate);
            }
            if (template.TemplateTypeGuid == ClientParameters.GroupConfig_AccountSettingsTypeGuid)
            {
                return new AccountSettingsTemplateVm(template, forEdit, forCreate);
            }
            if (template.TemplateTypeGuid == ClientParameters.GroupConfig_TimeSettingsTypeGuid)
            {
                return new TimeSettingsTemplateVm(template, forEdit, forCreate);
            }
            if (template.TemplateTypeGuid == ClientParameters.GroupConfig_MaintenanceSettingsTypeGuid)
            {
                return new MaintenanceSettingsTemplateVm(template, forEdit, forCreate);
            }
            // A null template yields null, but a type Guid not matched above throws.
            throw new NotImplementedException();
        }

        protected GroupTemplateVm(clGroupTemplate template, bool forEdit, bool forCreate)
        {
            // Only editing an existing template clones it. Creating, and read-only viewing, use
            // the passed template directly and keep no original.
            if (forEdit && !forCreate)
            {
                _template = template.Clone();
                _oldTemplate = template;
            }
            else
            {
                _template = template;
                _oldTemplate = null;
            }
            IsEditor = forEdit;
            IsCreator = forCreate;
        }

        public bool IsEditor { get; private set; }

        public bool IsCreator { get; private set; }

        #endregion Construct

        #region Properties

        public ICollection<clSettingValue> Values
        {
            get { return _template.Values; }
        }

        public virtual bool CanCreate
        {
            get { return !string.IsNullOrWhiteSpace(_template.Title) && (!IsEditor || CheckValuesChanges()); }
        }

        private bool CheckValuesChanges()
        {
            // With no original, this counts as changed. Otherwise, First throws if the original
            // lacks an edited value's SettingGuid. A differing Value for any shared SettingGuid
            // makes this true.
            return _oldTemplate == null || Values.Any(newValue => _oldTemplate.Values.First(v => v.SettingGuid == newValue.SettingGuid).Value != newValue.Value);
        }

        #endregion Properties

        #region UpdateValues

        protected clSettingValue GetValueByAbbrv(string abbrv)
        {
            var value = Values.FirstOrDefault(x => x.Setting.Abbrv == abbrv);
            if (value != null)
            {
                return value;
            }
            // Falls back to the settings of the type of each template listed under this template's
            // type, and wraps the first setting with a matching abbreviation in a new value for
            // this template.
            var setting = _template.TemplateType.Templates.SelectMany(t => t.TemplateType.Settings).FirstOrDefault(x => x.Abbrv == abbrv);
            if (setting != null)
            {
                return new clSettingValue(_template, setting);
            }
            // An abbreviation found neither in the values nor in those settings throws.
            throw new ArgumentOutOfRangeException("abbrv");
        }

        #endregion UpdateValues
    }
}
