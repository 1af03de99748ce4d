/*
 * Handler signature for routed events carrying a TimeRoutedEventArgs payload.
 */
namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    public delegate void TimeChangedEventHandler(object sender, TimeRoutedEventArgs e);
}
