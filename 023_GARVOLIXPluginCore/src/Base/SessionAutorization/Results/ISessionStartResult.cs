namespace GARVOLIX.PluginCore.Base.SessionAutorization.Results
{
    /// <summary>
    /// Результат - операции авторизации.
    /// </summary>
    /// <typeparam name="T">тип уникального идентификатора открытой сесии.</typeparam>
    public interface ISessionStartResult<T> : IBaseTaskResult 
    {
        /// <summary>
        /// Свойство - идентификатор вендора.
        /// </summary>  
        int VendorId { get; }

        /// <summary>
        /// Свойство - ключ карты открытых соединений.
        /// </summary>  
        ISessionKey SessionKey { get; }

        /// <summary>
        /// Свойство - уникальный идентификатор сессии.
        /// </summary>  
        T SessionId { get; }
    }
}
