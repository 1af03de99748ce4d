/*
 * Holds a setting whose selected value of type T is paired with a sequence of allowed values;
 * nothing here checks that the selection is one of them.
 */
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    class MarshalDeviceSettingSingleWithAllowedValues<T> : MarshalDeviceSettingBase, IMarshalDeviceSettingSingleWithAllowedValues<T>
    {
        #region Fields

        /// <summary>
        /// Starts as an empty list, so AllowedValues on a new instance enumerates zero items rather
        /// than returning null.
        /// </summary>
        private IEnumerable<T> _values = new List<T>();
        private T _selectedValue;

        #endregion
        public MarshalDeviceSettingSingleWithAllowedValues(DeviceSettingDescription deviceSettingDescription, string textDescription, bool isReadOnly = false)
            : base(deviceSettingDescription, textDescription, isReadOnly)
        {
        }

        #region Properties

        public IEnumerable<T> AllowedValues
        {
            get { return this._values; }
            private set { this._values = value; }
        }

        public T SelectedValue
        {
            get { return this._selectedValue; }

            set { this._selectedValue = value; }
        }
        #endregion
    }
}
