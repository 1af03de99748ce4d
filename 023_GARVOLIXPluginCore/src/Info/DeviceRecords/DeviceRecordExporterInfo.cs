using System;

namespace GARVOLIX.PluginCore.Info.DeviceRecords
{
    /// <summary>
    /// Объект ожидания остановки экспорта видеоархива
    /// </summary>
    [Serializable]
    public class DeviceRecordExporterInfo : BaseInfo
    {
        /// <summary>
        /// Полный путь сохранения файла в сыром формате
        /// </summary>
        public string PathRaw { get; private set; }

        /// <summary>
        /// Полный путь сохранения выходного файла
        /// </summary>
        public string PathToFistOutputFile { get; private set; }

        /// <summary>
        /// Объект ожидания остановки экспорта видеоархива
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="pathRaw">Полный путь сохранения файла в сыром формате</param>
        /// <param name="pathToFistOutputFile">
        /// Полный путь сохранения выходного файла 
        /// Примеры: "D:\\Channel1_05_07_2012_09_00_00-09_10_00.mp4" для устройств Tvt;
        /// "D:\\temp\\stream.avi" для устройств Hikvision.
        /// </param>
        public DeviceRecordExporterInfo(DeviceInfo deviceInfo, string pathRaw, string pathToFistOutputFile)
            : base(deviceInfo)
        {
            // Both paths are stored unchecked. Nothing here creates folders or tests whether the
            // paths exist.
            PathRaw = pathRaw;
            PathToFistOutputFile = pathToFistOutputFile;
        }
    }
}
