/*
 * Exposes to a dialog only the sequence of failed device strings given to its constructor. The
 * sequence is stored as is and enumerated by whatever binds to it, so a deferred query runs again
 * on each enumeration.
 */
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs
{
    /// <summary>
    /// ViewModel диалога с неудаленными устройствами
    /// </summary>
    public class FailedRemovingDevicesDialogVm : ViewModelBase, IFailedRemovingDevicesDialogVm
    {
        #region Properties
        public IEnumerable<string> FailedDevices { get; private set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="failedDevices">Не удаленные устройства</param>
        public FailedRemovingDevicesDialogVm(IEnumerable<string> failedDevices)
        {
            FailedDevices = failedDevices;
        }
        #endregion
    }
}
