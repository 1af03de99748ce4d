using System.ServiceModel;

namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// Runs on the client side; the player services call it through their duplex channel.
    /// </summary>
    [ServiceContract]
    public interface IHwndPlayerCallback
    {
        /// <summary>
        /// Уведомляет о том, что соединение с плеером потеряно.
        /// </summary>
        [OperationContract]
        void OnConnectionLost();
    }
}
