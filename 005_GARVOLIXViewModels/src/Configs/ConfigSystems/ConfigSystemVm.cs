/*
 * Tab host for system configuration that holds two child view models from its constructor. When
 * the selected tab index changes, it initializes the matching child and copies that child's Header
 * into SelectedTabItemHeader. Index 0 is the current-system page and index 1 the server page; any
 * other index changes nothing.
 */
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems
{
    public class ConfigSystemVm : TabMain, IConfigSystemVm
    {
        public ConfigSystemVm(ICurrentConfigSystemVm currentConfigSystemVm, IConfigServerVm configServerVm)
        {
            CurrentConfigSystemVm = currentConfigSystemVm;
            ConfigServerVm = configServerVm;
        }

        public ICurrentConfigSystemVm CurrentConfigSystemVm { get; private set; }

        public IConfigServerVm ConfigServerVm { get; private set; }

        #region Методы

        /// <summary>
        /// The child's Initialization runs on every switch to its index, before its Header is read.
        /// </summary>
        protected override void SwitchTabPage(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        CurrentConfigSystemVm.Initialization();
                        SelectedTabItemHeader = CurrentConfigSystemVm.Header;
                    }
                    break;
                case 1:
                    {
                        ConfigServerVm.Initialization();
                        SelectedTabItemHeader = ConfigServerVm.Header;
                    }
                    break;
            }
        }

        #endregion
    }
}
