using System;
using System.Collections.Generic;

namespace GARVOLIX.PluginCore.Info.Settings
{
    /// <summary>
    /// Информация о команде установки данных устройству
    /// </summary>
    [Serializable]
    public sealed class SetSettingsInformationInfo: BaseInfo 
    {
        /// <summary>
        /// Гуид шаблона
        /// </summary>
        public Guid TemplateTypeGuid { get; private set; }

        /// <summary>
        /// Коллекция параметров
        /// </summary>
        public IDictionary<string, string> SettingsCollection { get; private set; }

        /// <summary>
        /// Коллекция каналов
        /// </summary>
        public IEnumerable<int> ChannelsNumbers { get; private set; }

        /// <summary>
        /// Время начала применения параметров
        /// </summary>
        public DateTime BegingApplyingTime { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="templateTypeGuid">Гуид шаблона</param>
        /// <param name="settingsCollection">Коллекция параметров</param>
        /// <param name="channelsNumbers">Коллекция каналов</param>
        public SetSettingsInformationInfo(DeviceInfo deviceInfo, Guid templateTypeGuid, IDictionary<string, string> settingsCollection, IEnumerable<int> channelsNumbers)
            : base(deviceInfo)
        {
            // Collections are stored by reference; later changes by the caller are seen here.
            TemplateTypeGuid = templateTypeGuid;
            SettingsCollection = settingsCollection;
            ChannelsNumbers = channelsNumbers;
            // Start time is the local time of construction, not of applying the settings.
            BegingApplyingTime = DateTime.Now;
        }
    }
}
