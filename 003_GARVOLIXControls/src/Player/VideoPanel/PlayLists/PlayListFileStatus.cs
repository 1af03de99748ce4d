namespace GARVOLIX.Controls.Player.VideoPanel.PlayLists
{
    /// <summary>
    /// The byte value selects which video state a cell moves to.
    /// </summary>
    public enum PlayListFileStatus : byte
    {
        /// <summary>
        /// Неопределенный
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Файл существует
        /// </summary>
        Exist = 1,

        /// <summary>
        /// Файла не существует
        /// </summary>
        NotExist = 2,

        NotFound = 3,

        Error = 4,

        MediaEnded = 5,

        ServerDisable = 6
    }
}
