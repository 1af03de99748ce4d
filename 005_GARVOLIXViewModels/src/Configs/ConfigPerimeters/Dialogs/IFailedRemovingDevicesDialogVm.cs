/*
 * Internal dialog view-model that lists, as strings, the devices whose removal failed.
 */
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs
{
    interface IFailedRemovingDevicesDialogVm
    {
        IEnumerable<string> FailedDevices { get; }
    }
}
