using GARVOLIX.Utils;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    public partial class OpenedWindowsList
    {
        /// <summary>
        /// Lists the web settings window (another process) once, by its title.
        /// </summary>
        public void AddWebsettingsWindow()
        {
            DispatcherHelper.CheckInvokeOnUI(() =>
            {
                foreach (var info in _openedWindows)
                {
                    if (info is WindowWebSettingsInfo)
                    {
                        return;
                    }
                }
                AddInfo(new WindowWebSettingsInfo(NextNumber()));
            });
        }
    }
}
