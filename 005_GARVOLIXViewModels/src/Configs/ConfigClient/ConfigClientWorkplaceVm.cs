/*
 * Groups five client-settings view models under one settings tab. Initialization initializes each
 * part in turn. One asynchronous progress save command saves only the parts that report changes.
 * The current-workplace part's CanSave is nullable, and null disables saving altogether.
 */
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    public class ConfigClientWorkplaceVm : IConfigClientWorkplaceVm, ITabHeader
    {
        #region Commands
        private AsyncProgressCommand _saveCommand;
        public AsyncProgressCommand SaveCommand
        {
            get
            {
                // Created on first access, so bindings always get the same command, together with
                // its CanSaveInternal check.
                return _saveCommand ?? (_saveCommand = new AsyncProgressCommand(SaveInternal, CanSaveInternal));
            }
        }
        #endregion

        public ConfigClientWorkplaceVm(
            IConfigCurrentWorkplaceVm configCurrentWorkplaceVm,
            IConfigAutoLoginVm configAutoLoginVm,
            IConfigFullscreenVm configFullscreenVm,
            IConfigDisplayedThemeVm configDisplayedThemeVm,
            IConfigAlarmSoundsVm configAlarmSoundsVm)
        {
            ConfigCurrentWorkplaceVm = configCurrentWorkplaceVm;
            ConfigAutoLoginVm = configAutoLoginVm;
            ConfigDisplayedThemeVm = configDisplayedThemeVm;
            ConfigFullscreenVm = configFullscreenVm;
            ConfigAlarmSoundsVm = configAlarmSoundsVm;
        }

        public IConfigCurrentWorkplaceVm ConfigCurrentWorkplaceVm { get; private set; }

        public IConfigAutoLoginVm ConfigAutoLoginVm { get; private set; }

        public IConfigDisplayedThemeVm ConfigDisplayedThemeVm { get; private set; }

        public IConfigFullscreenVm ConfigFullscreenVm { get; private set; }

        public IConfigAlarmSoundsVm ConfigAlarmSoundsVm { get; private set; }

        #region ITabHeader
        public string Header { get { return Resources.AppMenuItemListVm_ConfigSystemVm_ClientParams; } }

        public void Initialization()
        {
            ConfigCurrentWorkplaceVm.Initialization();
            ConfigAutoLoginVm.Initialization();
            ConfigDisplayedThemeVm.Initialization();
            ConfigFullscreenVm.Initialization();
            ConfigAlarmSoundsVm.Initialization();
        }
        #endregion

        /// <summary>
        /// Saving is enabled when at least one part reports changes. A null CanSave on the current
        /// workplace vetoes everything, while false just adds nothing. For example, null plus
        /// auto-login true gives false, but false plus auto-login true gives true.
        /// </summary>
        private bool CanSaveInternal()
        {
            if (!ConfigCurrentWorkplaceVm.CanSave.HasValue)
            {
                return false;
            }
            var res =
                ConfigAutoLoginVm.CanSave
                || ConfigDisplayedThemeVm.CanSave
                || ConfigFullscreenVm.CanSave
                || ConfigCurrentWorkplaceVm.CanSave == true
                || ConfigAlarmSoundsVm.CanSave;
            return res;
        }

        /// <summary>
        /// Saves each part whose CanSave is true, in a fixed order: current workplace, auto login,
        /// theme, fullscreen, alarm sounds. Parts without changes are not touched.
        /// </summary>
        private void SaveInternal()
        {
            if (ConfigCurrentWorkplaceVm.CanSave == true)
            {
                ConfigCurrentWorkplaceVm.Save();
            }
            if (ConfigAutoLoginVm.CanSave)
            {
                ConfigAutoLoginVm.Save();
            }
            if (ConfigDisplayedThemeVm.CanSave)
            {
                ConfigDisplayedThemeVm.Save();
            }
            if (ConfigFullscreenVm.CanSave)
            {
                ConfigFullscreenVm.Save();
            }
            if (ConfigAlarmSoundsVm.CanSave)
            {
                ConfigAlarmSoundsVm.Save();
            }
        }
    }
}
