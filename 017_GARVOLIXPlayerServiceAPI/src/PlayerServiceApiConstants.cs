namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// Содержит константы, используемые в API для взаимодействия с PlayerService.
    /// </summary>
    public static class PlayerServiceApiConstants
    {
        /// <summary>
        /// Defines the player service life timeout in case of parent process faulty.
        /// </summary>
        public const int SEND_ALIVE_TIMEOUT = 2000; //ms
    }
}
