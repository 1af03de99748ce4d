namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// Информация для загрузки
    /// </summary>
    public abstract class DownloadArhiveBase
    {
        /// <summary>
        /// Target folder for the download; stored as given, the constructor checks no path.
        /// </summary>
        public string Path { get; private set; }
        /// <summary>
        /// Set once in the constructor; no member here reads it, so its effect is left to whoever
        /// consumes the info.
        /// </summary>
        public bool IsAvi { get; private set; }

        /// <summary>
        /// Информация для загрузки
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isAvi"></param>
        protected DownloadArhiveBase(string path, bool isAvi)
        {
            Path = path;
            IsAvi = isAvi;
        }
    }
}
