using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.Streams.Results
{
    /// <summary>
    /// Результат - операции закрытия потока.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    public interface IStreamStopResult<TSID> : IBaseTaskResult 
    {
        /// <summary>
        /// Свойство - уникальный идентификатор сессии.
        /// </summary>     
        TSID SessionId { get; }

        /// <summary>
        /// Свойство - данные потока.
        /// </summary>        
        StreamInfo Info { get; }
    }
}
