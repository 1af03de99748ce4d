using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    /// <summary>
    /// Window of one alarm template. The title is the one the template view model set in Add or
    /// Edit.
    /// </summary>
    public class AlarmTemplateWindowVm : ViewModelBase, IAlarmTemplateWindowVm
    {
        public AlarmTemplateWindowVm(IAlarmTemplateVm alarmTemplateVm)
        {
            if (alarmTemplateVm == null)
            {
                throw new ArgumentNullException("alarmTemplateVm");
            }

            AlarmTemplateVm = alarmTemplateVm;
        }

        public IAlarmTemplateVm AlarmTemplateVm { get; private set; }

        public string Title
        {
            get { return AlarmTemplateVm.Title; }
        }
    }
}
