namespace GARVOLIX.TaskClient.WcfPlayer
{
    /// <summary>
    /// Типы подключений к IPlayerFacade
    /// </summary>
    public static class PlayerNetworkConstants
    {
        /// <summary>
        /// Тип подключения к IPlayerFacade
        /// </summary>
        public const string PlayerFacade = "PlayerFacade";
    }
}
