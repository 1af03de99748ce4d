/*
 * Handler signature for routed events carrying a synchronization time.
 */
namespace GARVOLIX.Controls.Player.VideoPanel.CustomRoutedEventArgs
{
    public delegate void SynchronizeEventHandler(object sender, SynchronizeRoutedEventArgs e);
}
