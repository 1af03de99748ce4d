using System;

namespace GARVOLIX.PluginCore.Info
{
    /// <summary>
    /// info about onvif
    /// </summary>
    [Serializable]
    public class OnvifInfo
    {
        /// <summary>
        /// Set once in the constructor and never checked, so null or an empty string is kept as
        /// given.
        /// </summary>
        private readonly string _urlDeviceService;

        /// <summary>
        /// onvif url
        /// </summary>
        public string UrlDeviceService
        {
            get { return _urlDeviceService; }
        }

        /// <summary>
        /// new instance of OnvifInfo
        /// </summary>
        /// <param name="urlDeviceService"> onvif url</param>
        public OnvifInfo(string urlDeviceService)
        {
            _urlDeviceService = urlDeviceService;
        }
    }
}
