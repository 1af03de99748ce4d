namespace GARVOLIX.PluginCore.Base.SessionAutorization.Results
{
    /// <summary>
    /// Результат - операции закрытия сессии.
    /// </summary>
    /// <typeparam name="T">тип уникального идентификатора открытой сесии.</typeparam>
    public interface ISessionStopResult<T> : IBaseTaskResult 
    {      
        /// <summary>
        /// Свойство - уникальный идентификатор сессии.
        /// </summary>  
        T SessionId { get; }

        /// <summary>
        /// Свойство - ключ карты открытых соединений.
        /// </summary>  
        ISessionKey SessionKey { get; }
    }
}
