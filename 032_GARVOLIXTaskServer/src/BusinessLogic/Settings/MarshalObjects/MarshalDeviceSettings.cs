/*
 * Wraps the collection of marshalled device settings in one object, exposed through Settings.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    public class MarshalDeviceSettings
    {

        #region Fields

        /// <summary>
        /// Null until Settings is assigned; the getter hands back the same collection instance it
        /// was given.
        /// </summary>
        private MarshalDeviceSettingCollection _marshalDevicesStationSettings;

        #endregion

        #region Properties

        public MarshalDeviceSettingCollection Settings
        {
            get { return this._marshalDevicesStationSettings; }

            set { this._marshalDevicesStationSettings = value; }
        }

        #endregion

    }
}
