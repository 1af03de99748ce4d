/*
 * Event data carrying the devices from an adding operation, each with its address, port, result
 * and comment; the sequence is stored as given.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs.AddingDevices
{
    public class AddingDeviceEventArgs : EventArgs
    {
        #region Properties

        public IEnumerable<AddingDevice> AddingDevices { get; private set; }

        #endregion

        #region Constructor

        public AddingDeviceEventArgs(IEnumerable<AddingDevice> addingDevices)
        {
            this.AddingDevices = addingDevices;
        }

        #endregion
    }
}
