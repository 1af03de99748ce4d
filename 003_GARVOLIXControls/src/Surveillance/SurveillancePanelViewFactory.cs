using System;
using GARVOLIX.Controls.Surveillance.Alarm;
using GARVOLIX.Controls.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using GARVOLIX.ViewModels.Surveillance.Online;

namespace GARVOLIX.Controls.Surveillance
{
    /// <summary>
    /// Builds the WinForms layout panel that shows a surveillance view model: the live grid for an
    /// online view model, the alarm grid for an alarm view model.
    /// </summary>
    internal static class SurveillancePanelViewFactory
    {
        internal static System.Windows.Forms.Control Create(object surveillanceVm)
        {
            var onlineVm = surveillanceVm as ISurveillanceOnlineVm;
            if (onlineVm != null)
            {
                return new SurveillanceOnlinePanelView(onlineVm);
            }

            var alarmVm = surveillanceVm as ISurveillanceAlarmVm;
            if (alarmVm != null)
            {
                return new SurveillanceAlarmPanelView(alarmVm);
            }

            throw new ArgumentException(surveillanceVm.GetType().FullName, "surveillanceVm");
        }
    }
}
