using GARVOLIX.Client.Configs;
using DevExpress.Xpf.Core;
using System.Windows;
using GARVOLIX.Utils.Logger;
using GARVOLIX.Client;

namespace GARVOLIX.ViewModels.Servers
{
    /// <summary>
    /// клас вью модели отвечающий за представление списка серверов
    /// </summary>
    public class ServersWindowVm : IServersWindowVm
    {
        #region Public Properties

        public string Title { get { return Resources.ServersWindowVm_ListOfObjects; } }

        public IServersVm ServersVm { get; private set;  }
        /// <summary>
        /// Конструктор
        /// </summary>
        public ServersWindowVm()
        {
            this.ServersVm = new ServersVm();
        }

        #endregion

    }
}
