/*
 * Holds a setting with one value of type T and renders it as the base text followed directly by
 * that value.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    public class MarshalDeviceSettingSingle<T> : MarshalDeviceSettingBase, IMarshalDeviceSettingSingle<T>
    {
        #region Fields

        private T _value;
        #endregion
        #region Properties

        public virtual T Value
        {
            get { return this._value; }

            set { this._value = value; }
        }

        #endregion
        public MarshalDeviceSettingSingle(DeviceSettingDescription deviceSettingDescription, string textDescription,bool isReadOnly = false)
            : base(deviceSettingDescription, textDescription,isReadOnly)
        {
            
        }
        /// <summary>
        /// Reads the virtual Value property, so an override's value is what gets shown; a null
        /// Value adds nothing to the base text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + Value;
        }
    }
}
