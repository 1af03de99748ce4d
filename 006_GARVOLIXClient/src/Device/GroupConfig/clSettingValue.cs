/*
 * Holds one value that a group template assigns to a setting, linking the template guid, the
 * setting guid and the setting object. A value is either created new for a template or built from
 * a marshal object. CreateMarshal writes it back under a template guid the caller passes.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.Client.Device.GroupConfig
{
    /// <summary>
    /// The value a group template gives one setting (MarshalSettingValue).
    /// </summary>
    public class clSettingValue : clObject
    {
        public string Value { get; set; }

        public string Description { get; set; }

        public bool IsDefault { get; set; }

        public int ViewOrder { get; set; }

        public Guid TemplateGuid { get; set; }

        public clSetting Setting { get; private set; }

        public Guid SettingGuid { get; private set; }

        /// <summary>
        /// A new value of the setting for the template.
        /// </summary>
        public clSettingValue(clGroupTemplate template, clSetting setting)
        {
            // A fresh guid and IsCreated mark the value as new; Value and Description stay null
            // until they are set.
            Guid = Guid.NewGuid();
            IsCreated = true;
            TemplateGuid = template.Guid;
            Setting = setting;
            SettingGuid = setting.Guid;
            // The value takes the setting's display order at the time it is created.
            ViewOrder = setting.ViewOrder;
        }

        public clSettingValue(MarshalSettingValue mValue, clSetting setting)
        {
            Guid = mValue.Guid;
            IsCreated = mValue.IsCreated;
            IsEdited = mValue.IsEdited;
            IsDeleted = mValue.IsDeleted;
            Value = mValue.Value;
            Description = mValue.Description;
            IsDefault = mValue.IsDefault;
            ViewOrder = mValue.ViewOrder;
            TemplateGuid = mValue.TemplateGuid;
            SettingGuid = mValue.SettingGuid;
            Setting = setting;
        }

        /// <summary>
        /// The caller's templateGuid goes into the marshal instead of TemplateGuid, so a value can
        /// be written under another template.
        /// </summary>
        public MarshalSettingValue CreateMarshal(Guid templateGuid)
        {
            return new MarshalSettingValue
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           Value = Value,
                           Description = Description,
                           IsDefault = IsDefault,
                           ViewOrder = ViewOrder,
                           TemplateGuid = templateGuid,
                           SettingGuid = SettingGuid
                       };
        }

        public clSettingValue Clone()
        {
            // Shallow copy: the clone keeps the same Guid and shares the Setting object.
            return (clSettingValue)MemberwiseClone();
        }
    }
}
