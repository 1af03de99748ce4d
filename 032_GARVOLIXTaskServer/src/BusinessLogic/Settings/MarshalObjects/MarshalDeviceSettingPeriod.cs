/*
 * Holds a setting whose value spans two values of type T, Start and End, alongside the
 * description, text and read-only flag kept by the base class.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    public class MarshalDeviceSettingPeriod<T> : MarshalDeviceSettingBase, IMarshalDeviceSettingPeriod<T>
    {
        #region Fields

        private T _start;
        private T _end;

        #endregion

        #region Properties
        public MarshalDeviceSettingPeriod(DeviceSettingDescription deviceSettingDescription, string textDescription, bool isReadOnly = false)
            : base(deviceSettingDescription, textDescription,isReadOnly)
        {
        }
        /// <summary>
        /// Both bounds read default(T) until assigned, and neither setter compares Start with End.
        /// </summary>
        public T Start
        {
            get { return this._start; }

            set { this._start = value; }
        }

        public T End
        {
            get { return this._end; }

            set { this._end = value; }
        }
        #endregion


    }
}
