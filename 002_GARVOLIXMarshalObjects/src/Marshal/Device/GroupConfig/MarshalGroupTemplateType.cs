/*
 * Serializable description of a group template type: a title, whether it targets a channel or a
 * device, its templates and its settings, all as plain settable properties.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig
{
    [Serializable]
    public class MarshalGroupTemplateType : MarshalObject
    {
        public enum TemplateTargetType
        {
            Channel,
            Device
        }

        public String Title { get; set; }
        public TemplateTargetType TargetType { get; set; }
        public ICollection<MarshalGroupTemplate> Templates { get; set; }
        public IEnumerable<MarshalSetting> Settings { get; set; }
    }
}
