/*
 * Handler signature for time-change routed events; same name and arguments as the TimePanel
 * delegate.
 */
using GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs;
namespace GARVOLIX.Controls.Player.CommonControls.CustomRoutedEventArgs
{
    public delegate void TimeChangedEventHandler(object sender, TimeRoutedEventArgs e);
}
