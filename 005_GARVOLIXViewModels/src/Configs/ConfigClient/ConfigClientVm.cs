using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    /// <summary>
    /// Данные представления вкладки конфигурации клиентской машины
    /// </summary>
    public class ConfigClientVm : TabMain, IConfigClientVm
    {
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="configClientWorkplaceVm">блок рабочего места</param>
        /// <param name="configVideoCellVm">блок ячеек</param>
        public ConfigClientVm(IConfigClientWorkplaceVm configClientWorkplaceVm, IConfigVideoCellVm configVideoCellVm)
        {
            ConfigClientWorkplaceVm = configClientWorkplaceVm;
            ConfigVideoCellVm = configVideoCellVm;
        }

        /// <summary>
        /// блок рабочего места
        /// </summary>
        public IConfigClientWorkplaceVm ConfigClientWorkplaceVm { get; private set; }

        /// <summary>
        /// блок ячеек
        /// </summary>
        public IConfigVideoCellVm ConfigVideoCellVm { get; private set; }

        /// <summary>
        /// Выбор вкладки
        /// </summary>
        /// <param name="index">индекс вкладки</param>
        protected override void SwitchTabPage(int index)
        {
            // Each tab is initialized again whenever it is selected, so unsaved edits on it are
            // reloaded; indexes other than 0 and 1 do nothing.
            switch (index)
            {
                case 0:
                    ConfigClientWorkplaceVm.Initialization();
                    SelectedTabItemHeader = ConfigClientWorkplaceVm.Header;
                    break;

                case 1:
                    ConfigVideoCellVm.Initialization();
                    SelectedTabItemHeader = ConfigVideoCellVm.Header;
                    break;
            }
        }
    }
}
