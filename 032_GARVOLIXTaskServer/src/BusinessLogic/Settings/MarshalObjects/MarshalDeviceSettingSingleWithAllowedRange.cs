/*
 * Holds a setting with a selected value of type T and its lowest and highest allowed values,
 * stores all three exactly as assigned, and renders them after the base text.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    public class MarshalDeviceSettingSingleWithAllowedRange<T> : MarshalDeviceSettingBase, IMarshalDeviceSettingSingleWithAllowedRange<T>
    {
        #region Fields

        private T _minValue;
        private T _maxValue;
        private T _selectedValue;
        #endregion

        #region Properties
        public MarshalDeviceSettingSingleWithAllowedRange(DeviceSettingDescription deviceSettingDescription, string textDescription, bool isReadOnly = false)
            : base(deviceSettingDescription, textDescription, isReadOnly)
        {
        }

        public T MinAllowedValue
        {
            get { return this._minValue; }

            set { this._minValue = value; }
        }

        public T MaxAllowedValue
        {
            get { return this._maxValue; }

            set { this._maxValue = value; }
        }

        public T SelectedValue
        {
            get { return this._selectedValue; }

            set { this._selectedValue = value; }
        }
        #endregion
        /// <summary>
        /// For SelectedValue 5, MinAllowedValue 1 and MaxAllowedValue 10 this yields the base text
        /// followed by "5; Min = 1 Max = 10", with no space between the base text and the selected
        /// value.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}{1}; Min = {2} Max = {3}", base.ToString(), this.SelectedValue, this.MinAllowedValue, this.MaxAllowedValue);
        }
    }
}
