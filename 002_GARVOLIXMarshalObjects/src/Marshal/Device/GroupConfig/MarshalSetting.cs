/*
 * Serializable setting definition with display text, a view order and its possible values, linked
 * to its template type both by Guid and by object reference.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig
{
    [Serializable]
    public class MarshalSetting : MarshalObject
    {
        public String Title { get; set; }
        public String Abbrv { get; set; }

        /// <summary>
        /// TypeGuid and Type are set independently; nothing here keeps them in step.
        /// </summary>
        public Guid TypeGuid { get; set; }
        public MarshalGroupTemplateType Type { get; set; }

        public ICollection<MarshalSettingValue> PossibleValues { get; set; }
        public int ViewOrder { get; set; }
    }
}
