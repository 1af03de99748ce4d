namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    /// <summary>
    /// Tab of the window settings: the users' window assignments and the window layouts.
    /// </summary>
    public class ConfigWindowsVm : TabMain, IConfigWindowsVm
    {
        public ConfigWindowsVm(IConfigUserWindowListVm configUserWindowListVm, IConfigWindowListVm configWindowListVm)
        {
            ConfigUserWindowListVm = configUserWindowListVm;
            ConfigWindowListVm = configWindowListVm;
        }

        public IConfigUserWindowListVm ConfigUserWindowListVm { get; private set; }

        public IConfigWindowListVm ConfigWindowListVm { get; private set; }

        /// <summary>
        /// Each tab loads its list again whenever it is selected; other indexes do nothing.
        /// </summary>
        protected override void SwitchTabPage(int index)
        {
            switch (index)
            {
                case 0:
                    ConfigUserWindowListVm.Initialization();
                    break;

                case 1:
                    ConfigWindowListVm.Initialization();
                    break;
            }
        }
    }
}
