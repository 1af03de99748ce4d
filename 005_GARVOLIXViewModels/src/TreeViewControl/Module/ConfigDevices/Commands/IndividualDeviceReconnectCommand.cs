/*
 * Declares the reconnect command for the config-devices tree. It reuses DeviceReconnectCommand's
 * online-availability check and display text unchanged.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Commands.DeviceReconnect;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices.Commands
{
    public class IndividualDeviceReconnectCommand : DeviceReconnectCommand
    {
    }
}
