namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// MODE_DEVICE_xxx - open device as network stream
    /// MODE_URL_xxx - open file
    /// MODE_MEM_xxx - open in-memory data     
    /// Osm - Open Stream Mode
    /// </summary>
    public static class StreamOpenMode
    {
        /// <summary>
        /// открыть устройство в режиме реального времени, т.е. использовать сетевые настройки:
        /// адрес и порт, протокол, режим UDP и пр.
        /// </summary>
        public const uint OSM_REALTIME = 0x0;

        /// <summary>
        /// открыть файл
        /// </summary>
        public const uint OSM_FILE = 0x1;

        /// <summary>
        /// не использутеся
        /// </summary>
        public const uint OSM_NOT_USED = 0x2;
    }
}
