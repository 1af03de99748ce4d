/*
 * Serializable possible value of a setting, with description, text value, default flag and view
 * order, linked to a template and to a setting each by Guid and by object reference.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig
{
    [Serializable]
    public class MarshalSettingValue : MarshalObject
    {
        public String Description { get; set; }
        public String Value { get; set; }
        public Boolean IsDefault { get; set; }
        public int ViewOrder { get; set; }

        public MarshalGroupTemplate Template { get; set; }
        public Guid TemplateGuid { get; set; }

        public MarshalSetting Setting { get; set; }
        public Guid SettingGuid { get; set; }
    }
}
