namespace GARVOLIX.ViewModels.VmBase.EventArgs
{
    /// <summary>
    /// Carries how a dialog view model asks its window to close: confirmed (OK) or cancelled.
    /// </summary>
    public class DialogResultCloseEventArgs : System.EventArgs
    {
        public DialogResultCloseEventArgs(bool isOk)
        {
            IsOk = isOk;
        }

        /// <summary>
        /// True when the dialog closes with OK.
        /// </summary>
        public bool IsOk { get; private set; }
    }
}
