namespace GARVOLIX.TaskClient.WcfOperator
{
    /// <summary>
    /// Типы подключений к IOperatorFacade
    /// </summary>
    public static class OperatorNetworkConstants
    {
        /// <summary>
        /// Тип подключения к IOperatorFacade
        /// </summary>
        public const string OperatorFacade = "OperatorFacade";
    }
}
