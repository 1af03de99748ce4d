/*
 * Signature for handlers of alarm window position changes.
 */
namespace GARVOLIX.ViewModels.AlarmWindow
{
    public delegate void AlarmWindowPropertiesChangedEventHandler(object sender,
                                          AlarmWindowPositionChangedEventArgs e);
}
