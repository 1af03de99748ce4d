namespace GARVOLIX.ViewModels.AlarmWindow
{
    /// <summary>
    /// Сообщает об изменении положения или свойств окна оповещения.
    /// </summary>
    public class AlarmWindowPositionChangedEventArgs : System.EventArgs
    {
    }
}
