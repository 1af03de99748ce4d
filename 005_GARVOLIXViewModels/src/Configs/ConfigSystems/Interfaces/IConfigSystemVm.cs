/*
 * Declares the main system configuration tab, which exposes the current system's view model and
 * the server configuration view model.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TwoListTransferingData;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Data;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces
{
    public interface IConfigSystemVm : ITabMain
    {
        ICurrentConfigSystemVm CurrentConfigSystemVm { get; }
        IConfigServerVm ConfigServerVm { get; }
    }
}
