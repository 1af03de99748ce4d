/*
 * Event data carrying strings for devices that could not be removed. The list passed to the
 * constructor is stored as given, so later changes to that list show through.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs
{
    public class FailedRemovingDevicesDialogEventArgs : EventArgs
    {
        #region Properties
        public List<string> FailedDevices { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="failedDevices">Невудаленыен устройства</param>
        public FailedRemovingDevicesDialogEventArgs(List<string> failedDevices)
        {
            FailedDevices = failedDevices;
        }
        #endregion
    }
}
