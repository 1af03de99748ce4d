using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.Client.Device.GroupConfig
{
    /// <summary>
    /// A group template (MarshalGroupTemplate): a titled set of setting values of one template
    /// type, applied to many devices or channels at once.
    /// </summary>
    public class clGroupTemplate : clObject
    {
        private ICollection<clSettingValue> _values = new List<clSettingValue>();

        public string Title { get; set; }

        public Guid TemplateTypeGuid { get; set; }

        public clGroupTemplateType TemplateType { get; set; }

        public ICollection<clSettingValue> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public clGroupTemplate(clGroupTemplateType templateType)
        {
            TemplateType = templateType;
            TemplateTypeGuid = templateType.Guid;
        }

        /// <summary>
        /// Each value is joined to the type's setting of the same guid.
        /// </summary>
        public clGroupTemplate(MarshalGroupTemplate mTemplate, clGroupTemplateType templateType)
            : this(templateType)
        {
            Guid = mTemplate.Guid;
            IsCreated = mTemplate.IsCreated;
            IsEdited = mTemplate.IsEdited;
            IsDeleted = mTemplate.IsDeleted;
            Title = mTemplate.Title;
            TemplateTypeGuid = mTemplate.TemplateTypeGuid;
            Values = (mTemplate.Values ?? new List<MarshalSettingValue>())
                .Select(mValue => new clSettingValue(mValue, templateType.GetSetting(mValue.SettingGuid) ?? (mValue.Setting != null ? new clSetting(mValue.Setting) : null)))
                .ToList();
        }

        public MarshalGroupTemplate CreateMarshal()
        {
            var mTemplate = new MarshalGroupTemplate
                                {
                                    Guid = Guid,
                                    IsCreated = IsCreated,
                                    IsEdited = IsEdited,
                                    IsDeleted = IsDeleted,
                                    Title = Title,
                                    TemplateTypeGuid = TemplateTypeGuid
                                };
            mTemplate.Values = Values.Select(value => value.CreateMarshal(Guid)).ToList();
            return mTemplate;
        }

        /// <summary>
        /// A copy to edit: its values are copies too, so the original keeps its values.
        /// </summary>
        public clGroupTemplate Clone()
        {
            var clone = (clGroupTemplate)MemberwiseClone();
            clone.Values = Values.Select(value => value.Clone()).ToList();
            return clone;
        }

        /// <summary>
        /// Saves the template on the server; the saved template replaces this one in its type.
        /// </summary>
        public clGroupTemplate Save()
        {
            var saved = new clGroupTemplate(ProcessManager.GetGroupTemplatesFacade().SaveTemplate(CreateMarshal()), TemplateType);
            var old = TemplateType.Templates.FirstOrDefault(template => template.Guid == saved.Guid);
            if (old != null)
            {
                TemplateType.Templates.Remove(old);
            }
            TemplateType.Templates.Add(saved);
            return saved;
        }
    }
}
