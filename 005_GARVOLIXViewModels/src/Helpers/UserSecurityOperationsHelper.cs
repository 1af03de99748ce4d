/*
 * Keeps the current user's permitted security operations as static flags and exposes them for data
 * binding through one lazily created instance. UpdateOperations takes an operation list, or
 * fetches the current user's list when given none, and sets each flag by membership. It then
 * raises PropertyChanged on the shared instance for every instance property so that bound views
 * read the new values. The instance properties only forward to the static flags. CheckOperation
 * and CheckOperations answer the same questions for code that holds operation values rather than
 * flags.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Helper;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.ViewModels.Helpers
{
    public class UserSecurityOperationsHelper : System.ComponentModel.INotifyPropertyChanged
    {
        private static UserSecurityOperationsHelper _instance;

        /// <summary>
        /// The instance is created on first access, and UpdateOperations raises its events on it,
        /// so bindings must target this instance and not a new one.
        /// </summary>
        public static UserSecurityOperationsHelper Availability { get { return _instance ?? (_instance = new UserSecurityOperationsHelper()); } }

        /// <summary>
        /// The strings must match the instance property names exactly, so any new flag property
        /// must also be added here or its bindings will never refresh.
        /// </summary>
        public void RaiseAllPropertyChanged()
        {
            RaisePropertyChanged("IsSettings");
            RaisePropertyChanged("IsWindowControl");
            RaisePropertyChanged("IsSurveillanceEdit");
            RaisePropertyChanged("IsOnline");
            RaisePropertyChanged("IsArchive");
            RaisePropertyChanged("IsPtz");
        }

        public bool IsSettings { get { return IsSettingsAvailable; } }

        public bool IsWindowControl { get { return IsWindowControlAvailable; } }

        public bool IsSurveillanceEdit { get { return IsSurveillanceEditAvailable; } }

        public bool IsOnline { get { return IsOnlineAvailable; } }

        public bool IsArchive { get { return IsArchiveAvailable; } }

        public bool IsPtz { get { return IsPtzAvailable; } }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // Reading the event before calling it avoids a NullReferenceException when nothing has
            // subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Matching uses Contains, so duplicates in the list change nothing, and an empty list
        /// turns every flag off.
        /// </summary>
        public static void UpdateOperations(List<MarshalSecurityOperation> operations = null)
        {
            if (operations == null)
            {
                operations = CurrentUserHelper.GetOperations();
            }
            IsSettingsAvailable = operations.Contains(MarshalSecurityOperation.Settings);
            IsWindowControlAvailable = operations.Contains(MarshalSecurityOperation.WindowControl);
            IsSurveillanceEditAvailable = operations.Contains(MarshalSecurityOperation.SurveillanceEdit);
            // Operation names and flag names differ here: ChannelOnline sets the online flag and
            // ChannelExport sets the archive flag.
            IsOnlineAvailable = operations.Contains(MarshalSecurityOperation.ChannelOnline);
            IsArchiveAvailable = operations.Contains(MarshalSecurityOperation.ChannelExport);
            IsPtzAvailable = operations.Contains(MarshalSecurityOperation.ChannelPtz);
            Availability.RaiseAllPropertyChanged();
        }

        public static bool CheckOperation(MarshalSecurityOperation operation)
        {
            switch (operation)
            {
                case MarshalSecurityOperation.ChannelOnline:
                    return IsOnlineAvailable;
                case MarshalSecurityOperation.ChannelExport:
                    return IsArchiveAvailable;
                case MarshalSecurityOperation.WindowControl:
                    return IsWindowControlAvailable;
                case MarshalSecurityOperation.Settings:
                    return IsSettingsAvailable;
                case MarshalSecurityOperation.ChannelPtz:
                    return IsPtzAvailable;
                case MarshalSecurityOperation.SurveillanceEdit:
                    return IsSurveillanceEditAvailable;
                // Any operation without its own flag is reported as allowed.
                default:
                    return true;
            }
        }

        public static bool CheckOperations(List<MarshalSecurityOperation> operations)
        {
            // The fold starts at true, so an empty list passes, and any false operation makes the
            // result false; for example, [Settings, ChannelPtz] with Settings off gives false.
            return operations.Aggregate(true, (result, operation) => result && CheckOperation(operation));
        }

        public static bool IsSettingsAvailable { get; private set; }

        /// <summary>
        /// Window control and archive start as allowed before the first UpdateOperations call,
        /// while the other flags start as false.
        /// </summary>
        private static bool _isWindowControlAvailable = true;
        public static bool IsWindowControlAvailable { get{return _isWindowControlAvailable;} private set { _isWindowControlAvailable = value; } }

        public static bool IsSurveillanceEditAvailable { get; private set; }

        public static bool IsOnlineAvailable { get; private set; }

        private static bool _isArchiveAvailable = true;

        public static bool IsArchiveAvailable { get { return _isArchiveAvailable; } private set { _isArchiveAvailable = value; } }

        public static bool IsPtzAvailable { get; private set; }
    }
}
