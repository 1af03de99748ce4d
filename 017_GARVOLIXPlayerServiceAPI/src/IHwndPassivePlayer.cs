/*
 * Extends the windowed player contract with an operation through which the caller pushes raw
 * stream bytes for playback over the session.
 */
using System.ServiceModel;

namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// InputData cannot start a session, so an initiating inherited operation such as GetPlayerId
    /// must be called first.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IHwndPlayerCallback),
            SessionMode = SessionMode.Required)]
    public interface IHwndPassivePlayer : IHwndPlayer
    {
        /// <summary>
        /// Вводит в поток данные для воспроизведения
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void InputData(byte[] buffer);
    }
}
