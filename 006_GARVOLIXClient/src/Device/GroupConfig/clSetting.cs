using System;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.Client.Device.GroupConfig
{
    /// <summary>
    /// One setting a group template type can set on its targets (MarshalSetting), known by its
    /// abbreviation.
    /// </summary>
    public class clSetting : clObject
    {
        public string Title { get; set; }

        public string Abbrv { get; set; }

        public Guid TypeGuid { get; set; }

        public int ViewOrder { get; set; }

        public clSetting(MarshalSetting mSetting)
        {
            Guid = mSetting.Guid;
            Title = mSetting.Title;
            Abbrv = mSetting.Abbrv;
            TypeGuid = mSetting.TypeGuid;
            ViewOrder = mSetting.ViewOrder;
        }

        public MarshalSetting CreateMarshal()
        {
            return new MarshalSetting { Guid = Guid, Title = Title, Abbrv = Abbrv, TypeGuid = TypeGuid, ViewOrder = ViewOrder };
        }
    }
}
