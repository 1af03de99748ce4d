/*
 * Handler signature for routed events carrying CheckedTimeLineRoutedEventArgs.
 */
namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    public delegate void CheckedTimeLineRoutedEventHandler(object sender, CheckedTimeLineRoutedEventArgs e);
}
