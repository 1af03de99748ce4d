/*
 * Context command for opening the device configuration dialog, registered only when the current
 * user has settings access; the node data is not examined. The four subclasses add nothing, so
 * they share this rule and label and differ only by type.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.OpenConfigDevices
{
    public class OpenConfigDevicesBaseCommand : Command
    {
        #region public

        public override bool CanRegister(ItemData data)
        {
            return UserSecurityOperationsHelper.IsSettingsAvailable;
        }

        public override string Text
        {
            get
            {
                return Resources.TreeViewModel_OpenConfigDevicesCommand;//"Открыть диалог конфигурации устройтва"
            }
        }

        #endregion
    }

    public class OpenConfigPerimetersForChannelCommand : OpenConfigDevicesBaseCommand
    {
    }

    public class OpenConfigDevicesForChannelCommand : OpenConfigDevicesBaseCommand
    {
    }

    public class OpenConfigPerimetersForDeviceCommand : OpenConfigDevicesBaseCommand
    {
    }


    public class OpenConfigDevicesForDeviceCommand : OpenConfigDevicesBaseCommand
    {
    }
}
