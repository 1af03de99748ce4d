using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    /// <summary>
    /// Ключ - данные авторизации.
    /// </summary>
    public interface ISessionKey
    {   
        /// <summary>
        /// Свойство - информация об устройстве.
        /// </summary>
        DeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Свойство - информация о потоке.
        /// </summary>
        StreamInfo StreamInfo { get; }         
    }
}
