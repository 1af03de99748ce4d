using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView
{
    /// <summary>
    /// Stream and codec templates: the values of the secondary stream are the settings whose
    /// abbreviation starts with "SEC_", all others belong to the main stream.
    /// </summary>
    public class StreamSettingsTemplateVm : GroupTemplateVm, IStreamSettingsTemplateVm
    {
        private const string SecondaryStreamPrefix = "SEC_";

        public StreamSettingsTemplateVm(clGroupTemplate template, bool forEdit, bool forCreate)
            : base(template, forEdit, forCreate)
        {
        }

        public IEnumerable<clSettingValue> MainStreamValues
        {
            get { return Values.Where(v => !IsSecondary(v)).OrderBy(v => v.ViewOrder); }
        }

        public IEnumerable<clSettingValue> SecondaryStreamValues
        {
            get { return Values.Where(IsSecondary).OrderBy(v => v.ViewOrder); }
        }

        private static bool IsSecondary(clSettingValue value)
        {
            return value.Setting != null && value.Setting.Abbrv.StartsWith(SecondaryStreamPrefix);
        }
    }
}
