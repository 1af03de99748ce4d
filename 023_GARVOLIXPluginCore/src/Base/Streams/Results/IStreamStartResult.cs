using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.Streams.Results
{
    /// <summary>
    /// Результат - сешния запуска потока.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    public interface IStreamStartResult<TSID> : IBaseTaskResult 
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
