/*
 * One server entry in sync, holding its config server, display name, and enabled and checked
 * flags.
 */
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSync
{
    public interface ISyncServerVm
    {
        bool IsEnabled { get; set; }
        bool IsChecked { get; set; }
        string DisplayName { get; set; }
        clConfigServer ConfigServer { get; }
    }
}
