/*
 * Declares what a view model for adding devices by hand must offer. It holds editable text for
 * addresses, ports and credentials, and flags that pick how devices are looked up and connected.
 * It also carries an add command and commands that validate the address and port text.
 * Initialization receives the server-list and auto-find view models.
 */
using System;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.ListServers;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Mvvm;
using System.Windows.Documents;
using GARVOLIX.ViewModels.Configs;


namespace GARVOLIX.ViewModels.ConfigPerimeters.Interfaces
{
    public interface IManualFindDeviceControlVm : ITabHeader
    {
        #region properties
         
        string IpAdresses{get;set;}

        string Ports{get;set;}

        string UserName{get;set;}

        string Password { get; set; }

        Boolean UseIpForFind { get; set; }

        Boolean UseSpecifiedLogin { get; set; }

        bool UseRtspConnection { get; set; }

        bool UseSdkControlProtocol { get; set; }

        FlowDocument ToolTipFlowDocument { get; }

        #endregion

        #region commands

        DelegateCommand ManualAddDeviceCommand { get; }
        /// <summary>
        /// The command parameter is the DevExpress editor's ValidationEventArgs, so a view can bind
        /// it to the address editor's validation.
        /// </summary>
        DelegateCommand<ValidationEventArgs> IpAddressesValidateCommand { get; }
        /// <summary>
        /// This is the same validation hook as above, applied to the Ports text.
        /// </summary>
        DelegateCommand<ValidationEventArgs> PortsValidateCommand { get; }

        #endregion

    
        
        /// <summary>
        /// Метод инициализации
        /// </summary>
        void Initialization(IListServersControlVm listServersControl,IAutoFindDevicesControlVm autoFindDevicesControlVm );

        void ClearData();
           
        void StopAdding();

        /// <summary>
        /// Возвращает элемент управления для выбора сервера
        /// </summary>
        IListServersControlVm ListServersManualFindDeviceControl { get; }
    }
}
