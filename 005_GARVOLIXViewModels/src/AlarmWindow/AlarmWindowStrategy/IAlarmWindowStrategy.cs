using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy
{
    // Стратегия - поведение окна оповещения 
    public interface IAlarmWindowStrategy
    {
        /// <summary>
        /// инициализирует стратегию 
        /// </summary>
        void Start(clWindowProperties windowProperties = null);

        /// <summary>
        /// Остановка стратегии
        /// </summary>
        void Stop();

        /// <summary>
        /// Обрабатывает полученные данные для каждой нужной стратегии 
        /// </summary>
        /// <param name="windowProperties"></param>
        void ReceiveEvent(clWindowProperties windowProperties);

        /// <summary>
        /// Raised when the strategy decides the window should act, for example with one of the
        /// AlarmWindowState values.
        /// </summary>
        event AlarmWindowActionEventHandler OnActionEvent;

    }


    /// <summary>
    /// Handler for the time that is left before a strategy action happens.
    /// </summary>
    public delegate void AlarmWindowTimeBeforeActionEventHandler(object sender,
                                          AlarmWindowTimeBeforeActionEventArgs e);


    /// <summary>
    /// Handler shared by the strategies and the window view model for window actions.
    /// </summary>
    public  delegate void AlarmWindowActionEventHandler(object sender,
                                          AlarmWindowActionEventArgs e);

    /// <summary>
    /// Actions a strategy can ask of the alarm window.
    /// </summary>
    public enum AlarmWindowState { Maximized, Minimized, Show, Close }


}
