/*
 * Declares the handler signature for routed events that carry FindRecordStartRoutedEventArgs, with
 * the sender passed first.
 */
namespace GARVOLIX.Controls.Player.CommonControls.CustomRoutedEventArgs
{
	public delegate void FindRecordStartRoutedEventHandler(object sender, FindRecordStartRoutedEventArgs e);
}
