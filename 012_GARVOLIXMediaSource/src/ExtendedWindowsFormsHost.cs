/*
 * Reruns the host's size-change handling on demand at its current render size.
 */
namespace GARVOLIX.MediaSource
{
    public class ExtendedWindowsFormsHost : System.Windows.Forms.Integration.WindowsFormsHost
    {
        public void Refresh()
        {
            OnRenderSizeChanged(new System.Windows.SizeChangedInfo(this, RenderSize, false, false));
        }
    }
}
