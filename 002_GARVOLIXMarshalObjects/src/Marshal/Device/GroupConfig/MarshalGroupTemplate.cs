using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig
{
    /// <summary>
    /// A named set of setting values of one template type, applied to many devices or channels
    /// at once.
    /// </summary>
    [Serializable]
    public class MarshalGroupTemplate : MarshalObject
    {
        private ICollection<MarshalSettingValue> _values = new List<MarshalSettingValue>();

        public String Title { get; set; }

        public Guid TemplateTypeGuid { get; set; }

        /// <summary>
        /// Starts empty, so values can be added one by one.
        /// </summary>
        public ICollection<MarshalSettingValue> Values
        {
            get { return _values; }
            set { _values = value; }
        }
    }
}
