/*
 * Builds a group template type from its marshal form, together with its settings and its
 * templates, and looks up settings by guid. GetAll fetches every type through the group templates
 * facade and wraps each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;

namespace GARVOLIX.Client.Device.GroupConfig
{
    /// <summary>
    /// A kind of group template (MarshalGroupTemplateType: streams, codecs, account, time,
    /// maintenance): the settings it sets and its templates.
    /// </summary>
    public class clGroupTemplateType : clObject
    {
        private ICollection<clGroupTemplate> _templates = new List<clGroupTemplate>();
        private IEnumerable<clSetting> _settings = new List<clSetting>();

        public string Title { get; set; }

        public MarshalGroupTemplateType.TemplateTargetType TargetType { get; set; }

        public ICollection<clGroupTemplate> Templates
        {
            get { return _templates; }
            set { _templates = value; }
        }

        public IEnumerable<clSetting> Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        public clGroupTemplateType(MarshalGroupTemplateType mType)
        {
            Guid = mType.Guid;
            Title = mType.Title;
            TargetType = mType.TargetType;
            // Null lists from the marshal become empty. Settings is filled before Templates, so a
            // template that receives this type already finds them in place.
            Settings = (mType.Settings ?? new List<MarshalSetting>()).Select(mSetting => new clSetting(mSetting)).ToList();
            // Each template is given this type as its owner.
            Templates = (mType.Templates ?? new List<MarshalGroupTemplate>()).Select(mTemplate => new clGroupTemplate(mTemplate, this)).ToList();
        }

        public clSetting GetSetting(Guid settingGuid)
        {
            // Returns null when no setting has the guid; if several share it, the first wins.
            return Settings.FirstOrDefault(setting => setting.Guid == settingGuid);
        }

        public static List<clGroupTemplateType> GetAll()
        {
            return ProcessManager.GetGroupTemplatesFacade().GetGroupTemplateTypes().Select(mType => new clGroupTemplateType(mType)).ToList();
        }
    }
}
